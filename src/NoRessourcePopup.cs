/*
 * A popup for a resource shortfall: Init wires the buy callback to the start button, fills both
 * labels and picks the icon, and the popup destroys itself when disabled.
 */
using System;
using UnityEngine;
using Evolution;
using Evolution.IndianHunter.Types;

public class NoRessourcePopup : Popup
{
	public UISprite LeftIconSprite;
	public EventButton StartButton;
	public UILabel LeftItemLabel;
	public UILabel RightItemLabel;
		
	public void Init(ResourceType info, int difference, Action _startBuyHandle)
	{
		if (StartButton != null)
		{
			StartButton.HandleClick += _startBuyHandle;
		}
		
		LeftItemLabel.text = difference.ToString();
		// Uses integer division, so a difference of 10 shows 2.
		RightItemLabel.text = (difference / 4).ToString();
		
			
			// The sprite name is the lowercased enum name followed by "_icon".
			LeftIconSprite.spriteName = info.ToString().ToLower()+"_icon";

	
	}

	void OnDisable()
	{
		Destroy(gameObject);
	}

}
