using UnityEngine;

/// <summary>
/// Holds two public fields and runs no logic of its own.
/// </summary>
public class SetTextForAttributegeneric : MonoBehaviour {

	public string s;
	
	public object mono;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
