/*
 * Scene component for one harvestable resource: it holds a HarvestableInfo and shows an indicator
 * object above itself that matches the info's state. It reacts to ResourceManager's
 * harvest-started, ready-to-collect and collected events for the info that matches its own, using
 * HarvestableInfo.Equals, so level and position rather than Id decide which object an event
 * belongs to. On collection, a non-final stage spawns a follow-up harvestable for the next stage
 * and registers it with ResourceManager, then the object destroys itself. OnDestroy removes the
 * indicator and the event subscriptions.
 */
using Evolution;
using Evolution.Common;
using Evolution.IndianHunter;
using Evolution.IndianHunter.Types;
using Evolution.IndianHunter.World.Items;
using Evolution.IndianHunter.World.Resources;
using System;
using UnityEngine;

namespace Evolution.IndianHunter.World.Resources
{
	public class Harvestable : MonoBehaviour
	{
		private const float yOffSetInteractiveObject = 0.5f;

		private HarvestableInfo _info;

		public Transform PlaceToSpawnInteractive;

		/// <summary>
		/// The current indicator, which is rebuilt from scratch on every state change.
		/// </summary>
		private GameObject InteractiveObject;

		public bool DoJobBeforeDestroy;

		public Vector3 InteractivePosition
		{
			get
			{
				// Without a spawn point the indicator sits half a unit above the object: a
				// position of (2, 1, 3) gives (2, 1.5, 3).
				if (PlaceToSpawnInteractive == null)
				{
					return new Vector3(base.transform.position.x, base.transform.position.y + 0.5f, base.transform.position.z);
				}
				return PlaceToSpawnInteractive.position;
			}
		}

		public HarvestableInfo Info
		{
			get
			{
				return _info;
			}
			set
			{
				_info = value;
			}
		}

		private void Awake()
		{
			// Adds the collider that routes raycast hits and clicks back to this component.
			RayCastableCollider rayCastableCollider = base.gameObject.AddComponent<RayCastableCollider>();
			ResourceManager.Instance.Collected += HandleCollected;
			ResourceManager.Instance.HarvestStarted += HandleHarvestingStarted;
			ResourceManager.Instance.ReadyToCollect += ReadyToCollect;
			rayCastableCollider.harvestable = this;
		}

		private void ReadyToCollect(HarvestableInfo info)
		{
			if (info.Equals(Info))
			{
				UpdateInteractiveObject();
			}
		}

