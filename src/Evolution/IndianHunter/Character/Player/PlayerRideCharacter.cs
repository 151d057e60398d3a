/*
 * Lets the player mount a horse NPC, ride it and get off it again, and runs a scripted ending that
 * hands the view to ChildNPC. Nearby mount triggers register through SetMountAvailable. The mount
 * button then leads through MountOnNearestHorse into SetMountDataAndMount, which freezes control,
 * disables the horse's own NPC behaviour and starts a coroutine that plays the mount clip, parents
 * the horse under the player and calls SetIsRiding(true). UnmountFromHorse reverses these steps.
 * IsRemoteControlledDuringCutScene suppresses LateUpdate while a cutscene runs, and a coroutine
 * started in Awake attaches or removes a torch according to sun elevation.
 */
using System.Collections;
using Evolution.Equipment;
using Evolution.IndianHunter.Character.NPC;
using Evolution.IndianHunter.World.Items;
using Evolution.IndianHunter.World.Triggers;
using Evolution.Weather;
using UnityEngine;
using System.Collections.Generic;

namespace Evolution.IndianHunter.Character.Player
{
    [AddComponentMenu("! EVO !/Alive/Player")]
    public class PlayerRideCharacter : PlayerCharacter_LEGACY
    {
        /// <summary>
        /// The horse being ridden or last ridden; set by SetMountDataAndMount or, in level 12,
        /// found by name in Awake, and made a child of this transform while riding.
        /// </summary>
        public GameObject ObjectToMountOn;
        public GameObject ObjectToMountOnBody;
        public GameObject ObjectMountPoint;
        public Animation ObjectMountAnimation;
        public Animation ObjectUnmountAnimation;
        public GameObject[] HorseToFollowInLevel12;
        public GameObject Akecheta;
        /// <summary>
        /// Read from the Skydome object in Awake; if it is missing, the torch coroutine is never
        /// started.
        /// </summary>
        private DayNightCycleManager man;
        public GameObject CrowAToHide;
        public GameObject CrowBToHide;
        public GameObject ChildNPC;
        public GameObject CameraPosition;
        public GameObject FollowHorsePosition;

        /// <summary>
        /// Created once in Awake and re-parented under the current horse each time a mount or
        /// unmount camera is set up.
        /// </summary>
        private GameObject _CameraMountPoint;
        /// <summary>
        /// Triggers the player currently stands in; SetMountAvailable rejects duplicates, and each
        /// trigger removes itself through SetMountUnAvailable.
        /// </summary>
        private List<PlayerMountTrigger> HorseMountTriggers = new List<PlayerMountTrigger>();
        private PlayerMountTrigger MountTrigger;
        /// <summary>
        /// While true, cutscene coroutines move the player by script and LateUpdate skips the base
        /// update.
        /// </summary>
        private bool IsRemoteControlledDuringCutScene;

        /// <summary>
        /// Records whether the 0.6 unit riding height offset is applied, so SetIsRiding shifts the
        /// player and horse only once per change of mode.
        /// </summary>
        private bool _IsInSpecialCombatPosition;

        /// <summary>
        /// Polls once per second for as long as the component lives. When the sun elevation read
        /// through man.DCM is below -13.5, a torch is attached if the torch slot is empty;
        /// otherwise whatever occupies that slot is detached. Because the slot is checked first,
        /// repeated ticks on the same side of the threshold change nothing.
        /// </summary>
        public IEnumerator HandleTorchDisplay()
        {
            // One EquipmentItem instance is reused for every attach, and its Slot property
            // supplies the slot to detach.
            var equipmentDatabase = new EquipmentItem("avatar_a_torch_all_01_01");
            while (true)
            {
                if (this.man != null)
                {
                    float elevation = man.DCM.sun.Elevation;
                    if (elevation < -13.5f)
                    {
                        // light torch
                        var torch = EquipmentSlots.GetItemAtSlot(Equipment.EquipmentSlot.Torch);
                        if (torch == null)
                            EquipmentSlots.AttachItem(equipmentDatabase, false);
                    }
                    else
                    {
                        // extinguish torch
                        var torch = EquipmentSlots.GetItemAtSlot(Equipment.EquipmentSlot.Torch);
                        if (torch != null)
                            EquipmentSlots.DetachItem(equipmentDatabase.Slot, true);
                    }
                }
                yield return new WaitForSeconds(1);
            }
        }

