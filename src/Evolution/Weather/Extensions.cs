/*
 * Extension methods on Transform that convert between spherical coordinates and Cartesian
 * positions. The polar angle is measured from the +y axis, and the azimuth is measured around it
 * from +z toward +x.
 */
using UnityEngine;


namespace Evolution.Weather
{
	public static class Extensions
	{
		public static void SphericalToCartesianLocal(this Transform trans, float radius, float polar, float azimuth)
		{
			Vector3 outCart = new Vector3();

			float a = radius * Mathf.Sin(polar);
			outCart.x = a * Mathf.Sin(azimuth);
			outCart.y = radius * Mathf.Cos(polar);
			outCart.z = a * Mathf.Cos(azimuth);
			// A NaN component leaves the transform where it was, so bad angles or radius never
			// move it.
			if(float.IsNaN(outCart.x)||float.IsNaN(outCart.y)||float.IsNaN(outCart.z))
			{
				return;
			}
			trans.localPosition = outCart;
			return;
		}

		public static void SphericalToCartesian(this Transform trans, float radius, float polar, float azimuth)
		{
			Vector3 outCart = new Vector3();

			float a = radius * Mathf.Sin(polar);
			outCart.x = a * Mathf.Sin(azimuth);
			outCart.y = radius * Mathf.Cos(polar);
			outCart.z = a * Mathf.Cos(azimuth);
			if(float.IsNaN(outCart.x)||float.IsNaN(outCart.y)||float.IsNaN(outCart.z))
			{
				return;
			}
			trans.position = outCart;
			return;
		}

		public static void CartesianToSpherical(this Transform t, Vector3 worldPos, out float radius, out float elevation, out float azimuth)
		{
			Vector3 local = t.InverseTransformPoint(worldPos);
			radius = Mathf.Sqrt(local.x * local.x + local.y * local.y + local.z * local.z);
			// This is the angle from local +y in degrees, not above the horizon: (0,1,0) gives 0
			// and (0,0,1) gives 90.
			elevation = Mathf.Rad2Deg * Mathf.Acos(local.y / radius);
			azimuth = Mathf.Rad2Deg * Mathf.Atan2(local.x, local.z);
		}


	}
}
