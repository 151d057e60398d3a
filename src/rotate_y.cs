/*
 * Spins the object about its local y axis at 30 degrees per second.
 */
using UnityEngine;

[System.Serializable]
public class rotate_y : MonoBehaviour {
	void Update () {
				transform.Rotate (0,Time.deltaTime * 30,0, Space.Self);
	}
}
