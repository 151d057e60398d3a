/*
 * Caches the same GameObject's UIWidget on Awake and holds a roll-out state and item list.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(UIWidget))]
public class RollOutControll : MonoBehaviour 
{
	private enum RollOutControlState
	{
		Undefined,
		Closed,
		Open,
		Opening,
		Closing
	}

	private UIWidget widget;

	/// <summary>
	/// Defaults to Undefined, the enum's first and zero value.
	/// </summary>
	private RollOutControlState State;

	private List<RollOutItem> Items;

	private void Awake()
	{
		this.widget = base.GetComponent<UIWidget>();
	}

	private void Start()
	{
		
	}

	private void Update()
	{

	}

	private void OnPress()
	{

	}

	private void OnP()
	{

	}
}
