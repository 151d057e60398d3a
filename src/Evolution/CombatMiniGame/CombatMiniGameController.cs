/*
 * Runs a timed, single-instance combat mini-game over a chosen target, built from a UI prefab the
 * first time Instance is read. Play checks ammo and loads weapon data, and Enable turns on input
 * and the IsPlaying flag and enters the first stage. Each frame Update advances the current Stage,
 * which hands back its successor, then applies the timeout, range and difficulty updates. Stop,
 * the target's Destroyed event, projectile hits, background clicks and UI-state changes all feed
 * back into this flow. The stage objects reach this controller through the static Instance.
 */
using System;
using Evolution.IndianHunter;
using Evolution.IndianHunter.World.Weapons;
using Evolution.World;
using UnityEngine;


namespace Evolution.CombatMiniGame
{
	public class CombatMiniGameController : MonoBehaviour
	{
		/// <summary>
		/// Countdown length in seconds; RestartTimer resets _timeLeft to it, and UpdateTimer calls
		/// Stop once it falls below zero.
		/// </summary>
		private const float TIMEOUT = 30f;
		private const float CROSSHAIR_LOCK_DELAY_MIN = 2.5f;
		private const float CROSSHAIR_LOCK_DELAY_MAX = 5f;
		private const float MAX_WIND_SPEED = 10f;
		private const float ALLOW_ABORT_AFTER = 1.5f;

		public event Action OnCombatRestarted;
		public event Action<CombatResult> OnCombatComplete;
		public event Action OnCombatAbort;

		public UIWidget Crosshair;
		public CombatPowerBar PowerBar;
		public UIWidget OutOfRangeIcon;
		public UIWidget BackgroundCollider;
		public LayerMask OcclusionMask;

		private static CombatMiniGameController _instance;
		private static object _lock = new object();

		private Stage _curStage;
		private Stage _prevStage;

		private ITargetable _target;
		private PlayerCharacterExtensions _player;
		private UIWidget _powerBarWidget;
		private CombatPowerBar _powerBar;

		private bool _isTargedOccluded;
		private float _timeLeft;
		private float _distanceToTarget;
		private float _timeStarted;
		private bool _paused;

		private Camera _gameCamera;
		private Camera _uiCamera;

		private WeaponStats _weaponStats;
		private bool _isInRange = true;
		internal CombatMiniGameParams Parameters = new CombatMiniGameParams();
		private float _windStrength = 5f;


		public static CombatMiniGameController Instance
		{
			get
			{
				// The check and the creation run inside the lock, so a single prefab copy is added
				// under the UI root, and Init runs before any caller receives the instance.
				lock (_lock)
				{
					if (_instance == null)
					{
						var prefab = Resources.Load("Prefabs/UI/CombatMiniGame") as GameObject;
						var uiRoot = EvoUIHelper.GetUIRoot();
						var go = NGUITools.AddChild(uiRoot.gameObject, prefab);
						_instance = go.GetComponent<CombatMiniGameController>();
						_instance.Init();
					}
				}

				return _instance;
			}
		}

		internal ITargetable Target
		{
			get
			{
				return _target;
			}
			private set
			{
				// Moves the Destroyed subscription from the old target to the new one, so only the
				// current target's destruction triggers Stop.
				if (_target != value)
				{
					if (_target != null)
					{
						_target.Destroyed -= OnTargetDestroyed;
					}

					_target = value;
					_target.Destroyed += OnTargetDestroyed;
				}
			}
		}

		internal PlayerCharacterExtensions Player
		{
			get
			{
				return _player;
			}
		}

		internal Camera UICamera
		{
			get
			{
				return _uiCamera;
			}
		}

		internal Camera GameCamera
		{
			get
			{
				return _gameCamera;
			}
		}

		internal UIWidget PowerBarWidget
		{
			get
			{
				return _powerBarWidget;
			}
		}

		private bool TargetIsInRange
		{
			get
			{
				return _isInRange;
			}
			set
			{
				// Reacts only to a change: losing range switches to CombatBlocked and regaining it
				// restarts at CombatStageOne.
				if (_isInRange == value)
					return;

				_isInRange = value;
				if (!_isInRange)
				{
					CombatStage = new CombatBlocked();
					Debug.Log("<color=red>Object is not in range</color>");

					return;
				}

				CombatStage = new CombatStageOne();
			}
		}

