/*
 * Drives a fish along randomly chosen waypoints and, once speared, lets it sink until it touches
 * the stream ground. Start gathers FishWaypoint components under a named parent object and adds a
 * hit detector plus a kinematic Rigidbody. Update then either steers the living fish through
 * MoveLikeAlive or, after WeWereHit sets _Dead, drops it each frame until OnTriggerEnter sees the
 * ground layer. Movement state is shared through _CurWaypoint, _CurStayedTime, _CurTravelSpeed and
 * _JumpState, which MoveLikeAlive, PerformJump and MoveToWaypoint read and advance from frame to
 * frame.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Pathfinding;
using Lanvovio;

namespace Evolution.IndianHunter.AI
{
    public class FishAI : MonoBehaviour
    {
        public string FishWaypointsParentObjName = "";

        public float TravelSpeed = 0.3f;

        public float DeadFallSpeed = 0.03f;

        public Transform StreamFloatsTowards; //the transform at the mouth of the stream (river)

        private List<FishWaypoint> _Waypoints = new List<FishWaypoint>();

        private Animation _AnimationComponent; // animation
        /// <summary>
        /// Index into _Waypoints last picked by GetNextWaypoint.
        /// </summary>
        private int _RndWaypoint = 0;
        /// <summary>
        /// 0 means no jump; 1 moves toward the jump-out offset and 2 toward the jump-in offset,
        /// both taken relative to _BeforeJumpV3.
        /// </summary>
        private int _JumpState = 0;
        private FishWaypoint _CurWaypoint = null;

        /// <summary>
        /// Seconds spent at the current waypoint; zero marks the first frame of arrival, when the
        /// waypoint animation is started.
        /// </summary>
        private float _CurStayedTime = 0f;
        private Vector3 _BeforeJumpV3 = new Vector3(); //storage for the position before the jump, used to reset back to it

        /// <summary>
        /// Ramped up from zero after each waypoint stop, giving a gentle acceleration on every leg.
        /// </summary>
        private float _CurTravelSpeed = 0f;

        private bool _Dead = false;
        private bool _HitGround = false;

        /// <summary>
        /// Name of the layer whose trigger contact ends the dead fish's fall.
        /// </summary>
        public string StreamsGroundLAYERName = "T4MObj";

        // damage pumping and spear transfer to body part
        private float _LastTimeHit = 0f;

        public Collider HitCollider = null;

        public GameObject HitSpearPrefab;

        // regular vars
        public bool VisualizeBodyParts = false;
        private bool _VisualizeBodyPartsOldState = false;
        private Material _OriginalMaterial;
        public Material HitZonesMaterial;

        // Use this for initialization
        void Start()
        {
            if (this.gameObject.animation)
                this._AnimationComponent = this.gameObject.animation;
            else
                Debug.LogError(string.Format("fish {0} has no animation component!", this.gameObject.name));

            // Without a parent object name no waypoints are fetched, and Update leaves the living
            // fish where it is.
            if (FishWaypointsParentObjName != null && FishWaypointsParentObjName != "")
            {
                this.FetchFishWaypointsAfterObjectName(this.FishWaypointsParentObjName);
                this._CurWaypoint = this.GetNextWaypoint();
            }

            // Falls back to the collider on this transform when none is assigned in the inspector.
            if (this.HitCollider == null && this.transform.collider != null)
                this.HitCollider = this.transform.collider;

            this.HitCollider.isTrigger = true;

            // The kinematic, gravity-free Rigidbody lets the trigger collider report contacts to
            // OnTriggerEnter while only this script moves the transform.
            this.gameObject.AddComponent<BodyPartHitDetector_new>();
            this.gameObject.AddComponent<Rigidbody>();
            this.gameObject.rigidbody.isKinematic = true;
            this.gameObject.rigidbody.useGravity = false;
        }

        // Update is called once per frame
        void Update()
        {
            // if we have waypoints, walk them
            if (!this._Dead)
            {
                if (this.FishWaypointsParentObjName != null && this.FishWaypointsParentObjName != "")
                {
                    // A null waypoint is looked up again every frame, for example while the
                    // waypoint list is empty.
                    if (this._CurWaypoint == null)
                        this._CurWaypoint = this.GetNextWaypoint();

                    this.MoveLikeAlive();
                }
            }
            else if (this._Dead && !this._HitGround)
            {
                // Stops the swim animation before each frame of falling; once _HitGround is set
                // neither branch runs and the fish stays where it landed.
                this.animation.Stop();
                this.MoveLikeDead();
            }

        }

        #region Detections

        void OnTriggerEnter(Collider collider)
        {
            // Only a dead fish reacts to contacts: touching an object on the
            // StreamsGroundLAYERName layer sets _HitGround, which halts MoveLikeDead, and removes
            // the Rigidbody.
            if (this._Dead)
            {
                //check what we hit
                if (collider.gameObject.layer == LayerMask.NameToLayer(this.StreamsGroundLAYERName))
                {
                    Debug.Log("FishAI::OnTriggerEnter>> _HitGround set to true!");
                    this._HitGround = true;
                    UnityEngine.Object.Destroy(this.gameObject.rigidbody);
                }
            }
        }
        #endregion

        #region Waypoints
        public void FetchFishWaypointsAfterObjectName(string fishPointsGroupName)
        {
            // Appends every FishWaypoint found in the named object's children to whatever the list
            // already holds; ClearFishWaypoints empties it before a refetch.
            foreach (var curWaypoint in GameObject.Find(fishPointsGroupName).GetComponentsInChildren<FishWaypoint>())
            {
                if (curWaypoint != null)
                {
                    this._Waypoints.Add(curWaypoint);
                }
            }
        }

        // helper method
        public void ClearFishWaypoints()
        {
            this._Waypoints.Clear();
        }
        #endregion


        #region Movement
        private void MoveLikeAlive()
        {
            // The arrival branch is used only while no jump is running; during a jump every frame
            // falls to the else branch so PerformJump keeps advancing.
            if (this._CurWaypoint != null && this._CurWaypoint.WaypointReached(this.gameObject) && this._JumpState == 0)
            {
                //fish is by a waypoint - start waiting count
                if (this._CurStayedTime == 0)
                {
                    // On the first arrival frame the waypoint's AtAnim is cross-faded; a "Jump"
                    // animation also records the start position and moves _JumpState to 1.
                    if (this._CurWaypoint.AtAnim != "")
                    {
                        this._AnimationComponent.CrossFade(this._CurWaypoint.AtAnim);

                        if (this._CurWaypoint.AtAnim == "Jump")
                        {
                            this._BeforeJumpV3 = this.transform.position;
                            this.PerformJump();
                        }
                    }
                    // Resetting speed here makes the next leg start slowly again.
                    this._CurTravelSpeed = 0;
                    this._CurStayedTime += Time.deltaTime;
                }
                // check if waypoint has stayed the time we need , so move to nexts one
                else if (this._CurStayedTime >= this._CurWaypoint.StayTime)
                {
                    // Example: with StayTime 2, deltaTime accumulates across frames until the
                    // total reaches 2 seconds, then a new random waypoint is taken and the timer
                    // restarts at zero.
                    this._CurWaypoint = this.GetNextWaypoint();
                    this._CurStayedTime = 0;
                }
                else
                {
                    //its not time yet to move. increment time counter in one instance
                    this._CurStayedTime += Time.deltaTime;
                }
            }
            else // move to it
            {
                if (this._JumpState == 0)
                {
                    // Travel happens whenever the waypoint is not yet reached and no jump is
                    // running.
                    this.MoveToWaypoint(this._CurWaypoint);
                }
                else if (this._JumpState != 0)
                {
                    this.PerformJump();
                }
            }
        }

        private void MoveLikeDead()
        {

            // The step is DeadFallSpeed per frame, not per second: at 0.03 and 60 frames a second
            // the fish sinks about 1.8 units each second, straight down.
            this.gameObject.transform.position = Vector3.MoveTowards(this.transform.position,
                this.transform.position + (Vector3.down), this.DeadFallSpeed);


        }

        private void PerformJump()
        {
            // jump into waypoint's jump out position
            if (this._CurWaypoint != null)
            {
                // Each call advances one frame of the jump: state 0 only arms it, 1 moves toward
                // _BeforeJumpV3 + JumpOut at JumpSpeed units per second, and 2 moves toward
                // _BeforeJumpV3 + JumpIn.
                switch (this._JumpState)
                {
                    case 0: //set jump state
                        this._JumpState = 1;
                        break;
                    case 1: //jump out
                        this.gameObject.transform.position = Vector3.MoveTowards(this.transform.position,
                            this._BeforeJumpV3 + this._CurWaypoint.JumpOut, this._CurWaypoint.JumpSpeed * Time.deltaTime);
                        // Within 0.1 units of the jump-out point the fish switches to descending.
                        if (Vector3.Distance(this.transform.position, this._BeforeJumpV3 + this._CurWaypoint.JumpOut) < 0.1)
                        {
                            this._JumpState = 2;
                        }
                        break;
                    case 2: //jump in
                        this.gameObject.transform.position = Vector3.MoveTowards(this.transform.position,
                            this._BeforeJumpV3 + this._CurWaypoint.JumpIn, this._CurWaypoint.JumpSpeed * Time.deltaTime);
                        // Reaching the jump-in point returns _JumpState to 0, so MoveLikeAlive
                        // resumes its waiting and travel logic.
                        if (Vector3.Distance(this.transform.position, this._BeforeJumpV3 + this._CurWaypoint.JumpIn) < 0.1)
                        {
                            this.GetNextWaypoint();
                            this._JumpState = 0;
                        }
                        break;
                    default:
                        break;

                }
            }
        }

        private void KeepHeadInFlowDirection()
        {
            // Turns the fish to face StreamFloatsTowards on every moving frame, so it points
            // toward the stream mouth rather than toward its waypoint.
            transform.LookAt(this.StreamFloatsTowards);
        }

        /// <summary>
        /// Picks a random index; if it lands on the current waypoint, a second random index lowered
        /// by one and clamped at zero is used, so the current waypoint can still come out again.
        /// Returns null when no waypoints were fetched.
        /// </summary>
        private FishWaypoint GetNextWaypoint()
        {
            if (this._Waypoints.Count > 0)
            {
                bool waypointFound = false;
                int tryCount = 0;
                while (!waypointFound && tryCount < 15)
                {
                    ++tryCount;
                    //get random waypoint first
                    this._RndWaypoint = UnityEngine.Random.Range(0, this._Waypoints.Count);

                    //check if its the same as the current one and get the nearest one
                    if (this._Waypoints[this._RndWaypoint] == this._CurWaypoint)
                        this._RndWaypoint = Mathf.Max(UnityEngine.Random.Range(0, this._Waypoints.Count) - 1, 0);

                    waypointFound = true;
                }
                if (tryCount >= 15)
                {
                    Debug.LogError("cant find valid waypoint! will stay at my current one");
                    return this._CurWaypoint;
                }
                else
                {
                    return this._Waypoints[this._RndWaypoint];
                }
            }
            else
            {
                return null;
            }
        }

        #region Animations and Body movements so on
        private void MoveToWaypoint(FishWaypoint waypoint)
        {
            if (this._CurWaypoint != null)
            {
                this._AnimationComponent.CrossFade(waypoint.ToAnim);
                // Speed rises by deltaTime / 10 per frame, that is 0.1 units per second for each
                // second, so reaching the default 0.3 takes about 3 seconds.
                if (this._CurTravelSpeed < this.TravelSpeed)
                {
                    this._CurTravelSpeed += Time.deltaTime / 10f;
                }
                // Moves toward the waypoint by the current speed times deltaTime, never past it.
                this.gameObject.transform.position = Vector3.MoveTowards(this.transform.position, 
                      this._CurWaypoint.transform.position, this._CurTravelSpeed * Time.deltaTime);
            }
            this.KeepHeadInFlowDirection();
        }


        #endregion
        #endregion

        #region Damageable

        /// <summary>
        /// Strips the spear's weapon components, resets the camera and parents the spear to the hit
        /// body part so it moves and sinks with the fish.
        /// </summary>
        protected void _AttachWeaponToNPC(GameObject theWeapon, Quaternion theWeaponsRotation, Vector3 theWeaponsDirection, GameObject theHitBodyPart, Vector3 thePointInLocalSpace) {
            var npcWeapon = theWeapon.GetComponent<WeaponBase>();
            npcWeapon.DestroyWeaponComponents(true);
            npcWeapon.ResetCameraAndShowThrowDistance();

            //parent weapon to hitBodyPart
            (npcWeapon.transform as Component).transform.parent = theHitBodyPart.transform;
        }

        /// <summary>
        /// Accepts at most one hit per second; because _LastTimeHit starts at 0, a hit within the
        /// first second after startup also returns false. An accepted hit treats theCollider as the
        /// spear, attaches it and sets _Dead, which switches Update to sinking.
        /// </summary>
        public virtual bool WeWereHit(GameObject theHitBodyPart, GameObject theCollider, Vector3 thePoint, Vector3 direction)
        {
            Debug.Log("FishAI::WeWereHit >> was called for :: " + this.name + " / " + this.transform.position.ToString());
            bool res = false;

            //check if more than a second has passed since the last hit
            if (Time.time - this._LastTimeHit > 1f)
            {
                res = true;
                this._LastTimeHit = Time.time;

                // .. and tell the spear to turn into the local parent just before the position
                this._AttachWeaponToNPC(theCollider, theCollider.transform.rotation, theHitBodyPart.transform.worldToLocalMatrix.MultiplyPoint(direction), theHitBodyPart,
                                    theHitBodyPart.transform.worldToLocalMatrix.MultiplyPoint(thePoint));


                this._Dead = true;
                this.gameObject.AddComponent<Rigidbody>();
                this.gameObject.rigidbody.isKinematic = true;
                this.gameObject.rigidbody.useGravity = false;

            }
            return res;
        }
        #endregion

        #region other
        /// <summary>
        /// Swaps the skinned mesh's material for HitZonesMaterial while VisualizeBodyParts is true
        /// and restores the saved one otherwise; nothing changes without a SkinnedMeshRenderer or a
        /// HitZonesMaterial.
        /// </summary>
        private void _VisualizeBodyParts() {
            SkinnedMeshRenderer skinnedMeshRenderer = this.gameObject.GetComponentInChildren<SkinnedMeshRenderer>();
            if (skinnedMeshRenderer != null && this.HitZonesMaterial != null) {
                if (this.VisualizeBodyParts) {
                    this._OriginalMaterial = skinnedMeshRenderer.material;
                    skinnedMeshRenderer.material = this.HitZonesMaterial;
                }
                else {
                    skinnedMeshRenderer.material = this._OriginalMaterial;
                }
            }
        }

        #endregion
    }
}
