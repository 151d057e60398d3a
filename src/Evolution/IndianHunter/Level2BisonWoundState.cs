using UnityEngine;

namespace Evolution.IndianHunter
{
	/// <summary>
	/// Where the spear stuck in the level 2 bison, relative to the hit body part, so level 4 can
	/// show the same wound. An empty HitBodyPart means no wound was saved.
	/// </summary>
	public class Level2BisonWoundState
	{
		public Vector3 SpearLocalPosition;
		public Vector3 SpearLocalDirection;
		public Quaternion LocalSpearRotation;
		public string HitBodyPart = "";

		public Level2BisonWoundState()
		{
		}

		public Level2BisonWoundState(Vector3 spearLocalPosition, Vector3 spearLocalDirection, Quaternion localSpearRotation, string hitBodyPart)
		{
			SpearLocalPosition = spearLocalPosition;
			SpearLocalDirection = spearLocalDirection;
			LocalSpearRotation = localSpearRotation;
			HitBodyPart = hitBodyPart;
		}
	}
}
