/*
 * Click handler component whose Start, Update and OnClick are all empty.
 */
using UnityEngine;

public class DontAskAgainToAuthBehaviour : MonoBehaviour {
	
	void Start () {
	}
	
	void Update () {
	}

	void OnClick()
	{
	}

}
