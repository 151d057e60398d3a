using UnityEngine;

/// <summary>
/// Simple script that activates a game object when clicked.
/// </summary>

[AddComponentMenu("NGUI/Interaction/Button Activate")]
public class UIButtonActivate : MonoBehaviour
{
    public GameObject target;
    public bool state = true;

    /// <summary>
    /// Setting state to false deactivates the target instead. A null target does nothing.
    /// </summary>
    private void OnClick () { if (target != null) NGUITools.SetActive(target, state); }
}
