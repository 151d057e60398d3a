/*
 * Stages of the mini-game as a state machine driven by CombatMiniGameController. The controller
 * calls Init and OnEnable on entry, calls Update each unpaused frame, and switches to whatever
 * stage Update returns, then calls OnDisable on the stage it leaves. A stage requests a move by
 * replacing _stage in its event handlers or timers. The normal path goes from the crosshair stage
 * to the power bar stage and then to the inert CombatComplete. CombatBlocked and InsufficientAmmo
 * end the round through Stop after their timeouts.
 */
using System;
using Evolution.IndianHunter;
using Evolution.World;
using UnityEngine;

namespace Evolution.CombatMiniGame
{    
    internal abstract class Stage
    {
        protected CombatMiniGameController _instance;
        protected Stage _stage;

        public abstract Stage Update();
        public abstract void OnPause();
        public abstract void OnResume();
        public abstract void OnEnable();
        public abstract void OnDisable();
        
        protected Stage() { }
        
        /// <summary>
        /// _stage starts as the stage itself, so Update keeps returning it, and the controller
        /// keeps it current until a handler stores a successor.
        /// </summary>
        public void Init()
        {
            _instance = CombatMiniGameController.Instance;
            _stage = this;
        }
    }

	internal class CombatStageOne : Stage
	{
		private const float CROSSHAIR_RESCALE_SPEED = 2f;
		private const float CROSSHAIR_LOCK_TIME = 1f;

		private bool _crosshairLocked;
		private float _curDelay;
		private float _curLockTime;
		private Color _crosshairColor;
		private float _crosshairLockDelay;
		private GameObject _fingerprint;

		public CombatStageOne() { }

		/// <summary>
		/// Only the change to true acts, by calling LockCrosshair; unlocking and restoring the
		/// visuals are left to Reset.
		/// </summary>
		private bool CrosshairLocked
		{
			get
			{
				return _crosshairLocked;
			}
			set
			{
				if (_crosshairLocked == value)
					return;

				_crosshairLocked = value;
				if (_crosshairLocked)
				{
					LockCrosshair();
				}
			}
		}

		public override Stage Update()
		{
			UpdateCrosshair();

			return _stage;
		}

		public override void OnPause()
		{
			_instance.Crosshair.gameObject.SetActive(false);
			_fingerprint.SetActive(false);
		}

		public override void OnResume()
		{
			_instance.Crosshair.gameObject.SetActive(true);
			_fingerprint.SetActive(true);
		}

		public override void OnEnable()
		{
			// The lock delay is drawn once per entry. Reset later zeroes the timers but keeps this
			// delay, so every lock cycle in the stage waits the same time. The fingerprint is the
			// crosshair's first child.
			_crosshairLockDelay = UnityEngine.Random.Range(_instance.Parameters.CrosshairLockDelayMin, _instance.Parameters.CrosshairLockDelayMax);
			_instance.Crosshair.gameObject.SetActive(true);
			_fingerprint = _instance.Crosshair.transform.GetChild(0).gameObject;
			_fingerprint.SetActive(false);
			_crosshairColor = _instance.Crosshair.color;

			UIEventListener.Get(_instance.Crosshair.gameObject).onPress += OnConfirm;

			EvoUIHelper.PositionOver(_instance.Crosshair, _instance.Target.Center, _instance.UICamera, _instance.GameCamera);
		}

		public override void OnDisable()
		{
			// Reset uses _fingerprint, so this relies on OnEnable having run first; the onPress
			// handler is removed here so a later stage doesn't receive presses.
			Reset();
			_instance.Crosshair.gameObject.SetActive(false);
			_fingerprint.gameObject.SetActive(false);

			UIEventListener.Get(_instance.Crosshair.gameObject).onPress -= OnConfirm;
		}

		private void OnConfirm(GameObject go, bool isPressed)
		{
			// Release events and presses while input is off are ignored. A press during a lock
			// moves on to the power bar, and any other press reports a miss with Hitzone.None.
			if (!isPressed || !_instance.AllowInput)
				return;

			if (CrosshairLocked)
			{
				new ActionData(this, "combatstage1", default(ActionState), null).Send("TUTORIAL");
				_stage = new CombatStageTwo();
			}
			else
			{
				_instance.NotifyPlayer(Hitzone.None);
				_stage = new CombatComplete();
			}
		}

