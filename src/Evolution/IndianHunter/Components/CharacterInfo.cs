/*
 * Holds per-character movement, jump, gravity and detection tuning in a ComponentInfo identified
 * by a uint id. Every property is an unchecked auto-property. LifePointsLimit is nullable, so a
 * character can leave it unset.
 */
using Evolution.Components;

namespace Evolution.IndianHunter.Components
{
	public class CharacterInfo : ComponentInfo
	{
		public float RunSpeed { get; set; }
		
		public float RideSpeed { get; set; }
		
		public float SpeedSmoothing {get; set;}
		
		public float RotationSpeed { get; set; }
		
		public float CombatRotationSpeed { get; set; }
		
		public float InAirControlModifier { get;set; }
		
		public float JumpHeight {get;set;}
		
		public float Gravity { get; set; }

		public float MidAirSpeedModifier { get; set; }

		public float? LifePointsLimit { get; set; }
		
		public float DetectionDistance { get; set; }

		public CharacterInfo(uint id) : base(id) {}
		protected CharacterInfo() {}
	}
}
