/*
 * Collects player movement, camera, jump and shoot values into one set of properties that other
 * code reads each frame, with subclasses filling them for each platform. The base class only holds
 * the values. Its two camera setters broadcast a "camera" ActionData on the CAMERA channel
 * whenever a value changes. MobileInputController gets its values pushed by joystick and
 * camera-touch events, which it subscribes to in Awake. PCInputController polls the keyboard and
 * mouse in Update. Both read the shared CombatMode flag on every update and use different scaling
 * in combat, so switching modes takes effect on the next input.
 */
using UnityEngine;
using Evolution.Components;
using Evolution.IndianHunter.Types;
using Evolution.IndianHunter.Components;
using Lanvovio.Mobile;
using Evolution.IndianHunter.GUI.Controls;

namespace Evolution.IndianHunter.Character.Player
{
	/// <summary>
	/// Hidden from Unity's Add Component menu by the empty path. Awake and Update are empty virtual
	/// hooks, and the property setters are protected, so only the subclasses write input values.
	/// </summary>
	[AddComponentMenu("")]
	public class InputController : MonoBehaviour
	{
		public float HorizontalInput { get; protected set; }

		public float VerticalInput { get; protected set; }

		public float ShootInput { get; protected set; }

		public float JumpInput { get; protected set; }
		
		float _CameraHorizontalInput;
		public float CameraHorizontalInput {
			get { return _CameraHorizontalInput; }
			protected set {
				// The broadcast fires only when the value actually changes, so input that holds
				// steady sends nothing on the CAMERA channel.
				if (_CameraHorizontalInput != value)
				{
					new ActionData(this, "camera", ActionState.Update, new float[]{_CameraHorizontalInput, _CameraVerticalInput}).Send( "CAMERA");
				}
				_CameraHorizontalInput = value;
			}
		}
		
		float _CameraVerticalInput;
		public float CameraVerticalInput {
			get { return _CameraVerticalInput; }
			protected set {
				if (_CameraVerticalInput != value)
				{
					new ActionData(this, "camera", ActionState.Update, new float[]{_CameraHorizontalInput, _CameraVerticalInput}).Send("CAMERA");
				}
				_CameraVerticalInput = value;
			}
		}
		
		/// <summary>
		/// The property reads the shared flag on every access and caches nothing, so a mode switch
		/// made elsewhere shows up at once.
		/// </summary>
		public bool CombatMode
		{
			get { return REFACTOR_LEGACY_TODO.CombatMode; }
		}

		protected virtual void Update()
		{

		}

		protected virtual void Awake()
		{
		}
	}

	/// <summary>
	/// Pairs a value with a time. ToString prints both, for example "Value:1 Time:0.5".
	/// </summary>
	class TimeQueueItem
	{
		public float Time;

		public float Value;

		public override string ToString()
		{
			return string.Format("Value:{0} Time:{1}", Value, Time);
		}

	}	
	
	
	[AddComponentMenu("")]
	public class MobileInputController : InputController
	{
		Evolution.IndianHunter.GUI.Controls.Joystick _Joystick;
		
		bool _HasIAPRunAbility;	//Saving if player have IAP InDiaboost ability or not here to avoid too many calculations
		
		/// <summary>
		/// Both controls are looked up by name on UIContext, so the UI must already hold
		/// "MobileJoystick" and "CameraTouchZone" when Awake runs. The run-upgrade flag is read
		/// once here and cached, because movement events arrive every frame.
		/// </summary>
		protected override void Awake()
		{
		    _Joystick = UIContext.Instance.GetComponent<Evolution.IndianHunter.GUI.Controls.Joystick>("MobileJoystick", true);
		    
			_Joystick.UpdateInput += HandleMovementUpdate;
            UIContext.Instance.GetComponent<CameraTouchZone>("CameraTouchZone", true).CameraUpdate += HandleCameraUpdate;
            _HasIAPRunAbility = _IsUpgradeIndianRunAbilityAvailable();  //check for IAP upgrade
		}

		bool _IsUpgradeIndianRunAbilityAvailable()
		{
		    return REFACTOR_LEGACY_TODO.IsUpgradeAvailable(UpgradeIdentifier.UpgradeIndianRunAbility);
		}

		private void HandleIAPManagerInstanceProductSuccessfullyPurchased(UpgradeIdentifier productIdentifier, int quantity)
		{
		    _HasIAPRunAbility = _IsUpgradeIndianRunAbilityAvailable();
		}

