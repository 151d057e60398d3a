using UnityEngine;

namespace Evolution.Components.Character.Items
{
	/// <summary>
	/// A weapon that is thrown or shot: the throw animation, when in it the projectile leaves the
	/// hand, and how the model sits in the hand.
	/// </summary>
	public class RangedWeaponInfo : WeaponInfo
	{
		/// <summary>Name of the character's throw or shoot animation.</summary>
		public string Animation { get; set; }
		/// <summary>Share of the animation's length after which the projectile is released.</summary>
		public float AnimationFactor { get; set; }
		/// <summary>Seconds cut from the wait after the release.</summary>
		public float AnimationOffset { get; set; }
		public Vector3 lookAt { get; set; }
		/// <summary>Local rotation (euler angles) of the model in the hand.</summary>
		public Vector3 Rotation { get; set; }
		/// <summary>Local position of the model in the hand.</summary>
		public Vector3 Offset { get; set; }

		public RangedWeaponInfo(uint id, WeaponClassification classification) : base(id, classification) { }

		protected RangedWeaponInfo() { }
	}
}
