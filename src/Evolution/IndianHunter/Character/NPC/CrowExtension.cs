/*
 * Adds level-specific behaviour to the Crow NPC on top of AttackBehaviour, choosing each path from
 * the level ID that StateManager reports at the moment of the call. In levels 6 and 12 a flee or
 * attack request makes him run to a horse's mount point and wait until StopFollowing moves his
 * state to mounting. He then plays a mount animation, parents himself to the horse and sends it,
 * plus any listed extra horses, fleeing. In level 11 he walks between camp waypoints; each
 * waypoint reached by a known name sets a state that picks an animation sequence, and while a
 * sequence plays, automatic idle is off, which blocks moving to the next waypoint. A static
 * distance event, subscribed in Awake and dropped in OnDestroy, marks the player as caught in
 * level 11 and, when a crow reached the player, tears down the AI and loops the attack animation.
 */
#region

using System;
using System.Collections;
using System.Collections.Generic;
using Evolution.IndianHunter.Character.Player;
using Evolution.IndianHunter.Quests.Conditions;
using Evolution.IndianHunter.Types;
using UnityEngine;
using Random = UnityEngine.Random;

#endregion

namespace Evolution.IndianHunter.Character.NPC
{
    /// <summary>
    /// Unity adds an NpcCharacter when this component is added without one; the code below disables
    /// it by GetComponent and, in level 11, destroys it.
    /// </summary>
    [RequireComponent(typeof (NpcCharacter))]
    public class CrowExtension : AttackBehaviour
    {
        /// <summary>
        /// The default comes from the IHData singleton when the component instance is created; a
        /// value serialized in the Inspector replaces it. Objects whose layer bit is set in this
        /// mask get a MoveOutOfWay message on contact.
        /// </summary>
        public LayerMask DontPushNpcAtLayer = IHData.Instance.DontPushLayer;
        /// <summary>
        /// Stop distance handed to FollowGameObject while running to Level6HorseMountPoint; once
        /// within it the follow coroutine can finish.
        /// </summary>
        public float MaximumHorseMountDistance = 0.8f;

        
        public List<GameObject> CollisionBodyParts;
        
        /// <summary>
        /// Level 11 return point after idling at the pee, watch or horse waypoints; while it is
        /// null, GetNextWaypointFromHere returns null.
        /// </summary>
        public BisonWaypoint HomeBisonWaypoint;
        /// <summary>
        /// The horse used for escape in both level 6 and level 12; mounting reads its
        /// CharacterController, LocalAvoidance, HorseExtension and RidingAnimationController.
        /// </summary>
        public GameObject Level6Horse;
        /// <summary>
        /// The crow becomes a child of this transform on mounting; when it is null,
        /// _MountOnHorseAndFlee changes nothing.
        /// </summary>
        public GameObject Level6HorseBody;
        /// <summary>
        /// Its position is where the crow is placed before mounting, and its forward, flattened to
        /// the ground plane, is the direction he faces.
        /// </summary>
        public GameObject Level6HorseMountPoint;
        /// <summary>
        /// Played through _PlayAnimation between turning to the horse and parenting to it.
        /// </summary>
        public Animation Level6MountAnimation;
        public Animation DismountAnimation;

        /// <summary>
        /// Each non-null horse here is sent to its farthest waypoint when the crow flees; null
        /// entries are skipped.
        /// </summary>
        public List<HorseExtension> Level6OtherHorsesToFleeWithUs;
        /// <summary>
        /// Not initialised, so it starts at the first enum member, IsIdleAtHorses, which is the
        /// state FleeOrAttack checks in level 12.
        /// </summary>
        private CrowMovementStateLevel12 _CurrentMovementStateLevel12;
        
        #region Movement States

        /// <summary>
        /// Starts at the first member, IsIdleAtUnjured, the only level 6 state in which
        /// FleeOrAttack starts the horse escape.
        /// </summary>
        private CrowMovementStateLevel06 _CurrentMovementStateLevel06;
        /// <summary>
        /// Level 11 starts seated at the camp fire; DestinationReached overwrites this for known
        /// waypoint names.
        /// </summary>
        private CrowMovementStateLevel11 _CurrentMovementStateLevel11 = CrowMovementStateLevel11.IsAtCampFireSitting;
        
        /// <summary>
        /// Set once the level 11 distance event fires; afterwards destination animations are
        /// skipped, _PlayAnimation leaves automatic idle off and CanMoveToNextWaypoint no longer
        /// blocks.
        /// </summary>
        private bool caughtChaytonLVL11;
        
