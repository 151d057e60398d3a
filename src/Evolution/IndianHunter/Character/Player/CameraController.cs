/*
 * Positions the third-person player camera and controls screen fades and UI visibility. Ordinary
 * following happens in HandleCharacterMoved, which runs on the player's Moved event. It picks
 * settings by riding and combat state, orbits by HorizontalRotation and Tilt, smooths the result
 * and pulls the camera in front of obstacles. LateUpdate advances fades and handles cutscene
 * framing and the flight that follows a thrown weapon. While the weapon flight or a targeted
 * cutscene is active, HandleCharacterMoved does nothing. EnableGUI shows or hides the UI container
 * and the wind camera together.
 */
namespace Evolution.IndianHunter.Character.Player {
    using System.Collections;
    using System.Collections.Generic;
    using Evolution.IndianHunter.Types;
    using Evolution.IndianHunter.Components;
    using Evolution.IndianHunter.World;
    using Lanvovio.Mobile.UI;
    using UnityEngine;


    [RequireComponent(typeof(Camera))]
    [AddComponentMenu("! EVO !/Alive/Player-Camera")]
    public class CameraController : Evolution.IndianHunter.Character.Player.CameraControllerBase {

        /// <summary>
        /// Gap kept between a blocking surface and the camera, measured along the line toward the
        /// player's head point.
        /// </summary>
        public float CameraCollisionTolerance = 0.5f;
        public PlayerCharacter_LEGACY Player;
        public float Damping = 0.3f;
        /// <summary>
        /// Orbit yaw in degrees used by HandleCharacterMoved; SetCameraBehindPlayer sets it to the
        /// player's yaw plus 180.
        /// </summary>
        public float HorizontalRotation;
        public GameObject FadeOutPlane;
        /// <summary>
        /// Orbit pitch in degrees, clamped to the current CameraInfo pitch limits.
        /// </summary>
        public float Tilt;

        private float _cameraSmoothTime = 0.5f;
        private Vector3 _Velocity = Vector3.zero;
        private Vector3 _VelocityLookAt = Vector3.zero;
        private bool _IsFadingOut;
        private bool _IsFadingIn;
        /// <summary>
        /// Fade progress is (Time.time - _FadeStart) / _FadeTime.
        /// </summary>
        private float _FadeStart;
        private float _FadeTime;
        private Vector3 _weaponFollowVelocity = Vector3.zero;
        private float _weaponFollowTime = 0.5f;
        private Camera _WindCamera;
        private bool _ShowUIInCutscenes;
        private float _cameraResetTime = 1.0f;
        /// <summary>
        /// While true, a finished fade-out holds full black instead of ending. Only SetCameraNormal
        /// clears it.
        /// </summary>
        private bool _CameraStayInBlack;
        /// <summary>
        /// Vector3.zero means no point is latched yet. The first frame the followed object is below
        /// the low-level limit, its position is stored here.
        /// </summary>
        private Vector3 _cameraFlightLowLevelEndPosition = Vector3.zero;

        private UIContainer _UIContainer;

        public Transform CutSceneCameraPosition;
        private Transform CutSceneCameraTarget;

        private float _cameraSmooth;
        /// <summary>
        /// Smoothed look-at and position offsets relative to the character, kept between calls as
        /// SmoothDamp's starting values.
        /// </summary>
        private Vector3 _LookAt;
        private Vector3 _Position;
        private Evolution.IndianHunter.Components.CameraInfo _CameraInfo;

        private GameObject _cameraTarget;
        private bool _weaponFollowCamera;
        private Vector3 _oldCameraPosition;
        private Quaternion _oldCameraRotation;
        private float _cameraFlightLowLevelLimit;
        /// <summary>
        /// Every layer except LevelBorder, so the camera collision casts ignore level borders.
        /// </summary>
        private int layerMaskWithoutLevelBorder = 0;
        /// <summary>
        /// Grows only while HandleCharacterMoved runs and resets on any movement or camera-yaw
        /// input.
        /// </summary>
        private float timeLastMoveAvatar;
        /// <summary>
        /// Yaw rate in degrees per second applied to HorizontalRotation when the camera turns by
        /// itself.
        /// </summary>
        private float AutoMoveCameraBehindPlayer;
        private float PlayerY;
        private float CameraY;

