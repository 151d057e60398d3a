using System;
using System.Collections;
using Evolution.IndianHunter;
using Evolution.IndianHunter.Character;
using Evolution.IndianHunter.Character.Player;
using Evolution.IndianHunter.World;
using UnityEngine;

/// <summary>
/// Third-person camera of PlayerCharacterExtensions and its horse. It follows the Target of the
/// current CameraSettings from Radius away at Elevation degrees, shifted by Offset (x mirrored for
/// CameraSide.Left), orbits with the player's right-hand input, keeps in front of obstacles, stays
/// behind the player in combat, and plays the cutscene shots and fades that CutSceneController
/// asks for.
/// </summary>
[RequireComponent(typeof(Camera))]
public class EvoCameraController : CameraControllerBase
{
	private const string SensitivityKey = "CAMERA_ORBIT_SENSITIVITY";

	/// <summary>
	/// Black plane in front of the camera whose alpha the fades change; without it there are no
	/// fades.
	/// </summary>
	public GameObject FadeOutPlane;

	/// <summary>
	/// Distance kept between the camera and an obstacle it is pulled in front of.
	/// </summary>
	public float CollisionTolerance = 0.3f;

	private CameraSettings _settings;
	private CameraState _state = CameraState.None;
	private CameraState _stateBeforeCutscene = CameraState.FollowTarget;
	private CameraSide _side = CameraSide.Right;
	private Action<CameraState> _cameraStateChanged;

	private float _sensitivity;
	private float _yaw;
	private float _orbitInput;
	private InputHandler _input;
	private int _layerMask = Physics.DefaultRaycastLayers;

	private Transform _cutscenePosition;
	private Transform _cutsceneTarget;
	private GameObject _weaponTarget;
	private const float CameraResetTime = 1f;

	private bool _showGUI = true;
	private GameObject _ingameUI;
	private Camera _windCamera;

	private bool _fadingOut;
	private bool _fadingIn;
	private bool _stayInBlack;
	private float _fadeStart;
	private float _fadeTime;

	/// <summary>
	/// Raised with the new state whenever ChangeState or a cutscene changes it; not raised when the
	/// state stays the same.
	/// </summary>
	public event Action<CameraState> OnCameraStateChanged
	{
		add { _cameraStateChanged += value; }
		remove { _cameraStateChanged -= value; }
	}

	/// <summary>
	/// Sensitivity from 0 to 1, as the options slider and PlayerPrefs CAMERA_ORBIT_SENSITIVITY hold
	/// it (a 1..10 scale, default 5). The settings' OrbitSpeed is scaled by Lerp(1, 10, v) / 5: 1 at
	/// the default, 0.2 at 0, 2 at 1.
	/// </summary>
	public float OrbitSpeed
	{
		set { _sensitivity = Mathf.Clamp01(value); }
	}

	private void Awake()
	{
		OrbitSpeed = PlayerPrefs.GetFloat(SensitivityKey, Mathf.InverseLerp(1f, 10f, 5f));

		// Level-border colliders never push the camera in, as in CameraController.
		int border = LayerMask.NameToLayer("LevelBorder");
		if (border >= 0)
		{
			_layerMask = ~(1 << border);
		}
	}

	private void Start()
	{
		if (FadeOutPlane != null)
		{
			FadeOutPlane.SetActive(false);
		}
		SetNewPlayerTarget();
	}

	private void OnDestroy()
	{
		if (_input != null)
		{
			_input.RightInputUpdateCompleted -= OnCameraInput;
		}
	}

	#region Used by the NGUI-era callers

	/// <summary>
	/// The settings object is kept, not copied, so changes made to it in the inspector show at once.
	/// A null value is ignored.
	/// </summary>
	public void SetCameraSettings(CameraSettings settings)
	{
		if (settings == null)
		{
			Debug.LogWarning("EVOCAMERACONTROLLER: SetCameraSettings called without settings");
			return;
		}
		_settings = settings;
	}

	public void ChangeState(CameraState state)
	{
		if (state == _state)
			return;

		_state = state;
		if (_cameraStateChanged != null)
		{
			_cameraStateChanged(state);
		}
	}

