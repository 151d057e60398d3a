/*
 * Once any SetAnchorToRoot on the object has placed it, sets the TweenPosition to run from the
 * current local position to that position plus Offset, a single time.
 */
using UnityEngine;

using Evolution.IndianHunter;
using Evolution.IndianHunter.Types;

public class TweenRelative : MonoBehaviour {
		
	public Vector3 Offset;
	bool positioNSet = false;
	void Start () {
		
	}
	
	void Update () {
		if (!positioNSet) {
			//tween position
			if (GetComponent<SetAnchorToRoot>() && !GetComponent<SetAnchorToRoot>().AnchorSet)
			{
				return;
			}
			GetComponent<TweenPosition>().from = this.transform.localPosition;
			GetComponent<TweenPosition>().to = this.transform.localPosition + Offset;
			positioNSet = true;
		}
	}
	
	
	void ViewDidAppear()
	{
	}
	
	

}
