using UnityEngine;

public class _orbit : MonoBehaviour {

    public Transform target = null;
    public float orbitDistance = 5f;					//	Orbit distance from target
    public float orbitDegreesPerSec = -60.00f;			//	Orbit speed

    // Use this for initialization
    void Start () {
 
    }
	
	
	// Update is called once per frame
	void LateUpdate () {

		// Snaps to exactly orbitDistance from the target along the current direction, then
		// rotates; at the default -60 a full circle takes 6 seconds.
		transform.position = target.position + (transform.position - target.position).normalized * orbitDistance;
		transform.RotateAround(target.position, Vector3.up, orbitDegreesPerSec * Time.deltaTime);

    }
}
