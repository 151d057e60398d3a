/*
 * On click, activates or deactivates the assigned panel's GameObject and all its children
 * according to ActivateUI; does nothing when no panel is set.
 */
using UnityEngine;
using Evolution.IndianHunter;
using Evolution.IndianHunter.GUI;

public class ToggleUIBehaviour : MonoBehaviour
{
	public bool ActivateUI;
	public UIPanel Panel;
	
	protected virtual void OnClick()
	{
		if(Panel != null) {
			Panel.gameObject.SetActiveRecursively(ActivateUI);
		}
	}
}