		private Stage CombatStage
		{
			set
			{
				// Entering a stage ignores both the same instance and a new object of the current
				// stage's type. Stage.Update returns itself, and a CombatStageOne requested while
				// already in stage one is dropped. On a real change, the old stage is disabled and
				// kept in _prevStage, then the new one runs Init before OnEnable, because OnEnable
				// reads the controller set by Init.
				if (value == _curStage)
					return;
				if (_curStage != null && value != null && _curStage.GetType() == value.GetType())
					return;

				_prevStage = _curStage;
				if (_prevStage != null)
				{
					_prevStage.OnDisable();
				}

				_curStage = value;
				_curStage.Init();
				_curStage.OnEnable();
			}
		}

		private bool IsTargetOccluded
		{
			set
			{
				if (_isTargedOccluded == value)
					return;

				_isTargedOccluded = value;
				if (_isTargedOccluded)
				{
					CombatStage = new CombatBlocked();
				}
				else
				{
					// Restores whichever stage was current before CombatBlocked was entered, since
					// entering it stored that stage in _prevStage.
					CombatStage = _prevStage;
				}
			}
		}

		/// <summary>
		/// When true, the player is in a combat minigame
		/// </summary>
		public static bool IsPlaying { get; private set; }

		/// <summary>
		/// When true, the minigame accepts input
		/// </summary>
		internal bool AllowInput { get; set; }

		private void Init()
		{
			// Subscribes to the projectile and UI-state events; OnDestroy removes both
			// subscriptions.
			_timeLeft = TIMEOUT;

			_gameCamera = Camera.main;
			_uiCamera = GameObject.FindGameObjectWithTag("UI-Camera").camera;

			Projectile.OnCollision += OnProjectileCollision;

			if (BackgroundCollider != null)
			{
				EvoUIHelper.AnchorToRoot(BackgroundCollider.gameObject);
				UIEventListener.Get(BackgroundCollider.gameObject).onClick += OnBackgroundSelect;
			}

			_powerBarWidget = PowerBar.GetComponent<UIWidget>();
			if (_powerBarWidget != null)
			{
				_powerBar = _powerBarWidget.gameObject.GetComponent<CombatPowerBar>();
			}

			StateManager.ActiveUIChanged += OnActiveUIChanged;
		}

		void Update()
		{
			// The stage runs even when IsPlaying is false, so stages entered before Enable or
			// after Stop still tick, such as the InsufficientAmmo countdown. While paused, only
			// the stage update is skipped; the timer and range checks below still run.
			if (_curStage != null && !_paused)
			{
				CombatStage = _curStage.Update();
			}

			if (!IsPlaying)
				return;

			UpdateBackgroundCollider();
			UpdateTimer();
			TargetIsInRange = IsTargetInRange();
			UpdateCombatParameters();
		}

		void FixedUpdate()
		{

		}


		public void Play(ITargetable target, PlayerCharacterExtensions player, Action<bool> callback)
		{
			try
			{
				RestartTimer();
				Target = target;
				_player = player;
				// Assigned to the field, not the property, so no stage switch happens here; Enable
				// then re-checks range through the property.
				_isInRange = true;
				_weaponStats = REFACTOR_LEGACY_TODO.GetWeaponStats(_player.GetCurrentWeaponType());

				UpdateCombatParameters();

				// IsPlaying is not set here. A false result has already entered the
				// InsufficientAmmo stage, and the callback only reports the outcome.
				var ableToPlay = CheckRequirements();
				if (ableToPlay)
				{
					_timeStarted = Time.time;
					BackgroundCollider.gameObject.SetActive(false);
				}

				Debug.Log("COMBATMINIGAMECONTROLLER: Can start: " + ableToPlay);

				if (callback != null)
				{
					callback(ableToPlay);
				}
			}
			catch (Exception ex)
			{
				Debug.Log("CombatMiniGameController::Play Exception\n " + ex.StackTrace);
				Stop();
				Debug.Log(ex.Message + "\n");
			}
		}

