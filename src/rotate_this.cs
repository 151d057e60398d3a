/*
 * Spins the object about its local z axis at 10 degrees per second.
 */
using UnityEngine;

[System.Serializable]
public class rotate_this : MonoBehaviour {
	void Update () {
				transform.Rotate (0,0,Time.deltaTime * 10, Space.Self);
	}
}
