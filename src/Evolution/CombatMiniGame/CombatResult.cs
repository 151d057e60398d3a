using UnityEngine;
using Evolution.World;

namespace Evolution.CombatMiniGame
{	
	/// <summary>
	/// Result passed to OnCombatComplete; ShootAt is in the target's local space.
	/// </summary>
	public class CombatResult
	{
		/// <summary>
		/// The Position of the minigame result
		/// </summary>
		public Vector3 ShootAt;

		/// <summary>
		/// The Hitzone of the minigame result
		/// </summary>
		public Hitzone Hitzone;
	}
}