        void Start() {
            // Registers as the player's camera and subscribes to Moved, which drives all ordinary
            // camera placement.
            Player = StateManager.CurrentPlayerCharacter as PlayerCharacter_LEGACY;
            Player.Camera = this;
            Player.Moved += HandleCharacterMoved;

            _LookAt = new Vector3(0.0f, MiscLibrary.CameraNormalSettings.LookAtVerticalOffset, 0.0f);
            _Position = Vector3.forward;

            // Example: if LevelBorder were layer 8, the mask would be ~(1 << 8), with every bit
            // set except bit 8.
            int mask = LayerMask.NameToLayer("LevelBorder");
            layerMaskWithoutLevelBorder = 1 << mask;
            layerMaskWithoutLevelBorder = ~layerMaskWithoutLevelBorder;

            if (FadeOutPlane != null) {
                FadeOutPlane.active = false;
            }

            _UIContainer = GameObject.Find("UI").GetComponent<UIContainer>();

            // Starts the orbit directly behind the player.
            this.SetCameraBehindPlayer();
        }


        void LateUpdate() {
            if (FadeOutPlane != null) {
                if (_IsFadingOut) {
                    // Example: a fade starting at 10 s lasting 5 s gives alpha 0.5 at 12.5 s. Past
                    // 1, a stay-in-black fade clamps to 1 and keeps _IsFadingOut set, so it is
                    // re-held each frame.
                    float fade = (Time.time - _FadeStart) / _FadeTime;
                    if (fade > 1.0f) {
                        if (_CameraStayInBlack) {
                            fade = 1.0f;
                        } else {
                            _IsFadingOut = false;
                            EnableGUI(true);
                            FadeOutPlane.active = false;
                        }
                    }
                    // Runs after the block above; on the frame a fade ends the GUI keeps the true
                    // just set.
                    EnableGUI(_ShowUIInCutscenes || !_IsFadingOut);
                    FadeOutPlane.renderer.material.color = new Color(0.0f, 0.0f, 0.0f, fade);
                }

                if (_IsFadingIn) {
                    // Alpha runs from 1 down to 0. Once it drops below 0 the fade stops, the GUI
                    // returns and the plane is hidden.
                    float fade = 1.0f - ((Time.time - _FadeStart) / _FadeTime);
                    if (fade < 0.0f) {
                        _IsFadingIn = false;
                        EnableGUI(true);
                        FadeOutPlane.active = false;
                    }
                    EnableGUI(_ShowUIInCutscenes || !_IsFadingIn);
                    FadeOutPlane.renderer.material.color = new Color(0.0f, 0.0f, 0.0f, fade);
                }
            } else {
                Debug.LogWarning("Fade out Plane not found.");
            }

            // With a target, the camera is placed at the cutscene position and aimed at the target
            // each frame. With only a position, it stays where SetNewCutSceneTarget put it and
            // tracks the player.
            if (CutSceneCameraPosition != null) {
                if (CutSceneCameraTarget != null) {
                    transform.position = CutSceneCameraPosition.position;
                    transform.LookAt(CutSceneCameraTarget.transform);
                } else {
                    transform.LookAt(Player.transform);
                }
                EnableGUI(_ShowUIInCutscenes);
            } else {
                // A followed object that has been destroyed compares equal to null. The camera
                // then returns to the pose saved in setThrowCameraTarget and recomputes its normal
                // placement.
                if (_weaponFollowCamera) {
                    if (_cameraTarget == null) {
                        transform.position = _oldCameraPosition;
                        transform.rotation = _oldCameraRotation;
                        _weaponFollowCamera = false;
                        HandleCharacterMoved(StateManager.CurrentPlayerCharacter);
                        EnableGUI(true);
                    } else {
                        Vector3 destination = Vector3.zero;
                        // Above the low-level limit, the camera chases a point one unit behind the
                        // object along its forward and one unit up. Below it, the camera heads for
                        // one unit above the position latched on first crossing.
                        if (_cameraTarget.transform.position.y > _cameraFlightLowLevelLimit) {
                            destination = Vector3.SmoothDamp(transform.position, _cameraTarget.transform.position - _cameraTarget.transform.forward + new Vector3(0.0f, 1.0f, 0.0f), ref _weaponFollowVelocity, _weaponFollowTime);
                        } else {
                            if (_cameraFlightLowLevelEndPosition == Vector3.zero) {
                                _cameraFlightLowLevelEndPosition = _cameraTarget.transform.position;
                            }
                            destination = Vector3.SmoothDamp(transform.position, _cameraFlightLowLevelEndPosition + new Vector3(0.0f, 1.0f, 0.0f), ref _weaponFollowVelocity, _weaponFollowTime);
                        }

                        transform.position = destination;
                        transform.LookAt(_cameraTarget.transform.position);
                        EnableGUI(false);
                    }
                }
            }
        }