		//To add IAP stuffs
		public static float CalculateEffectiveSpeed(float originalValue, bool haveRunAbility)
		 {
		    // If not IAP, returning the value directly
		    float valueToReturn = originalValue;

		    // Else, calculating return value
		    if (haveRunAbility)
		    {
		        valueToReturn *= 1.2f; //20% of speed boost
		    }
		    
		    return valueToReturn;
		}
		
		/// <summary>
		/// Applies the cached upgrade flag. A full joystick push of 1 becomes 1.2 when the run
		/// upgrade is owned and stays 1 otherwise. Negative values grow the same way.
		/// </summary>
		float _AddIAPRunAbility(float originalValue)
		{
			return CalculateEffectiveSpeed(originalValue, _HasIAPRunAbility);
		}

		/// <summary>
		/// Receives joystick values whose combined length the joystick clamps to 1. In combat the
		/// vertical value is multiplied by 700 (0.5 gives 350), unless walking in combat is on,
		/// which passes it through raw. The horizontal value is raw in combat and gets no upgrade
		/// boost. Outside combat, both axes get the run boost.
		/// </summary>
		void HandleMovementUpdate(float horizontalValue, float verticalValue) 
		{
		    if (CombatMode)
		    {
		        VerticalInput = verticalValue * 700f;
		        if (REFACTOR_LEGACY_TODO.WalkInCombatMode)
		        {
  		            VerticalInput = verticalValue;
		        }
		        HorizontalInput = horizontalValue;
		        return;
		    }
		    
            VerticalInput = _AddIAPRunAbility(verticalValue);

            HorizontalInput = _AddIAPRunAbility(horizontalValue);
        }
        
        /// <summary>
        /// Touch deltas are scaled 8x horizontally and 4x vertically, and half that in combat. A
        /// delta of (10, 5) gives (80, 20) normally and (40, 10) in combat.
        /// </summary>
        void HandleCameraUpdate(float horizontalValue, float verticalValue) 
        {
            if (CombatMode)
            {
               CameraHorizontalInput = horizontalValue * 4f;
               CameraVerticalInput = verticalValue * 2f;
               return;
           }
            CameraHorizontalInput = horizontalValue * 8f;
            CameraVerticalInput = verticalValue * 4f;
        }
	}
	
	[AddComponentMenu("")]
	public class PCInputController : InputController
	{
		float _dampVelocity;
		int _LayerMask;

		protected override void Awake()
		{
			base.Awake();

			// NameToLayer returns a layer index, and the shift turns it into a one-bit mask for
			// Physics.Raycast. For example, layer 8 becomes 256.
			_LayerMask = LayerMask.NameToLayer("Player");
			_LayerMask = 1 << _LayerMask;
		}
		
