/*
 * Passes raycast hits and NGUI clicks on to the linked OpenPopUp3DRaycastable.
 */
using UnityEngine;

public class RayCastableCollider : MonoBehaviour , Evolution.IndianHunter.World.IRaycastReceiver {
	public OpenPopUp3DRaycastable item { get; set; }

	public void ProcessRaycastHit (RaycastHit hit)
	{
		item.NotifyHit();
	}
	
	void OnMouseUp ()
	{
	}
	
	public void OnClick ()
	{
		// Clicks are ignored while time is paused or the raycast listener is inactive; raycast
		// hits are not.
		if(Time.timeScale <= 0f || !Evolution.IndianHunter.World.RaycastListener.Instance.Active)
			return;
			
        Debug.Log("Got Hit By Ray");
		item.NotifyHit();

	}
}
