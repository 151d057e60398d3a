using UnityEngine;

/// <summary>
/// This script, when hooked up to a button, will equip a random item from the database.
/// </summary>

[AddComponentMenu("NGUI/Examples/Equip Random Item")]
public class EquipRandomItem : MonoBehaviour
{
	/// <summary>
	/// Component that will eqip the item
	/// </summary>

	public InvEquipment equipment;

	void OnClick ()
	{
		if (equipment == null) return;

		// Randomly equip the item up to "max quality" of 11, but no higher since it's hard to come by
		int max = 12;

		// Only the first database is used; an empty item list does nothing.
		var list = InvDatabase.list[0].items;
		if (list.Count == 0) return;

		// The upper bound is exclusive, so the index runs from 0 to Count-1.
		int index = Random.Range(0, list.Count);
		var item = list[index];

		// The list index is passed as the item ID.
		var newItem = new InvGameItem(index, item);
		newItem.quality = (InvGameItem.Quality)Random.Range(0, max);
		newItem.itemLevel = NGUITools.RandomRange(item.minItemLevel, item.maxItemLevel);

		// Equip the newly created item
		equipment.Equip(newItem);
	}
}