		protected override void Update()
		{
			base.Update();

			if (Input.GetKeyUp(KeyCode.U))
			{
				Time.timeScale = 0.2f;
			}
			if (Input.GetKeyUp(KeyCode.I))
			{
				Time.timeScale = 1f;
			}
			
			// The combat branch returns early, so the Control/Alt speed steps, jumping and
			// click-to-jump never run in combat. ShootInput is only ever set inside this branch.
			if (CombatMode)
			{
				if (Input.GetKey(KeyCode.DownArrow))
				{
					VerticalInput = -1;
					if (REFACTOR_LEGACY_TODO.WalkInCombatMode)
					{
					}
				}
				else if (Input.GetKey(KeyCode.UpArrow))
				{
					VerticalInput = 700 + Time.deltaTime;
					if (REFACTOR_LEGACY_TODO.WalkInCombatMode)
					{
						VerticalInput = 1f;
					}
				}
				else
				{
					VerticalInput = 0f;
				}

				if (Input.GetKey(KeyCode.RightArrow))
				{
					HorizontalInput = 0.001f;
				}
				else if (Input.GetKey(KeyCode.LeftArrow))
				{
					HorizontalInput = -0.001f;
				}
				else
				{
					HorizontalInput = 0;
				}

				if (Input.GetKey(KeyCode.A))
				{
					CameraHorizontalInput = -1 * MiscLibrary.CameraNormalSettings.PCYawModifier * 0.2f;
				}
				else if (Input.GetKey(KeyCode.D))
				{
					CameraHorizontalInput = 1 * MiscLibrary.CameraNormalSettings.PCYawModifier * 0.2f;
				}
				else
				{
					CameraHorizontalInput = 0;
				}

				if (Input.GetKey(KeyCode.W))
				{
					CameraVerticalInput = 1 * MiscLibrary.CameraNormalSettings.PCPitchModifier * 0.5f;
				}
				else if (Input.GetKey(KeyCode.S))
				{
					CameraVerticalInput = -1 * MiscLibrary.CameraNormalSettings.PCPitchModifier * 0.5f;
				}
				else
				{
					CameraVerticalInput = 0;
				}

				// Space shoots only while walking in combat is on. It reports 1000 on every frame
				// the key is held.
				if (Input.GetKey(KeyCode.Space) && REFACTOR_LEGACY_TODO.WalkInCombatMode)
				{
					ShootInput = 1000;
				}
				else
				{
					ShootInput = 0;
				}
				
				return;
			}
			
			if (Input.GetKey(KeyCode.DownArrow))
			{
				VerticalInput = -1;

				// Alt is checked after Control, so holding both gives the slowest step: -0.2 here,
				// 0.2 on the other arrows.
				if (Input.GetKey(KeyCode.LeftControl))
				{
					VerticalInput = -0.7f;
				}
				if (Input.GetKey(KeyCode.LeftAlt))
				{
					VerticalInput = -0.2f;
				}
			}
			else if (Input.GetKey(KeyCode.UpArrow))
			{
				VerticalInput = 1;
				if (Input.GetKey(KeyCode.LeftControl))
				{
					VerticalInput = 0.7f;
				}
				if (Input.GetKey(KeyCode.LeftAlt))
				{
					VerticalInput = 0.2f;
				}
			}
			else
			{
				VerticalInput = 0;
			}

			if (Input.GetKey(KeyCode.RightArrow))
			{
				HorizontalInput = 1;
				if (Input.GetKey(KeyCode.LeftControl))
				{
					HorizontalInput = 0.7f;
				}
				if (Input.GetKey(KeyCode.LeftAlt))
				{
					HorizontalInput = 0.2f;
				}
			}
			else if (Input.GetKey(KeyCode.LeftArrow))
			{
				HorizontalInput = -1;
				if (Input.GetKey(KeyCode.LeftControl))
				{
					HorizontalInput = -0.7f;
				}
				if (Input.GetKey(KeyCode.LeftAlt))
				{
					HorizontalInput = -0.2f;
				}
			}
			else
			{
				HorizontalInput = 0;
			}

			// GetKeyDown is true only on the frame of the press, so JumpInput is 1000 for that
			// single frame and 0 afterwards.
			if (Input.GetKeyDown(KeyCode.Space))
			{
				JumpInput = 1000;
			}
			else
			{
				JumpInput = 0;
			}

			// A mouse click counts as a jump only when the keyboard has not already jumped this
			// frame. The ray goes from the main camera through the cursor, reaches at most 10
			// units, tests only the Player layer, and the hit object must carry PlayerCharacter or
			// PlayerRideCharacter.
			if (JumpInput == 0)
	            if (Input.GetMouseButtonDown(0))
		        {
					Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
					RaycastHit hit;
					
					if (Physics.Raycast(ray, out hit, 10f, _LayerMask))
					{		
						if (hit.collider.gameObject.GetComponent<PlayerCharacter>() != null || hit.collider.gameObject.GetComponent<PlayerRideCharacter>() != null)
						{
							JumpInput = 1000;
						}
					}
				}

			// Outside combat the camera keys use the full yaw and pitch modifiers. The combat
			// branch uses 0.2 and 0.5 of them.
			if (Input.GetKey(KeyCode.A))
			{
				CameraHorizontalInput = -1 * MiscLibrary.CameraNormalSettings.PCYawModifier;
			}
			else if (Input.GetKey(KeyCode.D))
			{
				CameraHorizontalInput = 1 * MiscLibrary.CameraNormalSettings.PCYawModifier;
			}
			else
			{
				CameraHorizontalInput = 0;
			}
            
			if (Input.GetKey(KeyCode.W))
			{
				CameraVerticalInput = 1 * MiscLibrary.CameraNormalSettings.PCPitchModifier;
			}
			else if (Input.GetKey(KeyCode.S))
			{
				CameraVerticalInput = -1 * MiscLibrary.CameraNormalSettings.PCPitchModifier;
			}
			else
			{
				CameraVerticalInput = 0;
			}
		}
	}	
}
