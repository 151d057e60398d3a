using UnityEngine;

/// <summary>
/// Empty component: both Unity callbacks are stubs, so attaching it has no effect.
/// </summary>
public class TweenManager : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
