using UnityEngine;

/// <summary>
/// This script, when attached to an object, will equip an item with the specified ID.
/// </summary>

[AddComponentMenu("NGUI/Examples/Equip Items")]
public class EquipItems : MonoBehaviour
{

	/// <summary>
	/// ID of the item that will be equipped
	/// </summary>

	public int[] itemIDs;

	/// <summary>
	/// Runs once and always removes itself at the end, even with no IDs.
	/// </summary>
	void Start ()
	{

		if (itemIDs != null && itemIDs.Length > 0)
		{
			// Make sure that the InvEquipment component is there.
			// Note that you would normally add the InvEquipment component to the player,
			// and then equip things with it when the NPC conversation finishes instead,
			// and just call Destroy(this) instead -- in this case we can't stay around.

			InvEquipment e = GetComponent<InvEquipment>();
			// Adds InvEquipment when the object has none, so the equip calls below have a target.
			if (e == null) e = gameObject.AddComponent<InvEquipment>();

			// Randomly equip the item up to "max quality" of 11, but no higher since it's hard to come by
			int max = 12;

			for (int i = 0, imax = itemIDs.Length; i < imax; ++i)
			{
				int id = itemIDs[i];

				// Find the base item for this item ID
				InvBaseItem baseItem = InvDatabase.FindByID(id);
				// Unknown IDs are logged and skipped; the rest are still equipped.
				if (baseItem != null)
				{
					// Create an item from the base item
					InvGameItem newItem = new InvGameItem(id, baseItem);
					
					// Randomize the quality
					newItem.quality = (InvGameItem.Quality)Random.Range(0, max);
					// Each item gets its own level within its base item's range.
					newItem.itemLevel = NGUITools.RandomRange(baseItem.minItemLevel, baseItem.maxItemLevel);

					// Equip the newly created item
					e.Equip(newItem);
				}
				else Debug.LogWarning("Can't resolve the item ID of " + id);
			}
		}

		// We no longer need this script, so we'll get rid of it
		Destroy(this);
	}
}
