/*
 * Empty MonoBehaviour whose Start and Update do nothing.
 */
using UnityEngine;

public class ActivateUICamera : MonoBehaviour
{
    void Start()
    {
    }

    void Update()
    {
    }
}