		public void Stop()
		{
			// Every exit path goes through here: timeout, target destroyed or killed, background
			// click, failed range check and stage timeouts. So OnCombatAbort is raised in all of
			// these cases.
			IsPlaying = false;
			BackgroundCollider.gameObject.SetActive(false);
			CombatStage = new CombatComplete();

			if (OnCombatAbort != null)
			{
				OnCombatAbort();
			}
		}

		public void Enable()
		{
			AllowInput = true;
			IsPlaying = true;
			// If Play left _isInRange true and the target is still in range, the property does
			// nothing, and the explicit CombatStageOne below is what starts play.
			TargetIsInRange = IsTargetInRange();

			if (!_isInRange)
				return;

			CombatStage = new CombatStageOne();
		}

		public void Disable()
		{
			AllowInput = false;
			BackgroundCollider.gameObject.SetActive(false);
		}

		private void UpdateBackgroundCollider()
		{
			// The background click that aborts the round becomes active only after
			// ALLOW_ABORT_AFTER seconds have passed since Play.
			BackgroundCollider.gameObject.SetActive(Time.time - _timeStarted > ALLOW_ABORT_AFTER);
		}

		private void UpdateCombatParameters()
		{
			_distanceToTarget = Vector3.Distance(_player.transform.position, _target.Transform.position);

			// With wind 3, weapon range 20 and distance 10: WindWeight = 1 - (5 - 3) / 10 = 0.8
			// and ModifierWeight = (20 - 10) * 0.8 / 20 = 0.4. That gives lock delays of 1.5 to 3
			// seconds and a power bar speed of Lerp(2, 8, 0.6) = 5.6. Past the weapon range the
			// weight is negative, so the delays grow and the speed clamps at 8.
			Parameters.WindWeight = 1 - (_windStrength - _weaponStats.wind) / MAX_WIND_SPEED;
			Parameters.ModifierWeight = (_weaponStats.distance - _distanceToTarget) * Parameters.WindWeight / _weaponStats.distance;
			Parameters.CrosshairLockDelayMin = CROSSHAIR_LOCK_DELAY_MIN - (CROSSHAIR_LOCK_DELAY_MIN * Parameters.ModifierWeight);
			Parameters.CrosshairLockDelayMax = CROSSHAIR_LOCK_DELAY_MAX - (CROSSHAIR_LOCK_DELAY_MAX * Parameters.ModifierWeight);
			Parameters.PowerbarSpeed = Mathf.Lerp(2f, 8f, 1 - Parameters.ModifierWeight);

			if (_powerBar != null)
			{
				_powerBar.RotationSpeed = Parameters.PowerbarSpeed;
			}
		}

		private bool IsTargetInRange()
		{
			try
			{
				return _target.IsInRange(_weaponStats.distance, _player.transform.position);
			}
			catch (Exception)
			{
				// Any exception from the range query ends the round instead of propagating out of
				// Update.
				CombatStage = new CombatComplete();
				Stop();
				return false;
			}
		}

