/*
 * Shows a combat result message. Assigning Message copies the title and abstract keys, plus the
 * opponent and feather values from the message's Params, into public string fields. It then
 * creates one resource cell for each resource type whose name appears as a key in Params and lays
 * the cells out in ResourceGrid.
 */
using System;
using System.Collections.Generic;
using Evolution.Messages;
using Evolution.IndianHunter.Types;
using Evolution.IndianHunter.Web;
using UnityEngine;

public class CombatMessageViewController : MessageViewController
{
	public UIGrid ResourceGrid;
	public GameObject ResourceDataCellPrefab;

	public string TitleKey = string.Empty;
	public string AbstractKey = string.Empty;

	public string OpponentName = string.Empty;
	public string OpponentClan = string.Empty;
	public string OpponentFeathers = string.Empty;
	public string Feathers = string.Empty;
	public string FeathersDelta = string.Empty;
	public List<IHWebserviceManager.ResourcesData> ResourceData;

	public override Message Message
	{
		set
		{
			base.Message = value;

			TitleKey = _message.TitleKey;
			AbstractKey = _message.AbstractKey;

			OpponentName = _message.Params["OpponentName"];
			OpponentClan = _message.Params["OpponentClan"];
			OpponentFeathers = _message.Params["OpponentFeathers"];
			Feathers = _message.Params["Feathers"];
			FeathersDelta = _message.Params["FeathersDelta"];
			SetResourceData();
		}
	}

	private void SetResourceData()
	{
		try
		{
			// Casts each index from 0 up to the enum's value count to ResourceType, so this relies
			// on the enum values running from 0 without gaps. The key looked up is the enum
			// member's name.
			for (int i = 0; i < Enum.GetValues(typeof(ResourceType)).Length; i++)
			{
				string resourceCount = string.Empty;
				if (_message.Params.TryGetValue(((ResourceType)i).ToString(), out resourceCount))
				{
					GameObject dataCell = Instantiate(ResourceDataCellPrefab) as GameObject;
					dataCell.GetComponent<ResourceViewController>().TexturePath = ((ResourceType)i).ToString();
					// If the count is not numeric, int.Parse throws. The catch below then logs a
					// warning, and the remaining types and the grid Reposition are skipped.
					dataCell.GetComponent<ResourceViewController>().Amount = int.Parse(resourceCount);
					ResourceGrid.AddChild(dataCell.transform);
					dataCell.transform.localScale = Vector3.one;
				}
			}
			ResourceGrid.Reposition();
		}
		catch (Exception e)
		{
			Debug.LogWarning("Something went wrong in ComabtMessageViewController. " + e);
		}
	}
	// Use this for initialization
	private void Start()
	{
	}

	// Update is called once per frame
	private void Update()
	{
	}
}
