/*
 * Extends the waypoint with a look direction and a sit transform; the editor gizmo also draws a
 * line from the point along LookAtDirection.
 */
using UnityEngine;

namespace Evolution.IndianHunter.Character.NPC
{
	public class NpcLevel12BisonWaypoint : BisonWaypoint  
	{
		enum CharacterWaypoint
		{
			Chayton,
			Akecheta
		};
		
		public Vector3 LookAtDirection;
		public Transform SitTransform;
		
		
		void OnDrawGizmos()
		{
			Gizmos.DrawWireSphere(transform.position, MaxDistance);
			Gizmos.DrawLine(transform.position, transform.position + LookAtDirection);
		}
	}
}
