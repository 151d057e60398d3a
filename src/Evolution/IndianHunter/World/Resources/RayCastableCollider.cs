/*
 * Forwards raycast hits and clicks to NotifyHit on the linked Harvestable, whose Awake sets the
 * link.
 */
using Evolution.IndianHunter.World.Resources;
using UnityEngine;

namespace Evolution.IndianHunter.World.Resources
{
	public class RayCastableCollider : MonoBehaviour, IRaycastReceiver
	{
		public Harvestable harvestable
		{
			get;
			set;
		}

		public void ProcessRaycastHit(RaycastHit hit)
		{
			harvestable.NotifyHit();
		}

		public void OnClick()
		{
			// Clicks are ignored while time is stopped, that is, while timeScale is 0.
			if (Time.timeScale > 0f)
			{
				harvestable.NotifyHit();
			}
		}
	}
}
