using System.Collections;
using Evolution.IndianHunter.Character.NPC;
using Evolution.IndianHunter.Character.Player;

namespace Evolution.IndianHunter.World.Triggers
{
    using UnityEngine;

    [AddComponentMenu("! EVO !/Triggers/CutSceneController")]
    internal class CutSceneController : MonoBehaviour
    {
        /// <summary>
        /// Start position for camera
        /// </summary>
        public GameObject CameraPositionStart;

        /// <summary>
        /// End or focus point for camera
        /// </summary>
        public GameObject CameraPositionEnd;

        /// <summary>
        /// Target game object which is followed by the camera
        /// </summary>
        public GameObject CutSceneTarget;

        /// <summary>
        /// Enables Looking at the Camera Position Start
        /// </summary>
        public bool LookAtTarget;

        /// <summary>
        /// Show GUI while cutscene
        /// </summary>
        public bool ShowGUI;

        /// <summary>
        /// Array of Gamobjects to deactivate on cutscene start.
        /// </summary>
        public GameObject[] ColliderToDeactive;

        /// <summary>
        /// Length in seconds of the cut scene
        /// </summary>
        public float CutSceneLength = 1.0f;

        /// <summary>
        /// Time for camera fade, in seconds
        /// </summary>
        public float CameraFadeTime = 1.0f;

        /// <summary>
        /// Length of time to begin waiting for cutscene to abort
        /// </summary>
        private float _WaitTimeForAbort = 3.0f;

        /// <summary>
        /// Value to use to decrease the sound of the cutscene at end.
        /// </summary>
        private float _FadeOutVolumeStep = 0.01f;

        /// <summary>
        /// Can this cutscene abort be pressed by the user? Default is true
        /// </summary>
        public bool IsAbortable = true;

        /// <summary>
        /// Is this cutscene activated by an NPC/Priest
        /// </summary>
        public bool ActivatedByNPC;

        /// <summary>
        /// The trigger GameObject. We need this so that the triggering NPC/Priest can activate the cutscene
        /// </summary>
        public GameObject TriggerObject;

        /// <summary>
        /// Player GameObject. We need this when the cutscene is ACTIVATED by the triggering NPC
        /// </summary>
        public GameObject PlayerObject;

        /// <summary>
        /// Array of Crows to follow after using item.
        /// <remarks>Special case for chapter 1-2.</remarks>
        /// </summary>
        public GameObject[] CrowToFollow;

        /// <summary>
        /// Disables this controller - even if OnTriggerEnter is called.
        /// </summary>
        public bool DisableCutscene = false;

        #region Private Fields

        private bool abortEnabled;

        /// <summary>
        /// Player character reference.
        /// </summary>
        private PlayerCharacter _PlayerData;

        private NpcCharacter _NpcPlayerData;

        // Cutscenes can only be started once!!
        private bool _CutSceneStarted;

        // UI camera is checked to determine whether or not the Cut Scene can be abortable
        // UI camera is enabled during dialogues and shops UI
        private Camera _UICamera;

        /// <summary>
        /// Is the Cutscene fading out music?
        /// </summary>
        private bool _isFadingOut;

        #endregion

        /// <summary>
        /// Called before first frame
        /// </summary>
        private void Start()
        {
            // Start throws if no object is tagged UI-Camera, and OnTriggerEnter and OnTriggerStay
            // both read this camera later.
            _UICamera = GameObject.FindGameObjectWithTag("UI-Camera").camera;

            if (this.PlayerObject == null)
            {
                this.PlayerObject = GameObject.FindGameObjectWithTag("Player");
            }
        }

        /// <summary>
        /// Handles Fading And Pressing
        /// </summary>
        private void Update()
        {
            // Fade out music if requested
            if (_isFadingOut)
            {
                // The volume drops by a fixed step each frame, so a fade from 1 takes about 100
                // frames no matter the frame rate.
                if (CameraPositionStart.audio != null && CameraPositionStart.audio.clip != null)
                {
                    CameraPositionStart.audio.volume -= _FadeOutVolumeStep;
                    if (CameraPositionStart.audio.volume <= 0)
                    {
                        _isFadingOut = false;
                        CameraPositionStart.audio.Stop();
                    }
                }
                // Once the start audio finishes its fade, the flag is cleared, so the target audio
                // is stopped in the same frame even if it is still audible.
                if (this.CutSceneTarget.audio != null && this.CutSceneTarget.audio.clip != null)
                {
                    this.CutSceneTarget.audio.volume -= _FadeOutVolumeStep;
                    if (this.CutSceneTarget.audio.volume <= 0 || _isFadingOut == false)
                    {
                        _isFadingOut = false;
                        CutSceneTarget.audio.Stop();
                    }
                }
            }

            // Abort needs the cutscene running, the startup delay passed and the IsAbortable flag
            // set.
            if (_CutSceneStarted && this.abortEnabled && this.IsAbortable)
            {
                if (Input.touchCount > 0)
                {
                    if (Input.GetTouch(0).phase == TouchPhase.Began)
                    {
                        Debug.Log("Aborted From here");
                        _AbortCameraFade();
                    }
                }

                // GetMouseButton stays true while the button is held, so this abort call repeats
                // every frame; after the first call it does nothing because _PlayerData is null.
                if (Input.GetMouseButton(0))
                {
                    _AbortCameraFade();
                }
            }
        }

