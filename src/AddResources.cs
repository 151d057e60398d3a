using Evolution.IndianHunter.Types;
using Evolution.IndianHunter.World.Resources;
using UnityEngine;

public class AddResources : MonoBehaviour
{
	// Use this for initialization
	private void Start()
	{
	}

	// Update is called once per frame
	private void Update()
	{
	}

	/// <summary>
	/// Each call passes a fixed 5000, not an amount relative to the current count.
	/// </summary>
	public void PotOfGold()
	{
		ResourceManager.Instance.SetResourceCount(ResourceType.Killpoint, 5000);
		ResourceManager.Instance.SetResourceCount(ResourceType.Wood, 5000);
		ResourceManager.Instance.SetResourceCount(ResourceType.Stone, 5000);
	}
}
