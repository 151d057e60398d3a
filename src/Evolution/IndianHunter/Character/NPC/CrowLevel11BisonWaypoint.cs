using UnityEngine;

namespace Evolution.IndianHunter.Character.NPC
{
	/// <summary>
	/// Level 11 crow waypoint: on arrival the crow faces LookAtDirection (unless zero) and, when
	/// SitTransform is set, snaps to its position and rotation.
	/// </summary>
	public class CrowLevel11BisonWaypoint : BisonWaypoint
	{
		/// <summary>
		/// Offset from the waypoint position; the gizmo draws it as a line.
		/// </summary>
		public Vector3 LookAtDirection;
		public Transform SitTransform;

		void OnDrawGizmos()
		{
			Gizmos.DrawWireSphere(transform.position, MaxDistance);
			Gizmos.DrawLine(transform.position, transform.position + LookAtDirection);
		}
	}
}
