/*
 * A StateContainer that counts as loaded for any state listed in States, so moving between two of
 * its states keeps the view that is already shown.
 */
using UnityEngine;
using Evolution;
using Evolution.IndianHunter;
using Evolution.IndianHunter.GUI;

public class MultiStateContainer : StateContainer
{
	public UIState[] States = new UIState[20];

	public override void HandleActiveUIChanged(UIState oldState, UIState newState)
	{
		bool bIsMyState = false;
		foreach (var state in States) {
			if (newState == state) {
				bIsMyState = true;
				break;
			}			
		}
		
		// Returning early skips the Loaded setter, which would otherwise reload the prefab path or
		// re-toggle the children and broadcast again.
		if (bIsMyState && _Loaded)
			return;
		
		Loaded = bIsMyState;		
	}
}
