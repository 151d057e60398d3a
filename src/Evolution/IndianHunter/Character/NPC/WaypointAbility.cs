/*
 * Moves an NPC between waypoints found by tag, and can make it follow another object. Start copies
 * the public Waypoints list into a private path list and starts the BehaveLikeWanted coroutine. In
 * that coroutine a lead picks a waypoint after a random wait and walks there through GotoWaypoint,
 * while a non-lead keeps walking to whatever _CurrentWaypoint is set until it or its lead dies.
 * Subclasses supply waypoint choice, wait times, the lead and arrival handling through the
 * abstract hooks. Player movement events are tracked in two flags that subclasses read.
 */
using Evolution.Common;
using Evolution.IndianHunter.Types;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace Evolution.IndianHunter.Character.NPC
{
	[RequireComponent(typeof(NpcCharacter))]
	public abstract class WaypointAbility : MonoBehaviour
	{
		/// <summary>
		/// When not empty, this tag overrides the tag passed to AddWaypointsToContainer.
		/// </summary>
		public string WayPointTagName = "";
		public List<BisonWaypoint> Waypoints = new List<BisonWaypoint>();

		/// <summary>
		/// Snapshot of Waypoints built in Start or SetWaypoints; later edits to Waypoints are not
		/// seen until SetWaypoints is called again.
		/// </summary>
		private PathList<BisonWaypoint> _Waypoints;

		protected BisonWaypoint _CurrentWaypoint;

		private bool _PlayerRuns;

		private bool _PlayerMoves;

		public float MinWaypointChangeWaitTime;

		public float MaxWaypointChangeWaitTime;

		protected bool DontBehaveLikeWanted;

		private float _lastWaypointChangeTimeStamp = 0;

		protected NpcCharacter _Character;

		private bool _isRunning = false;

		private bool _isFleeing = false;

		public bool IsFleeing
		{
			get { return _isFleeing; }
			set { _isFleeing = value; }
		}

		public bool IsRunning
		{
			get { return _isRunning; }
			set { _isRunning = value; }
		}

		/// <summary>
		/// Adds and removes automatically handlers
		/// </summary>
		public virtual void PlayerCharacterChanged(ICharacter oldChar)
		{
			// Unsubscribing from the old character before subscribing to the new one keeps the
			// handler from running for two characters at once.
			if (oldChar != null)
			{
				((CharacterBase)oldChar).MovementStateChanged -= PlayerMovementStateChanged;
			}

			if (EvoApplication.PlayerCharacter != null)
			{
				((CharacterBase)EvoApplication.PlayerCharacter).MovementStateChanged += PlayerMovementStateChanged;
			}
		}

		public void PlayerMovementStateChanged(CharacterBase character, MovementState state)
		{
			// Sneak counts as moving but not running, like Walk; any other state leaves both flags
			// unchanged.
			switch (state)
			{
				case MovementState.Run:
					_PlayerMoves = true;
					_PlayerRuns = true;
					break;
				case MovementState.Walk:
					_PlayerMoves = true;
					_PlayerRuns = false;
					break;
				case MovementState.Sneak:
					_PlayerMoves = true;
					_PlayerRuns = false;
					break;
				case MovementState.Idle:
					_PlayerMoves = false;
					_PlayerRuns = false;
					break;
			}
		}

		protected bool IsPlayerRunning()
		{
			return _PlayerRuns;
		}

		protected bool IsPlayerMoving()
		{
			return _PlayerMoves;
		}

		protected virtual void Awake()
		{
			// Reseeds Unity's global random generator, which every script shares, with the whole
			// seconds elapsed.
			UnityEngine.Random.seed = (int)Time.time;
		}

		public void AddWaypointsToContainer(string wayPointTagName)
		{
			GameObject[] wayPoints = GameObject.FindGameObjectsWithTag(
				WayPointTagName != "" ? WayPointTagName : wayPointTagName);
			// Waypoints is cleared only when the tag search returns an array, so a found tag with
			// no BisonWaypoint objects empties the list.
			if (wayPoints != null)
			{
				Waypoints.Clear();
				foreach (GameObject wayPoint in wayPoints)
				{
					var bisonWaypoint = wayPoint != null ? wayPoint.GetComponent<BisonWaypoint>() : null;
					if (bisonWaypoint != null)
					{
						Waypoints.Add(wayPoint.GetComponent<BisonWaypoint>());
					}
				}
			}
		}

		protected void Start()
		{
			_Character = GetComponent<NpcCharacter>();
			_Waypoints = new PathList<BisonWaypoint>(Waypoints);
			// Waypoints must be filled before Start runs, or BehaveLikeWanted is never started by
			// this path.
			if (_Waypoints.Count > 0 && DontBehaveLikeWanted == false)
			{
				// Started by name so that StopCoroutine("BehaveLikeWanted") can stop it; Unity's
				// string overload only stops coroutines started by string.
				StartCoroutine("BehaveLikeWanted");
			}

			// CosmosEntity (i.e. "EvoApplication.PlayerCharacter") is yet available on the Awake-Call
			EvoApplication.PlayerCharacterChanged += PlayerCharacterChanged;
			if (EvoApplication.PlayerCharacter != null)
			{
				((CharacterBase)EvoApplication.PlayerCharacter).MovementStateChanged += PlayerMovementStateChanged;
			}
		}

		public void SetWaypoints()
		{
			_Waypoints = new PathList<BisonWaypoint>(Waypoints);
		}

		/// <summary>
		/// Hook, Antlers uses this for example with its Overwrite
		/// </summary>
		protected virtual bool IsLead()
		{
			return true;
		}

		private IEnumerator BehaveLikeWanted()
		{
			while (_Character.State != CharacterState.Dead)
			{
				if (IsLead() == true)
				{
					float theRandom = Random.value;
					float timeToWait = 0;
					// With both inspector values at zero the subclass supplies the range; for
					// example min 2, max 6 and a random 0.25 give a wait of 2 + 0.25 * 4 = 3
					// seconds.
					if (MinWaypointChangeWaitTime == 0 && MaxWaypointChangeWaitTime == 0)
					{
						timeToWait = GetMinMaxWaypointWaitTime(true) + theRandom * (GetMinMaxWaypointWaitTime(false) - GetMinMaxWaypointWaitTime(true));
					}
					else
					{
						timeToWait = MinWaypointChangeWaitTime + theRandom * (MaxWaypointChangeWaitTime - MinWaypointChangeWaitTime);
					}

					yield return new WaitForSeconds(timeToWait);

					// Rechecked after the wait because the character may have died or started
					// fleeing meanwhile.
					if (_Character.State != CharacterState.Dead && IsFleeing == false)
					{
						if (CanMoveToNextWaypoint() == true)
						{
							BisonWaypoint theWaypoint = GetNextWaypointFromHere();

							if (theWaypoint != null)
							{
								SetCurrentWaypoint(theWaypoint);

								// Waiting on GotoWaypoint means the next random wait only starts
								// after DestinationReached has run.
								yield return StartCoroutine("GotoWaypoint");
							}
						}
					}
				}
				else
				{
					BisonExtension theLead = GetLead().GetComponent<BisonExtension>();
					if (theLead != null)
					{
						// A non-lead stays in this loop until it or its lead dies, walking to
						// whatever waypoint is set on it and idling two to five seconds while none
						// is set.
						while (theLead._Character.State != CharacterState.Dead && _Character.State != CharacterState.Dead)
						{
							if (_CurrentWaypoint == null)
							{
								yield return new WaitForSeconds(Random.Range(2f, 5f));
							}
							else if (_CurrentWaypoint != null)
							{
								if (IsFleeing == false)
								{
									yield return StartCoroutine("GotoWaypoint");
								}
								else
								{
									yield return new WaitForSeconds(Random.Range(0f, 1f));
								}
							}
						}
					}
					// Reached when the lead is gone or dead, so a new lead is looked up before the
					// outer loop repeats.
					FindLead();
				}

				yield return 0;
			}
		}

		protected void StopBehaveLikeWanted()
		{
			StopCoroutine("BehaveLikeWanted");
		}

		protected abstract BisonWaypoint GetNextWaypointFromHere();

		protected abstract float GetMinMaxWaypointWaitTime(bool isMin);

		protected abstract void DestinationReached(BisonWaypoint theWayPoint);

		protected virtual void NotMovingAnymore()
		{
		}

		virtual protected bool CanMoveToNextWaypoint()
		{
			return true;
		}

		/// <summary>
		/// Horizontal distance below which GotoWaypoint treats the waypoint as reached.
		/// </summary>
		private float _waypointDistance = 1f; //This is the rubberband shit again! It says: "Is bison close enough to the waypoint?"
		protected void SetWaypointDistance(float theDistance)
		{
			_waypointDistance = theDistance;
		}

		virtual protected bool IsNotMovingAnymore(float distance)
		{
			return false;
		}

		protected abstract GameObject GetLead();

		protected abstract void FindLead();

		protected virtual void StopFollowing()
		{
		}

		public void StopGotoWayPoint()
		{
			StopCoroutine("GotoWaypoint");
			// Unlike StopGotoWayPoint2, this also sets the destination to the current position so
			// the character halts.
			_Character.SetDestination(transform.position, 0, -1);
		}

		public void StopGotoWayPoint2()
		{
			StopCoroutine("GotoWaypoint");
		}

		protected void MoveToWaypoint(BisonWaypoint fleePoint)
		{
			SetCurrentWaypoint(fleePoint);
			// Stopping first keeps two GotoWaypoint coroutines from running at once.
			StopCoroutine("GotoWaypoint");
			StartCoroutine("GotoWaypoint");
		}
		public BisonWaypoint GetAFarWaypointFromHere(Vector3 here)
		{
			// Picks at random among the four farthest waypoints; see _GetAWaypointFromHere.
			return _GetAWaypointFromHere(here, true, 3);
		}

		public BisonWaypoint GetANearWaypointFromHere(Vector3 here)
		{
			return _GetAWaypointFromHere(here, false, 1);
		}

		public BisonWaypoint GetNearestWaypointFromHere(Vector3 here)
		{
			return _GetAWaypointFromHere(here, false, 0);
		}

		public BisonWaypoint GetFarthestWaypointFromHere(Vector3 here)
		{
			return _GetAWaypointFromHere(here, true, 0);
		}

		protected virtual void SetCurrentWaypoint(BisonWaypoint theWaypoint)
		{
			_CurrentWaypoint = theWaypoint;
			// The timestamp lets subclasses tell how long the current waypoint has been set.
			_lastWaypointChangeTimeStamp = Time.time;
		}

		public virtual void SetRunning(bool isRunning)
		{
			_isRunning = isRunning;
		}

		protected float GetLastWaypointChangeTimeStamp()
		{
			return _lastWaypointChangeTimeStamp;
		}

		private IEnumerator GotoWaypoint()
		{
			if (_CurrentWaypoint != null)
			{
				// Aims at a random point within MaxDistance of the waypoint on the horizontal
				// plane, so several NPCs do not stack on one spot.
				Vector3 p = UnityEngine.Random.insideUnitSphere * _CurrentWaypoint.MaxDistance;
				p.y = 0;
				p += _CurrentWaypoint.transform.position;
				_Character.SetDestination(p, 4, _isRunning ? 1f : 0.4f);
				
				// Sets the waypoint-position to the ground level
				p.y = 0;

				float theDistance = 0;
				// The loop ends when the character is close enough, has neither a path nor a
				// pending one, or a subclass reports it has stopped moving.
				while ((theDistance = _GetTheDistance(new Vector3(transform.position.x, 0, transform.position.z), p)) > _waypointDistance
					&& (_Character.HasPath == true || _Character.PathPending == true))
				{
					if (IsNotMovingAnymore(theDistance) == true)
					{
						break;
					}

					yield return 0; 
				}
			}

			// Runs even when _CurrentWaypoint is null, so DestinationReached must accept null.
			DestinationReached(_CurrentWaypoint);
		}

		private float _lastFollowTimeStamp = 0;
		
		private bool _TimeToReDestinate()
		{
			bool result = false;

			// Returns true at most once every 900 milliseconds, and resets the timer when it does.
			if ((int)(((Time.time - _lastFollowTimeStamp) * 1000)) >= 900)
			{
				_lastFollowTimeStamp = Time.time;
				result = true;
			}

			return result;
		}

		private bool _CharToFollowIsMoving = false;

		private IEnumerator _CheckCharacterMoves(GameObject theCharToFollow)
		{
			Vector3 oldPosition = theCharToFollow.transform.position;
			while (true)
			{
				// Sampled once per second, so "moving" means the position changed since the
				// previous sample.
				if (Vector3.Distance(theCharToFollow.transform.position, oldPosition) > 0)
				{
					_CharToFollowIsMoving = true;
				}
				else
				{
					_CharToFollowIsMoving = false;
				}
				oldPosition = theCharToFollow.transform.position;

				yield return new WaitForSeconds(1f);
			}
		}

		protected bool IsFollowing;
		
		public IEnumerator FollowGameObject(GameObject theCharToFollow, float maxTimeToFollow, float maxDistance, bool gameObjectMoves, bool doFollowWithRubberBand)
		{
			float startTime = Time.time;

			IsFollowing = true;
			StopCoroutine("GotoWaypoint");

			StartCoroutine("_CheckCharacterMoves", theCharToFollow);

			_Character.SetDestination(theCharToFollow.transform.position, 0.2f, _isRunning ? 1f : 0.4f);

			// With doFollowWithRubberBand set the loop never ends on its own and must be stopped
			// from outside, which skips the cleanup below.
			while ((_GetTheDistance(theCharToFollow.transform.position, _Character.transform.position) > maxDistance
				&& (Time.time - startTime < maxTimeToFollow))
				|| doFollowWithRubberBand == true)
			{
				if (_CharToFollowIsMoving == true)
				{
					// The destination is refreshed only while the target has moved within the last
					// second, and no more than about once per 0.9 seconds.
					if (gameObjectMoves == true && _TimeToReDestinate() == true)
					{
						#region special handling for the BughutRun after Swampfever
						if (doFollowWithRubberBand == true || StateManager.LevelStates.Level.LevelID == LevelID.BhuteaClearningFollow)
						{
							// Targets a point offset by (1, 0, 1) from the followed object instead
							// of its exact position.
							_Character.SetDestination(theCharToFollow.transform.position - new Vector3(1, 0, 1), 0.2f, _isRunning ? 1f : 0.4f);
						}
						else
						{
							_Character.SetDestination(theCharToFollow.transform.position, 0.2f, _isRunning ? 1f : 0.4f);
						}
						#endregion
					}
				}
				
				yield return 0;
			}

			// Stops the movement sampler started above; IsFollowing stays true if this coroutine
			// is stopped before reaching here.
			StopCoroutine("_CheckCharacterMoves");

			StopFollowing();
			IsFollowing = false;
		}

		private float _GetTheDistance(Vector3 from, Vector3 to)
		{
			float distance = Vector3.Distance(from, to);

			return distance;
		}

		/// <summary>
		/// Sorts the waypoints so that the wanted end is last, then picks from the last chooseOneOf
		/// + 1 entries; the list needs more than chooseOneOf entries, otherwise the result is null.
		/// </summary>
		private BisonWaypoint _GetAWaypointFromHere(Vector3 here, bool isFarthestWaypoint, int chooseOneOf)
		{
			BisonWaypoint result = null;

			int chooseFromRange = chooseOneOf;
			List<BisonWaypoint> bisonWaypoints = new List<BisonWaypoint>();
			for (int i = 0; i < _Waypoints.Count; i++)
			{
				bisonWaypoints.Add(_Waypoints.GetAt(i));
			}

			// Distances are measured from this object's own transform position.
			BisonWaypointDistanceComparer bisonWaypointDistanceComparer = new BisonWaypointDistanceComparer(transform.position, isFarthestWaypoint);

			bisonWaypoints.Sort(bisonWaypointDistanceComparer);

			if (bisonWaypoints.Count > 0 && bisonWaypoints.Count > chooseFromRange)
			{
				// Rounding makes the two end indices half as likely; with chooseOneOf 3, index 0
				// comes from values below 1/6 and index 3 from values of 5/6 and above.
				int index = (int)Mathf.Round(Random.value * chooseFromRange);

				result = bisonWaypoints.ElementAt(bisonWaypoints.Count - 1 - index);
			}

			return result;
		}

		private class BisonWaypointDistanceComparer : IComparer<BisonWaypoint>
		{
			#region Attribues
			private Vector3 _bisonPosition = Vector3.zero;
			private bool _useFarestWaypoint;
			#endregion

			public BisonWaypointDistanceComparer(Vector3 bisonPosition, bool useFarestWaypoint)
			{
				_bisonPosition = bisonPosition;
				_useFarestWaypoint = useFarestWaypoint;
			}

			#region IComparer<BisonWaypoint> Members
			/// <summary>
			/// In farthest mode this sorts by ascending distance, putting the farthest waypoint
			/// last; otherwise it sorts by descending distance, putting the nearest last.
			/// </summary>
			public int Compare(BisonWaypoint lhs, BisonWaypoint rhs)
			{
				#region handle _useFarestWaypoint
				if (_useFarestWaypoint == true)
				{
					if (Vector3.Distance(lhs.transform.position, _bisonPosition) < Vector3.Distance(rhs.transform.position, _bisonPosition))
					{
						return -1;
					}
					else if (Vector3.Distance(lhs.transform.position, _bisonPosition) == Vector3.Distance(rhs.transform.position, _bisonPosition))
					{
						return 0;
					}
					else
					{
						return 1;
					}
				}
				else
				{
					if (Vector3.Distance(lhs.transform.position, _bisonPosition) < Vector3.Distance(rhs.transform.position, _bisonPosition))
					{
						return 1;
					}
					else if (Vector3.Distance(lhs.transform.position, _bisonPosition) == Vector3.Distance(rhs.transform.position, _bisonPosition))
					{
						return 0;
					}
					else
					{
						return -1;
					}
				}
				#endregion
			}
			#endregion
		}
	}
}
