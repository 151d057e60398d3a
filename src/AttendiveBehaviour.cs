/*
 * Base for NPCs that react to a foe they see, hear or smell. Every sense goes through
 * ReactAsFoeWasNoticed, which starts the BeAttendive coroutine by name only when the NPC is idle
 * and more than 0.5 s has passed since the last notice. BeAttendive faces the foe, disables
 * NpcCharacter and marks IsAttendive. It then replays a randomly chosen alert animation until
 * ShouldStayAttendive ends the alert, either because the foe came closer, which hands over to the
 * subclass's FleeOrAttack, or because the animation time ran out, which returns the NPC to idle. A
 * hit stops the alert by name and restores state. On the first Update the animation controller is
 * also switched to random idle clip positions.
 */
using System.Collections;
using System.Collections.Generic;
using Evolution.IndianHunter.Character;
using Evolution.IndianHunter.Character.NPC;
using UnityEngine;

public abstract class AttendiveBehaviour : NPCBaseWithBodyParts, ISeeSenseCallback, IHearSenseCallback, ISmellSenseCallback
{
    public List<Animation> AttendiveAnimations = new List<Animation>();
    public BisonWaypoint HidingPlace;
    /// <summary>
    /// Holds the index picked on the previous call, so the first alert always uses element 0.
    /// </summary>
    private int _RandomAttendiveAnimationIndex;
    protected float approachThreshold = 2f;
    /// <summary>
    /// Time.time of the last accepted notice, used to ignore notices that come less than 0.5 s
    /// apart.
    /// </summary>
    protected float _LastNoticeTimeStamp;
    private bool _UseRandomIdleAnimationsSet = false;

    protected NpcCharacter NPCPart;
    protected bool IsAttendive;
    /// <summary>
    /// Set by ShouldStayAttendive and read when BeAttendive ends, to choose between FleeOrAttack
    /// and idle.
    /// </summary>
    protected bool DoFleeOrAttack;

    //	a noticing npc can either flee or attack
    protected abstract void FleeOrAttack(GameObject theFoe);


    protected override void Awake()
    {
        base.Awake();

        NPCPart = gameObject.GetComponent<NpcCharacter>();
    }


    protected void Update()
    {
        // Runs the base Update first, then the one-time animation setup.
        base.Update();

        _InitializeRandomIdleAninmations();
    }

    public void HasSeen(GameObject who)
    {
        ReactAsFoeWasNoticed(who);
    }

    public void HasHeard(GameObject who)
    {
        //	react only if player is moving
        if (this.IsPlayerMoving())
        {
            ReactAsFoeWasNoticed(who);
        }
    }

    public void HasSmelled(GameObject who)
    {
        ReactAsFoeWasNoticed(who);
    }

    private void _InitializeRandomIdleAninmations()
    {
        if (!_UseRandomIdleAnimationsSet)
        {
            NPCAnimationController theAnimationController = GetComponent<NPCAnimationController>();
            if (theAnimationController != null)
            {
                theAnimationController.UseRandomIdleClipPosition = true;
            }

            // The flag is set even when no controller is found, so the lookup is tried only once.
            _UseRandomIdleAnimationsSet = true;
        }
    }
    protected void PlayAnimation(string animationName, bool isIdle)
    {
        NPCAnimationController animationController = GetComponent<NPCAnimationController>();

        if (animationController != null)
        {
            animationController.PlayAnimation(animationName, isIdle);
        }
    }

    /// <summary>
    /// Returns the animation at the stored index and then picks the index for the next call. The
    /// int overload of Random.Range excludes its upper bound, so with 3 animations the next index
    /// is 0, 1 or 2.
    /// </summary>
    protected Animation _GetRandomAttendiveAnimation()
    {
        Animation result = null;

        if (AttendiveAnimations != null &&
            AttendiveAnimations.Count > 0)
        {
            result = AttendiveAnimations[_RandomAttendiveAnimationIndex];
            _RandomAttendiveAnimationIndex = UnityEngine.Random.Range(0, AttendiveAnimations.Count) % AttendiveAnimations.Count;
        }

        return result;
    }

    /// <summary>
    /// true disables NpcCharacter and sets IsAttendive; false undoes both. The attack animation
    /// uses this too, so IsAttendive is also true while attacking.
    /// </summary>
    protected void PrepareRestorePrePostPlayAnimationState(bool doPrepare)
    {
        GetComponent<NpcCharacter>().enabled = !doPrepare;
        IsAttendive = doPrepare;
    }