		private void UpdateCrosshair()
		{
			EvoUIHelper.PositionOver(_instance.Crosshair, _instance.Target.Center, _instance.UICamera, _instance.GameCamera);

			// Before the lock delay elapses, the crosshair pulses in scale between 1 and 0.5: at
			// Time.time 0.75, PingPong(1.5, 1) is 0.5, giving scale 0.75. After the delay it stays
			// locked for CROSSHAIR_LOCK_TIME, then Reset starts the cycle again.
			_curDelay += Time.deltaTime;
			if (_curDelay < _crosshairLockDelay)
			{
				var scale = Mathf.Lerp(1f, 0.5f, Mathf.PingPong(Time.time * CROSSHAIR_RESCALE_SPEED, 1f));
				_instance.Crosshair.transform.localScale = new Vector3(scale, scale, scale);

				return;
			}

			CrosshairLocked = true;
			_curLockTime += Time.deltaTime;
			if (_curLockTime > CROSSHAIR_LOCK_TIME)
			{
				Reset();
			}
		}

		private void Reset()
		{
			_curDelay = 0f;
			_curLockTime = 0f;
			CrosshairLocked = false;

			// The tween is rewound and switched off before the saved color is applied, so the
			// tween cannot overwrite it.
			var tweening = _instance.Crosshair.GetComponent<TweenColor>();
			if (tweening != null)
			{
				tweening.ResetToBeginning();
				tweening.enabled = false;
			}
			_instance.Crosshair.color = _crosshairColor;
			_fingerprint.SetActive(false);
		}

		private void LockCrosshair()
		{
			_instance.Crosshair.transform.localScale = new Vector3(.75f, .75f, .75f);
			_fingerprint.SetActive(true);
			// The color is saved before the tween starts so Reset can put back the color from
			// before the lock.
			_crosshairColor = _instance.Crosshair.color;

			var tweening = _instance.Crosshair.GetComponent<TweenColor>();
			if (tweening != null)
			{
				tweening.enabled = true;
			}
		}
		
		public override string ToString ()
		{
			return string.Format ("Combat Stage: Stage 1");
		}
	}

	internal class CombatStageTwo : Stage
	{
		public CombatStageTwo () { }

		public override Stage Update()
		{
			EvoUIHelper.PositionOver(_instance.PowerBarWidget, _instance.Target.Center, _instance.UICamera, _instance.GameCamera);

			return _stage;
		}

		public override void OnPause()
		{
			_instance.PowerBar.gameObject.SetActive(false);
		}

		public override void OnResume()
		{
			_instance.PowerBar.gameObject.SetActive(true);
		}

		public override void OnEnable()
		{
			_instance.PowerBar.OnPowerbarPressed += OnPowerbarPressed;
			_instance.PowerBar.gameObject.SetActive(true);
			EvoUIHelper.PositionOver(_instance.PowerBarWidget, _instance.Target.Center, _instance.UICamera, _instance.GameCamera);
		}

		public override void OnDisable()
		{
			_instance.PowerBar.OnPowerbarPressed -= OnPowerbarPressed;
			_instance.PowerBar.gameObject.SetActive(false);
		}

		private void OnPowerbarPressed(CombatPowerBar.Color result)
		{
			Hitzone hitzone;
			// Green maps to the head, yellow to the body and red to the leg; any other value
			// reports no hit zone.
			switch (result)
			{
				case CombatPowerBar.Color.Green:
					hitzone = Hitzone.Head;
				break;

				case CombatPowerBar.Color.Yellow:
					hitzone = Hitzone.Body;
				break;

				case CombatPowerBar.Color.Red:
					hitzone = Hitzone.Leg;
				break;

				default:
					hitzone = Hitzone.None;
				break;
			}

			_instance.NotifyPlayer(hitzone);
			_instance.PowerBar.gameObject.SetActive(false);

			new ActionData(this, "combatstage2", default(ActionState), null).Send("TUTORIAL");
			_stage = new CombatComplete();
		}
		
		public override string ToString ()
		{
			return string.Format ("Combat Stage: Stage Two");
		}
	}

	internal class CombatComplete : Stage
	{
		public CombatComplete () { }

		/// <summary>
		/// Terminal stage: it has no widgets and always returns itself, so the controller stays
		/// here until another stage is assigned.
		/// </summary>
		public override Stage Update()
		{
			return _stage;
		}

		public override void OnPause()
		{
			
		}

		public override void OnResume()
		{
			
		}

		public override void OnEnable()
		{
			
		}

		public override void OnDisable()
		{
			
		}
		
