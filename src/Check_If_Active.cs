/*
 * Deactivates both popup windows on click, finding each by its scene name, so neither stays open
 * afterward.
 */
using UnityEngine;
using Evolution;

public class Check_If_Active : MonoBehaviour 
{




	void OnClick () 
	{

		GameObject resetWindow = GameObject.Find ("reset_popupwindow");
		NGUITools.SetActive (resetWindow, false);
		GameObject okWindow = GameObject.Find ("ok_popupwindow");
        NGUITools.SetActive (okWindow, false);


	}


}