        /// <summary>
        /// Triggers the cutscene on contact, called on physics update
        /// </summary>
        /// <param name="other">
        /// Collisionobject with tag "Player"
        /// </param>
        private void OnTriggerEnter(Collider other)
        {
            // A cutscene that another controller has disabled never starts, even on contact.
            if (DisableCutscene)
            {
                return;
            }

            if (_CutSceneStarted)
            {
                return;
            }
            PlayerCharacter playerData;
            if (this.ActivatedByNPC)
            {
                // With ActivatedByNPC set, contact from the trigger object starts the scene for
                // the stored player object; any other collider is checked as a player directly.
                if (this.TriggerObject != null && this.PlayerObject != null && this.TriggerObject == other.gameObject)
                {
                    playerData = this.PlayerObject.GetComponent<PlayerCharacter>();

                    if (playerData == null)
                    {
                        // PlayerRideCharacter is assigned to a PlayerCharacter variable, so it
                        // must derive from PlayerCharacter; the rider is picked only when no plain
                        // character is found.
                        playerData = this.PlayerObject.GetComponent<PlayerRideCharacter>();
                    }
                }
                else
                {
                    playerData = other.GetComponent<PlayerCharacter>();
                    if (playerData == null)
                    {
                        playerData = other.GetComponent<PlayerRideCharacter>();
                    }
                }
            }
            else
            {
                playerData = other.GetComponent<PlayerCharacter>();
                if (playerData == null)
                {
                    playerData = other.GetComponent<PlayerRideCharacter>();
                }
            }

            // The UI camera state is read but not used, so entering the trigger starts the
            // cutscene even during dialogue; only the stay path waits for the UI camera to turn
            // off.
            bool uic = _UICamera.enabled;
            if (playerData != null)
            {
                StartCoroutine(StartCutScene(playerData));
                // The flag is set just after StartCoroutine, which runs the coroutine up to its
                // first yield, so the abort timer starts before the flag is true.
                _CutSceneStarted = true;
            }
        }

        /// <summary>
        /// Starts the cutscene on contact, called on physics update.
        /// </summary>
        /// <param name="other">
        /// Collisionobject with tag "Player"
        /// </param>
        private void OnTriggerStay(Collider other)
        {
            // This lets the cutscene start once a dialogue or shop closes while the player is
            // still inside the trigger.
            if (!_CutSceneStarted && !_UICamera.enabled)
            {
                PlayerCharacter playerData;
                if (this.ActivatedByNPC)
                {
                    if (this.TriggerObject != null && this.PlayerObject != null && this.TriggerObject == other.gameObject)
                    {
                        playerData = this.PlayerObject.GetComponent<PlayerCharacter>();

                        if (playerData == null)
                        {
                            playerData = this.PlayerObject.GetComponent<PlayerRideCharacter>();
                        }
                    }
                    else
                    {
                        playerData = other.GetComponent<PlayerCharacter>();

                        if (playerData == null)
                        {
                            playerData = other.GetComponent<PlayerRideCharacter>();
                        }
                    }
                }
                else
                {
                    playerData = other.GetComponent<PlayerCharacter>();

                    if (playerData == null)
                    {
                        playerData = other.GetComponent<PlayerRideCharacter>();
                    }
                }

                if (playerData != null)
                {
                    StartCoroutine(StartCutScene(playerData));
                    _CutSceneStarted = true;
                }
            }
        }

        /// <summary>
        /// Manual triggering for use with drawings
        /// </summary>
        /// <param name="player">
        /// The player
        /// </param>
        public void ManualStart(PlayerCharacter player)
        {
            // The flag is set before starting, so neither trigger callback can start a second run.
            _CutSceneStarted = true;
            StartCoroutine(StartCutScene(player));
        }