        /// <summary>
        /// Four outcomes: normal, riding, combat, and riding combat. Both Combat and CombatShoot
        /// count as combat.
        /// </summary>
        private Evolution.IndianHunter.Components.CameraInfo _GetCameraInfoByPlayerState(CharacterState theState) {
            Evolution.IndianHunter.Components.CameraInfo ret = MiscLibrary.CameraNormalSettings;
            if (Player.IsRiding) {
                ret = MiscLibrary.CameraRidingSettings;
                switch (theState) {
                    case CharacterState.Combat:
                    case CharacterState.CombatShoot:
                        ret = MiscLibrary.CameraRidingCombatSettings;
                        break;
                }
            } else {
                switch (theState) {
                    case CharacterState.Combat:
                    case CharacterState.CombatShoot:
                        ret = MiscLibrary.CameraCombatSettings;
                        break;
                }
            }
            return ret;
        }

        protected override void HandleCharacterMoved(CharacterBase character) {

            // A cutscene with a position but no target does not return here, so ordinary placement
            // still runs during it.
            if (_weaponFollowCamera || (CutSceneCameraPosition != null && CutSceneCameraTarget != null)) {
                return;
            }

            _CameraInfo = _GetCameraInfoByPlayerState(Player.State);


            // Look-at offset rotated by the character's facing, so HorizontalOffset stays to the
            // character's side.
            Vector3 lookAt = character.transform.rotation * new Vector3(_CameraInfo.HorizontalOffset,
                                                    _CameraInfo.LookAtVerticalOffset, 0.0f);


            Vector3 position = Vector3.forward;

            // Reset every call, so equal player and camera yaw adds no automatic turn.
            AutoMoveCameraBehindPlayer = 0.0f;
            PlayerY =  0.0f;
            CameraY = 0.0f;
            myAutoFollowCameraActive = true;
            CameraMoveBehindSpeed = 90.0f;

            // prevent ugly mouse on aiming with bow
            if (Player.State == CharacterState.Combat || Player.State == CharacterState.CombatShoot) {
                // Snapping the orbit behind the player here means that, after combat, orbiting
                // resumes from behind.
                SetCameraBehindPlayer();

                // Behind the player's forward, shifted opposite HorizontalOffset, pushed out by
                // LookAtDistance and raised by the vertical offset.
                position = Player.transform.forward + character.transform.rotation * new Vector3(-_CameraInfo.HorizontalOffset, 0.0f, 0.0f);

                position = -position * _CameraInfo.LookAtDistance;
                position.y = _CameraInfo.LookAtVerticalOffset + position.y;
                

            } else {

                if (MiscLibrary.PlayerIsNormalOrIsRiding(Player.State)) {

                    // Check if we should move camera automaticially behind player
                    timeLastMoveAvatar += Time.deltaTime;
                    if(!(Player.InputController.HorizontalInput.Equals(0.0f) && Player.InputController.VerticalInput.Equals(0.0f) && Player.InputController.CameraHorizontalInput.Equals(0.0f))) { 
                        timeLastMoveAvatar = 0.0f;
                    }
                    CameraMoveBehindSpeed = 90.0f;

                    // With no movement input, automatic turning stays off for 3 s, then runs at 10
                    // degrees per second. With movement input it runs at 90.
                    if (Player.InputController.HorizontalInput.Equals(0.0f) && Player.InputController.VerticalInput.Equals(0.0f)) {
                        if (timeLastMoveAvatar > 3.0f) {
                            CameraMoveBehindSpeed = 10.0f;
                        } else {
                            CameraMoveBehindSpeed = 0.0f;
                        }
                    }

                    // Yaws are unwrapped so their difference lies within 180. Example: player 10
                    // and camera 350 give 10 - 350 = -340, so the player becomes 370. The
                    // difference of 20 is below the 90 cap, so HorizontalRotation grows by 20 *
                    // deltaTime.
                    if (Player.InputController.CameraHorizontalInput.Equals(0.0f) && myAutoFollowCameraActive) {
                        PlayerY = Player.transform.localEulerAngles.y;
                        CameraY = Player.Camera.transform.localEulerAngles.y;

                        if (PlayerY - CameraY < -180.0f) {
                            PlayerY += 360.0f;
                        }
                        if (CameraY - PlayerY < -180.0f) {
                            CameraY += 360.0f;
                        }

                        if (PlayerY > CameraY) {
                            if (PlayerY - CameraY > CameraMoveBehindSpeed) {
                                AutoMoveCameraBehindPlayer = CameraMoveBehindSpeed;
                            } else {
                                AutoMoveCameraBehindPlayer = PlayerY - CameraY;
                            }
                        } else if (PlayerY < CameraY) {
                            if (CameraY - PlayerY > CameraMoveBehindSpeed) {
                                AutoMoveCameraBehindPlayer = CameraMoveBehindSpeed * -1.0f;
                            } else {
                                AutoMoveCameraBehindPlayer = PlayerY - CameraY;
                            }
                        }

                        HorizontalRotation += AutoMoveCameraBehindPlayer * Time.deltaTime;
                    } else {
                        // Manual yaw input is a rate in degrees per second.
                        HorizontalRotation += Player.InputController.CameraHorizontalInput * Time.deltaTime;
                        HorizontalRotation %= 360;
                    }
                    
                    
                    // The orbit position is the distance vector (0, 0, LookAtDistance) rotated by
                    // Tilt and HorizontalRotation, then raised by the vertical offset.
                    Tilt = Mathf.Clamp(Tilt + Player.InputController.CameraVerticalInput * Time.deltaTime, _CameraInfo.CameraPitchLowerLimit, _CameraInfo.CameraPitchUpperLimit);
                    position = new Vector3(0.0f, 0.0f, _CameraInfo.LookAtDistance);
                    position = Quaternion.Euler(Tilt, HorizontalRotation, 0.0f) * position;
                    position.y = _CameraInfo.LookAtVerticalOffset + position.y;
                }
            }
            // Both offsets ease toward their targets over about 0.2 s, with the velocities kept in
            // fields between calls.
            lookAt = Vector3.SmoothDamp(_LookAt, lookAt, ref _VelocityLookAt, 0.2f);
            position = Vector3.SmoothDamp(_Position, position, ref _Velocity, 0.2f);

            Vector3 cameraPosition = position + character.transform.position;

            // Casts from the camera toward a head point 1.7 above the player's position. A hit on
            // a solid collider other than the player or a Projectile moves the camera to the hit
            // point, pulled CameraCollisionTolerance toward the head.
            if (!Player.IsLevel12) {
                RaycastHit hit;
                if (Physics.Linecast(cameraPosition, Player.transform.position + new Vector3(0.0f, 1.7f, 0.0f), out hit, layerMaskWithoutLevelBorder)) {
                    if (
                       hit.collider.transform != Player.transform &&
                       !hit.collider.isTrigger &&
                       hit.collider.gameObject.tag != "Projectile"
                       ) {
                        cameraPosition = hit.point + ((Player.transform.position + new Vector3(0.0f, 1.7f, 0.0f) - hit.point).normalized * CameraCollisionTolerance);
                    }
                } else if (Physics.Linecast(Player.transform.position + new Vector3(0.0f, 1.7f, 0.0f), cameraPosition, out hit, layerMaskWithoutLevelBorder)) {
                    if (hit.collider.transform != Player.transform &&
                       !hit.collider.isTrigger &&
                       hit.collider.gameObject.tag != "Projectile"
                       ) {
                        cameraPosition = hit.point + ((Player.transform.position + new Vector3(0.0f, 1.7f, 0.0f) - hit.point).normalized * CameraCollisionTolerance);
                    }
                }
            }
            transform.position = cameraPosition;

            transform.LookAt(character.transform.position + lookAt);

            // Stores the smoothed offsets as the starting point for the next call.
            _LookAt = lookAt;
            _Position = position;
        }



