/*
 * Serializable record of one harvestable: where it is, which level it is on, what it yields and
 * how much, and its stage and timing. It picks a prefab name from its stage, type and amount,
 * spawns that prefab and hands itself to the spawned Harvestable. It counts as equal to another
 * info on the same level at nearly the same position.
 */
using Evolution.IndianHunter;
using Evolution.IndianHunter.Types;
using Evolution.IndianHunter.World.Resources;
using System;
using UnityEngine;

namespace Evolution.IndianHunter.World.Resources
{
	[Serializable]
	public class HarvestableInfo : IEquatable<HarvestableInfo>
	{
		public int Id;

		public LevelID Level;

		public ResourceType Resource;

		public int Amount;

		public Vector3 Position;

		public Quaternion Rotation;

		public HarvestableType HType;

		/// <summary>
		/// These defaults make a new info a dead, non-animal harvestable.
		/// </summary>
		public AnimalType AnimalType = AnimalType.NoAnimal;

		[HideInInspector]
		public bool ReadyToCollect;

		[HideInInspector]
		public bool IsHarvesting;

		[HideInInspector]
		public int StartTime;

		public int HarvestingTime;

		[HideInInspector]
		public int SpawnTime;

		public HarvestStage Stage = HarvestStage.Dead;

		public string PrefabName()
		{
			// Alive animals use the animal type and stage as the name; other stages use the
			// resource name plus a size taken from Amount: 80 gives BIG, 60 gives NORMAL and 50
			// gives SMALL.
			if (Stage == HarvestStage.Alive)
			{
				if (HType == HarvestableType.Animal)
				{
					Debug.Log(AnimalType.ToString() + "_" + Stage);
					return AnimalType.ToString() + "_" + Stage;
				}
				Debug.LogWarning("Non Animal HTypes are not supported yet");
				return "";
			}
			string text = "";
			if (Amount > 75)
			{
				text = "BIG";
			}
			else if (Amount > 50)
			{
				text = "NORMAL";
			}
			else
			{
				text = "SMALL";
			}
			Debug.Log(Resource.ToString() + "_" + text);
			return Resource.ToString() + "_" + text;
		}

		internal void CreateHarvestableObject()
		{
			try
			{
				// The spawned Harvestable gets this very instance, so a change made through either
				// side is seen by both.
				UnityEngine.Object obj = UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("Prefabs/Animals/" + PrefabName()), Position, Rotation);
				((GameObject)(object)obj).GetComponent<Harvestable>().SetInfo(this);
			}
			catch (Exception ex)
			{
				// Failures such as a missing prefab or a missing Harvestable component are logged,
				// not rethrown.
				Debug.LogError("Caught Exception while spawning: " + this + "\n ERROR: " + ex);
			}
		}

		public bool Equals(HarvestableInfo other)
		{
			// Id, resource and stage play no part in equality; other must not be null.
			if (Level == other.Level)
			{
				return V3Equal(Position, other.Position);
			}
			return false;
		}

		public override string ToString()
		{
			return $"Level: {Level}, \nResource: {Resource}, \nAmount: {Amount}, \nReadyToCollect: {ReadyToCollect}, \n Time Left: {ResourceManager.Instance.GetRemainingTime(this)},\n Time Left: {Id}";
		}

		public bool V3Equal(Vector3 a, Vector3 b)
		{
			// A squared distance under 0.005 means the points are less than about 0.071 units
			// apart: points 0.05 apart give 0.0025 and count as equal.
			return Vector3.SqrMagnitude(a - b) < 0.005;
		}
	}
}
