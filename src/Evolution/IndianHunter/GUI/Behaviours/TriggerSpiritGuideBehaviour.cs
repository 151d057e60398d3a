/*
 * Spirit guide button with a cooldown. A click asks the scene's spirit animal to guide, and its
 * success callback starts a countdown. The countdown disables the button for LongCooldown on
 * success or ShortCooldown on failure. The coroutine updates the remaining time until it expires
 * or a level load clears dontBrakeMyHeart, then re-enables the button.
 */
using System.Collections;
using Evolution.IndianHunter.Character.NPC;
using Evolution.IndianHunter.GUI.Controls;
using Evolution.IndianHunter.Misc;
using Evolution.IndianHunter.Types;
using Lanvovio;
using Lanvovio.Mobile;
using UnityEngine;
using Evolution.IndianHunter;

namespace Evolution.IndianHunter.GUI.Behaviours
{
	[BehaviourComponent(typeof(IHButton))]
	public class TriggerSpiritGuideBehaviour : BehaviourGenericBase<IHButton>
	{
		#region Fields

		private const float ShortCooldown = 1.0f;
		/// <summary>
		/// The constructor always overwrites this with 15 or 45.
		/// </summary>
		private readonly float LongCooldown = 3f;

		private bool _active;
		private SpiritAnimalBehaviour _animal;
		private bool _onCoolDown;
		private float _startTime;
		private ProgressButton _targetButton;
        private bool dontBrakeMyHeart = true;

		#endregion

		#region Properties

		public bool Active
		{
			get { return _active; }
			set
			{
				_active = value;
				// _onCoolDown is the inverse of Active; while it is true, clicks only play the
				// inactive sound.
				if (value)
				{
					_onCoolDown = false;
					_targetButton.Active = true;
				}
				else
				{
					_onCoolDown = true;
					_targetButton.Active = false;
				}
			}
		}

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="Evolution.IndianHunter.GUI.Behaviours.TriggerSpiritGuideBehaviour"/> class.
		/// </summary>
		public TriggerSpiritGuideBehaviour()
		{
			LongCooldown = REFACTOR_LEGACY_TODO.IsUpgradeAvailable(UpgradeIdentifier.Entrails3) ? 15 : 45;
		}

		#endregion

		#region Methods

		protected override void Deinitialize(IHButton target)
		{
			target.Click -= HandleTargetClicked;
			StateManager.LevelLoaded -= HandleLevelLoaded;
		}

		protected override void Initialize(IHButton target)
		{
			StateManager.LevelLoaded += HandleLevelLoaded;
            target.Click += HandleTargetClicked;
			// Must come before Active = true, whose setter writes to _targetButton. The target
			// must also be a ProgressButton, or the cast throws.
			_targetButton = (ProgressButton)target;
			Active = true;
		}

        private void HandleLevelLoaded(Level obj)
        {
            dontBrakeMyHeart = false;
        }
		#endregion

		#region Event-Handling

        public void HandleTargetClicked()
		{
			if (_onCoolDown == false)
			{
				// The animal is found once and cached, so the success handler is attached only on
				// the first click.
				if (_animal == null)
				{
					var animalGO = GameObject.Find("SpiritAnimal(Clone)");
					_animal = animalGO.GetComponent<SpiritAnimalBehaviour>();
					_animal.HandleGuideSuccessfull += HandleGuided;
				}
				_animal.Guide();
			}
			else
			{
                REFACTOR_LEGACY_TODO.PlayFeedbackSound(FeedbackSound.ButtonInactive_1);
			}
		}

		private void HandleGuided(bool hasGuidedSucessfully)
		{
            TouchManager.Instance.StartCoroutine(hasGuidedSucessfully ? StartCoolDown(LongCooldown) : StartCoolDown(ShortCooldown));
        }

		IEnumerator StartCoolDown(float cooldown)
		{
			// A level load while no cooldown ran left it false, which cut this cooldown short.
			dontBrakeMyHeart = true;
			Active = false;
			_targetButton.Cooldown = cooldown;
			_startTime = Time.time;
			// Example: with a cooldown of 15, the button shows 11 after 4 seconds. The loop stops
			// at 15 seconds, or as soon as a level load sets the flag to false.
			while ((Time.time - _startTime) < cooldown &&  dontBrakeMyHeart == true)
			{
				_targetButton.Cooldown = cooldown - (Time.time - _startTime);
				yield return new WaitForSeconds(.01f);
			}
			Active = true;
            // The ready sound plays only when the countdown ran to its end.
            if (dontBrakeMyHeart == true)
            {
                REFACTOR_LEGACY_TODO.PlayFeedbackSound(FeedbackSound.ButtonActive);
            }
            dontBrakeMyHeart = true;
		}

        private void ResetButton()
        {
            dontBrakeMyHeart = false;
        }

		#endregion
	}
}
