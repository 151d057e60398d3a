using UnityEngine;

/// <summary>
/// Only empty Start and Update callbacks are defined here.
/// </summary>
public class OpenCraftingDetailPopup : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