		private void UpdateInteractiveObject()
		{
			// The old indicator is removed first, so at most one exists at a time.
			if (InteractiveObject != null)
			{
				UnityEngine.Object.Destroy(InteractiveObject.gameObject);
				InteractiveObject = null;
			}
			// Harvesting takes priority over ready-to-collect; with neither flag set, the
			// ready-to-harvest indicator is shown.
			if (_info.IsHarvesting)
			{
				Debug.Log("Trying to Instatiate: Prefabs/InteractiveObjects/HarvestingInProgress_Interactive");
				InteractiveObject = (UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("Prefabs/InteractiveObjects/HarvestingInProgress_Interactive"), InteractivePosition, base.transform.rotation) as GameObject);
				InteractiveObject.transform.parent = base.transform;
			}
			else if (_info.ReadyToCollect)
			{
				Debug.Log("Trying to Instatiate: Prefabs/InteractiveObjects/ReadyToCollect_Interactive");
				InteractiveObject = (UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("Prefabs/InteractiveObjects/ReadyToCollect_Interactive"), InteractivePosition, base.transform.rotation) as GameObject);
				InteractiveObject.transform.parent = base.transform;
				// The collect button gets the same info instance, so collecting acts on this
				// object's data.
				InteractiveObject.GetComponent<CollectHarvestableButtonController>().InfoToCollect = _info;
			}
			else
			{
				Debug.Log("Trying to Instatiate: Prefabs/InteractiveObjects/ReadyToHarvest_Interactive");
				InteractiveObject = (UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("Prefabs/InteractiveObjects/ReadyToHarvest_Interactive"), InteractivePosition, base.transform.rotation) as GameObject);
				InteractiveObject.transform.parent = base.transform;
				InteractiveObject.GetComponent<HarvestIconController>().SetType(Info.HType, Info.Stage);
			}
		}

		public void SetActualInfo()
		{
			ResourceManager.Instance.actualInfo = _info;
		}

		public void TryCollect()
		{
			// Ignored while ResourceManager reports that a collection is in progress.
			if (!ResourceManager.isCollecting)
			{
				ResourceManager.Instance.TryCollect(_info);
			}
		}

		public void SetInfo(HarvestableInfo harvestableInfo)
		{
			_info = harvestableInfo;
			// Rebuilds the indicator so it matches the new info, for example right after spawning.
			UpdateInteractiveObject();
		}

		private void HandleHarvestingStarted(HarvestableInfo info)
		{
			// Only a matching harvestable takes the new info, but every harvestable rebuilds its
			// indicator.
			if (Info.Equals(info))
			{
				_info = info;
			}
			UpdateInteractiveObject();
		}

		private void HandleCollected(HarvestableInfo info)
		{
			// Seeds from whole seconds of game time, so calls within the same second produce the
			// same random sequence.
			UnityEngine.Random.seed = (int)Time.time;
			if (info.Equals(Info))
			{
				Debug.Log("This Info was Collected: " + info);
				// Dead and Bone are final stages. Any earlier stage spawns the next one, and
				// the amount is damped: with a factor of 0.8, 100 becomes 80.
				if (_info.Stage != HarvestStage.Dead && _info.Stage != HarvestStage.Bone)
				{
					HarvestStage harvestStage = _info.Stage + 1;
					Debug.Log(harvestStage);
					// Id is a random number from 0 to 49999 times the integer part of (x + y) *
					// 12: at x = 1 and y = 0.5 the factor is 18, and when the product truncates to
					// 0 the Id is 0. The amount is damped, and start and spawn times are both set
					// to now.
					HarvestableInfo harvestableInfo = new HarvestableInfo
					{
						Position = base.transform.position,
						Rotation = base.transform.rotation,
						Id = UnityEngine.Random.Range(0, 50000) * (int)((base.transform.position.x + base.transform.position.y) * 12f),
						Level = StateManager.LevelStates.Level.LevelID,
						HType = _info.HType,
						AnimalType = _info.AnimalType,
						Amount = (int)((float)_info.Amount * ResourceManager.ResourceDampingFactor),
						Stage = _info.Stage + 1,
						Resource = ResourceManager.Instance.GetResourceType(_info.HType, _info.AnimalType, _info.Stage + 1),
						HarvestingTime = _info.HarvestingTime,
						StartTime = ResourceManager.Instance.GetUnixTime(),
						SpawnTime = ResourceManager.Instance.GetUnixTime()
					};
					Debug.Log("Building New Info: " + harvestableInfo);
					// The new object is spawned before it is registered, so it already exists in
					// the scene when ResourceManager records it.
					harvestableInfo.CreateHarvestableObject();
					Debug.Log("Removing Animla Ropse: " + info);
					ResourceManager.Instance.AddAnimalCorpse(harvestableInfo);
				}
				// The object is destroyed whichever way DoJobBeforeDestroy is set.
				if (DoJobBeforeDestroy)
				{
					UnityEngine.Object.Destroy(base.gameObject);
				}
				else
				{
					UnityEngine.Object.Destroy(base.gameObject);
				}
			}
		}

		private void OnDestroy()
		{
			Debug.Log("Destroying Harvestable Object: " + _info);
			if (InteractiveObject != null)
			{
				UnityEngine.Object.Destroy(InteractiveObject.gameObject);
			}
			// Unsubscribing stops ResourceManager's events from still reaching this destroyed
			// component.
			ResourceManager.Instance.Collected -= HandleCollected;
			ResourceManager.Instance.HarvestStarted -= HandleHarvestingStarted;
			ResourceManager.Instance.ReadyToCollect -= ReadyToCollect;
		}

		public void NotifyHit()
		{
		}
	}
}
