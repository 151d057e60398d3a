/*
 * Exposes an NGUI click as a C# event; OnClick calls every subscribed handler and does nothing
 * when none is attached.
 */
using System;
using UnityEngine;

public class EventButton : MonoBehaviour
{
	Action _handleClick;
	
	public event Action HandleClick
	{
		add { _handleClick += value; }
		remove { _handleClick -= value; }
	}
	
	void OnClick()
	{
		Action handler = _handleClick;
		if (handler != null) _handleClick();
	}
}