        public override Team Team
        {
            get { return Teams.Player; }
        }

        /// <summary>
        /// Skipping the base update during cutscenes leaves position and animation to the mount,
        /// unmount and end-sequence coroutines.
        /// </summary>
        protected override void LateUpdate()
        {
            if (this.IsRemoteControlledDuringCutScene == true) return;
            base.LateUpdate();
        }

        protected override void Awake()
        {
            base.Awake();
            // Subscribing here lets HandleStateChanged retune movement speeds whenever the
            // character state changes.
            StateChanged += HandleStateChanged;
            _CameraMountPoint = new GameObject("CameraMountPoint");

            // In level 12 the player starts already mounted: the horse is found by name, its NPC
            // logic is disabled and it is parented with the riding controllers enabled, with no
            // mount clip played, matching the tail of _StartMountingAndRiding.
            if (IsLevel12)
            {
                GameObject MountObject = GameObject.Find("anml_mustang@readyForRidingChayton");
                if (MountObject != null)
                    ObjectToMountOn = MountObject;
                var MountBody = MountObject.transform.FindChild("Bone_Ce_Hip_Jnt").gameObject;
                if (MountBody != null)
                    ObjectToMountOnBody = MountBody;
                PrepareNpcObjectToMountOn(ObjectToMountOn);
                // The player is snapped onto the horse before parenting, so the horse ends up at
                // zero local offset and identity local rotation under the player.
                this.transform.position = ObjectToMountOn.transform.position;
                this.transform.rotation = ObjectToMountOn.transform.rotation;
                ObjectToMountOn.transform.parent = this.transform;
                GetComponent<AnimationController>().SetCharacterRiding();
                GetComponent<RidingAnimationController>().EnableController();
                GetComponent<RidingAnimationController>().GetRideAnimationForPlayerCharacter();

                // Each listed horse that has a HorseExtension is told to follow the player;
                // entries without one are skipped.
                if (HorseToFollowInLevel12 != null)
                {
                    foreach (var HorseToFollow in HorseToFollowInLevel12)
                    {
                        if (HorseToFollow.GetComponent<HorseExtension>() != null)
                        {
                            HorseToFollow.GetComponent<HorseExtension>().ShouldFollowPlayerInLevel12 = true;
                        }
                    }
                }

                ICharacter player = EvoApplication.PlayerCharacter;
                var playerchar = player != null ? (CharacterBase)player : null;
                // Besides setting the flags and speeds, SetIsRiding raises the player 0.6 and
                // lowers the child horse 0.6 in local space.
                SetIsRiding(true);

            }

            // The torch coroutine runs only when both the Skydome object and its
            // DayNightCycleManager exist.
            var skydome = GameObject.Find("Skydome");
            if (skydome != null)
            {
                man = skydome.GetComponent<DayNightCycleManager>();
                if (man != null)
                    StartCoroutine(this.HandleTorchDisplay());
            }


        }

        /// <summary>
        /// A null argument keeps the value already stored, so MountOnNearestHorse can pass null
        /// clips and the inspector-assigned animations are used. The order matters: the camera
        /// point is built under the new horse, then control is frozen, then the player is snapped
        /// to the mount point, and the horse's NPC logic is disabled before the mount coroutine
        /// starts.
        /// </summary>
        public void SetMountDataAndMount(GameObject mountObject, GameObject mountObjectBody, GameObject mountPoint, Animation mountAnim, Animation unmountAnim, PlayerMountTrigger script)
        {
            if (mountObject != null)
                ObjectToMountOn = mountObject;
            if (mountObjectBody != null)
                ObjectToMountOnBody = mountObjectBody;
            if (mountPoint != null)
                ObjectMountPoint = mountPoint;
            if (mountAnim != null)
                ObjectMountAnimation = mountAnim;
            if (unmountAnim != null)
                ObjectUnmountAnimation = unmountAnim;
            if (script != null)
                MountTrigger = script;

            _PrepareCameraForMountCutscene();
            EnableCutScene();
            RotateAndPlaceCharacterToMountPoint(ObjectMountPoint.transform);
            PrepareNpcObjectToMountOn(ObjectToMountOn);

            StartCoroutine(_StartMountingAndRiding());
        }

