/*
 * Drives a bison NPC's escape behaviour. Each instance collects its herd (the objects carrying its
 * group tag, or every bison in the scene when the tag is empty) and either finds the herd lead or
 * becomes it. It flees to a far waypoint when it sees, hears or smells something, or when it is
 * hit. On levels 4 to 6 the lead chooses waypoints and pushes them to its followers through
 * SetCurrentWaypoint. Level 2 has its own damage and scoring, and once its quest action starts a
 * hit sends the bison to a fixed escape point and stores the wound, which Awake re-applies on
 * level 4.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evolution.Achievements;
using Evolution.IndianHunter.Character.NPC;
using Evolution.IndianHunter.Character.Player;
using Evolution.IndianHunter.GUI;
using Evolution.IndianHunter.GUI.Controls;
using Evolution.IndianHunter.Quests;
using Evolution.IndianHunter.Types;
using Pathfinding;
using Lanvovio.Mobile;
using UnityEngine;
using Component = Lanvovio.Mobile.Component;

namespace Evolution.IndianHunter.Character.NPC {
    [RequireComponent(typeof(NpcCharacter))]

    public class BisonExtension : EscapeBehaviour, ISeeSenseCallback, IHearSenseCallback, ISmellSenseCallback {
        /// <summary>
        /// An empty tag makes the herd every BisonExtension in the scene; otherwise the herd is
        /// every object carrying this tag.
        /// </summary>
        public string BelongsToGroupTag = "";
        public bool IsMale = true;
        public int lifePoints = 12;
        public bool IsWounded;
        public bool IsWhiteBison;
        public bool IsChild;

        /// <summary>
        /// Set and cleared by the LEVEL02_HUNT_BISON quest action; it decides whether adult males
        /// score points on level 2.
        /// </summary>
        private bool _Level2PointsActive;
        /// <summary>
        /// Set when that quest action starts and never cleared here; while set, a level 2 hit
        /// triggers the scripted escape.
        /// </summary>
        private bool _Level2SpecialEscapeActive;
        private bool _IsLead;
        /// <summary>
        /// The herd lead found by FindLead; when the lead is in its own herd list, it points at
        /// itself.
        /// </summary>
        private BisonExtension _Lead;
        private List<BisonExtension> Bisons = new List<BisonExtension>();
        private Seeker _Seeker;

        private Action _BisonDied;
        private bool _UseRandomIdleClipPositionSet;

        /// <summary>
        /// The distance seen on the previous IsNotMovingAnymore call, plus the stall flag and stall
        /// start time used to detect a stuck bison.
        /// </summary>
        private float _TheOldDistance;
        private bool _IsNotMoving;
        private float _NotMovingStartTimeStamp;

        /// <summary>
        /// Static, so a handler added through any instance receives hits from every bison.
        /// </summary>
        private static Action<GameObject, GameObject, Vector3, Vector3> _bisonHitDelegate;

        public event Action<GameObject, GameObject, Vector3, Vector3> BisonHit {
            add { _bisonHitDelegate += value; }
            remove { _bisonHitDelegate -= value; }
        }

        public event Action BisonDied {
            add { _BisonDied += value; }
            remove { _BisonDied -= value; }
        }

        /// <summary>
        /// The tag lookup adds whatever BisonExtension each tagged object has, which may be null,
        /// so every loop over the herd skips null entries.
        /// </summary>
        private void _FillBisonsContainer() {
            if (BelongsToGroupTag.Length == 0) {
                Bisons = FindObjectsOfType(typeof (BisonExtension)).Cast<BisonExtension>().ToList();
            }
            else {
                var bsaoenco = GameObject.FindGameObjectsWithTag(BelongsToGroupTag);

                if(bsaoenco != null) {
                    foreach (var v in bsaoenco) {
                        if(v != null) {
                            Bisons.Add(v.GetComponent<BisonExtension>());
                        }
                    }
                }
            }
        }

        private void _WoundBisonIfNeccessary() {
            // Only a level 4 bison tagged Level4BisonGroup2 that is already marked IsWounded and
            // has a stored hit part name takes the wound saved on level 2.
            if (_IsLevel4() && IsWounded && gameObject.tag == "Level4BisonGroup2" && REFACTOR_LEGACY_TODO.Level2BisonWoundState.HitBodyPart != "") {
                // The saved part name is searched in the head parts, then the chest parts, then
                // the remaining collision parts, and the first match wins.
                var go = _FindBodyPart(REFACTOR_LEGACY_TODO.Level2BisonWoundState.HitBodyPart, CollisionBodyPartsHead);
                go = go == null ? _FindBodyPart(REFACTOR_LEGACY_TODO.Level2BisonWoundState.HitBodyPart, CollisionBodyPartsChest) : go;
                go = go == null ? _FindBodyPart(REFACTOR_LEGACY_TODO.Level2BisonWoundState.HitBodyPart, CollisionBodyPartsRest) : go;

                if (go != null) {
                    _AttachSavedWeaponToNPC(REFACTOR_LEGACY_TODO.Level2BisonWoundState.LocalSpearRotation, 
                                            REFACTOR_LEGACY_TODO.Level2BisonWoundState.SpearLocalDirection, 
                                            go, 
                                            REFACTOR_LEGACY_TODO.Level2BisonWoundState.SpearLocalPosition, 
                                            true);
                }

                IsWounded = true;
            }
        }

        protected override void Awake() {
            AddWaypointsToContainer("BisonWaypoint");
            base.Awake();

            // The herd list must be filled before FindLead searches it; the first bison to run
            // Awake with no lead in its list becomes the lead, and later ones find it.
            _FillBisonsContainer();
            FindLead();

            _WoundBisonIfNeccessary();

            _Seeker = GetComponent<Seeker>();
            _Seeker.pathCallback += HandlePathCallback;

            EvoApplication.ActionChannels["QUESTS"].Add(HandleQuestActionData);
        }

        private void Update() {
            base.Update();

            // Runs only once: the flag skips the NPCAnimationController lookup on every later
            // frame.
            if (!_UseRandomIdleClipPositionSet) {
                gameObject.GetComponent<NPCAnimationController>().UseRandomIdleClipPosition = true;
                _UseRandomIdleClipPositionSet = true;
            }
        }

        protected override void FindLead() {
            _Lead = Bisons.FirstOrDefault(p => p != null && p._IsLead);

            // With no lead yet, this bison takes the role and assigns itself as lead to every
            // listed herd member.
            if (_Lead == null) {
                _IsLead = true;

                foreach (var b in Bisons) {
                    if (b != null) {
                        b._Lead = this;
                        Debug.Log("Lead Found");
                    }
                }
            }
        }

        protected override bool IsLead() {
            return _IsLead;
        }

        private void _BeWoundedAndFlee(GameObject theSpear) {
            IsWounded = true;
            Destroy(theSpear);
            Flee();
        }

        /// <summary>
        /// Scoring by kind, e.g. with points 10: white bison -10, female +10, male calf -5 (points
        /// 7 gives -3 by integer division), adult male +10. On level 2 adult males score only while
        /// the quest action is active.
        /// </summary>
        protected override void _AddPoints(int points) {
            if (IsWhiteBison) {
                StateManager.LevelStates.HuntPoints -= points;
            }
            else {
                if (!IsMale) {
                    StateManager.LevelStates.HuntPoints += points / 1;
                }
                else {
                    if (IsChild) {
                        StateManager.LevelStates.HuntPoints -= points / 2;
                    }
                    else {
                        if (!_IsLevel2() || (_IsLevel2() && _Level2PointsActive)) {
                            StateManager.LevelStates.HuntPoints += points;
                        }
                    }
                }
            }
        }

        void _SaveWoundStateToPlayerPrefs(Vector3 localPosition, Vector3 spearDirection, Quaternion localRotation, string woundedPartName) {
            spearDirection.Normalize();
            // Stores the wound in REFACTOR_LEGACY_TODO.Level2BisonWoundState, which
            // _WoundBisonIfNeccessary reads back during Awake on level 4.
            REFACTOR_LEGACY_TODO.Level2BisonWoundState = new Level2BisonWoundState(localPosition, spearDirection, localRotation, woundedPartName);
        }

        protected override void Die() {
            // On level 2 a bison cannot die, so the base death, the BisonDied event and the
            // achievement all stay skipped.
            if (_IsLevel2()) {
                return;
            }

            base.Die();

            if (_BisonDied != null) {
                _BisonDied();
            }

            // MUTE_BISON_FRIST progress is added only while that achievement is incomplete, and an
            // achievement window is shown for each goal added.
            var goalsToAchieve = new List<KeyValuePair<AchievementIdentifier, double>>();

            if (!AchievementManager.Instance.IsAchievementComplete(Evolution.Achievements.AchievementIdentifier.MUTE_BISON_FRIST)) {
                goalsToAchieve.Add(new KeyValuePair<AchievementIdentifier, double>(Evolution.Achievements.AchievementIdentifier.MUTE_BISON_FRIST, 100));
            }

            if (goalsToAchieve != null) {
                AchievementManager.Instance.AddAchievementsProgress(goalsToAchieve);
            }

            foreach (var agoal in goalsToAchieve) {
                var stateContainer = UIContext.Instance.GetComponent<UIStateContainer>("IH:Ingame", true);
                stateContainer.AddChild(new AchievementWindow(agoal.Key.ToString()));
            }
        }

        public override bool WeWereHit(GameObject theHitBodyPart, GameObject theCollider, Vector3 thePoint, Vector3 direction) {
            bool returnValue = base.WeWereHit(theHitBodyPart, theCollider, thePoint, direction);

            // Flee does nothing while IsFleeing is set, so clearing it on group levels lets a hit
            // start a new herd escape even in mid-flight.
            if (_IsLevelWithBisonGroup()) {
                IsFleeing = false;
            }

            Debug.Log("BisonExtension:WeWereHit");

            // returnValue comes from the base hit check; only a counted hit raises BisonHit and
            // leads to a flee or to the escape.
            if (returnValue) {
                Debug.Log("HIt BIson");

                if (_bisonHitDelegate != null) {
                    Debug.Log("HIt BIson Delegate Shot");
                    _bisonHitDelegate(gameObject, theHitBodyPart, thePoint, direction);
                }

                // Scripted level 2 escape. It grants HUNT_BISON_FRIST, saves the wound and removes
                // the hear, see and smell senses and a child BoxCollider. The bison then runs to
                // the object named EscapePoint and moves to the LevelBorderMask layer.
                if (_IsLevel2() && _Level2SpecialEscapeActive) {
                    var goalsToAchieve = new List<KeyValuePair<AchievementIdentifier, double>>();

                    if (!AchievementManager.Instance.IsAchievementComplete(Evolution.Achievements.AchievementIdentifier.HUNT_BISON_FRIST)) {
                        goalsToAchieve.Add(new KeyValuePair<AchievementIdentifier, double>(Evolution.Achievements.AchievementIdentifier.HUNT_BISON_FRIST, 100));
                    }

                    AchievementManager.Instance.AddAchievementsProgress(goalsToAchieve);

                    foreach (var agoal in goalsToAchieve) {
                        var stateContainer = UIContext.Instance.GetComponent<UIStateContainer>("IH:Ingame", true);
                        stateContainer.AddChild(new AchievementWindow(agoal.Key.ToString()));
                    }

                    // The hit point and spear direction are converted into the hit part's local
                    // space, so they can be re-applied to the part with the same name on the level
                    // 4 bison.
                    _SaveWoundStateToPlayerPrefs(theHitBodyPart.transform.worldToLocalMatrix.MultiplyPoint(thePoint), 
                                                 theHitBodyPart.transform.worldToLocalMatrix.MultiplyVector(theCollider.transform.forward), 
                                                 theCollider.transform.localRotation, theHitBodyPart.name);

                    Destroy(GetComponent<NPCHearSense>());
                    Destroy(GetComponent<NPCSeeSense>());
                    Destroy(GetComponent<NPCSmellSense>());
                    Destroy(GetComponentInChildren<BoxCollider>());

                    var oplm = GameObject.Find("EscapePoint").GetComponent<BisonWaypoint>();
                    FleeToNewWaypoint(oplm);

                    int y = LayerMask.NameToLayer("LevelBorderMask");
                    base.gameObject.layer = y;

                    return returnValue;
                }
                Flee();

                return returnValue;
            }
            return returnValue;
        }

        private void HandlePathCallback(Path path) {
            if(path.error) {
                Debug.Log("Need a new path");

                if(IsFleeing) {
                    Flee();
                }
            }
        }

        private void HandleQuestActionData(ActionData data) {
            // Start turns on both level 2 scoring and the scripted escape; Finish turns off
            // scoring only.
            if (data.Name == "LEVEL02_HUNT_BISON") {
                if (data.State == ActionState.Start) {
                    _Level2PointsActive = true;
                    _Level2SpecialEscapeActive = true;
                }
                else if (data.State == ActionState.Finish) {
                    _Level2PointsActive = false;
                }
            }
        }

        protected override void Flee() {
            if (!IsFleeing) {
                if (_IsLevelWithBisonGroup()) {
                    // On group levels one target, the waypoint farthest from the lead, goes to the
                    // whole herd so it escapes together.
                    var goalWaypoint = GetFarthestWaypointFromHere(_IsLead ? gameObject.transform.position : _Lead.gameObject.transform.position);

                    foreach (var bison in Bisons) {
                        if (bison != null) {
                            bison.FleeToNewWaypoint(goalWaypoint);
                        }
                    }
                }
                else {
                    FleeToNewWaypoint(GetFarthestWaypointFromHere(gameObject.transform.position));
                }
            }
        }

        public void HasSeen(GameObject who) {
            // Sightings within one second of the last waypoint change are ignored, so repeated
            // sightings do not keep re-routing the bison.
            if (Time.time - GetLastWaypointChangeTimeStamp() > 1) {
                Flee();
            }
        }

        public void HasHeard(GameObject who) {
            if (!IsFleeing) {
                if (Time.time - GetLastWaypointChangeTimeStamp() > 1) {
                    Flee();
                }
            }
        }

        public void HasSmelled(GameObject who) {
            if (Time.time - GetLastWaypointChangeTimeStamp() > 1) {
                Flee();
            }
        }

        static bool _IsLevel2() {
            return StateManager.LevelStates.Level.LevelID == LevelID.Level_02;
        }

        static bool _IsLevel4() {
            return StateManager.LevelStates.Level.LevelID == LevelID.Level_04;
        }

        /// <summary>
        /// On levels 4, 5 and 6 bisons move as a herd following one lead.
        /// </summary>
        static bool _IsLevelWithBisonGroup() {
            return _IsLevel4() || StateManager.LevelStates.Level.LevelID == LevelID.Level_05 || StateManager.LevelStates.Level.LevelID == LevelID.Level_06;
        }

        protected override BisonWaypoint GetNextWaypointFromHere() {
            BisonWaypoint returnWaypoint = null;

            if (_IsLevelWithBisonGroup()) {
                // Followers get no waypoint of their own; they receive the lead's through
                // SetCurrentWaypoint.
                returnWaypoint = _IsLead ? GetNearestWaypointFromHere(gameObject.transform.position) : null;
            }
            else {
                // Outside group levels a coin flip picks either a far or a near waypoint.
                returnWaypoint = (UnityEngine.Random.Range(0f, 1f) >= 0.5) ? GetAFarWaypointFromHere(gameObject.transform.position) : 
                                                                           GetANearWaypointFromHere(gameObject.transform.position);
            }

            return returnWaypoint;
        }

        /// <summary>
        /// Stall detection, called with the remaining distance. If the distance changes by at most
        /// 0.035 between calls while under 15, a timer starts. Once that lasts over 2 the bison is
        /// stopped in place and true is returned; for example, readings near 8.00 and 7.98 held for
        /// more than 2 count as stuck.
        /// </summary>
        protected override bool IsNotMovingAnymore(float theDistance) {
            bool returnValue = false;

            if (Math.Abs(theDistance - _TheOldDistance) <= 0.035 && theDistance < 15) {
                if (!_IsNotMoving) {
                    _NotMovingStartTimeStamp = Time.time;
                    _IsNotMoving = true;
                }
                else {
                    if (Time.time - _NotMovingStartTimeStamp > 2) {
                        NotMovingAnymore();
                        _Character.SetDestination(_Character.transform.position, 4, 0.4f);
                        _IsNotMoving = false;
                        returnValue = true;
                    }
                }
            }
            else {
                // Any real change in distance, or a distance of 15 or more, resets the timer.
                _IsNotMoving = false;
                _NotMovingStartTimeStamp = Time.time;
            }

            _TheOldDistance = theDistance;

            return returnValue;
        }

        /// <summary>
        /// Wait range by role: a herd lead waits 40 to 65, followers wait 0 so they move on at
        /// once, and solitary bisons wait 3 to 10.
        /// </summary>
        protected override float GetMinMaxWaypointWaitTime(bool isMin) {
            int returnValue = 10;

            if (_IsLevelWithBisonGroup()) {
                if (_IsLead) {
                    returnValue = isMin ? 40 : 65;
                }
                else {
                    returnValue = 0;
                }
            }
            else {
                returnValue = isMin ? 3 : 10;
            }

            return returnValue;
        }

        protected override void DestinationReached(BisonWaypoint theWayPoint) {
            IsFleeing = false;
            SetRunning(false);

            if (_IsLevelWithBisonGroup() && !_IsLead) {
                SetCurrentWaypoint(null); // Force the follower Bisons to get a new Waypoint
            }
        }

        protected override GameObject GetLead() {
            return _Lead != null ? _Lead.gameObject : null;
        }

        protected override void SetCurrentWaypoint(BisonWaypoint theBisonWaypoint) {
            // A lead on a group level pushes the waypoint and its own fleeing state to every other
            // herd member before setting its own.
            if (_IsLevelWithBisonGroup() && _IsLead) {
                foreach (BisonExtension b in Bisons) {
                    if (b != null && b != this) {
                        b.SetCurrentWaypoint(theBisonWaypoint);
                        b.IsFleeing = IsFleeing;
                    }
                }
            }

            base.SetCurrentWaypoint(theBisonWaypoint);
        }

        /// <summary>
        /// Level 2 damage comes from the player's selected weapon: full damage to the head, half to
        /// the chest and 0.35 elsewhere, truncated to int. For example, damage 20 to the chest of a
        /// bison with 5 life points gives -5, which is clamped to 0, so 5 points are lost and 5 *
        /// _PointsForTP is scored.
        /// </summary>
        protected override void _Wound(GameObject theHitBodyPart) {
            if (_IsLevel2()) {
                var playerCharacter = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerCharacter>();
                IH_ItemType? type = ItemLibrary.GetType(playerCharacter.SelectedWeapon);

                WeaponStats weaponStatus = REFACTOR_LEGACY_TODO.GetWeaponStats(type);

                _IsWounded = true;
                int oldLifepoints = Lifepoints;

                int newLifePoints = Lifepoints;
                if (OneHitDeath) {
                    newLifePoints -= 1500000000;
                }
                if (CollisionBodyPartsHead.Contains(theHitBodyPart)) {
                    newLifePoints -= (int)(weaponStatus.damage * 1.0);
                }
                else if (CollisionBodyPartsChest.Contains(theHitBodyPart)) {
                    newLifePoints -= (int)(weaponStatus.damage * 0.5);
                }
                else {
                    newLifePoints -= (int)(weaponStatus.damage * 0.35);
                }
                                       
                if ((newLifePoints < 0) ) {
                    newLifePoints = 0;
                }
                Lifepoints = newLifePoints;

                int deltaLifepoints = oldLifepoints - newLifePoints;

                _AddPoints(deltaLifepoints * _PointsForTP);
            }
            else {
                base._Wound(theHitBodyPart);
            }
        }
    }
}
