/*
 * Drives a non-player character. Awake picks its sheet, settings and team from NpcType, and builds
 * its AI either from a behaviour-tree XML or from the default AI. The AI then runs once per
 * Update. Movement goes through SetDestination, which asks the Seeker for a path that arrives
 * later in HandlePathCallback. GetMotion then walks that path's waypoints and returns a flat unit
 * direction plus the stored speed. Near the final waypoint, _HandleLastWaypoint ends the path
 * using a tolerance that widens whenever the character stops getting closer.
 */
namespace Evolution.IndianHunter.Character.NPC {
    using UnityEngine;
    using Pathfinding;
    using System.Linq;
    using Evolution.Components.Character;
    using Evolution.IndianHunter;
    using Evolution.IndianHunter.Components;
    using Evolution.IndianHunter.Types;
    using Evolution.IndianHunter.Character.NPC.AI;
    using Evolution.IndianHunter.Character.NPC.AI.BehaviourTree;


    [AddComponentMenu("! EVO !/Alive/NPC")]
    [RequireComponent(typeof(Seeker))]
    public class NpcCharacter : CharacterBase {

        // Fields
        public Evolution.IndianHunter.NPC NpcType;
        public Evolution.IndianHunter.AnimalType AnimalType;

        /// <summary>
        /// Chosen in Awake and called every Update, so it must exist before the first Update.
        /// </summary>
        private IArtificialIntelligence _AI;
        public Seeker _Seeker;
        private Path _CurrentPath;
        /// <summary>
        /// Starts at -1 and is set to 0 when a path arrives; GetMotion only reads it while a path
        /// is held.
        /// </summary>
        private int _CurrentPathWaypoint = -1;
        private float _Speed;
        private float _StoppingDistance = 3f;

        /// <summary>
        /// Cached once in Awake; GetGravity uses it to choose the gravity source.
        /// </summary>
        private bool _IsLevel12;

        private Evolution.Components.Character.CharacterSheetInfo _Sheet;
        private Evolution.IndianHunter.Components.CharacterInfo _Settings;
        private Team _Team;

        public string BehaviourTreeIdentifier;
        public float OutOfWayThreshold = 1f;
        public bool movementBlocked;
        /// <summary>
        /// Arrival radius around the final waypoint. It starts at 0.2 and grows by 0.2 each time
        /// the distance fails to shrink; ResetCurrentPath restores both values.
        /// </summary>
        private float _MaximumDistanceOnLastWaypoint = 0.2f;
        /// <summary>
        /// Smallest final-waypoint distance seen so far; any distance below 666 replaces it.
        /// </summary>
        private float _CurrentMinimalDistanceFromLastWaypoint = 666;

        /// <summary>
        /// GetMotion moves on to the next waypoint once the character is closer than this, measured
        /// in full 3D distance.
        /// </summary>
        public float PathWaypointDistance = 2f;

        protected override CharacterSheetInfo CharacterSheetSettings {
            get { return _Sheet; }
        }

        protected override Evolution.IndianHunter.Components.CharacterInfo CharacterSettings {
            get { return _Settings; }
        }

        public override Team Team {
            get { return _Team; }
        }

        /// <summary>
        /// True from SetDestination until the Seeker's callback or ResetCurrentPath.
        /// </summary>
        public bool PathPending { get; private set; }
        public bool HasPath { get { return _CurrentPath != null; } }

        public float Speed {
            get { return _Speed; }
            set { _Speed = value; }
        }