	/// <summary>
	/// Puts the camera at once where its target and settings want it, without smoothing.
	/// </summary>
	public void RetargetInstantly()
	{
		Transform target = GetTarget();
		if (target != null && _state != CameraState.Cutscene)
		{
			PlaceCamera(target, true);
		}
	}

	/// <summary>
	/// Which shoulder the camera looks over; the camera glides there with the settings' MoveSmooth.
	/// </summary>
	public void SetCameraSide(CameraSide side)
	{
		_side = side;
	}

	#endregion

	private void LateUpdate()
	{
		UpdateFade();

		float orbitInput = _orbitInput;
		_orbitInput = 0f;
		if (_input == null)
		{
			FindInput();
		}

		if (_state == CameraState.Cutscene)
		{
			if (_cutscenePosition != null)
			{
				transform.position = _cutscenePosition.position;
				Transform lookAt = _cutsceneTarget != null ? _cutsceneTarget : GetPlayerTransform();
				if (lookAt != null)
				{
					transform.LookAt(lookAt);
				}
			}
			EnableGUI(_showGUI);
			return;
		}

		// A thrown weapon is watched from where the camera is until it is gone or released.
		if (_weaponTarget != null)
		{
			transform.LookAt(_weaponTarget.transform);
			return;
		}

		Transform target = GetTarget();
		if (target == null || _settings == null)
			return;

		// In combat the camera stays behind the player and ignores the orbit input. None (nothing
		// asked for yet), FollowTarget and Orbit follow and orbit alike.
		if (_state == CameraState.CombatMode)
		{
			SetCameraBehindPlayer();
		}
		else
		{
			float factor = Mathf.Lerp(1f, 10f, _sensitivity) / 5f;
			_yaw = (_yaw + orbitInput * _settings.OrbitSpeed * factor * Time.deltaTime) % 360f;
		}

		PlaceCamera(target, false);
	}

	private void PlaceCamera(Transform target, bool instantly)
	{
		if (_settings == null)
			return;

		Vector3 offset = _settings.Offset;
		if (_side == CameraSide.Left)
		{
			offset.x = -offset.x;
		}

		Vector3 pivot = target.position + Quaternion.Euler(0f, _yaw, 0f) * offset;
		Vector3 desired = pivot + Quaternion.Euler(_settings.Elevation, _yaw, 0f) * new Vector3(0f, 0f, -_settings.Radius);
		desired = KeepInFrontOfObstacles(pivot, desired, target);

		if (instantly || _settings.MoveSmooth <= 0f)
		{
			transform.position = desired;
		}
		else
		{
			transform.position = Vector3.Lerp(transform.position, desired, Mathf.Clamp01(_settings.MoveSmooth * Time.deltaTime));
		}

		Vector3 forward = pivot - transform.position;
		if (forward.sqrMagnitude < 1e-6f)
			return;

		Quaternion look = Quaternion.LookRotation(forward);
		if (instantly || _settings.RotationSmooth <= 0f)
		{
			transform.rotation = look;
		}
		else
		{
			transform.rotation = Quaternion.Slerp(transform.rotation, look, Mathf.Clamp01(_settings.RotationSmooth * Time.deltaTime));
		}
	}

	/// <summary>
	/// The nearest solid collider between pivot and the wanted position, other than the target's
	/// own hierarchy (player, horse and rider), pulls the camera in to CollisionTolerance before it,
	/// but never closer to the pivot than MinDistance.
	/// </summary>
	private Vector3 KeepInFrontOfObstacles(Vector3 pivot, Vector3 desired, Transform target)
	{
		Vector3 toCamera = desired - pivot;
		float distance = toCamera.magnitude;
		if (distance < 1e-4f)
			return desired;

		Vector3 direction = toCamera / distance;
		float nearest = float.PositiveInfinity;
		foreach (RaycastHit hit in Physics.RaycastAll(pivot, direction, distance, _layerMask))
		{
			if (hit.collider == null || hit.collider.isTrigger)
				continue;
			if (hit.collider.transform.root == target.root)
				continue;
			if (hit.distance < nearest)
			{
				nearest = hit.distance;
			}
		}

		if (float.IsPositiveInfinity(nearest))
			return desired;

		return pivot + direction * Mathf.Max(_settings.MinDistance, nearest - CollisionTolerance);
	}

