using System;
using UnityEngine;

/// <summary>
/// Base of buttons that tell listeners about clicks: subclasses raise _clicked from their click
/// handler (e.g. SpiritAnimalViewController.HandleTargetClicked), listeners subscribe to Clicked.
/// </summary>
public class Clickable : MonoBehaviour
{
	protected Action _clicked;

	public event Action Clicked
	{
		add { _clicked += value; }
		remove { _clicked -= value; }
	}
}
