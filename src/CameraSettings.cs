using System;
using UnityEngine;

/// <summary>
/// The camera component is serialized.  This part of the component
/// is used to configure the camera.
/// </summary>
[Serializable]
public class CameraSettings
	{
		public Transform Target;
		public Vector3 Offset;
		public float RotationSmooth;
		public float MoveSmooth;
		public float OrbitSpeed;
		
		public float Radius;
		public float Elevation;
		public float MinDistance;

		
		/// <summary>
		/// Shallow copy: the clone shares the same Target transform, while the value fields and
		/// Offset are copied independently.
		/// </summary>
		public CameraSettings Clone()
		{
			return (CameraSettings) MemberwiseClone();
		}

		/// <summary>
		/// Resets the offset, smoothing and orbit speed of the camera settings to zero.
		/// </summary>
		public void Reset()
		{
			// Target, Radius, Elevation and MinDistance are left as they are.
			Offset = Vector3.zero;
			RotationSmooth = 0;
			MoveSmooth = 0;
			OrbitSpeed = 0;
		}

		public override string ToString()
		{
			// Throws if Target is null, since Target.name is read without a check.
			return string.Format(
				"Target: {0}, Offset {1}, RotationSmooth: {2}, MoveSmooth: {3}, OrbitSpeed: {4}, Radius: {5}, Elevation: {6}, MinDistance {7}",
				Target.name, Offset, RotationSmooth, MoveSmooth, OrbitSpeed, Radius, Elevation, MinDistance);
		}
	}
