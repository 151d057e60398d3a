using System.Collections.Generic;
using Evolution.IndianHunter.Types;
using UnityEngine;

/// <summary>
/// Resource-cost grid: receives the PopulateResourceGrid message that cost and missing-resource
/// popups broadcast, and fills its grid with one ResourceViewController cell per resource that
/// costs something.
/// </summary>
public class ResourceGridPopulator : MonoBehaviour
{
	/// <summary>
	/// Falls back to a UIGrid on this object.
	/// </summary>
	public UIGrid Grid;

	/// <summary>
	/// Cell with a ResourceViewController.
	/// </summary>
	public GameObject ResourceCellPrefab;

	/// <summary>
	/// Replaces the cells of an earlier call. Entries of 0 are left out: crafting costs list every
	/// resource type, most of them with 0.
	/// </summary>
	private void PopulateResourceGrid(Dictionary<ResourceType, int> resources)
	{
		UIGrid grid = Grid != null ? Grid : GetComponent<UIGrid>();
		if (grid == null || ResourceCellPrefab == null)
		{
			Debug.LogError("RESOURCEGRIDPOPULATOR: Grid or cell prefab missing on " + name);
			return;
		}

		// Children are unparented first, because Destroy only takes effect at the end of the frame
		// and the grid would still lay them out.
		Transform gridTransform = grid.transform;
		for (int i = gridTransform.childCount - 1; i >= 0; i--)
		{
			Transform child = gridTransform.GetChild(i);
			child.parent = null;
			Destroy(child.gameObject);
		}

		if (resources != null)
		{
			foreach (KeyValuePair<ResourceType, int> pair in resources)
			{
				if (pair.Value <= 0)
					continue;

				GameObject cell = NGUITools.AddChild(grid.gameObject, ResourceCellPrefab);
				ResourceViewController view = cell.GetComponent<ResourceViewController>();
				view.TexturePath = pair.Key.ToString();
				view.Amount = pair.Value;
			}
		}

		grid.Reposition();
	}
}