        /// <summary>
        /// Puts the cutscene camera 3 units up and 10 behind the horse in its local space, then
        /// pulls it in to the hit point if ground geometry lies between horse and camera.
        /// </summary>
        private void _PrepareCameraForMountCutscene()
        {
            _CameraMountPoint.transform.parent = ObjectToMountOn.transform;
            _CameraMountPoint.transform.localPosition = new Vector3(0f, 3f, -10f);

            // check if horse is too close to wall or ground
            RaycastHit raycastHit;
            bool bHasHit = false;
            // Only hits tagged LevelGround or on either ground layer count; any other obstacle
            // leaves the camera at its full distance.
            if (Physics.Linecast(ObjectToMountOn.transform.position, _CameraMountPoint.transform.position, out raycastHit) == true)
            {
                if (raycastHit.collider.transform.tag == "LevelGround" || raycastHit.collider.gameObject.layer == this._GroundLayer || raycastHit.collider.gameObject.layer == this._SecondGroundLayer)
                {
                    this._CameraMountPoint.transform.position = raycastHit.point;
                    bHasHit = true;
                }
            }

            // If the horse-to-camera cast found nothing that counts, the reverse direction is
            // tried, so a ground surface the first cast missed can still shorten the camera
            // distance.
            if (bHasHit == false && Physics.Linecast(_CameraMountPoint.transform.position, ObjectToMountOn.transform.position, out raycastHit) == true)
            {
                if (raycastHit.collider.transform.tag == "LevelGround" || raycastHit.collider.gameObject.layer == this._GroundLayer || raycastHit.collider.gameObject.layer == this._SecondGroundLayer)
                {
                    this._CameraMountPoint.transform.position = raycastHit.point;
                }
            }


            Camera.SetNewCutSceneTarget(_CameraMountPoint.transform, transform, false);
        }

        /// <summary>
        /// The mount prompt is switched on only while on foot; a trigger already in the list
        /// returns early without changing the prompt.
        /// </summary>
        public void SetMountAvailable(PlayerMountTrigger trigger)
        {
            foreach (var t in HorseMountTriggers)
                if (t == trigger)
                    return;

            HorseMountTriggers.Add(trigger);
            if (!IsRiding)
                REFACTOR_LEGACY_TODO.SetMountAvailable(true);
        }

        /// <summary>
        /// Removal is followed at once by break, so the enumerator is never advanced over a changed
        /// list; the prompt goes off only when no triggers remain and the player is on foot.
        /// </summary>
        public void SetMountUnAvailable(PlayerMountTrigger trigger)
        {
            foreach (var t in HorseMountTriggers)
            {
                if (t == trigger)
                {
                    HorseMountTriggers.Remove(trigger);
                    break;
                }
            }
            if (HorseMountTriggers.Count == 0 && !IsRiding)
                REFACTOR_LEGACY_TODO.SetMountAvailable(false);
        }

        /// <summary>
        /// Leaves combat mode first, then toggles between dismounting and mounting the nearest
        /// registered horse.
        /// </summary>
        public override void HorseMountButtonPressed()
        {
            REFACTOR_LEGACY_TODO.CombatMode = false;

            if (IsRiding)
                StartCoroutine(UnmountFromHorse());
            else
                MountOnNearestHorse();
        }

        /// <summary>
        /// Picks the registered horse closest by straight-line distance, limited to under 100
        /// units. Example: horses at 4 and 7 units pick the one at 4; with none registered, or
        /// every horse 100 or more away, the mount prompt is cleared instead.
        /// </summary>
        public void MountOnNearestHorse()
        {
            PlayerMountTrigger plt = null;
            float nearestMount = 100f;
            foreach (var pt in HorseMountTriggers)
            {
                var magnitude = (pt.ObjectToMountOn.transform.position - transform.position).magnitude;
                if (magnitude < nearestMount)
                {
                    nearestMount = magnitude;
                    plt = pt;
                }
            }
            if (plt != null)
                SetMountDataAndMount(plt.ObjectToMountOn, plt.ObjectToMountOnBody, plt.ObjectToMountOnMountPoint, null, null, plt);
            else
                REFACTOR_LEGACY_TODO.SetMountAvailable(false);
        }