		private bool DoTargetOcclusionCheck()
		{
			Debug.DrawLine(_gameCamera.transform.position, _target.Center.position, Color.red);
			// Returns true when any collider on OcclusionMask lies between the game camera and the
			// target's center.
			if (Physics.Linecast(_gameCamera.transform.position, _target.Center.position, (int)OcclusionMask))
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		private void RestartGame()
		{
			// Called after a projectile lands without ending the fight; the timer restarts at the
			// full TIMEOUT.
			IsPlaying = true;

			RestartTimer();
			CombatStage = new CombatStageOne();

			if (OnCombatRestarted != null)
			{
				OnCombatRestarted();
			}
		}

		private void Pause()
		{
			// Stages only hide or show their widgets here; _paused keeps Update from advancing
			// them.
			_paused = true;
			if (_curStage != null)
			{
				_curStage.OnPause();
			}
		}

		private void Resume()
		{
			_paused = false;
			if (_curStage != null)
			{
				_curStage.OnResume();
			}
		}

		private bool IsNPC(ITargetable target, out NPCBaseWithBodyParts npc)
		{
			npc = target.Transform.GetComponent<NPCBaseWithBodyParts>();
			return npc != null;
		}

		private void UpdateTimer()
		{
			_timeLeft -= Time.deltaTime * Time.timeScale;
			// Stop clears IsPlaying, so Update makes no further timer calls after the timeout.
			if (_timeLeft < 0f)
			{
				Stop();
				Debug.Log("<color=red>MINIGAME timed out!</color>");
			}
		}

		private void RestartTimer()
		{
			_timeLeft = TIMEOUT;
		}

		internal void NotifyPlayer(Hitzone injury)
		{
			// The reported aim point is in the target's local space; turning input off first means
			// the crosshair and background ignore further presses.
			var shootAt = FindTargetZone(injury);
			var result = new CombatResult()
			{
				Hitzone = injury,
				ShootAt = shootAt
			};

			Disable();

			if (OnCombatComplete != null)
			{
				OnCombatComplete(result);
			}
		}

		private Vector3 GetAveragePosition(Vector3[] vectors)
		{
			// Null yields the zero vector, an empty array yields the target's center, and
			// otherwise the points are averaged. For example, (0,1,0) and (0,3,0) give (0,2,0),
			// which is then converted into the target's local space.
			if (vectors == null)
				return Vector3.zero;
			
			if (vectors.Length == 0)
				return _target.Transform.InverseTransformPoint(_target.Center.position);
			
			Vector3 avgPos = Vector3.zero;
			for (int i = 0; i < vectors.Length; i++)
			{
				avgPos += vectors[i];
			}

			return _target.Transform.InverseTransformPoint(avgPos / vectors.Length);
		}

		private Vector3 FindTargetZone(Hitzone zone)
		{
			if (zone == Hitzone.None)
				return _target.Transform.InverseTransformPoint(_target.Center.position);
			
			return GetAveragePosition(_target.GetHitzone(zone));
		}

		private bool CheckRequirements()
		{
			Debug.Log("Checking requirements");
			if (!_player.HasAmmo())
			{
				// Both branches make sure InsufficientAmmo is current without re-entering it when
				// it already is.
				if (_curStage == null)
				{
					CombatStage = new InsufficientAmmo();
				}
				if (_curStage != null && !(_curStage is InsufficientAmmo))
				{
					CombatStage = new InsufficientAmmo();
				}

				Debug.Log("Checking requirements... returning false");
				return false;
			}
			return true;
		}
		#region Event Listeners

		private void OnProjectileCollision(UnityEngine.GameObject collider)
		{
			if (!IsPlaying)
				return;

			// A null collider or a hit that leaves the target alive starts a new round; killing an
			// NPC target ends combat.
			if (collider == null)
			{
				RestartGame();
				return;
			}

			NPCBaseWithBodyParts npc;
			if (IsNPC(_target, out npc) && npc.Lifepoints <= 0)
			{
				Stop();
				return;
			}

			RestartGame();
		}

		void OnDestroy()
		{
			if (_target != null)
			{
				_target.Destroyed -= OnTargetDestroyed;
			}

			Projectile.OnCollision -= OnProjectileCollision;

			// Clearing the static fields lets the next Instance read build a fresh controller and
			// reports that no game is running.
			_instance = null;
			IsPlaying = false;
			StateManager.ActiveUIChanged -= OnActiveUIChanged;
		}

		void OnLevelWasLoaded(int level)
		{
			// The controller is dropped on every level load; the next Instance read recreates it.
			Destroy(gameObject);
		}


		private void OnTargetDestroyed()
		{
			Stop();
		}

		private void OnBackgroundSelect(GameObject go)
		{
			if (!AllowInput)
				return;

			Stop();
		}

		private void OnActiveUIChanged(Evolution.IndianHunter.GUI.UIState oldValue, Evolution.IndianHunter.GUI.UIState newValue)
		{
			// Any UI state other than Minigame pauses the current stage, and returning to Minigame
			// resumes it.
			if (newValue != Evolution.IndianHunter.GUI.UIState.Minigame)
			{
				Pause();
			}
			else
			{
				Resume();
			}
		}
		#endregion
	}
}
