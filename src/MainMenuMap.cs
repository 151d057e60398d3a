/*
 * When the map scene starts, sends a FirstTimeOnMap request action addressed with TUTORIAL.
 */
using UnityEngine;
using Evolution;

public class MainMenuMap : MonoBehaviour 
{

	void Start () 
	{
        ActionData data = new ActionData(this, "FirstTimeOnMap", ActionState.Request, null);
        data.Send("TUTORIAL");
	}
}