        /// <summary>
        /// IsRiding is cleared directly here; the height offsets and speeds are reset later, when
        /// _StartUnmountingAndWalking calls SetIsRiding(false).
        /// </summary>
        public IEnumerator UnmountFromHorse()
        {
            _PrepareCameraForMountCutscene();

            GetComponent<AnimationController>().SetCharacterWalking();
            GetComponent<RidingAnimationController>().DisableController();
            EnableCutScene();

            // sync state with legacy code
            ICharacter player = EvoApplication.PlayerCharacter;
            var playerchar = player != null ? (CharacterBase)player : null;
            // The legacy player state is set back to Normal so it agrees with the now unmounted
            // character.
            playerchar.State = CharacterState.Normal;

            IsRiding = false;

            NpcCharacter NPCPart = ObjectToMountOn.GetComponent<NpcCharacter>();
            // The horse is set to speed 0 and Idle, so it stands still when
            // PrepareNpcObjectToUnmount re-enables its NPC components.
            NPCPart.Speed = 0;
            NPCPart.MovementState = Character.MovementState.Idle;

            yield return StartCoroutine(_StartUnmountingAndWalking());

            // After the clip, the player steps 1.5 units to its own right and 0.2 up, away from
            // the spot where the dismount ended.
            transform.position += transform.right * 1.5f + Vector3.up * 0.2f;

            GetComponent<AnimationController>().StartIdleAfterUnmountOrCombatMode();
            PrepareNpcObjectToUnmount(ObjectToMountOn);

            DisableCutScene();
            Camera.SetNewCutSceneTarget(null, null, false);
            // The trigger is told last, after control and the normal camera are restored.
            if (MountTrigger != null)
                MountTrigger.UnMountPlayer();
        }

        /// <summary>
        /// DisableCutScene reverses this; the mount, unmount and end-sequence paths call it before
        /// moving the player by script.
        /// </summary>
        private void EnableCutScene()
        {
            DisableCharacter();
            IsRemoteControlledDuringCutScene = true;
        }

        private void DisableCutScene()
        {
            EnableCharacter();
            IsRemoteControlledDuringCutScene = false;
        }

        private void DisableCharacter()
        {
            // With the CharacterController off, direct transform writes during a cutscene are not
            // overridden by controller movement.
            GetComponent<CharacterController>().enabled = false;
            this.InputController.enabled = false;
            GetComponent<AnimationController>().enabled = false;
        }

        private void EnableCharacter()
        {
            GetComponent<CharacterController>().enabled = true;
            this.InputController.enabled = true;
            GetComponent<AnimationController>().enabled = true;
        }

        /// <summary>
        /// Faces the player along the mount point's forward vector flattened onto the horizontal
        /// plane, so a tilted mount point adds no pitch or roll. Example: a forward of (0, 0.5,
        /// 0.866) becomes (0, 0, 0.866) and then normalizes to (0, 0, 1).
        /// </summary>
        private void RotateAndPlaceCharacterToMountPoint(Transform t)
        {
            Vector3 TargetPosition = Vector3.zero;
            TargetPosition = t.forward;
            TargetPosition.y = 0;
            TargetPosition.Normalize();

            Quaternion Rotation = Quaternion.LookRotation(TargetPosition, Vector3.up);
            transform.rotation = Rotation;
            transform.position = t.position;
        }

        /// <summary>
        /// Turns the player 90 degrees about Y and sets the still-parented horse half a unit ahead,
        /// turned 270 degrees locally, giving the unmount clip a fixed starting pose.
        /// </summary>
        private void RotateAndPlaceCharacterToUnmountPoint()
        {
            transform.eulerAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y + 90, transform.eulerAngles.z);
            ObjectToMountOn.transform.localPosition = new Vector3(0, 0, 0.5f);
            ObjectToMountOn.transform.localEulerAngles = new Vector3(0, 270, 0);
        }

