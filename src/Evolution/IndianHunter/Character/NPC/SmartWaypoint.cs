/*
 * Adds an animation name to a waypoint, drawn with the same gizmo.
 */
using UnityEngine;

namespace Evolution.IndianHunter.Character.NPC
{
	public class SmartWaypoint : BisonWaypoint
	{
		public string AnimationToPlay;
		
		void OnDrawGizmos()
		{
			Gizmos.DrawWireSphere(transform.position, MaxDistance);
		}
	}
}