        #endregion


        #region Animation Sequences

        //############################################# LEVEL 11 ##########
        private string[] _WatchAnimationSequence = new[]
                                                   {
                                                       "CrowGestureB_runter"
                                                       , "CrowGestureB",
                                                       "CrowGestureB_nachlinks"
                                                       , "CrowGestureB_links",
                                                       "CrowGestureB_links_zurueck"
                                                       , "CrowGestureB_nachrechts",
                                                       "CrowGestureB_rechts"
                                                       , "CrowGestureB_rechts_zurueck",
                                                       "CrowGestureB_hoch"
                                                   };

        /// <summary>
        /// Every name in these arrays is looked up with animation.GetClip, and the clip's name and
        /// length are read, so each entry has to match a clip on this object's Animation.
        /// </summary>
        private string[] _CookAnimationSequence = new[]
                                                  {
                                                      "CrowSitSitdown"
                                                      , "CrowSit"
                                                      , "CrowSit"
                                                      , "CrowSitGetup",
                                                  };

        /// <summary>
        /// Entries containing "Carve" toggle CarvingTools before and after their clip, so the tools
        /// are switched on for each carve clip and back off when it ends.
        /// </summary>
        private string[] _CarveAnimationSequence = new[]
                                                   {
                                                       "CrowSitSitdown"
                                                       , "CrowSit"
                                                       , "CrowSitCarveStart",
                                                       "CrowSitCarve"
                                                       , "CrowSitCarve",
                                                       "CrowSitCarveBlow"
                                                       , "CrowSitCarve"
                                                       , "CrowSitCarve",
                                                       "CrowSitCarveBlow"
                                                       , "CrowSitCarve"
                                                       , "CrowSitCarveEnd"
                                                       , "CrowSitGetup"
                                                   };

        /// <summary>
        /// Played after arriving at the waypoint named IdleCampFireWP.
        /// </summary>
        private string[] _IdleCampFireAnimationSequence = new[]
                                                          {
                                                              "IdleA", "handwarm", "IdleBSitdown",
                                                              "IdleB", "IdleB", "IdleBGetup",
                                                              "handwarm", "handwarm"
                                                          };


        /// <summary>
        /// Played at IdleHorsesWP; the next line's clips are played at PeeWP.
        /// </summary>
        private string[] _IdleAtHorsesClipsToPlay = new[] {"IdleA", "rating_pos", "rating_pos"};
        private string[] _PeeClipsToPlay = new[] {"CrowGestureA", "CrowGestureA"};


        #endregion

        /// <summary>
        /// This GameObject are Carve tools and will be displayed or hidden at certain animations , 
        /// eg. Carving with Kinife etc.
        /// </summary>
        public GameObject[] CarvingTools;

        /// <summary>
        /// Runs the base set-up first, then applies the level-specific threshold, event
        /// subscription and waypoint settings.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            
            // With a threshold of 0, ShouldStayAttendive triggers action as soon as the foe is at
            // or inside his initial distance.
            if (_IsLevel6())
            {
                // Crow level 6 must attack in any case when the player touches him
                approachThreshold = 0;
            }

            // The event is static, so every crow instance receives every distance event; OnDestroy
            // removes this handler again.
            NPCDistanceCondition.ConditionAchieved += HandleNPCDistanceConditionConditionAchieved;
            //####################################################################################
            // 1. Insert HardState WayPoints
            if (!_IsLevel12())
            {
                // Levels other than 12 collect waypoints by this name and use a 0.5 arrival
                // distance; level 12 relies on the horse escape instead.
                AddWaypointsToContainer("MustangWaypoint");
            }
            if (!_IsLevel12())
            {
                SetWaypointDistance(.5f);
            }
            //####################################################################################
        }

        /// <summary>
        /// Unity calls this method each frame; it forwards to the base class, which drives the
        /// state changes.
        /// </summary>
        private void Update()
        {
            base.Update(); // this will handle the state changes;
           
        }

        /// <summary>
        /// Both collider hits and trigger entries are reduced to the root object of what was
        /// touched before the layer test.
        /// </summary>
        private void OnControllerColliderHit(ControllerColliderHit hit)
        {
            this.CheckAvoidance(hit.transform.root.gameObject);
        }

        private void OnTriggerEnter(Collider other)
        {
            this.CheckAvoidance(other.transform.root.gameObject);
        }

