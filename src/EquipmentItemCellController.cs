using Evolution.Common;
using Evolution.Equipment;
using Evolution.IndianHunter;
using Evolution.IndianHunter.Character;
using Evolution.IndianHunter.Types;
using Evolution.IndianHunter.World;
using Evolution.IndianHunter.World.Items;
using UnityEngine;

using Evolution.Components;

/// <summary>
/// Both lifecycle methods are empty; the component adds no behaviour of its own.
/// </summary>
public class EquipmentItemCellController : MonoBehaviour
{
	// Use this for initialization
	private void Start()
	{
	}

	// Update is called once per frame
	private void Update()
	{
	}
}
