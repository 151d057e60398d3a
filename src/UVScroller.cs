/*
 * Scrolls the main texture and bump map of this object's material using offsets that grow with
 * elapsed game time; the flag reverses both scroll directions.
 */
using UnityEngine;

[System.Serializable]
public class UVScroller : MonoBehaviour {
	
	public float scrollSpeed = 0.1f;
	public bool switchFlowDirection;
	
	void Update() {
		// Total time, not frame time, is used, so at speed 0.1 after 10 seconds the offset is 1:
		// main texture x shifts 0.1, bump map x about -0.14.
		var offset = Time.time * scrollSpeed;
		if(!switchFlowDirection) {
			GetComponent<Renderer>().material.SetTextureOffset("_BumpMap", new Vector2(offset / -7f, offset));
			GetComponent<Renderer>().material.SetTextureOffset("_MainTex", new Vector2(offset / 10f, offset));
		}
		else {
			GetComponent<Renderer>().material.SetTextureOffset("_BumpMap", new Vector2(-offset / -7f, -offset));
			GetComponent<Renderer>().material.SetTextureOffset("_MainTex", new Vector2(-offset / 10f, -offset));
		}
	}
}