        private void CheckAvoidance(GameObject other)
        {
            // Tests the object's layer bit against the mask; for an object on layer 8 the bit is 1
            // << 8 = 256, and the message is sent only if the mask has that bit.
            if ((DontPushNpcAtLayer.value & (1 << other.layer)) != 0)
            {
                // Sends the crow's forward vector to the root and all its children;
                // DontRequireReceiver keeps objects without a MoveOutOfWay method from raising an
                // error.
                other.transform.root.BroadcastMessage(
                    "MoveOutOfWay", transform.forward, SendMessageOptions.DontRequireReceiver);
            }
        }

        private void OnDestroy()
        {
            // Without this the static event would keep calling into a destroyed component.
            NPCDistanceCondition.ConditionAchieved -= HandleNPCDistanceConditionConditionAchieved;
        }

        #region Custom

        /// <summary>
        /// Each helper reads the current level ID on every call, so results follow level changes
        /// without caching.
        /// </summary>
        private static bool _IsLevel6()
        {
            return StateManager.LevelStates.Level.LevelID == LevelID.Level_06;
        }

        private static bool _IsLevel11()
        {
            return StateManager.LevelStates.Level.LevelID == LevelID.Level_11;
        }

        protected static bool _IsLevel12()
        {
            return StateManager.LevelStates.Level.LevelID == LevelID.Level_12;
        }

        /// <summary>
        /// Event adapter that passes both objects straight to the public handler.
        /// </summary>
        protected void HandleNPCDistanceConditionConditionAchieved(GameObject one, GameObject two)
        {
            DistanceConditionConditionAchieved(one, two);
        }

        /// <summary>
        /// Hands control from the AI to the mount sequence: movement, AI, animation controller and
        /// avoidance are turned off before the crow is snapped to the mount point.
        /// </summary>
        protected void _TurnTowardsTheHorse()
        {
            GetComponent<CharacterController>().enabled = false;
            // Eg. don't let the ai controller set animations
            GetComponent<NpcCharacter>().enabled = false;
            GetComponent<NPCAnimationController>().enabled = false;
            GetComponent<LocalAvoidance>().enabled = false;
            // Stops any clip still playing so the mount animation starts cleanly.
            animation.Stop();
            NPCPart.ResetCurrentPath();
            var mountDir = Vector3.zero;
            mountDir = Level6HorseMountPoint.transform.forward;

            // For a mount-point forward of (0.6, 0.8, 0), zeroing y gives (0.6, 0, 0) and
            // normalising gives (1, 0, 0), a level heading.
            mountDir.y = 0; // dont' look up, horsemont dir should b alway horizontal.
            mountDir.Normalize();
            var rot = Quaternion.LookRotation(mountDir, Vector3.up);
            transform.rotation = rot;
            transform.position = Level6HorseMountPoint.transform.position;
        }

        /// <summary>
        /// Sends the extra listed horses off with the escaping horse.
        /// </summary>
        private void _TellOtherHorsesToFleeWithUs()
        {
            if (Level6OtherHorsesToFleeWithUs != null && Level6OtherHorsesToFleeWithUs.Count > 0)
            {
                foreach (var horse in Level6OtherHorsesToFleeWithUs)
                {
                    if (horse != null)
                    {
                        horse.FleeToFarthestWaypoint();
                    }
                }
            }
        }

        /// <summary>
        /// Parents the crow to the horse body, seats him if the horse has a
        /// RidingAnimationController, and sends the horses away; in level 12 it also shuts down
        /// this crow's attack logic.
        /// </summary>
        protected void _MountOnHorseAndFlee()
        {
            if (Level6HorseBody != null)
            {
                transform.parent = Level6HorseBody.transform;
                if (Level6Horse != null)
                {
                    var ridinghorse = Level6Horse.GetComponent<RidingAnimationController>();
                    if (ridinghorse != null)
                    {
                        // Seat offset in the horse body's local space, followed by a 90 degree
                        // turn to the left around the vertical axis to face the ride direction.
                        transform.localPosition = new Vector3(1.15f, .43f, 0f);
                        transform.eulerAngles = new Vector3(
                            transform.eulerAngles.x, transform.eulerAngles.y - 90f, transform.eulerAngles.z);

                        ridinghorse.enabled = true;
                        ridinghorse.StartRideAnimationImmediatly();
                    }

                    // Runs whether or not a RidingAnimationController was found, as long as
                    // Level6Horse is set.
                    Level6Horse.GetComponent<HorseExtension>().FleeToFarthestWaypoint();
                    _TellOtherHorsesToFleeWithUs();
                    if (_IsLevel12())
                    {
                        // make sure the horse is following any moving player in lvl 12
                        var horse = Level6Horse.GetComponent<HorseExtension>();
                        if (horse != null)
                        {
                            horse.ShouldFollowPlayerInLevel12 = true;
                        }

                        // Disabling to ensure no attacks are initiated in level 12 crow
                        GetComponent<NpcCharacter>().enabled = false;
                        // Turning this component off stops its Update, so the base state handling
                        // no longer runs for the mounted crow.
                        enabled = false;
                    }
                }
            }
        }