        /// <summary>
        /// Keeps IsRiding, IsHorse and the legacy walk mode in step and applies default speeds that
        /// equal the non-combat values in HandleStateChanged. Horse sounds get delays of 15 to 35
        /// while ridden and 90 to 150 otherwise.
        /// </summary>
        private void SetIsRiding(bool StateRiding)
        {
            this.IsRiding = StateRiding;
            this.IsHorse = this.IsRiding;
            REFACTOR_LEGACY_TODO.WalkMode = !StateRiding;

            if (this.IsRiding)
            {
                this.MovementRun = 0.95f;
                this.MovementWalk = 0.02f;
                this.MovementTrot = 0.6f;

                if (ObjectToMountOn != null && ObjectToMountOn.GetComponentInChildren<RandomSoundPlayer>() != null)
                {
                    ObjectToMountOn.GetComponentInChildren<RandomSoundPlayer>().MinimumDelay = 15;
                    ObjectToMountOn.GetComponentInChildren<RandomSoundPlayer>().MaximumDelay = 35;
                }

                // The player goes up 0.6 while the child horse goes down 0.6 in local space, and
                // the capsule center drops to 0.25; the else branch undoes exactly these offsets,
                // and the flag stops either branch from running twice.
                if (_IsInSpecialCombatPosition == false)
                {
                    // riding position
                    transform.position = transform.position + new Vector3(0, 0.6f, 0);
                    GetComponent<CharacterController>().center = new Vector3(0, 0.25f, 0);
                    ObjectToMountOn.transform.localPosition = ObjectToMountOn.transform.localPosition - new Vector3(0, 0.6f, 0);
                    this._IsInSpecialCombatPosition = true;
                }
            }
            else
            {
                this.MovementRun = 0.95f;
                this.MovementWalk = 0.6f;
                this.MovementTrot = 0f;

                if (ObjectToMountOn != null && ObjectToMountOn.GetComponentInChildren<RandomSoundPlayer>() != null)
                {
                    ObjectToMountOn.GetComponentInChildren<RandomSoundPlayer>().MinimumDelay = 90;
                    ObjectToMountOn.GetComponentInChildren<RandomSoundPlayer>().MaximumDelay = 150;
                }

                if (_IsInSpecialCombatPosition == true)
                {
                    // walk position
                    transform.position = transform.position - new Vector3(0, 0.6f, 0.0f);
                    GetComponent<CharacterController>().center = new Vector3(0, 0.85f, 0);
                    ObjectToMountOn.transform.localPosition = ObjectToMountOn.transform.localPosition + new Vector3(0, 0.6f, 0);
                    this._IsInSpecialCombatPosition = false;
                }
            }
        }

        /// <summary>
        /// Turns off the horse's controller, avoidance, NPC and horse logic, adds a
        /// HorseAnimationController the first time and starts its special idle, so the horse rides
        /// along as a passive child of the player.
        /// </summary>
        private void PrepareNpcObjectToMountOn(GameObject o)
        {
            o.GetComponent<CharacterController>().enabled = false;
            o.GetComponent<LocalAvoidance>().enabled = false;
            o.GetComponent<NpcCharacter>().enabled = false;
            o.GetComponent<HorseExtension>().enabled = false;

            o.GetComponent<NPCAnimationController>().enabled = false;

            if (o.GetComponent<HorseAnimationController>() == null)
            {
                o.AddComponent<HorseAnimationController>();
            }
            else
            {
                o.GetComponent<NPCAnimationController>().enabled = true;
            }
            o.GetComponent<HorseAnimationController>().StartSpecialIdleAnimation(Character.MovementState.Idle);

            // GetComponentsInChildren without arguments returns only active objects, so colliders
            // on inactive children keep their current state.
            var cols = o.GetComponentsInChildren<Collider>();
            foreach (var col in cols)
                col.enabled = false;
        }

        /// <summary>
        /// Reverses PrepareNpcObjectToMountOn: the added HorseAnimationController is destroyed, so
        /// the next mount adds a new one. NPC components come back on and the horse stops following
        /// the player. In level 12 its colliders stay disabled.
        /// </summary>
        private void PrepareNpcObjectToUnmount(GameObject o)
        {
            Debug.Log("Prearpin Horse");
            Destroy(o.GetComponent<HorseAnimationController>());
            o.GetComponent<CharacterController>().enabled = true;
            o.GetComponent<LocalAvoidance>().enabled = true;
            o.GetComponent<NpcCharacter>().enabled = true;
            o.GetComponent<HorseExtension>().enabled = true;
            o.GetComponent<HorseExtension>().StopFollowingPlayer();

            o.GetComponent<NPCAnimationController>().enabled = true;

            var cols = o.GetComponentsInChildren<Collider>();
            foreach (var col in cols)
            {
                if (!IsLevel12)
                    col.enabled = true;
            }
        }

