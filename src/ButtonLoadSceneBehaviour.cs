/*
 * On start, records the chosen LevelID as the challenged level; a click then loads the level named
 * "IH_" plus that enum name and destroys the parent object.
 */
using UnityEngine;
using Evolution.IndianHunter;
using Evolution.IndianHunter.Types;
using Evolution.IndianHunter.Web;

public class ButtonLoadSceneBehaviour : MonoBehaviour
{
	public LevelID Scene;


	void Start()
	{
		ChallengeHelper.LevelChallengedOn = Scene;
	}
	
	// Update is called once per frame
	void Update()
	{
		
	}
	
	void OnClick()
	{
		Debug.Log(Scene);
		// The level name comes from the enum member's name, so renaming a LevelID member changes
		// which level loads.
		StateManager.LoadLevel((Level)(string.Format("IH_{0}", Scene)), true);
		
		Destroy(transform.parent.gameObject);
		
	}
}