        /// <summary>
        /// true turns off the horse's CharacterController and LocalAvoidance while the crow runs to
        /// it and mounts; false turns them back on.
        /// </summary>
        protected void _StartStopHorseMounting(bool isStarting)
        {
            Level6Horse.GetComponent<CharacterController>().enabled = !isStarting;
            Level6Horse.GetComponent<LocalAvoidance>().enabled = !isStarting;
        }

        /// <summary>
        /// Public entry that starts the level 12 delayed flee from outside this component.
        /// </summary>
        public void StartInitFollowCharacterInLevel12()
        {
            StartCoroutine(InitFollowCharacterInLevel12());
        }

        /// <summary>
        /// Coroutine that runs the full escape: run to the mount point, wait for the mounting
        /// state, face the horse, play the mount clip, then mount and flee.
        /// </summary>
        protected IEnumerator _GoToHorseAndEscape()
        {
            Debug.Log("Going TO Horse to escape");
            if (_IsLevel6())
            {
                // IsFleeing makes ShouldStayAttendive always choose action and makes
                // ReactAsFoeWasNoticed ignore new foes in level 6.
                IsFleeing = true;
                _CurrentMovementStateLevel06 = CrowMovementStateLevel06.IsRunningToHorse;
            }
            else if (_IsLevel12())
            {
                _CurrentMovementStateLevel12 = CrowMovementStateLevel12.IsRunningToHorse;
            }
            SetRunning(true);
            // The horse's movement components stay off from here until the mount animation has
            // finished.
            _StartStopHorseMounting(true);
            Debug.Log("startingHorseFOllow");
            // The coroutine waits until the follow coroutine ends, with MaximumHorseMountDistance
            // as the stop distance.
            yield return StartCoroutine(FollowGameObject(Level6HorseMountPoint, 66666, MaximumHorseMountDistance, false, false));
            Debug.Log("reached horse");
            if (_IsLevel6())
            {
                // Only StopFollowing changes IsRunningToHorse to IsMounting, so this polls every
                // 0.1 s until StopFollowing has run; in other levels neither loop waits.
                while (_CurrentMovementStateLevel06 != CrowMovementStateLevel06.IsMounting)
                {
                    yield return new WaitForSeconds(.1f);
                }
            }
            else if (_IsLevel12())
            {
                while (_CurrentMovementStateLevel12 != CrowMovementStateLevel12.IsMounting)
                {
                    yield return new WaitForSeconds(.1f);
                }
            }
            Debug.Log("Turning towerds Horse");
            // After this the AI components are off, so speed and movement state are set by hand
            // just below.
            _TurnTowardsTheHorse();

            IsFollowing = true;
            NPCPart.Speed = 0f;
            NPCPart.MovementState = MovementState.Idle;
            Debug.Log("Resetzing Movmemntsatate complete");
            // Waits the clip's length before the horse is released and the crow is parented.
            yield return StartCoroutine(_PlayAnimation(Level6MountAnimation));
            Debug.Log("PlayingMount Animation SUccess");
            _StartStopHorseMounting(false);
            Debug.Log("StoppingToMount");
            IsFollowing = true;
            _MountOnHorseAndFlee();
            Debug.Log("MountAndFlee");
        }