        /// <summary>
        /// Waits the mount clip's full length, then snaps the player onto the horse before
        /// parenting it, so the horse sits at zero local offset; control returns before the riding
        /// controllers are enabled.
        /// </summary>
        private IEnumerator _StartMountingAndRiding()
        {
            animation.Stop();
            yield return StartCoroutine(_PlayAnimation(ObjectMountAnimation));

            transform.position = ObjectToMountOn.transform.position;
            transform.rotation = ObjectToMountOn.transform.rotation;
            ObjectToMountOn.transform.parent = transform;

            DisableCutScene();

            Camera.SetNewCutSceneTarget(null, null, false);
            GetComponent<AnimationController>().SetCharacterRiding();
            GetComponent<RidingAnimationController>().EnableController();
            GetComponent<RidingAnimationController>().GetRideAnimationForPlayerCharacter();

            if (HorseToFollowInLevel12 != null)
            {
                foreach (var HorseToFollow in HorseToFollowInLevel12)
                {
                    if (HorseToFollow.GetComponent<HorseExtension>() != null)
                    {
                        HorseToFollow.GetComponent<HorseExtension>().ShouldFollowPlayerInLevel12 = true;
                    }
                }
            }

            ICharacter player = EvoApplication.PlayerCharacter;
            var playerchar = player != null ? (CharacterBase)player : null;
            SetIsRiding(true);
        }

        /// <summary>
        /// The horse is detached only after the unmount clip ends, so its later +0.6 from
        /// SetIsRiding(false) applies to its world position. Example: a mount point at height 10
        /// puts the player at 10.5, SetIsRiding drops it to 9.9, and UnmountFromHorse adds 0.2 for
        /// 10.1.
        /// </summary>
        private IEnumerator _StartUnmountingAndWalking()
        {
            animation.Stop();
            GetComponent<RidingAnimationController>().DisableController();
            GetComponent<AnimationController>().SetCharacterWalking();
            RotateAndPlaceCharacterToUnmountPoint();
            yield return StartCoroutine(_PlayAnimation(ObjectUnmountAnimation));
            ObjectToMountOn.transform.parent = null;

            transform.position = ObjectMountPoint.transform.position + new Vector3(0, 0.5f, 0f);
            transform.rotation = ObjectMountPoint.transform.rotation;

            ICharacter player = EvoApplication.PlayerCharacter;
            var playerchar = player != null ? (CharacterBase)player : null;
            SetIsRiding(false);
        }

        /// <summary>
        /// Speeds are chosen from the character argument's IsRiding, not this instance's. Combat
        /// and CombatShoot use slower values; every other state restores the riding or walking
        /// defaults. MovementSneak is set only here.
        /// </summary>
        private void HandleStateChanged(CharacterBase character, CharacterState state)
        {
            if (state == CharacterState.Combat || state == CharacterState.CombatShoot)
            {
                if (character.IsRiding)
                {
                    this.MovementSneak = 0.015f;
                    this.MovementRun = 0.72f;
                    this.MovementWalk = 0.015f;
                    this.MovementTrot = 0.45f;
                }
                else
                {
                    this.MovementSneak = 0.01f;
                    this.MovementRun = 0.475f;
                    this.MovementWalk = 0.3f;
                    this.MovementTrot = 0f;
                }
            }
            else
            {
                if (character.IsRiding)
                {
                    this.MovementSneak = 0.02f;
                    this.MovementRun = 0.95f;
                    this.MovementWalk = 0.02f;
                    this.MovementTrot = 0.6f;
                }
                else
                {
                    this.MovementSneak = 0.02f;
                    this.MovementRun = 0.95f;
                    this.MovementWalk = 0.6f;
                    this.MovementTrot = 0f;
                }
            }
        }

        /// <summary>
        /// While riding, a fixed -3 is returned in place of Physics.gravity.y.
        /// </summary>
        protected override float GetGravity()
        {
            if (IsRiding)
                return -3;
            else
                return Physics.gravity.y;
        }

        /// <summary>
        /// Cross-fades over a random 0.1 to 0.2 seconds, then waits the clip's length in seconds;
        /// callers yield on it to run the next steps after the clip.
        /// </summary>
        private IEnumerator _PlayAnimation(Animation animationToPlay)
        {
            animation.CrossFade(animationToPlay.clip.name, Random.Range(0.1f, 0.2f));
            yield return new WaitForSeconds(animationToPlay.clip.length);
        }

