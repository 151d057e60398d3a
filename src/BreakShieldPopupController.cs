using System;
using UnityEngine;

public class BreakShieldPopupController : MonoBehaviour
{
	public System.Action BreakShieldAction;

	public BreakShieldPopupController()
	{

	}

	/// <summary>
	/// Runs the callback only if one is set, then always destroys the popup.
	/// </summary>
	public void BreakShield()
	{
		if (BreakShieldAction != null)
		{
			BreakShieldAction();
		}
		Destroy(gameObject);
	}
	// Use this for initialization
	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{

	}
}