        /// <summary>
        /// Only level 11 with a home waypoint picks a waypoint here; every other case returns null.
        /// </summary>
        protected override BisonWaypoint GetNextWaypointFromHere()
        {
            BisonWaypoint wp = null;
            if (_IsLevel11() && HomeBisonWaypoint != null)
            {
                switch (_CurrentMovementStateLevel11)
                {
                    case CrowMovementStateLevel11.IsIdleAtPee:
                    case CrowMovementStateLevel11.IsIdleAtWatch:
                    case CrowMovementStateLevel11.IsIdleAtHorses:
                        {
                            // After an idle stop at pee, watch or horses, the crow always heads
                            // back home.
                            wp = HomeBisonWaypoint;
                            break;
                        }
                    default:
                        {
                            wp = GetANearWaypointFromHere(transform.position);

                            // Reaching PeeWP is done running with a tighter 0.2 arrival distance;
                            // DestinationReached switches running off on arrival.
                            if (wp.name == "PeeWP")
                            {
                                SetRunning(true);
                                SetWaypointDistance(.2f);
                            }
                            break;
                        }
                }
                
            }
            return wp;
        }

        /// <summary>
        /// Levels 6 and 12 skip the base preparation and go straight to FleeOrAttack; all other
        /// levels keep it.
        /// </summary>
        protected override void DoBeforeFleeOrAttackWork()
        {
            if (_IsLevel6())
            {
                return;
            }
            else if(_IsLevel12())
            {
                // do nothing
            }
            else
            {
                base.DoBeforeFleeOrAttackWork();
            }
        }

        /// <summary>
        /// One second after being started it calls FleeOrAttack with no foe; with the default
        /// IsIdleAtHorses state in level 12 that starts the horse escape.
        /// </summary>
        protected virtual IEnumerator InitFollowCharacterInLevel12()
        {
            yield return new WaitForSeconds(1f);
            FleeOrAttack(null);
        }

        /// <summary>
        /// The isMin flag does not change the result, so minimum and maximum wait are both 15 s in
        /// levels 11 and 12 and 0 elsewhere.
        /// </summary>
        protected override float GetMinMaxWaypointWaitTime(bool isMin)
        {
            var theTime = 0f;

            if (_IsLevel11() || _IsLevel12())
            {
                // in level 11 and 12:  15 seconds between wayPoints, because we want to give the detected player some time to escape.
                theTime = 15f;
            }
            return theTime;
        }

        /// <summary>
        /// Level 11 only: maps the waypoint name to an idle state, aligns the crow for
        /// CrowLevel11BisonWaypoint stops, then starts the matching animation.
        /// </summary>
        protected override void DestinationReached(BisonWaypoint theWayPoint)
        {
            if (_IsLevel11())
            {
                var campFireWP = theWayPoint as CrowLevel11BisonWaypoint;
                // Names not listed here leave the current state unchanged, so the animation picked
                // is the one for the earlier state.
                switch (theWayPoint.name)
                {
                    case "HomeBisonWaypoint":
                    {
                            _CurrentMovementStateLevel11 = CrowMovementStateLevel11.IsAtCampFireSitting;
                            break;
                    }
                    case "PeeWP":
                    {
                        _CurrentMovementStateLevel11 = CrowMovementStateLevel11.IsIdleAtPee;
                        SetRunning(false);
                        break;
                    }
                    case "WatchWP":
                    {
                        _CurrentMovementStateLevel11 = CrowMovementStateLevel11.IsIdleAtWatch;
                        break;
                    }
                    case "IdleHorsesWP":
                    {
                        _CurrentMovementStateLevel11 = CrowMovementStateLevel11.IsIdleAtHorses;
                        break;
                    }
                    case "IdleCampFireWP":
                    {
                        _CurrentMovementStateLevel11 = CrowMovementStateLevel11.IsIdleAtCampFire;
                        break;
                    }
                }
                // The exact type is compared, so subclasses of CrowLevel11BisonWaypoint get no
                // facing or sit placement.
                if (theWayPoint.GetType() == typeof(CrowLevel11BisonWaypoint))
                {
                    campFireWP = theWayPoint as CrowLevel11BisonWaypoint;
                    // A zero LookAtDirection means no facing is set for this waypoint.
                    if (campFireWP.LookAtDirection != Vector3.zero)
                    {
                        this._LookAtWaypointsLookAtDirection(campFireWP);
                    }
                    // Somtimes waypoints hav a specified sit position, in this case set bison to teh sit position and rotation of that.
                    if (campFireWP.SitTransform != null)
                    {
                        transform.position = campFireWP.SitTransform.position;
                        transform.rotation = campFireWP.SitTransform.rotation;
                    }
                }
                // Started after the crow is placed, so the chosen sequence plays at the final
                // position.
                StartCoroutine(_StartDestinationPointAnimation());
            }
        }