	private Transform GetTarget()
	{
		if (_settings != null && _settings.Target != null)
			return _settings.Target;
		return GetPlayerTransform();
	}

	private Transform GetPlayerTransform()
	{
		PlayerCharacter player = StateManager.CurrentPlayerCharacter;
		return player != null ? player.transform : null;
	}

	/// <summary>
	/// The right-hand input of the player's InputHandler turns the camera (the left one moves the
	/// player).
	/// </summary>
	private void FindInput()
	{
		PlayerCharacter player = StateManager.CurrentPlayerCharacter;
		if (player == null)
			return;

		_input = player.GetComponentInChildren<InputHandler>();
		if (_input != null)
		{
			_input.RightInputUpdateCompleted += OnCameraInput;
		}
	}

	private void OnCameraInput(InputBase input)
	{
		_orbitInput = input.X;
	}

	#region CameraControllerBase

	/// <summary>
	/// The camera follows its target in LateUpdate, so a move needs no handling of its own.
	/// </summary>
	protected override void HandleCharacterMoved(CharacterBase character)
	{
	}

	/// <summary>
	/// Watches a thrown weapon until it is gone; null returns to the target after a second.
	/// lowLevelValue is not used by this camera.
	/// </summary>
	public override void setThrowCameraTarget(GameObject target, float lowLevelValue)
	{
		if (target == null)
		{
			StartCoroutine(resetCameraToCharacter());
			return;
		}
		_weaponTarget = target;
	}

	public override bool IsCameraFollowWeapon()
	{
		return _weaponTarget != null;
	}

	/// <summary>
	/// Turns the orbit so the camera looks along the player's heading from behind.
	/// </summary>
	public override void SetCameraBehindPlayer()
	{
		Transform player = GetPlayerTransform();
		if (player == null)
			player = GetTarget();
		if (player != null)
		{
			_yaw = player.eulerAngles.y;
		}
	}

	protected override IEnumerator resetCameraToCharacter()
	{
		// Waits so the player still sees where the weapon landed.
		yield return new WaitForSeconds(CameraResetTime);
		setReleaseCameraTarget();
	}

	public override void setReleaseCameraTarget()
	{
		_weaponTarget = null;
		EnableGUI(true);
	}

	/// <summary>
	/// Serves the current player character: it gets this camera, and its InputHandler turns it.
	/// </summary>
	public override void SetNewPlayerTarget()
	{
		PlayerCharacter player = StateManager.CurrentPlayerCharacter;
		if (player == null)
			return;

		player.Camera = this;
		if (_input != null)
		{
			_input.RightInputUpdateCompleted -= OnCameraInput;
			_input = null;
		}
		FindInput();
	}

	/// <summary>
	/// With a position the camera sits there looking at target (the player when null), raycasts
	/// are off and the state is Cutscene; called with no position it returns to the state it had,
	/// FollowTarget after None, cancels any fade and raises OnCutsceneCompleted.
	/// </summary>
	public override void SetNewCutSceneTarget(Transform position = null, Transform target = null, bool showGUI = false)
	{
		if (position != null)
		{
			_cutscenePosition = position;
			_cutsceneTarget = target;
			_showGUI = showGUI;
			SetRaycastsActive(false);
			transform.position = position.position;
			EnableGUI(showGUI);

			if (_state != CameraState.Cutscene)
			{
				_stateBeforeCutscene = _state == CameraState.None ? CameraState.FollowTarget : _state;
				ChangeState(CameraState.Cutscene);
			}
			return;
		}

		_cutscenePosition = null;
		_cutsceneTarget = null;
		_showGUI = true;
		EnableGUI(true);
		SetRaycastsActive(true);

		_fadingOut = false;
		_fadingIn = false;
		if (FadeOutPlane != null)
		{
			FadeOutPlane.SetActive(false);
		}

		if (_state == CameraState.Cutscene)
		{
			ChangeState(_stateBeforeCutscene);
			RetargetInstantly();
			if (_cutsceneCompleted != null)
			{
				_cutsceneCompleted();
			}
		}
	}