        protected override void Awake() {
            // Filled before base.Awake so the overridden CharacterSheetSettings, CharacterSettings
            // and Team properties already return these values during base initialisation. Hunter
            // maps to Teams.Player; every other NPC type maps to Teams.Deers.
            _Sheet = MiscLibrary.GetNPCSheet(NpcType);
            _Settings = MiscLibrary.GetNPCSettings(NpcType);
            _Team = NpcType == Evolution.IndianHunter.NPC.Hunter ? Teams.Player : Teams.Deers;
            base.Awake();

            _Seeker = GetComponent<Seeker>();
            // Path requests made by SetDestination complete asynchronously and are delivered here.
            _Seeker.pathCallback += HandlePathCallback;


            // Each node class is registered under the name the tree XML uses for it, so LoadXml
            // can create the matching node objects.
            BTParser parser = new BTParser();
            parser.RegisterType<Selector>("Selector");
            parser.RegisterType<AddPointsAction>("AddPointsAction");
            parser.RegisterType<LoopSelector>("LoopSelector");
            parser.RegisterType<Sequence>("Sequence");
            parser.RegisterType<Concurrent>("Concurrent");
            parser.RegisterType<Loop>("Loop");
            parser.RegisterType<Evolution.IndianHunter.Character.NPC.AI.BehaviourTree.Random>("Random");
            parser.RegisterType<NotDecorator>("NotDecorator");
            parser.RegisterType<AddWayPointsToContainerAction>("AddWayPointsToContainerAction");
            parser.RegisterType<DistanceConditionNode>("DistanceConditionNode");
            parser.RegisterType<EnemyGotCloserCondition>("EnemyGotCloserCondition");
            parser.RegisterType<EnemySensedCondition>("EnemySensedCondition");
            parser.RegisterType<GotHitCondition>("GotHitCondition");
            parser.RegisterType<GroupFleesCondition>("GroupFleesCondition");
            parser.RegisterType<GroupMovesOnCondition>("GroupMovesOnCondition");
            parser.RegisterType<GotoNextWaypoint>("GotoNextWaypoint");
            parser.RegisterType<FollowFoeAction>("FollowFoeAction");
            parser.RegisterType<SelectWaypointNearFoeNoticedPositionAction>("SelectWaypointNearFoeNoticedPositionAction");
            parser.RegisterType<GotoTargetAction>("GotoTargetAction");
            parser.RegisterType<LOSCondition>("LOSCondition");
            parser.RegisterType<LookToFoeAction>("LookToFoeAction");
            parser.RegisterType<PlayAnimationAction>("PlayAnimationAction");
            parser.RegisterType<SelectFleeNodeAction>("SelectFleeNodeAction");
            parser.RegisterType<SelectNextWanderWaypointAction>("SelectNextWanderWaypointAction");
            parser.RegisterType<ResetGroupFleeNodeAction>("ResetGroupFleeNodeAction");
            parser.RegisterType<SelectGroupWaypointAction>("SelectGroupWaypointAction");
            parser.RegisterType<SelectNamedWanderWaypointAction>("SelectNamedWanderWaypointAction");
            parser.RegisterType<SetGroupWaypointAction>("SetGroupWaypointAction");
            parser.RegisterType<SetGroupFleeNodeAction>("SetGroupFleeNodeAction");
            parser.RegisterType<SelectGroupWanderWaypointAction>("SelectGroupWanderWaypointAction");
            parser.RegisterType<SelectGroupFleeNodeAction>("SelectGroupFleeNodeAction");
            parser.RegisterType<TellGroupToFleeAction>("TellGroupToFleeAction");
            parser.RegisterType<TellGroupToMoveAction>("TellGroupToMoveAction");
            parser.RegisterType<TellGroupToStopAction>("TellGroupToStopAction");
            parser.RegisterType<TellGroupEnemySensed>("TellGroupEnemySensed");
            parser.RegisterType<GroupSensedEnemyCondition>("GroupSensedEnemyCondition");
            parser.RegisterType<TimerDecorator>("TimerDecorator");
            parser.RegisterType<CountDownDecorator>("CountDownDecorator");


            // With a valid tree, the tree-driven AI runs and the character gets an empty quest.
            // Otherwise the default AI runs with the quest chosen by the current level and
            // NpcType.
            if (BTParser.IsValidTree(BehaviourTreeIdentifier)) {
                _AI = new BehaviourTreeAI(this, CharacterSettings, parser.LoadXml(BehaviourTreeIdentifier, this));
                Quests.Add(QuestLibrary.Empty).Start();
            } else {
                _AI = new ArtificialIntelligence(this, CharacterSettings);
                Evolution.Components.Character.Quests.QuestInfo questinfo = QuestLibrary.GetNpcQuest(StateManager.LevelStates.Level, this.NpcType);
                Quests.Add(questinfo).Start();
            }

            _IsLevel12 = (StateManager.LevelStates.Level.LevelID == LevelID.Level_12);
        }


        protected override void Update() {
            base.Update();

            // The base update runs first, then the AI decides for this frame.
            _AI.Update();
        }


        /// <summary>
        /// Aims 1 + |OutOfWayThreshold| units along moveDirection. With the default threshold of 1
        /// and a unit direction that is 2 units, approached slowly (speed 0.4) with a 0.2 stopping
        /// distance.
        /// </summary>
        private void MoveOutOfWay(Vector3 moveDirection) {
            Vector3 outOfWayPoint = transform.position + moveDirection * (1f + Mathf.Abs(OutOfWayThreshold));
            SetDestination(outOfWayPoint, 0.2f, 0.4f);
        }

