/*
 * Plays looping riding and riding-idle clips on a legacy Animation component, choosing between
 * them as the character's movement state changes, and moves both clips between layers 11 and 4 as
 * combat starts and ends. EnableController only raises a flag; the next Update consumes it and
 * calls _InitAnimations. That call resolves the character (an NpcCharacter on the same object,
 * otherwise the application's player character), picks the clip names for player or NPC,
 * subscribes to both character events and restarts the idle clip. DisableController removes those
 * subscriptions, so it expects _InitAnimations to have set _Character first.
 */
using UnityEngine;

namespace Evolution.IndianHunter.Character.Player
{
	[AddComponentMenu("")]
	public class RidingAnimationController :  MonoBehaviour
	{
		
		/// <summary>
		/// Playback speeds for the riding clip: walk and run map to their own values, and any other
		/// moving state uses the trot speed.
		/// </summary>
		private float _walkSpeed = 0.5f;
		private float _trotSpeed = 0.75f;
		private float _runSpeed = 1.0f;

		/// <summary>
		/// These start as the player clip names; _SetAnimationNames overwrites both before the
		/// clips are looked up during init.
		/// </summary>
		string RidingAnimationName = "riding_test";
		string RidingIdleAnimationName = "ridingIdle_test";

		Animation _rideAnimation;

		/// <summary>
		/// Set by EnableController and cleared by the next Update, so init runs one frame after
		/// enabling.
		/// </summary>
		bool _GetAnimation;

		private CharacterBase _Character;

		private void Update ()
		{
			if (_GetAnimation) {
				_GetAnimation = false;
				this._InitAnimations();
			}
		}

		private void HandleMovementStateChanged (CharacterBase character, MovementState state)
		{
			// In combat states the clips are left alone here, and HandleStateChanged handles their
			// layers instead.
			if ((character.State != CharacterState.Combat) && (character.State != CharacterState.CombatShoot) && _rideAnimation != null) {

				if (character.IsMoving) {
					// Trot is the fallback: a moving state other than Run or Walk plays the riding
					// clip at 0.75.
					float animationSpeed = _trotSpeed;
					switch (state) {
					case MovementState.Run:
						animationSpeed = _runSpeed;
						break;
					case MovementState.Walk:
						animationSpeed = _walkSpeed;
						break;
					}

					// A missing clip gives null from the indexer, and then no speed change or
					// crossfade happens.
					if (_rideAnimation [RidingAnimationName] != null) {
						_rideAnimation [RidingAnimationName].speed = animationSpeed;
						_rideAnimation.CrossFade(RidingAnimationName,0.2f);
					}
				} 
				else {
					_rideAnimation.CrossFade (RidingIdleAnimationName, 0.2f);
				}
			}
		}

		/// <summary>
		/// Starts idle at full weight, then blends into the riding clip over 0.2 seconds, so the
		/// ride begins from the idle pose; it searches the children first when no Animation is
		/// cached yet.
		/// </summary>
		public void StartRideAnimationImmediatly ()
		{
			if (_rideAnimation == null) {
				GetRideAnimation ();
			}
			_rideAnimation.Play (RidingIdleAnimationName);
			_rideAnimation.CrossFade (RidingAnimationName, 0.2f);
		}

		/// <summary>
		/// Uses the Animation on this same object instead of searching the children, and keeps
		/// whichever clip names are current.
		/// </summary>
		public void GetRideAnimationForPlayerCharacter ()
		{
			this._rideAnimation = this.animation;
			this._rideAnimation [this.RidingAnimationName].wrapMode = WrapMode.Loop;
			this._rideAnimation [this.RidingIdleAnimationName].wrapMode = WrapMode.Loop;
			this._rideAnimation [this.RidingAnimationName].layer = 11;
			this._rideAnimation [this.RidingIdleAnimationName].layer = 11;
			this._rideAnimation.Stop();
			this._rideAnimation.Play (this.RidingIdleAnimationName);
		}