	public override void StartFadeOut(float seconds = 5.0f, bool showGUI = false)
	{
		if (!BeginFade(0f, seconds, showGUI))
			return;
		_fadingOut = true;
		_fadingIn = false;
	}

	/// <summary>
	/// Like StartFadeOut, but the screen stays black until SetCameraNormal.
	/// </summary>
	public override void StartFadeOutAndStayInBlack(float seconds = 5.0f, bool showGUI = false)
	{
		_stayInBlack = true;
		StartFadeOut(seconds, showGUI);
	}

	public override void StartFadeIn(float seconds = 5.0f, bool showGUI = false)
	{
		if (!BeginFade(1f, seconds, showGUI))
			return;
		_fadingOut = false;
		_fadingIn = true;
	}

	public override void SetWindObject(Camera windCam)
	{
		_windCamera = windCam;
	}

	public override void SetCameraBlack()
	{
		SetPlane(true, 1f);
	}

	/// <summary>
	/// Hides the fade plane and ends stay-in-black.
	/// </summary>
	public override void SetCameraNormal()
	{
		SetPlane(false, 0f);
		_stayInBlack = false;
	}

	/// <summary>
	/// Shows or hides the in-game NGUI root "UI_Ingame" and the wind camera, writing only on change.
	/// The root is remembered once found, since a hidden object cannot be found by name.
	/// </summary>
	protected override void EnableGUI(bool enable)
	{
		if (_ingameUI == null)
		{
			_ingameUI = GameObject.Find("UI_Ingame");
		}
		if (_ingameUI != null && _ingameUI.activeSelf != enable)
		{
			_ingameUI.SetActive(enable);
		}
		if (_windCamera != null && _windCamera.enabled != enable)
		{
			_windCamera.enabled = enable;
		}
	}

	#endregion

	#region Fades

	private bool BeginFade(float startAlpha, float seconds, bool showGUI)
	{
		if (FadeOutPlane == null)
		{
			Debug.LogWarning("EVOCAMERACONTROLLER: No fade out plane set");
			return false;
		}
		SetPlane(true, startAlpha);
		_fadeStart = Time.time;
		_fadeTime = seconds;
		_showGUI = showGUI;
		EnableGUI(showGUI);
		return true;
	}

	/// <summary>
	/// Alpha runs from 0 to 1 (fade out) or 1 to 0 (fade in) over the fade time; a fade of 0 s
	/// ends on its first frame. At the end the plane hides and the GUI returns, except after a
	/// stay-in-black fade out.
	/// </summary>
	private void UpdateFade()
	{
		if (FadeOutPlane == null || (!_fadingOut && !_fadingIn))
			return;

		float progress = _fadeTime > 0f ? (Time.time - _fadeStart) / _fadeTime : 1f;
		if (progress >= 1f)
		{
			if (_fadingOut && _stayInBlack)
			{
				SetPlane(true, 1f);
				return;
			}
			_fadingOut = false;
			_fadingIn = false;
			SetPlane(false, 0f);
			_showGUI = _state != CameraState.Cutscene || _showGUI;
			EnableGUI(_showGUI);
			return;
		}

		SetPlane(true, _fadingOut ? progress : 1f - progress);
		EnableGUI(_showGUI);
	}

	private void SetPlane(bool visible, float alpha)
	{
		if (FadeOutPlane == null)
			return;

		FadeOutPlane.SetActive(visible);
		if (FadeOutPlane.renderer != null)
		{
			FadeOutPlane.renderer.enabled = visible;
			FadeOutPlane.renderer.material.color = new Color(0f, 0f, 0f, alpha);
		}
	}

	private static void SetRaycastsActive(bool active)
	{
		if (RaycastListener.Instance != null)
		{
			RaycastListener.Instance.Active = active;
		}
	}

	#endregion
}
