using UnityEngine;

/// <summary>
/// Sits on the scene object "*VultureEmitter". When an animal dies, NPCBaseWithBodyParts asks it
/// for vultures above the body.
/// </summary>
public class VultureEmitter : MonoBehaviour
{
    /// <summary>
    /// One vulture; its own components (such as BirdAI, which circles where it appears) make it
    /// fly.
    /// </summary>
    public GameObject VulturePrefab;
    public int NumberOfVultures = 3;
    /// <summary>
    /// How far above the body the vultures appear.
    /// </summary>
    public float Height = 15f;

    public void CreateVulturesForDeadAnimalAt(Vector3 deadAnimalPosition)
    {
        for (int i = 0; i < NumberOfVultures; i++)
        {
            Instantiate(VulturePrefab, deadAnimalPosition + Vector3.up * Height, Quaternion.identity);
        }
    }
}
