/*
 * Holds popup state for a harvestable resource. Start passes ResourceManager.actualInfo into
 * CurrentInfo, whose setter ignores the info it receives. The setter only asks ResourceManager
 * whether harvesting is possible and sets NotEnoughWorker to the opposite.
 */
using Evolution.IndianHunter.Types;
using Evolution.IndianHunter.World.Resources;
using UnityEngine;

public class HarvestablePopupController : MonoBehaviour
{
	public bool NotEnoughWorker;
	public string ResourceNameKey = string.Empty;
	public string ResourceImagePath = string.Empty;
	public string ResourceAmount = "9999";
	public string Duration = "9999";
	public bool CanHarvest = true;

	public HarvestableInfo CurrentInfo
	{
		set
		{
			CanHarvest = ResourceManager.Instance.CanHarvest();
			NotEnoughWorker = !CanHarvest;
		}
	}

	// Use this for initialization
	private void Start()
	{
		CurrentInfo = ResourceManager.Instance.actualInfo;
	}

	// Update is called once per frame
	private void Update()
	{
	}
}
