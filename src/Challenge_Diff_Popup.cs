/*
 * Component holding a single GameObject reference; its Start and Update are empty.
 */
using UnityEngine;

public class Challenge_Diff_Popup : MonoBehaviour {

	public GameObject g;

	void Start () {

	}
	
	void Update () {
	
	}
}