        /// <summary>
        /// Returns true while the aware animation should continue and sets DoFleeOrAttack once a
        /// decision is made.
        /// </summary>
        protected override bool ShouldStayAttendive(GameObject foe, float timeStampAwareAnimEnds, float initialDistanceToFoe)
        {
            var isAwareAnimationActive = true;
            // With an initial distance of 10 and approachThreshold 2, the foe coming to 8 or
            // closer triggers action; with the level 6 threshold of 0, any distance at or under 10
            // does.
            if (Vector3.Distance(gameObject.transform.position, foe.transform.position) <= initialDistanceToFoe - approachThreshold)
            {
                DoFleeOrAttack = true;
                isAwareAnimationActive = false;
            }
            else if (Time.time - timeStampAwareAnimEnds >= 0)
            {
                DoFleeOrAttack = false;
                isAwareAnimationActive = false;
            }
            // A fleeing crow always acts at once, overriding both results above.
            if (IsFleeing)
            {
                DoFleeOrAttack = true;
                isAwareAnimationActive = false;
            }
            return isAwareAnimationActive;
        }

        //ATTACK OR FLEE
        protected override void FleeOrAttack(GameObject theFoe)
        {
            if (_IsLevel6() && _CurrentMovementStateLevel06 == CrowMovementStateLevel06.IsIdleAtUnjured)
            {
                StartCoroutine(_GoToHorseAndEscape());
            }
            if (_IsLevel12() && _CurrentMovementStateLevel12 == CrowMovementStateLevel12.IsIdleAtHorses)
            {
                StartCoroutine(_GoToHorseAndEscape());
            }
            else
            {
                base.FleeOrAttack(theFoe);
            }
        }

        /// <summary>
        /// After the base stop, level 11 restores walking with automatic idle; levels 6 and 12 use
        /// the stop as the signal that the mount point was reached.
        /// </summary>
        protected override void StopFollowing()
        {
            // lets stop following;
            base.StopFollowing();

            if (_IsLevel11())
            {
                //Reset Animations
                if (NPCPart != null)
                {
                    NPCPart.AllowAutomaticIdleAnimation = true;
                    SetRunning(false);
                }
            }
            else if (_IsLevel6())
            {
                // Only IsRunningToHorse advances to IsMounting, which releases the wait loop in
                // _GoToHorseAndEscape.
                if (_CurrentMovementStateLevel06 == CrowMovementStateLevel06.IsRunningToHorse)
                {
                    // Only State change if IsRunningTohorse, if not then another reference of this
                    // is already doing this job
                    _CurrentMovementStateLevel06 = CrowMovementStateLevel06.IsMounting;
                }
            }
            else if (_IsLevel12())
            {
                if (_CurrentMovementStateLevel12 == CrowMovementStateLevel12.IsRunningToHorse)
                {
                    _CurrentMovementStateLevel12 = CrowMovementStateLevel12.IsMounting;
                }
            }
            
        }

        /// <summary>
        /// Crossfades to the clip on this object's Animation with a fade of 0.1 to 0.2 s and waits
        /// the clip's length with automatic idle off.
        /// </summary>
        protected IEnumerator _PlayAnimation(Animation animationToPlay)
        {
            if (NPCPart != null && animationToPlay != null)
            {
                NPCPart.AllowAutomaticIdleAnimation = false;
                animation.CrossFade(animationToPlay.clip.name, Random.Range(0.1f, 0.2f));
                yield return new WaitForSeconds(animationToPlay.clip.length);
            }
            // Once the player is caught, automatic idle stays off.
            if (!caughtChaytonLVL11)
            {
                NPCPart.AllowAutomaticIdleAnimation = true;
            }
        }

