/*
 * Marks a waypoint in the scene view with a red sphere of radius 1.
 */
using UnityEngine;
using Evolution.Quests;

public class QuestWaypoint : MonoBehaviour 
{

	void Awake() 
	{
	}
	
	void OnDrawGizmos () 
	{
		Gizmos.color = Color.red;
		Gizmos.DrawSphere (transform.position, 1f);
	
	}
}
