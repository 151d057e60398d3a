/*
 * Placeholder component whose Start, Update, Register and UnRegister methods all have empty
 * bodies.
 */
using UnityEngine;

public class CameraManager : MonoBehaviour {

	void Start () {
	
	}
	
	void Update () {
	
	}

    internal void Register(UICamera uICamera)
    {
    }

    internal void UnRegister(UICamera uICamera)
    {
    }
}
