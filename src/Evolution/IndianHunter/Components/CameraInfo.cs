/*
 * Holds camera tuning numbers (look-at distance and offsets, PC yaw and pitch modifiers, pitch
 * limits, vertical shift) in a ComponentInfo identified by a uint id. All properties are plain
 * setters with no range checks.
 */
using Evolution.Components;

namespace Evolution.IndianHunter.Components
{
	public class CameraInfo : ComponentInfo
	{
		public float LookAtDistance { get; set; }
		
		public float LookAtVerticalOffset { get; set; }
		
		public float PlayerOffsetLimit { get; set; }
		
		public float HorizontalOffset { get; set; }
		
		public float PCYawModifier { get; set; }

		public float PCPitchModifier { get; set; }

		public float CameraPitchLowerLimit { get; set; }

		public float CameraPitchUpperLimit { get; set; }

		public float CameraVerticalShift { get; set; }

		public CameraInfo(uint id) : base(id){}
		protected CameraInfo() {}
	}
}