		public override string ToString ()
		{
			return string.Format ("Combat Stage: Complete");
		}
	}
	
	internal class CombatBlocked : Stage
	{
		private const float RANGE_QUIT_COMBAT = 10f;
		private const float TIMEOUT = 6f;

		private Camera _gameCamera;
		private Camera _uiCamera;
		private float _curTime;
		private bool _isInCombatRange = true;

		public CombatBlocked () { }

		public override Stage Update()
		{
			EvoUIHelper.PositionOver(_instance.OutOfRangeIcon, _instance.Target.Center, _instance.UICamera, _instance.GameCamera);
			
			// The returned flag is true while the target is within combat range; then the timeout
			// counter is reset. Otherwise it accumulates toward TIMEOUT. The controller's range
			// property, not this stage, brings play back to the crosshair stage.
			_isInCombatRange = CheckTargetIsOutOfCombatRange();
			
			if (_isInCombatRange)
			{
				_curTime = 0f;
				return _stage;

			}
			
			UpdateTimer ();
			
			return _stage;
		}

		public override void OnPause()
		{
			_instance.OutOfRangeIcon.gameObject.SetActive(false);

		}

		public override void OnResume()
		{
			_instance.OutOfRangeIcon.gameObject.SetActive(true);
		}

		public override void OnEnable()
		{
			_instance.OutOfRangeIcon.gameObject.SetActive(true);
			EvoUIHelper.PositionOver(_instance.OutOfRangeIcon, _instance.Target.Center, _instance.UICamera, _instance.GameCamera);
		}

		public override void OnDisable()
		{
			_instance.OutOfRangeIcon.gameObject.SetActive(false);
		}

		private bool CheckTargetIsOutOfCombatRange() 
		{
			// Weapon data is looked up again on every frame rather than taken from the controller.
			float weaponDistance = REFACTOR_LEGACY_TODO.GetWeaponStats(_instance.Player.GetCurrentWeaponType()).distance;
			float distanceToTarget = _instance.Target.GetDistance(_instance.Player.transform.position);

			// GetDistance gives the squared distance; it is compared with range squared plus 100, so
			// a weapon range of 20 allows a squared distance up to 500.
			float maxCombatDistance = 100f + (weaponDistance * weaponDistance);
			if (distanceToTarget < maxCombatDistance)
			{
				return true;
			}

			Debug.Log("COMBATMINIGAME: Target is out of combat range");

			return false;
		}

		private void UpdateTimer()
		{
			// Stop already puts the controller into a CombatComplete; the one returned next frame
			// has the same type and is ignored.
			_curTime += Time.deltaTime * Time.timeScale;
			if (_curTime > TIMEOUT)
			{
				_stage = new CombatComplete();
				_instance.Stop();
			}
		}
		
		public override string ToString ()
		{
			return string.Format ("Combat Stage: Combat Blocked");
		}
	}

	internal class InsufficientAmmo : Stage
	{
		private const float TIMEOUT = 3f;
		private float _curTime;
		private GameObject _icon;

		public InsufficientAmmo () { }

		public override Stage Update()
		{
			// Counts unscaled by timeScale and ends the round after TIMEOUT seconds, even when the
			// icon could not be created.
			_curTime += Time.deltaTime;
			if (_curTime > TIMEOUT)
			{
				_instance.Stop();
				_stage = new CombatComplete();				
			}

			return _stage;
		}

		public override void OnPause()
		{
			if (_icon != null) { _icon.SetActive(false); }
		}

		public override void OnResume()
		{
			if (_icon != null) { _icon.SetActive(true); }
		}

		public override void OnEnable()
		{
			var prefab = Resources.Load("Prefabs/UI/OutOfAmmo") as GameObject;
			
			// Without the prefab, _icon stays null; the pause, resume and disable handlers all
			// check for that.
			if (prefab == null)
			{
				Debug.Log("Couldn't find the prefab for Prefabs/UI/OutOfAmmo");
				return;
			}
			var uiRoot = EvoUIHelper.GetUIRoot();
			_icon = NGUITools.AddChild(uiRoot.gameObject, prefab);
			
			if (_icon == null)
			{
				_stage = new CombatComplete();
			}
		}

		public override void OnDisable()
		{
			if (_icon == null)
			{
				return;
			}

			// The icon is created anew on each entry, so it is destroyed on each exit.
			UnityEngine.Object.Destroy(_icon);
		}
		
		public override string ToString ()
		{
			return string.Format ("Combat Stage: Insufficient Ammo");
		}
	}
}