        /// <summary>
        /// Starts the crossfade and ends in the same frame; callers wait for the clip length
        /// themselves.
        /// </summary>
        private IEnumerator _PlayAnimationClip(AnimationClip animationToPlay)
        {
            if (NPCPart != null && animationToPlay != null)
            {
                animation.CrossFade(animationToPlay.name, Random.Range(0.1f, 0.2f));
            }
            yield break;
        }
        /// <summary>
        /// Picks what to play at the waypoint from the level 11 state; states while moving play
        /// nothing.
        /// </summary>
        private IEnumerator _StartDestinationPointAnimation()
        {
            if (caughtChaytonLVL11)
            {
                yield break;
            }
            switch (_CurrentMovementStateLevel11)
            {
                case CrowMovementStateLevel11.IsMovingToCampFire:
                    yield break;
                case CrowMovementStateLevel11.IsMovingToWatch:
                    yield break;
                // Seated at the camp fire the crow starts one of the sit sequences instead of an
                // idle one.
                case CrowMovementStateLevel11.IsAtCampFireSitting:
                    _DoSomethingAtCampFire();
                    yield break;

                case CrowMovementStateLevel11.IsIdleAtPee:
                    StartCoroutine(_PlayAnimationSequence(_PeeClipsToPlay));
                    yield break;
                case CrowMovementStateLevel11.IsIdleAtWatch:
                    StartCoroutine(_PlayAnimationSequence(_WatchAnimationSequence));
                    yield break;
                case CrowMovementStateLevel11.IsIdleAtCampFire:
                    StartCoroutine(_PlayAnimationSequence(_IdleCampFireAnimationSequence));
                    yield break;
                case CrowMovementStateLevel11.IsIdleAtHorses:
                    StartCoroutine(_PlayAnimationSequence(_IdleAtHorsesClipsToPlay));
                    yield break;
                // Going to pee switches to running; no sequence is started.
                case CrowMovementStateLevel11.IsMovingToPee:
                    SetRunning(true);
                    break;
            }
        }

        /// <summary>
        /// Plays the named clips one after another, each waited for its full length, with automatic
        /// idle off for the whole sequence so CanMoveToNextWaypoint holds the crow in place.
        /// </summary>
        private IEnumerator _PlayAnimationSequence(string[] animationNamesToPlay)
        {
            NPCPart.AllowAutomaticIdleAnimation = false;
            foreach (var animationName in animationNamesToPlay)
            {
                var clipToPlay = animation.GetClip(animationName);
                // The tools are toggled on before a carve clip and off after it, so consecutive
                // carve clips each switch them on and off again.
                if (clipToPlay.name.IndexOf("Carve") != -1)
                {
                    _SwitchCarvingToolsVisibility();
                }
                StartCoroutine(_PlayAnimationClip(clipToPlay));
                yield return new WaitForSeconds(clipToPlay.length);
                if (clipToPlay.name.IndexOf("Carve") != -1)
                {
                    _SwitchCarvingToolsVisibility();
                }
            }
            // Re-enabling automatic idle is what lets level 11 movement continue.
            NPCPart.AllowAutomaticIdleAnimation = true;
        }

        /// <summary>
        /// Flips every tool's active flag rather than setting a fixed value, so the result depends
        /// on each tool's state before the call.
        /// </summary>
        private void _SwitchCarvingToolsVisibility()
        {
            foreach (var carvingTool in CarvingTools)
            {
                carvingTool.active = !carvingTool.active;
            }
        }

        private void _LookAtWaypointsLookAtDirection(CrowLevel11BisonWaypoint theWayPoint)
        {
            transform.LookAt(transform.position + theWayPoint.LookAtDirection, Vector3.up);
        }

        private void _DoSomethingAtCampFire()
        {
            // With chance set to 1 the carving branch is chosen; case 0 selects cooking.
            var chance = 1;
            switch (chance)
            {
                case 0:
                    _CurrentMovementStateLevel11 = CrowMovementStateLevel11.IsCooking;
                    StartCoroutine(_PlayAnimationSequence(_CookAnimationSequence));
                    break;
                case 1:
                    _CurrentMovementStateLevel11 = CrowMovementStateLevel11.IsCarving;
                    StartCoroutine(_PlayAnimationSequence(_CarveAnimationSequence));
                    break;
            }
        }

        /// <summary>
        ///   In Level 11 we need this special Idle/Rest aninations in the campfire, so we need to overwrite this stuff:
        /// </summary>
        /// <returns > </returns>
        protected override bool CanMoveToNextWaypoint()
        {
            var theCanMove = true;
            // In level 11, before the catch, a running sequence has automatic idle off, and that
            // keeps the crow at the waypoint until the sequence ends.
            if (_IsLevel11() && !caughtChaytonLVL11 && !NPCPart.AllowAutomaticIdleAnimation)
            {
                theCanMove = false;
            }
            return theCanMove;
        }

