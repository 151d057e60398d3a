/*
 * Holds a radius, an action and an action time for a point, and draws the radius as a wire sphere
 * in the editor.
 */
using UnityEngine;


namespace Evolution.IndianHunter.Character.NPC
{
public class BisonWaypoint : MonoBehaviour
{
	public float MaxDistance = 5.0f;
	public float ActionTime = 0.0f;
	public ActionEnum Action;

	void OnDrawGizmos()
	{
		Gizmos.DrawWireSphere(transform.position, MaxDistance);
	}
}
}