        /// <summary>
        /// Does nothing unless riding. Freezes control, parks every following horse idle at
        /// FollowHorsePosition, stops the ridden horse following, removes both crows and starts the
        /// dismount and character switch.
        /// </summary>
        public void StartEndSequenceInLevel12()
        {
            if (IsRiding == true)
            {
                Camera.SetNewCutSceneTarget(CameraPosition.transform, transform, true);

                EnableCutScene();
                foreach (var HorseToFollow in HorseToFollowInLevel12)
                {
                    HorseToFollow.GetComponent<HorseExtension>().StopFollowingPlayer();
                    HorseToFollow.GetComponent<NpcCharacter>().MovementState = Character.MovementState.Idle;
                    HorseToFollow.GetComponent<NpcCharacter>().Speed = 0;

                    HorseToFollow.transform.position = FollowHorsePosition.transform.position;
                    HorseToFollow.transform.rotation = FollowHorsePosition.transform.rotation;
                }
                ObjectToMountOn.GetComponent<HorseExtension>().StopFollowingPlayer();

                // remove Crow A
                if (this.CrowAToHide.transform.parent != null && this.CrowAToHide.transform.parent.parent != null)
                    Destroy(this.CrowAToHide.transform.parent.parent.gameObject);
                Destroy(this.CrowAToHide);

                // remove Crow B
                if (this.CrowBToHide.transform.parent != null && this.CrowBToHide.transform.parent.parent != null)
                    Destroy(this.CrowBToHide.transform.parent.parent.gameObject);
                Destroy(this.CrowBToHide);

                StartCoroutine(_PlayEndsequence());
            }
        }

        /// <summary>
        /// Runs the same dismount as UnmountFromHorse but without the side step and without handing
        /// control back. The camera then aims at the direct child of ChildNPC named CamTarget,
        /// where the last match wins, or at ChildNPC itself, and ChildNPC's cutscene takes over.
        /// </summary>
        private IEnumerator _PlayEndsequence()
        {
            IsRiding = false;
            NpcCharacter NPCPart = ObjectToMountOn.GetComponent<NpcCharacter>();
            NPCPart.Speed = 0;
            NPCPart.MovementState = Character.MovementState.Idle;
            yield return StartCoroutine(_StartUnmountingAndWalking());

            // special handling for character switching
            PrepareNpcObjectToUnmount(ObjectToMountOn);
            PrepareNpcPlayer();
            Transform transformTarget = null;
            foreach (Transform tempChildTransform in ChildNPC.transform)
            {
                if (tempChildTransform.name == "CamTarget")
                {
                    transformTarget = tempChildTransform;
                }
            }
            if (transformTarget == null)
            {
                transformTarget = ChildNPC.transform;
            }

            Camera.SetNewCutSceneTarget(CameraPosition.transform, transformTarget, true);
            ChildNPC.GetComponent<CutSceneExtension>().StartCutScene(Camera);
        }

        /// <summary>
        /// Hides every active renderer under the player, shows ChildNPC's skinned meshes and moves
        /// ChildNPC to the player's position and rotation.
        /// </summary>
        private void PrepareNpcPlayer()
        {
            // disable for PlayerRideCharacter
            foreach (SkinnedMeshRenderer renderer in this.transform.GetComponentsInChildren<SkinnedMeshRenderer>())
            {
                renderer.enabled = false;
            }
            foreach (MeshRenderer renderer in this.transform.GetComponentsInChildren<MeshRenderer>())
            {
                renderer.enabled = false;
            }

            foreach (SkinnedMeshRenderer renderer in this.ChildNPC.GetComponentsInChildren<SkinnedMeshRenderer>())
            {
                renderer.enabled = true;
            }

            foreach (MeshRenderer renderer in this.ChildNPC.GetComponentsInChildren<MeshRenderer>())
            {

            }

            // A 0.05 radius with the center 10 units up leaves the player's capsule small and far
            // above the ground.
            this.GetComponent<CharacterController>().radius = 0.05f;
            this.GetComponent<CharacterController>().center = new Vector3(0.0f, 10.0f, 0.0f);

            // adjust position we use same parent as PlayerRideCharacter
            ChildNPC.transform.position = transform.position;
            ChildNPC.transform.rotation = transform.rotation;
        }
    }
}