        /// <summary>
        /// Starts and controls the cutscene camera settings and respective animations.
        /// </summary>
        /// <param name="playerData">
        /// Instance of the player data
        /// </param>
        private IEnumerator StartCutScene(PlayerCharacter playerData)
        {
            // When any of these are missing, nothing runs, but _CutSceneStarted stays true and the
            // scene can never start again.
            if (playerData != null && CameraPositionStart != null && CutSceneTarget != null)
            {
                StartCoroutine(StartAbortTimer());

                // deactivate other colliders.
                if (ColliderToDeactive != null)
                {
                    foreach (GameObject g in ColliderToDeactive)
                    {
                        // Every listed object must carry a CutSceneController, or this throws and
                        // the cutscene stops partway.
                        g.GetComponent<CutSceneController>().DisableCutscene = true;
                    }
                }

                // initialize crows!
                if (this.CrowToFollow != null)
                {
                    foreach (GameObject g in this.CrowToFollow)
                    {
                        g.GetComponent<CrowExtension>().StartInitFollowCharacterInLevel12();
                    }
                }

                _PlayerData = playerData;
                _PlayerData.DisableCharacterInput();

                // Make player look to target NPC and move camera behind player
                if (LookAtTarget)
                {
                    // old character system - deprecated
                    if (playerData is PlayerCharacter_LEGACY)
                    {
                        _PlayerData.transform.LookAt(new Vector3(CutSceneTarget.transform.position.x, _PlayerData.transform.position.y, CutSceneTarget.transform.position.z));
                    }
                    _PlayerData.Camera.SetCameraBehindPlayer();
                }

                // The camera flies from the start object toward the target until
                // SetNewCutSceneTarget is called with no arguments in _AbortCameraFade.
                _PlayerData.Camera.SetNewCutSceneTarget(CameraPositionStart.transform, CutSceneTarget.transform, ShowGUI);

                // Begin with fading to reveal the scene if we need it
                if (CameraFadeTime > 0)
                {
                    _PlayerData.Camera.StartFadeIn(CameraFadeTime, ShowGUI);
                }

                if (CameraPositionStart.audio != null && CameraPositionStart.audio.clip != null)
                {
                    CameraPositionStart.audio.Play();
                    // Volume is set after Play, and the fade in Update later lowers it from this
                    // level.
                    CameraPositionStart.audio.volume = StateManager.MusicVolume;
                }

                if (CutSceneTarget.audio != null && CutSceneTarget.audio.clip != null)
                {
                    CutSceneTarget.audio.Play();
                    CutSceneTarget.audio.volume = StateManager.MusicVolume;
                }

                // Check if either the cutscene or the target have Animation components and to play the animation clip
                if (CameraPositionStart.animation != null && CameraPositionStart.animation.GetClip("CamFlight") != null)
                {
                    Debug.Log("Playing camera flight...");
                    CameraPositionStart.animation.Play("CamFlight");
                    // A CamFlight clip sets the length, replacing the inspector value, so the wait
                    // below follows the clip.
                    CutSceneLength = CameraPositionStart.animation.GetClip("CamFlight").length;
                }

                if (CutSceneTarget.animation != null && CutSceneTarget.animation.GetClip("TargetFlight") != null)
                {
                    Debug.Log("Playing target flight...");
                    CutSceneTarget.animation.Play("TargetFlight");
                }

                // Stand and wait for the cutscene to expire
                yield return new WaitForSeconds(CutSceneLength - CameraFadeTime);

                // Fade back to standard mode if we need it
                if (_PlayerData != null)
                {
                    // When the user has aborted, _PlayerData is null and the fade out is skipped.
                    _PlayerData.Camera.StartFadeOut(CameraFadeTime, ShowGUI);
                }

                // stand and wait while fading to finish
                if (CameraFadeTime > 0)
                {
                    yield return new WaitForSeconds(CameraFadeTime);
                }

                // StopCoroutine by name does not stop a coroutine started from its IEnumerator, so
                // the abort timer keeps running.
                StopCoroutine("StartAbortTimer");

                _AbortCameraFade();
            }
        }

        private IEnumerator StartAbortTimer()
        {
            // Wait for some seconds to let all the player initial inputs settle, before
            // allowing the user to abort the cutscene.
            yield return new WaitForSeconds(_WaitTimeForAbort);
            // abortEnabled is never reset, so it stays true after the cutscene ends.
            abortEnabled = true;
        }

        private void _AbortCameraFade()
        {
            if (_PlayerData != null)
            {
                // Cut the camera's target connection
                if (CameraPositionStart != null)
                {
                    // Fade out music if it has music, then cut it off.
                    if (CameraPositionStart.audio != null && CameraPositionStart.audio.clip != null)
                    {
                        _isFadingOut = true;
                    }

                    // Calling with no arguments hands the camera back from the cutscene target;
                    // the player gets back the input StartCutScene took.
                    _PlayerData.Camera.SetNewCutSceneTarget();
                    _PlayerData.EnableCharacterInput();
                    // Clearing _PlayerData lets this method run only once per cutscene and skips
                    // the fade out in StartCutScene.
                    _PlayerData = null;
                }
                // This check runs only when CameraPositionStart is not null, because _PlayerData
                // is cleared inside that branch.
                if (this.CutSceneTarget != null && this.CutSceneTarget.audio != null && this.CutSceneTarget.audio.clip != null)
                {
                    // Fade out music if it has music, then cut it off.
                    _isFadingOut = true;
                }
            }
        }
    }
}