		/// <summary>
		/// Searches each direct child's subtree for an Animation holding both clips. The last match
		/// within a subtree wins, and the last child with a match wins overall. With no match, any
		/// previously cached Animation stays in place.
		/// </summary>
		private void GetRideAnimation()
		{
			_SetAnimationNames (this.GetComponent<NPC.NpcCharacter> () == null);
			foreach (Transform childTransform in this.transform) {
				Animation[] availableRideAnimations = childTransform.GetComponentsInChildren<Animation> ();
				Animation animationForCurrentChild = null;
				foreach (Animation animation in availableRideAnimations) {
					if (animation [this.RidingAnimationName] != null && animation [this.RidingIdleAnimationName] != null) {
						animationForCurrentChild = animation;
					}
				}
				if (animationForCurrentChild != null) {
					this._rideAnimation = animationForCurrentChild;
				}
			}

			if (this._rideAnimation != null) {
				this._rideAnimation [this.RidingAnimationName].wrapMode = WrapMode.Loop;
				this._rideAnimation [this.RidingAnimationName].layer = 11;
				this._rideAnimation [this.RidingIdleAnimationName].wrapMode = WrapMode.Loop;
				this._rideAnimation [this.RidingIdleAnimationName].layer = 11;
			}
		}

		public void DisableController()
		{
			_Character.MovementStateChanged -= new CharacterStateChangedHandler<MovementState> (this.HandleMovementStateChanged);
			_Character.StateChanged -= new CharacterStateChangedHandler<CharacterState> (this.HandleStateChanged);
			this.enabled = false;
		}

		public void EnableController()
		{
			this.enabled = true;
			_GetAnimation = true;
		}

		/// <summary>
		/// Combat moves both riding clips to layer 4 and anything else returns them to 11, which
		/// changes their priority in the legacy Animation blend.
		/// </summary>
		private void HandleStateChanged (CharacterBase character, CharacterState state)
		{
			if (_rideAnimation == null) {
				return;
			}
			if ((state == CharacterState.Combat) || (state == CharacterState.CombatShoot)) {
				_rideAnimation [RidingIdleAnimationName].layer = 4;
				_rideAnimation [RidingAnimationName].layer = 4;
			} 
			else {
				_rideAnimation [RidingIdleAnimationName].layer = 11;
				_rideAnimation [RidingAnimationName].layer = 11;
			}
		}

		private void _InitAnimations()
		{
			NPC.NpcCharacter character = this.GetComponent<NPC.NpcCharacter> ();
			if (character == null) {
				_Character = EvoApplication.PlayerCharacter as CharacterBase;
			} else {
				_Character = character;
			}
			_SetAnimationNames (character == null);
			// Each call adds one handler to each event, and DisableController removes one of each.
			_Character.MovementStateChanged += new CharacterStateChangedHandler<MovementState> (this.HandleMovementStateChanged);
			_Character.StateChanged += new CharacterStateChangedHandler<CharacterState> (this.HandleStateChanged);

			if (_rideAnimation == null) {
				this.GetRideAnimation ();
				// Skipped if GetRideAnimation found no child Animation with both clips.
				if (this._rideAnimation != null) {
					this._rideAnimation.Stop();
					this._rideAnimation.Play (this.RidingIdleAnimationName);
				}
			}
			else {
				this._rideAnimation.Stop ();
				this._rideAnimation.Play (this.RidingIdleAnimationName);
			}
		}

		/// <summary>
		/// Player and NPC models use differently named clips, so this must run before any clip
		/// lookup.
		/// </summary>
		private void _SetAnimationNames(bool isPlayer)
		{
			if (isPlayer) {
				RidingAnimationName = "riding_test";
				RidingIdleAnimationName = "ridingIdle_test";
			}
			else {
				RidingAnimationName = "Riding";
				RidingIdleAnimationName = "RidingIdle";
			}
	
		}
	}
}