        /// <summary>
        /// A negative speed keeps the current speed. The old path is dropped immediately, so
        /// GetMotion yields no movement until the new path arrives.
        /// </summary>
        public void SetDestination(Vector3 position, float stoppingDistance, float speed) {
            if (speed >= 0) {
                _Speed = speed;
            }
            _StoppingDistance = stoppingDistance;
            _CurrentPath = null;
            _Seeker.StartPath(transform.position, position);
            this.PathPending = true;
        }


        private void HandlePathCallback(Path path) {
            this.PathPending = false;
            // On error nothing is stored, and because SetDestination already cleared the path, the
            // NPC stands still.
            if (!path.error) {
                _CurrentPath = path;
                _CurrentPathWaypoint = 0;
            } else {
                Debug.Log(this.NpcType + ": No path found, what can we do? Error is: " + path.errorLog);
            }
        }


        /// <summary>
        /// Also resets the last-waypoint tolerance so the next path starts from 0.2 again.
        /// </summary>
        public void ResetCurrentPath() {
            this.PathPending = false;
            _CurrentPath = null;
            _MaximumDistanceOnLastWaypoint = 0.2f;
            _CurrentMinimalDistanceFromLastWaypoint = 666;
        }

        /// <summary>
        /// Acts only on the final waypoint and measures distance in the XZ plane. Example:
        /// distances 1.0, 0.5 and 0.3 each shrink the minimum. A second 0.3 does not, so the
        /// tolerance rises to 0.4 and the minimum resets; 0.3 &lt; 0.4 then ends the path in that
        /// same call.
        /// </summary>
        private void _HandleLastWaypoint() {
            if (_CurrentPath != null) {
                if (_CurrentPathWaypoint == _CurrentPath.vectorPath.Count() - 1) {
                    Vector3 currentPosition = transform.position;
                    currentPosition.y = 0;
                    Vector3 destination = _CurrentPath.vectorPath[_CurrentPathWaypoint];
                    destination.y = 0;
                    float currentDistance = Vector3.Distance(currentPosition, destination);
                    if (currentDistance < _CurrentMinimalDistanceFromLastWaypoint) {
                        _CurrentMinimalDistanceFromLastWaypoint = currentDistance;
                    } else {
                        _MaximumDistanceOnLastWaypoint += 0.2f;
                        _CurrentMinimalDistanceFromLastWaypoint = 666;
                    }
                    if (currentDistance < _MaximumDistanceOnLastWaypoint) {
                        ResetCurrentPath();
                    }
                }
            }
        }

        /// <summary>
        /// When blocked, the character reports no movement and keeps facing forward. Otherwise it
        /// advances a waypoint only while actually moving (MovementSpeed &gt; 0.01), and never past
        /// the last one.
        /// </summary>
        protected override void GetMotion(out float movement, out Vector3 targetDirection, out bool jumping) {
            if (!movementBlocked) {
                if (MovementSpeed > 0.01f) {
                    if (_CurrentPath != null) {
                        if (Vector3.Distance(transform.position, _CurrentPath.vectorPath[_CurrentPathWaypoint]) < PathWaypointDistance) {
                            if (_CurrentPathWaypoint < _CurrentPath.vectorPath.Count() - 1) {
                                _CurrentPathWaypoint++;
                            }
                        }
                    }
                }


                _HandleLastWaypoint();

                // No path, or an index past the end, means standing still.
                if (_CurrentPath == null || _CurrentPathWaypoint >= _CurrentPath.vectorPath.Length) {
                    movement = 0f;
                    targetDirection = Vector3.zero;
                    jumping = false;
                    return;
                }

                // The direction is normalised before y is zeroed, so a waypoint above or below the
                // character gives a horizontal vector shorter than 1.
                targetDirection = _CurrentPath.vectorPath[_CurrentPathWaypoint] - transform.position;
                targetDirection = targetDirection.normalized;
                targetDirection.y = 0;
                movement = _Speed;
                jumping = false;
            } else {
                movement = 0f;
                targetDirection = transform.forward;
                jumping = false;
            }
        }


        protected override void CreateAnimationController() {
            gameObject.AddComponent<NPCAnimationController>();
        }


        /// <summary>
        /// Motions of 0.01 or less are dropped instead of being passed to Avoidance.
        /// </summary>
        protected override void Move(Vector3 total) {
            if (total.magnitude > 0.01f) {
                Avoidance.SimpleMove(total);
            }
        }


        /// <summary>
        /// Level 12 uses the negated default character gravity; every other level uses Unity's
        /// physics gravity.
        /// </summary>
        protected override float GetGravity() {
            if (!this._IsLevel12) {
                return Physics.gravity.y;
            } else {
                return -MiscLibrary.DefaultCharacterSettings.Gravity;
            }
        }

    }

}
