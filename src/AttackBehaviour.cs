/*
 * Gives an NPC that has noticed a foe the ability to chase it, attack it, or flee to a waypoint.
 * FleeOrAttack starts two coroutines side by side: _FollowAndAttack sets the run state and follows
 * the foe, while _CheckDistanceBetweenNPCAndFoe checks the distance every frame and calls
 * FoeReached once the foe is within DistanceForFoeReached. FoeReached stops following and starts
 * the attack animation, which wounds the foe only if it is still within DistanceForFoeHit part-way
 * through. IsAttacking is set during the attack, which blocks waypoint movement and makes Attacks
 * report true, so new notices are ignored. A hit that the base accepts makes a living NPC that has
 * a HidingPlace flee.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Evolution.IndianHunter.Character;
using Evolution.IndianHunter.Character.NPC;
using UnityEngine;

public class AttackBehaviour : AttendiveBehaviour
{


    public float EscapePointWaitTime = 100; //sec
    protected float DistanceForFoeHit = 1.5f; //m

    public float MaxTimeToFollow = 1000;

    private Action _PlayerHit;
    /// <summary>
    /// Raised once each time a chase begins, just before the follow coroutine starts.
    /// </summary>
    private Action _FollowTarget;
    public Animation AttackAnimation;


    protected bool IsAttacking = false;
    protected bool IsFollowingAndAttacking;
    protected float DistanceForFoeReached = 1.5f;

    public event Action FollowTarget
    {
        add
        {
            _FollowTarget += value;
        }
        remove
        {
            _FollowTarget -= value;
        }
    }

    public event Action PlayerHit
    {
        add
        {
            _PlayerHit += value;
        }
        remove
        {
            _PlayerHit -= value;
        }
    }
    


    protected IEnumerator _FollowAndAttack(GameObject foe)
    {
        if (NPCPart != null)
        {
            // Set here but cleared only when the attack animation finishes, so it spans the whole
            // chase-and-attack cycle.
            IsFollowingAndAttacking = true;
            LookToFoe(foe);
            NPCPart.MovementState = MovementState.Run;
            NPCPart.Speed = 1;
            // Set before the first yield, so it is already true when FleeOrAttack starts the
            // distance checker right after this coroutine.
            IsFollowing = true;
            SetRunning(true);

            Debug.Log(name + " Following Player " + foe.name);
            if (_FollowTarget != null)
            {
                _FollowTarget();
            }

            // Runs FollowGameObject as a nested coroutine, so this coroutine waits until that
            // follow finishes.
            yield return StartCoroutine(FollowGameObject(foe, MaxTimeToFollow, 1.5f, true, false));
        }
    }

    protected virtual IEnumerator _CheckDistanceBetweenNPCAndFoe(GameObject theFoe)
    {
        if (theFoe != null)
        {
            // Ends early if the NPC starts fleeing, and FoeReached is skipped in that case.
            while (Vector3.Distance(gameObject.transform.position, theFoe.transform.position) > DistanceForFoeReached && !IsFleeing)
            {
                yield return null;
            }

            if (!IsFleeing)
            {
                FoeReached(theFoe);
            }
        }

    }

    protected virtual MovementState GetMovementStateForFollow()
    {
        return MovementState.Run;
    }


    /// <summary>
    /// Faces the foe, holds still and plays AttackAnimation, checks for a hit, then waits again
    /// before restoring state. With a 2 s clip it waits 3 s, wounds the foe if it is within
    /// DistanceForFoeHit, and waits another 3 s, so IsAttacking stays true for about 6 s.
    /// </summary>
    protected virtual IEnumerator _StartFoeReachedAnimation(GameObject foe)
    {
        if (NPCPart != null &&
            AttackAnimation != null)
        {
			// Disables NpcCharacter and sets IsAttendive for the length of the attack, so waypoint
			// movement and new alerts stay blocked.
			PrepareRestorePrePostPlayAnimationState(true);

            IsAttacking = true;
            NPCPart.Speed = 0;
            NPCPart.MovementState = MovementState.Idle;

            PlayAnimation(AttackAnimation.clip.name, false);

			yield return new WaitForSeconds(AttackAnimation.clip.length * 1.5f);
            // The distance is checked again because the foe may have moved away during the
            // wind-up, and only a foe still in range is wounded.
            if (Vector3.Distance(gameObject.transform.position, foe.transform.position) <= DistanceForFoeHit)
            {
                foe.GetComponent<CharacterBase>().Wound();
            }

            yield return new WaitForSeconds(AttackAnimation.clip.length * 1.5f);

            //restore state
            PrepareRestorePrePostPlayAnimationState(false);

            IsAttacking = false;
            IsFollowingAndAttacking = false;
            NPCPart.MovementState = MovementState.Idle;
        }
    }


    protected virtual void FoeReached(GameObject foe)
    {
        // Stops the running state and waypoint travel before the NPC turns toward the foe and
        // attacks.
        StopFollowing();

        NPCPart.ResetCurrentPath();

        LookToFoe(foe);

		StartCoroutine(_StartFoeReachedAnimation(foe));
    }

    protected IEnumerator _FleeToNewWaypoint(BisonWaypoint destinationBisonWaypoint)
    {
        SetRunning(true);

        // Setting IsFleeing blocks new notices and waypoint stepping, and it makes the distance
        // checker give up on a running chase.
        IsFleeing = true;

        SetCurrentWaypoint(destinationBisonWaypoint);

        // GotoWaypoint is stopped by name before it is started again, so only one copy runs toward
        // the new waypoint.
        StopCoroutine("GotoWaypoint");
        StartCoroutine("GotoWaypoint");

        yield return new WaitForSeconds(EscapePointWaitTime);

    }



    /// <summary>
    /// Replaces the base behaviour: it only stops running and waypoint travel, and it leaves
    /// IsFollowing as it is.
    /// </summary>
    protected override void StopFollowing()
    {
        SetRunning(false);
        StopCoroutine("GotoWaypoint");
    }


    protected override void DestinationReached(BisonWaypoint theWayPoint)
    {
		Debug.Log("DestinationReached");

		// Arriving at any waypoint ends a flee, so the NPC can notice foes and move between
		// waypoints again.
		if (IsFleeing)
        {
            IsFleeing = false;
        }

        // While a chase is still active the NPC keeps running.
        if (!IsFollowing)
        {
            SetRunning(false);
        }
    }

    protected override bool CanMoveToNextWaypoint()
    {
        // Adds IsAttacking to the base rules, so the NPC does not walk off mid-swing.
        return base.CanMoveToNextWaypoint() && !IsAttacking;
    }


    /// <summary>
    /// In this class a notice always leads to an attack. The IsFollowing guard stops repeated
    /// notices from stacking more chase coroutines.
    /// </summary>
    protected override void FleeOrAttack(GameObject theFoe)
    {
        if (!IsFollowing)
        {
			StartCoroutine(_FollowAndAttack(theFoe));
            StartCoroutine(_CheckDistanceBetweenNPCAndFoe(theFoe));
        }

    }


    protected override bool Attacks()
    {
        return IsAttacking;
    }


    protected void Flee(BisonWaypoint fleeWayPoint)
    {
        StartCoroutine(_FleeToNewWaypoint(fleeWayPoint));
    }

    public override bool WeWereHit(GameObject hitBy, GameObject which, Vector3 point, Vector3 direction)
    {
        bool ret = base.WeWereHit(hitBy, which, point, direction);

        // The NPC flees only when the base accepted the hit, a HidingPlace is assigned, and it is
        // not dead. _GetFleePoint may still pick a far waypoint when the NPC already stands
        // nearest the hiding place.
        if (ret &&
            HidingPlace != null &&
            gameObject.GetComponent<NpcCharacter>().State != CharacterState.Dead
            )
        {
            BisonWaypoint fleeWayPoint = _GetFleePoint();
            Flee(fleeWayPoint);
        }

        return ret;
    }

}