        /// <summary>
        /// A null target releases the follow after _cameraResetTime (1 s). Otherwise the current
        /// pose is saved for the destroyed-target restore, the low-level latch is cleared, and the
        /// chase starts with half the target's Rigidbody velocity.
        /// </summary>
        public override void setThrowCameraTarget(GameObject target, float lowLevelValue) {

            if (target == null) {
                StartCoroutine(this.resetCameraToCharacter());
                return;
            }

            _cameraFlightLowLevelEndPosition = Vector3.zero;
            _cameraFlightLowLevelLimit = lowLevelValue;
            _weaponFollowCamera = true;
            _cameraTarget = target;
            _oldCameraPosition = transform.position;
	        _oldCameraRotation = transform.rotation;
	        _weaponFollowVelocity = target.rigidbody.velocity * 0.5f;
        }

        public override bool IsCameraFollowWeapon() {
            return _weaponFollowCamera;
        }

        /// <summary>
        /// Example: a player yaw of 270 gives 450 % 360 = 90.
        /// </summary>
        public override void SetCameraBehindPlayer(){
            HorizontalRotation = Player.transform.localEulerAngles.y + 180f;
            HorizontalRotation %= 360f;
            
        }
        private bool myAutoFollowCameraActive = true;
        private float CameraMoveBehindSpeed = 90.0f;

