using Evolution;
using Evolution.IndianHunter;
using Evolution.IndianHunter.GUI;
using Evolution.IndianHunter.World;
using UnityEngine;

public class OpenIngameMenuController : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	

	#region Class Members

	void OnDestroy()
	{
		// Mirrors the registration in Awake, so a destroyed object no longer receives MISC
		// actions.
		EvoApplication.ActionChannels["MISC"].Remove(HandleActionData);
	}

	void Awake () 
	{
		EvoApplication.ActionChannels["MISC"].Add(HandleActionData);
	}

	void HandleActionData (ActionData obj)
	{
		if (obj.Name == "toggleIngameMenu"){
			Debug.Log("TOGGLING INGAME MENU");
			HandleTargetClicked();
		}
	}

	public void HandleTargetClicked()
	{
		// only if the ingame menu is not open yet
		if (StateManager.UIType != UIType.IngameMenu)
		{
			// Setting timeScale to zero stops play and disabling raycasts stops world clicks.
			// Repeated toggles do nothing until UIType changes.
			StateManager.UIType = UIType.IngameMenu;
			Time.timeScale = 0f;
			RaycastListener.Instance.Active = false;
		}
	}
	#endregion
}