        // it is the attack animation at the end of level 11:
        private IEnumerator _StartAttackAnimationAndFreezeLevel11()
        {
            // STOP LOOKING FOR MORE CHAYTON! CHAYTON CAUGHT!!!!!!
            GetComponent<NPCAnimationController>().enabled = false;
            // Keeps the AI from replacing the attack loop with idle clips.
            NPCPart.AllowAutomaticIdleAnimation = false;
            StopBehaveLikeWanted();
            StopGotoWayPoint();
            GetComponent<NpcCharacter>().enabled = false;
            // Removes the senses so the crow stops detecting anything further.
            Destroy(gameObject.GetComponent<NPCSmellSense>());
            Destroy(gameObject.GetComponent<NPCHearSense>());
            Destroy(gameObject.GetComponent<NPCSeeSense>());
            // Destroying this component also runs OnDestroy, which unsubscribes from the distance
            // event.
            Destroy(gameObject.GetComponent<CrowExtension>());
            Destroy(gameObject.GetComponent<NpcCharacter>());
            Destroy(gameObject.GetComponent<LocalAvoidance>());

            // Forces looping wrap mode on the attack clip and replays it after each clip length.
            while (true)
            {
                AttackAnimation.clip.wrapMode = WrapMode.Loop;
                animation.CrossFade(AttackAnimation.clip.name, Random.Range(0.1f, 0.2f));
                yield return new WaitForSeconds(AttackAnimation.clip.length);
            }
        }

        /// <summary>
        /// True only when the reached object carries a PlayerCharacter and the reacher carries a
        /// CrowExtension; a null on either side gives false.
        /// </summary>
        private bool CrowReachedChayton(GameObject reacher, GameObject theReached)
        {
            var isNpcCrow = false;
            if (theReached != null && theReached.GetComponent<PlayerCharacter>() != null && reacher != null &&
                reacher.GetComponent<CrowExtension>() != null)
            {
                isNpcCrow = true;
            }
            return isNpcCrow;
        }

        /// <summary>
        /// Called for every distance event because the subscription is static; outside level 11 it
        /// does nothing.
        /// </summary>
        public void DistanceConditionConditionAchieved(GameObject reacher, GameObject theReached)
        {
            if (_IsLevel11())
            {
                Debug.Log("CHAYTON CAUGHT TRUE");
                // The flag is set for any pair reported, before checking whether a crow reached
                // the player.
                caughtChaytonLVL11 = true;

                // Only a crow reaching the player starts the final attack loop.
                if (CrowReachedChayton(reacher, theReached))
                {
                    if (_IsLevel11())
                    {
                        StartCoroutine(_StartAttackAnimationAndFreezeLevel11());
                    }
                }
            }
        }

        /// <summary>
        /// Level 11 reacts only while neither following nor attacking; level 6 reacts only while
        /// not fleeing; every other level always reacts.
        /// </summary>
        protected override void ReactAsFoeWasNoticed(GameObject foe)
        {
            if (_IsLevel11() && !IsFollowing && !IsFollowingAndAttacking)
            {
                base.ReactAsFoeWasNoticed(foe);
            }
            if (!_IsLevel11())
            {
                if (_IsLevel6())
                {
                    if (!IsFleeing)
                    {
                        base.ReactAsFoeWasNoticed(foe);
                    }
                    else
                    {
                        return;
                    }
                }
                else
                {
                    base.ReactAsFoeWasNoticed(foe);
                }
            }
        }

        #region Nested type: CrowMovementStateLevel06

        /// <summary>
        /// Level 6 escape states; the order matters because the default value is the first member.
        /// </summary>
        private enum CrowMovementStateLevel06
        {
            IsIdleAtUnjured,
            IsRunningToHorse,
            IsMounting,
            IsFleeingWithHorse
        }

        #endregion

        #region Nested type: CrowMovementStateLevel11

        /// <summary>
        /// Level 11 patrol and idle states; the idle states choose the animation sequence in
        /// _StartDestinationPointAnimation.
        /// </summary>
        private enum CrowMovementStateLevel11
        {
            IsMovingToCampFire,
            IsMovingToWatch,
            IsMovingToPee,
            IsAtCampFireSitting,
            IsCarving,
            IsCooking,
            IsIdleAtWatch,
            IsIdleAtPee,
            IsIdleAtCampFire,
            IsIdleAtHorses
        }

        #endregion

        #region Nested type: CrowMovementStateLevel12

        /// <summary>
        /// Level 12 escape states; the default first member, IsIdleAtHorses, is the one that lets
        /// FleeOrAttack start the escape.
        /// </summary>
        private enum CrowMovementStateLevel12
        {
            IsIdleAtHorses,
            IsRunningToHorse,
            IsMounting,
            IsFleeingWithHorse
        }

        #endregion

        #endregion
    }
}
