using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using Evolution.IndianHunter.Types;
using Evolution.IndianHunter.Character.NPC.AI;

/// <summary>
/// Escape behaviour is just what its name indicates, this scripted behaviour makes an NPC
/// runaway of any situation that is considered a threat by the NPC's belief.
/// </summary>
public class EscapeBehaviour:AttendiveBehaviour{
	/// <summary>
	/// The belongs to refugee group tag.
	/// </summary>
	public string BelongsToRefugeeGroupTag = "";
	/// <summary>
	/// Wether or not this NPC is constantly running
	/// </summary>
	public bool IsAlwaysRunning=true;

	/// <summary>
	/// Marks the flee target, so DestinationReached can tell it apart from ordinary waypoints on
	/// the way.
	/// </summary>
	private Evolution.IndianHunter.Character.NPC.BisonWaypoint _currentFleeBisonWaypoint;

	/// <summary>
	/// empty refugees-container and fill it with all refugee-members
	/// </summary>
	private void _FillRefugeesContainer ()
	{
		//safecheck
		if (this.BelongsToRefugeeGroupTag.Length > 0) {
			//get all refugees
			GameObject[] ReguGOs = GameObject.FindGameObjectsWithTag(this.BelongsToRefugeeGroupTag);
			//check if there are some
			if (ReguGOs != null) {
				// This object carries the same tag, so it ends up in the list too, and
				// TellTheOthersToFleeToFleePoint skips it.
				foreach (var curRefu in ReguGOs) { 
					//add the herd members in our collection
					if (curRefu != null) {
						// Objects without EscapeBehaviour add a null entry, which the flee
						// broadcast checks for.
						this.Refugees.Add(curRefu.GetComponent<EscapeBehaviour>());
					}
				}
			}
		}
	}

	/// <summary>
	/// If we found a escape point, we tell all others to escape also to this point
	/// </summary>
	protected void TellTheOthersToFleeToFleePoint(Evolution.IndianHunter.Character.NPC.BisonWaypoint fleePoint)
	{
		foreach (var curRefugee in this.Refugees) {
			//dont tell yourself again :-)
			if (curRefugee != this) {
				if (curRefugee != null) {
					// The base FleeToNewWaypoint does its work and returns null; an iterator
					// override (PrairieDogExtension) runs here as a coroutine.
					IEnumerator flee = curRefugee.FleeToNewWaypoint(fleePoint);
					if (flee != null) {
						this.StartCoroutine(flee);
					}
				}
			}
		}
	}

	protected override void Awake()
	{
		base.Awake();

		//check if there are some other refugees in the scene
		this._FillRefugeesContainer();
		
	}

	#region Flee
	/// <summary>
	/// Flee to the given waypoint
	/// </summary>
	/// <param name="newBisonWaypoint">New waypoint.</param>
	protected virtual IEnumerator FleeToNewWaypoint(Evolution.IndianHunter.Character.NPC.BisonWaypoint newBisonWaypoint)
	{
		//set flag
		this.SetRunning(true);

		//fleepoint is found
		this.IsFleeing = true;

		// The waypoint is set before GotoWaypoint restarts, so the new run heads for the flee
		// point.
		this.SetCurrentWaypoint(newBisonWaypoint);
		this._currentFleeBisonWaypoint = newBisonWaypoint;

		// Stopping first prevents two GotoWaypoint runs from steering the same NPC.
		this.StopCoroutine("GotoWaypoint");
		this.StartCoroutine("GotoWaypoint");
		// Returning null means the work already happened synchronously; StartCoroutine on this
		// result then has nothing to run.
		return null;
	}

	protected virtual void Flee()
	{
		// Ignores threats while already fleeing, so the flee target does not change halfway.
		if (!this.IsFleeing) {
			//get nearest waypoint to our position
			Evolution.IndianHunter.Character.NPC.BisonWaypoint fleeP = this._GetFleePoint();
			
			//try to escape, only when we havent found our fleepoint already
			this.FleeToNewWaypoint(fleeP);
		}
	}

	protected override void FleeOrAttack(GameObject theFoe)
	{
		this.Flee();
	}



	protected virtual bool DoFleeOnHit()
	{
		return true;
	}

	public override bool WeWereHit(GameObject hitBy, GameObject which, Vector3 point, Vector3 direction)
	{
		Boolean res = base.WeWereHit(hitBy, which, point, direction);

		if (res && this.DoFleeOnHit())
		{
			// A hit sends the NPC to the farthest waypoint even while it is already fleeing,
			// replacing the current flee target.
			this.FleeToNewWaypoint(this.GetFarthestWaypointFromHere(this.gameObject.transform.position));
		}

		return res;
	}
	#endregion

	protected override void DestinationReached(Evolution.IndianHunter.Character.NPC.BisonWaypoint theWayPoint)
	{
		//are we fleeing?
		if (this.IsFleeing) {
			//is it the fleewayoint already or a regular one?
			if (theWayPoint == this._currentFleeBisonWaypoint) {
				// Fleeing ends only at the flee waypoint itself; reaching other waypoints along
				// the way keeps the NPC running.
				this.IsFleeing = false;
				//stop animation to idle
				this.SetRunning(false);
			}
		}
	}

	/// <summary>
	/// All the refugees item, fill this array from manager
	/// </summary>
	private List<EscapeBehaviour> Refugees = new List<EscapeBehaviour>();
}
