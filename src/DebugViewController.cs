/*
 * Exposes debug state in public fields. Start subscribes to StateManager.ActiveUIChanged to record
 * the previous and current UI state as strings. Each frame, Update rebuilds ItemsList from the
 * names of all items in the global inventory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evolution.IndianHunter;
using Evolution.IndianHunter.Character;
using Evolution.IndianHunter.GUI;
using Evolution.IndianHunter.Preloader;
using Evolution.Web;
using UnityEngine;

public class DebugViewController : MonoBehaviour
{
	public PreloadedImage Image;
	public WSResponse response;

	public List<String> ItemsList;

	public string CurrentUIState;
	public string LastUIState;
	public string OpenWSCalls;


	// Use this for initialization
	private void Start()
	{
		Debug.Log("Hangin in acitveuichanged");
		StateManager.ActiveUIChanged += StateManagerOnActiveUiChanged;
	}

	private void StateManagerOnActiveUiChanged(UIState oldValue, UIState newValue)
	{
		LastUIState = oldValue.ToString();
		CurrentUIState = newValue.ToString();
	}

	// Update is called once per frame
	private void Update()
	{
		ItemsList = new List<string>();
		// All is used only to visit every entry; the lambda returns true so the enumeration never
		// stops early.
		CharacterBase.GlobalInventory.All(x =>
		{
			ItemsList.Add(x.Item.Name);
			return true;
		});
	}
}