        protected override IEnumerator resetCameraToCharacter() {
            yield return new WaitForSeconds(_cameraResetTime);
            setReleaseCameraTarget();
        }

        /// <summary>
        /// Does not restore the saved pose, because LateUpdate restores it only while the follow
        /// flag is still set.
        /// </summary>
        public override void setReleaseCameraTarget() {
            EnableGUI(true);
            _weaponFollowCamera = false;
            _cameraTarget = null;
        }


        /// <summary>
        /// Moves the Moved subscription to the new current player, so the old player no longer
        /// moves the camera.
        /// </summary>
        public override void SetNewPlayerTarget() {
            if (Player != StateManager.CurrentPlayerCharacter) {
                Player.Moved -= HandleCharacterMoved;
                Player = StateManager.CurrentPlayerCharacter as PlayerCharacter_LEGACY;

                Player.Camera = this;
                Player.Moved += HandleCharacterMoved;
            }
        }


        /// <summary>
        /// A non-null position starts a cutscene: it disables raycast input and jumps the camera
        /// there. A null position ends it, restoring GUI and raycast input, cancelling both fades
        /// and hiding the plane.
        /// </summary>
        public override void SetNewCutSceneTarget(Transform position, Transform target, bool showGUI = false) {
            CutSceneCameraPosition = position;
            CutSceneCameraTarget = target;
            if (position != null) {
                RaycastListener.Instance.Active = false;
                transform.position = CutSceneCameraPosition.position;
                _ShowUIInCutscenes = showGUI;
                EnableGUI(_ShowUIInCutscenes);
            } else {
                EnableGUI(true);
                RaycastListener.Instance.Active = true;
                _IsFadingOut = false;
                _IsFadingIn = false;
                if (FadeOutPlane != null) {
                    FadeOutPlane.active = false;
                }
            }
        }