    protected virtual IEnumerator BeAttendive(GameObject foe)
    {
        if (NPCPart != null &&
            !IsAttendive
            )
        {
            LookToFoe(foe);
            PrepareRestorePrePostPlayAnimationState(true);
            
            Animation anim = _GetRandomAttendiveAnimation();
            // The alert lasts one clip length from now unless the foe closes in first.
            float timeStampAwareAnimEnds = Time.time + anim.clip.length;
            float initialDistanceToFoe = Vector3.Distance(gameObject.transform.position, foe.transform.position);

            while (ShouldStayAttendive(foe, timeStampAwareAnimEnds, initialDistanceToFoe))
            {
                // The state is polled once a second, and the clip is restarted whenever it has
                // stopped, so the alert pose holds for the whole window.
                if (!animation.IsPlaying(anim.clip.name))
                {
                    PlayAnimation(anim.clip.name, false);
                }

                yield return new WaitForSeconds(1f);
            }

            PrepareRestorePrePostPlayAnimationState(false);

            if (DoFleeOrAttack)
            {
                FleeOrAttack(foe);
            }
            else
            {
                PlayAnimation("", true);
            }

            // Cleared so that an earlier approach does not carry over into the next alert.
            DoFleeOrAttack = false;
        }
    }


    /// <summary>
    /// Ends the alert when the foe has come at least approachThreshold closer than it was at the
    /// start, or when the animation window has passed. Example: starting 10 m away with threshold
    /// 2, the foe at 8 m or nearer sets DoFleeOrAttack; otherwise the alert ends calmly once
    /// Time.time reaches timeStampAwareAnimEnds.
    /// </summary>
    protected virtual bool ShouldStayAttendive(GameObject foe, float timeStampAwareAnimEnds, float initialDistanceToFoe)
    {
        bool ret = true;
        float distance = Vector3.Distance(gameObject.transform.position, foe.transform.position);
        if (distance <= initialDistanceToFoe - approachThreshold)
        {
            DoFleeOrAttack = true;
            ret = false;
        }
        else if (Time.time - timeStampAwareAnimEnds >= 0)
        {
            DoFleeOrAttack = false;
            ret = false;
        }

        return ret;
    }

    


    protected void LookToFoe(GameObject foe)
    {
        // StopGotoWayPoint is called first so waypoint travel does not turn the NPC away again.
        if (NPCPart != null && foe != null)
        {
			StopGotoWayPoint();
            Vector3 lookVec = foe.transform.position - gameObject.transform.position; 
            lookVec.Normalize();
            // The look vector keeps any height difference, so the NPC can pitch as well as turn.
            Quaternion rot = Quaternion.LookRotation(lookVec, Vector3.up);
            transform.rotation = rot;
        }

    }



    protected virtual void ReactAsFoeWasNoticed(GameObject foe)
    {
        // A notice is ignored while the NPC is fleeing, attacking, following or already alert, or
        // within 0.5 s of the last accepted notice.
        if (!IsFleeing &&
            !Attacks() &&
            (Time.time - _LastNoticeTimeStamp) > 0.5 &&
            !IsFollowing &&
            !IsAttendive
            )
        {
            StartCoroutine("BeAttendive", foe);
            _LastNoticeTimeStamp = Time.time;
        }
    }

    public BisonWaypoint _GetFleePoint()
    {
        BisonWaypoint result = null;

        // The NPC heads for the hiding place unless it is already the nearest waypoint, and
        // otherwise falls back to a far waypoint.
        if (HidingPlace != null &&
            GetNearestWaypointFromHere(gameObject.transform.position) != HidingPlace)
        {
            result = HidingPlace;
        }
        else
        {
            result = GetAFarWaypointFromHere(gameObject.transform.position);
        }

        return result;
    }


    protected virtual void DoBeforeFleeOrAttackWork()
    {
        //restore state
        PrepareRestorePrePostPlayAnimationState(false);
    }


    protected override bool CanMoveToNextWaypoint()
    {
        // Each of these states stops the NPC from stepping between waypoints: following, alert,
        // fleeing or dead.
        return !IsFollowing &&
            !IsAttendive &&
            !IsFleeing &&
            !(gameObject.GetComponent<NpcCharacter>().State == CharacterState.Dead)
            ;
    }

    protected virtual bool Attacks()
    {
        return false;
    }

    public override bool WeWereHit(GameObject theHitBodyPart, GameObject theCollider, Vector3 thePoint, Vector3 direction)
    {
        bool ret = base.WeWereHit(theHitBodyPart, theCollider, thePoint, direction);

        if (IsAttendive)
        {
            // The alert coroutine is started by name, so stopping it by name ends it; the state
            // reset below clears IsAttendive.
            StopCoroutine("BeAttendive");
            PrepareRestorePrePostPlayAnimationState(false);
        }

        return ret;
    }

}
