using UnityEngine;

#pragma warning disable 0168 // variable declared but not used.
#pragma warning disable 0219 // variable assigned but not used.
#pragma warning disable 0414 // private field assigned but not used.

/// <summary>
/// this class is for destroying game objects
/// and their respective children whenever
/// a new level is loaded
/// </summary>
public class DestroyOnLoad : MonoBehaviour
{
    /// <summary>
    /// Destroys this object and its children on every scene load, whichever scene index was loaded.
    /// </summary>
    void OnLevelWasLoaded(int level)
    {
        Destroy(gameObject);
    }
}