        /// <summary>
        /// Starts fully transparent and cancels any fade-in; LateUpdate raises the alpha from
        /// there.
        /// </summary>
        public override void StartFadeOut(float seconds = 5.0f, bool showGUI = false) {
            if (FadeOutPlane != null) {
                FadeOutPlane.active = true;
                FadeOutPlane.renderer.enabled = true;
                FadeOutPlane.renderer.material.color = new Color(0.0f, 0.0f, 0.0f, 0.0f);
                _IsFadingOut = true;
                _IsFadingIn = false;
                _FadeStart = Time.time;
                _FadeTime = seconds;
                _ShowUIInCutscenes = showGUI;
                EnableGUI(_ShowUIInCutscenes);
            } else {
                Debug.LogWarning("Fadout Plane not Found in - CameraController");
            }
        }

        /// <summary>
        /// The flag is set before the fade starts, so LateUpdate holds black when the fade
        /// completes.
        /// </summary>
        public override void StartFadeOutAndStayInBlack(float seconds = 5.0f, bool showGUI = false) {
            if (FadeOutPlane != null) {
                _CameraStayInBlack = true;
                this.StartFadeOut(seconds, showGUI);
            }
        }

        /// <summary>
        /// Starts fully black and cancels any fade-out. Unlike StartFadeOut, a missing plane logs
        /// nothing.
        /// </summary>
        public override void StartFadeIn(float seconds = 5.0f, bool showGUI = false) {
            if (FadeOutPlane != null) {
                FadeOutPlane.active = true;
                FadeOutPlane.renderer.enabled = true;
                FadeOutPlane.renderer.material.color = new Color(0.0f, 0.0f, 0.0f, 1.0f);
                _IsFadingOut = false;
                _IsFadingIn = true;
                _FadeStart = Time.time;
                _FadeTime = seconds;
                _ShowUIInCutscenes = showGUI;
                EnableGUI(_ShowUIInCutscenes);
            }
        }

        public override void SetWindObject(Camera windCam) {
            _WindCamera = windCam;
        }

        /// <summary>
        /// Shows the black plane directly, without touching the fade flags.
        /// </summary>
        public override void SetCameraBlack() {
            FadeOutPlane.active = true;
            FadeOutPlane.renderer.enabled = true;
            FadeOutPlane.renderer.material.color = new Color(0.0f, 0.0f, 0.0f, 1.0f);
        }

        /// <summary>
        /// Also clears the stay-in-black flag so later fade-outs end normally.
        /// </summary>
        public override void SetCameraNormal() {
            FadeOutPlane.active = false;
            FadeOutPlane.renderer.enabled = false;
            FadeOutPlane.renderer.material.color = new Color(0.0f, 0.0f, 0.0f, 0.0f);
            _CameraStayInBlack = false;
        }

        /// <summary>
        /// Writes only when the state differs, and skips either object when it is null.
        /// </summary>
        protected override void EnableGUI(bool enable) {
            if (_UIContainer != null && _UIContainer.enabled != enable) {
                _UIContainer.enabled = enable;
            }
            if (_WindCamera != null && _WindCamera.enabled != enable) {
                _WindCamera.enabled = enable;
            }
        }

    }

}
