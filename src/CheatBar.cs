/*
 * Debug helper whose PotOfGold sets beaver skins, stone, wood, kill points and food to 1000 each.
 */
using System.Diagnostics;
using Evolution.IndianHunter.Character;
using Evolution.IndianHunter.Types;
using Evolution.IndianHunter.World;
using Evolution.IndianHunter.World.Items;
using Evolution.IndianHunter.World.Resources;
using UnityEngine;
using Debug = UnityEngine.Debug;

public class CheatBar : MonoBehaviour
{
	// Use this for initialization
	private void Start()
	{
	}

	// Update is called once per frame
	private void Update()
	{
	}

	public void PotOfGold()
	{
		// SetResourceCount overwrites the count rather than adding to it, so a player holding 3000
		// stone ends up with 1000.
		ResourceManager.Instance.SetResourceCount(ResourceType.BeaverSkin, 1000);

		ResourceManager.Instance.SetResourceCount(ResourceType.Stone, 1000);
		ResourceManager.Instance.SetResourceCount(ResourceType.Wood, 1000);
		ResourceManager.Instance.SetResourceCount(ResourceType.Killpoint, 1000);
		ResourceManager.Instance.SetResourceCount(ResourceType.Food, 1000);
	}

	public void ResetItems()
	{
	}

	public void ResetHarvestables()
	{
	}

	public void ResetLevelstates()
	{
	}

	public void ResetAll()
	{
	}

	public void ResetResources()
	{
	}
}
