using System.Collections;
using UnityEngine;

namespace Evolution.IndianHunter.Character.NPC
{
	/// <summary>
	/// Horse that wanders and flees between its waypoints like any escaping animal. It can be sent
	/// to an object, sent to its farthest waypoint, and in level 12 follows the player. A
	/// character with this component counts as a horse (CharacterBase.IsHorse).
	/// </summary>
	[RequireComponent(typeof(NpcCharacter))]
	public class HorseExtension : EscapeBehaviour
	{
		/// <summary>
		/// Set to make the horse follow the player; Update starts the follow and StopFollowingPlayer
		/// clears the flag.
		/// </summary>
		public bool ShouldFollowPlayerInLevel12;

		/// <summary>
		/// How far behind the player a following horse stops.
		/// </summary>
		private const float FOLLOW_DISTANCE = 3f;

		protected override void Awake()
		{
			base.Awake();
			// WayPointTagName, when set, wins over this tag.
			AddWaypointsToContainer("MustangWaypoint");
		}

		private void Update()
		{
			base.Update();

			if (ShouldFollowPlayerInLevel12 && !IsFollowing && EvoApplication.PlayerCharacter != null)
			{
				StartCoroutine("_FollowPlayer");
			}
		}

		/// <summary>
		/// Runs to the waypoint farthest from here. With no waypoints there is none and the flee
		/// ends at once.
		/// </summary>
		public void FleeToFarthestWaypoint()
		{
			FleeToNewWaypoint(GetFarthestWaypointFromHere(transform.position));
		}

		/// <summary>
		/// Ends the follow and drops the current path, so the horse stops where it is.
		/// </summary>
		public void StopFollowingPlayer()
		{
			ShouldFollowPlayerInLevel12 = false;
			StopCoroutine("_FollowPlayer");
			IsFollowing = false;
			NPCPart.ResetCurrentPath();
		}

		/// <summary>
		/// Sends the horse to target's current position and ends its wandering, so it stays there.
		/// </summary>
		public void SetDestination(GameObject target)
		{
			StopBehaveLikeWanted();
			StopGotoWayPoint2();
			NPCPart.SetDestination(target.transform.position, 0.2f, IsAlwaysRunning ? 1f : 0.4f);
		}

		/// <summary>
		/// Once a second, while the player is farther than FOLLOW_DISTANCE, heads at full speed for
		/// the point FOLLOW_DISTANCE short of the player. IsFollowing keeps the wander loop from
		/// picking waypoints meanwhile.
		/// </summary>
		private IEnumerator _FollowPlayer()
		{
			IsFollowing = true;

			while (ShouldFollowPlayerInLevel12 && EvoApplication.PlayerCharacter != null)
			{
				Vector3 player = ((CharacterBase)EvoApplication.PlayerCharacter).transform.position;
				if (Vector3.Distance(player, transform.position) > FOLLOW_DISTANCE)
				{
					NPCPart.SetDestination(player + (transform.position - player).normalized * FOLLOW_DISTANCE, 0.2f, 1f);
				}

				yield return new WaitForSeconds(1f);
			}

			IsFollowing = false;
		}
	}
}
