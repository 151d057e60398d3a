/*
 * Holds where a corpse should appear, along with its animal type and harvest stage; Spawn
 * instantiates the corpse prefab at that position and rotation.
 */
using Evolution.IndianHunter;
using Evolution.IndianHunter.Types;
using UnityEngine;

namespace Evolution.IndianHunter.World.Resources.Animals
{
	public class AnimalCorpseInfo
	{
		private Vector3 _position;

		private Quaternion _rotation;

		private HarvestableType _hType;

		private AnimalType _type;

		private HarvestStage _stage;

		public AnimalType Type
		{
			get
			{
				return _type;
			}
			set
			{
				_type = value;
			}
		}

		public HarvestStage Stage
		{
			get
			{
				return _stage;
			}
			set
			{
				_stage = value;
			}
		}

		public AnimalCorpseInfo(Vector3 position, Quaternion rotation)
		{
			_position = position;
			_rotation = rotation;
		}

		/// <summary>
		/// Leaves the position and rotation at their defaults.
		/// </summary>
		public AnimalCorpseInfo()
		{
		}

		internal void Spawn()
		{
			// Loads the prefab from the Prefabs/Animals resource folder.
			Object.Instantiate(UnityEngine.Resources.Load("Prefabs/Animals/" + GetPrefabName()), _position, _rotation);
		}

		private string GetPrefabName()
		{
			// Returns the same prefab for every animal type and stage.
			return "DeadBison";
		}
	}
}
