/*
 * Abstract Unity base for characters that builds the quest manager, inventory and character sheet
 * in Awake, and hooks each sheet slot that has a matching bone so that equipped items are spawned
 * on that bone. Each frame LateUpdate, or LateUpdatePlayer for subclasses that call it, asks the
 * subclass for input through GetMotion, turns the body toward the target direction, builds a
 * velocity that grows with the square of the speed, and hands it to the abstract Move. It then
 * raises Moved and reclassifies MovementState. Shoot is a coroutine that times a throw against the
 * weapon's animation, detaches the item and launches a copy, then re-equips from the inventory or
 * leaves combat when ammunition runs out.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Evolution.Components.Character;
using Evolution.Components.Character.Items;
using Evolution.IndianHunter.Character.Player;
using Evolution.IndianHunter.Components;
using Evolution.IndianHunter.Preloader;
using Evolution.IndianHunter.Web;
using Evolution.IndianHunter.World;
using Evolution.IndianHunter.World.Items;
using Evolution.IndianHunter.World.Weapons;
using Evolution.Quests;
using UnityEngine;

namespace Evolution.IndianHunter.Character
{
	[AddComponentMenu("")]
	[RequireComponent(typeof (LocalAvoidance))]
	public abstract class CharacterBase : Destroyable, ICharacter
	{
		/// <summary>
		/// Static, so one GlobalInventory is shared by every character instance.
		/// </summary>
		public static GlobalInventory GlobalInventory = new GlobalInventory();
		
		#region Delegates

		#region Events

		/// <summary>
		/// Each event has explicit add/remove accessors over a private delegate field, so this
		/// class can check the field for null and invoke it directly.
		/// </summary>
		public event Action PlayerHit
		{
			add { _PlayerHit += value; }
			remove { _PlayerHit -= value; }
		}

		public event CharacterMovedHandler Moved
		{
			add { _CharacterMoved += value; }
			remove { _CharacterMoved -= value; }
		}

		public event CharacterStateChangedHandler<MovementState> MovementStateChanged
		{
			add { _MovementStateChanged += value; }
			remove { _MovementStateChanged -= value; }
		}

		public event CharacterStateChangedHandler<CharacterState> StateChanged
		{
			add { _StateChanged += value; }
			remove { _StateChanged -= value; }
		}

		public event Action CharacterInitialized
		{
			add { _CharacterInitialized += value; }
			remove { _CharacterInitialized -= value; }
		}

		public event Action<ItemInfo> SelectedWeaponChanged
		{
			add { _SelectionWeaponChanged += value; }
			remove { _SelectionWeaponChanged -= value; }
		}

		public event Action<bool> OnDriverStateChanged
		{
			add { _driverStateChanged += value; }
			remove { _driverStateChanged -= value; }
		}

		#endregion

		private CharacterMovedHandler _CharacterMoved;
		private Action _PlayerHit;
		private CharacterStateChangedHandler<MovementState> _MovementStateChanged;
		private CharacterStateChangedHandler<CharacterState> _StateChanged;
		private Action _CharacterInitialized;
		private Action<ItemInfo> _SelectionWeaponChanged;
		/// <summary>
		/// Protected and raised from Shoot when no inventory slot of the selected weapon's
		/// classification still has a count above zero.
		/// </summary>
		protected Action<WeaponInfo.WeaponClassification> _AmmoEmpty;

		#endregion

		#region Properties

		public Evolution.Quests.QuestManager Quests { get; private set; }

		public Inventory Inventory { get; set; }

	    public CharacterSheet Sheet { get; private set; }

		/// <summary>
		/// The setter compares references and raises SelectedWeaponChanged only when a different
		/// weapon is assigned.
		/// </summary>
		public virtual WeaponInfo SelectedWeapon
		{
			get { return this._SelectedWeapon; }
			set
			{
			    if (this._SelectedWeapon == value)
			        return;

                this._SelectedWeapon = value;

                if (this._SelectionWeaponChanged == null)
                    return;

                this._SelectionWeaponChanged(this._SelectedWeapon);
            }
        }

		public bool AllowAutomaticIdleAnimation { get; set; }

		public GameObject BowItemLeftHand { get; set; }

		#endregion

		
		private WeaponInfo _SelectedWeapon;

		/// <summary>
		/// Pitch angles in degrees used by Shoot: the spear launch tilts up by _LeanForwardAngle,
		/// the arrow by _LeanBackwardAngle and the tomahawk by _TomahawkAngle.
		/// </summary>
		protected float _LeanBackwardAngle = 0;
		protected float _LeanForwardAngle = 10f;
		protected float _TomahawkAngle = 0;
		/// <summary>
		/// Recomputed in HandleItemSlotChanged from the weapon stats' wind value and the
		/// difficulty's WindDeviation.
		/// </summary>
		protected float _CurrentWeaponWindEffectStrength = 1f;
		protected Transform _LeftHandBone;
		protected Transform _RightHandBone;
		/// <summary>
		/// Only slots whose bone was found in Awake get an entry, and only those slots are
		/// subscribed to HandleItemSlotChanged, so its dictionary lookups have a key.
		/// </summary>
		protected Dictionary<CharacterSheetSlot, Transform> _AttachementBones = new Dictionary<CharacterSheetSlot, Transform>();
		/// <summary>
		/// Spear, tomahawk and arrow entries come from SetActiveWeapons; all other items come from
		/// the Items/Prefabs arrays in Awake.
		/// </summary>
		protected Dictionary<ItemInfo, GameObject> _ItemPrefabs = new Dictionary<ItemInfo, GameObject>();
		
		protected virtual CharacterSheetInfo CharacterSheetSettings
		{
			get { return MiscLibrary.DefaultCharacterSheet; }
		}

		protected virtual Evolution.IndianHunter.Components.CharacterInfo CharacterSettings
		{
			get { return MiscLibrary.DefaultCharacterSettings; }
		}

		/// <summary>
		/// The life cap is read from the character settings on every access.
		/// </summary>
		public override float? LifeLimit
		{
			get { return this.CharacterSettings.LifePointsLimit; }
		}

		protected LocalAvoidance Avoidance { get; set; }

		protected bool IsHorse { get; set; }

		public virtual bool IsRiding { get; protected set; }

		private bool entered;
		public bool Entered
		{
			get { return this.entered; }
			set { this.entered = value; }
		}

		#region Character Controller

		/// <summary>
		/// True when the speed's magnitude exceeds MovementSneak (0.02 by default), so tiny drift
		/// in either direction counts as standing still.
		/// </summary>
		public bool IsMoving { get { return this.MovementSpeed > this.MovementSneak || this.MovementSpeed < -this.MovementSneak; } }

		/// <summary>
		/// Unlike State, this setter raises MovementStateChanged on every assignment, even of the
		/// same value.
		/// </summary>
		public MovementState MovementState
		{
			get { return this._MovementState; }
			set
			{
				this._MovementState = value;

				if (this._MovementStateChanged != null)
					this._MovementStateChanged(this, this._MovementState);
			}
		}

		/// <summary>
		/// Raises StateChanged only when the value actually changes.
		/// </summary>
		public CharacterState State
		{
			get { return this._State; }
			set
			{
				if (this._State == value)
					return;

				this._State = value;

				if (this._StateChanged != null)
					this._StateChanged(this, this._State);
			}
		}

		public float MovementSneak { get; protected set; }

		public float MovementWalk { get; protected set; }

		public float MovementRun { get; protected set; }

		/// <summary>
		/// The constructor does not set this, so it stays 0 unless a subclass assigns it; with 0,
		/// riding speeds below MovementRun classify as Trot.
		/// </summary>
		public float MovementTrot { get; protected set; }

		public virtual float MovementSpeed
		{
			get { return this._MovementSpeed; }
			protected set { this._MovementSpeed = value; }
		}

		public bool IsMidAir { get { return !this.IsGrounded; } }

		/// <summary>
		/// Reads the CharacterController fetched in Awake.
		/// </summary>
		public bool IsGrounded { get { return this._CharacterController.isGrounded; } }

		#endregion Character Controller
		private MovementState _MovementState;
		private CharacterState _State;
		private float movement;
		private Vector3 rotation;
		private float _MovementSpeed;
		private CharacterController _CharacterController;
		private bool jumping;
		/// <summary>
		/// Initial upward velocity applied by LateUpdatePlayer on the frame a jump starts.
		/// </summary>
		private float _JumpSpeed = 4f;
		private Vector3 _MoveDirection = Vector3.zero;

		private float speedDelta;
		private float maxSpeedModifier;
		private float runSpeed;

		/// <summary>
		/// Parallel arrays paired by index; entries beyond the shorter array's length are ignored.
		/// </summary>
		public IH_ItemType[] Items;
		public GameObject[] Prefabs;

	    /// <summary>
	    /// Receives the frame's velocity: horizontal motion along the character's forward axis plus
	    /// a vertical component from gravity or the jump.
	    /// </summary>
	    protected abstract void Move(Vector3 total);

		/// <summary>
		/// Fills the requested speed, the direction to face (zero vector means keep the current
		/// facing) and whether a jump was requested.
		/// </summary>
		protected abstract void GetMotion(out float movement, out Vector3 targetDirection, out bool jumping);

		/// <summary>
		/// Called in Awake before the components are fetched and before the bones are searched.
		/// </summary>
		protected abstract void CreateAnimationController();

		/// <summary>
		/// Speed thresholds for _UpdateCharacterState: sneak 0.02, walk 0.3, run 0.6.
		/// </summary>
		public CharacterBase()
		{
			this.MovementSneak = 0.02f;
			this.MovementWalk = 0.3f;
			this.MovementRun = 0.6f;
		}

		/// <summary>
		/// Maps speed to a state, for example on foot 0.45 gives Walk, 0.1 gives Sneak, -0.1 gives
		/// SneakBack and -0.4 gives WalkBack. A jump in progress always yields Jump, moving or not.
		/// </summary>
		private void _UpdateCharacterState()
		{
			MovementState newState = MovementState.Unknown;

			if (this.IsMoving && !this._IsJumping)
			{
				if (this.IsRiding)
				{
					if (this.MovementSpeed < this.MovementRun)
					{
						if (this.MovementSpeed < this.MovementTrot)
							newState = MovementState.Walk;
						else
							newState = MovementState.Trot;
					}
					else
					{
						newState = MovementState.Run;
					}
				}
				else
				{
					if (this.MovementSpeed < this.MovementRun)
					{
						if (this.MovementSpeed < this.MovementWalk)
							newState = MovementState.Sneak;
						else
							newState = MovementState.Walk;

						// These later checks overwrite the Sneak/Walk result, so backward speeds
						// end up as SneakBack or WalkBack.
						if (this.MovementSpeed < -this.MovementSneak)
							newState = MovementState.SneakBack;

						if (this.MovementSpeed < -this.MovementWalk)
							newState = MovementState.WalkBack;
					}
					else
					{
						newState = MovementState.Run;
					}
				}
			}
			else if (this._IsJumping)
			{
				newState = MovementState.Jump;
			}
			else
			{
				newState = MovementState.Idle;
			}

			// Guards the assignment because the MovementState setter raises its event even when
			// the value is unchanged.
			if (newState != this._MovementState)
				this.MovementState = newState;
		}

		/// <summary>
		/// Order matters: the sheet must exist before its slots are mapped to bones, and
		/// CharacterInitialized is raised only after internalAwake has run.
		/// </summary>
		protected virtual void Awake()
		{
			Debug.Log(this.GetType() + " Awake Start");
			
		    // IsHorse is only assigned at the end of Awake; runSpeed is recomputed anyway on every
		    // grounded frame in LateUpdate and LateUpdatePlayer.
		    this.runSpeed = this.IsHorse ? this.CharacterSettings.RideSpeed : this.CharacterSettings.RunSpeed;
            this.AllowAutomaticIdleAnimation = true;

			this.Quests = new QuestManager(this);
			this.Inventory = new Inventory();
			this.Sheet = new CharacterSheet(this.CharacterSheetSettings, this);

			this.CreateAnimationController();

			this._CharacterController = this.GetComponent<CharacterController>();
			this.Avoidance = this.GetComponent<LocalAvoidance>();
			this.gameObject.AddComponent<NoiseSystem>();

			Helper.Search(this.transform, "Bone_Lf_Hand_Att", out this._LeftHandBone);
			Helper.Search(this.transform, "Bone_Rt_Hand_Att", out this._RightHandBone);

			Transform foundBone;
			// Slots with no matching bone are left unmapped and unsubscribed, so equipping them
			// spawns nothing.
			foreach (CharacterSheetSlot item in this.Sheet)
			{
				if (Helper.Search(this.transform, item.Info.TransformName, out foundBone))
				{
					this._AttachementBones.Add(item, foundBone);
					item.Changed += this.HandleItemSlotChanged;
				}
			}

			// Walks the arrays from the end, so if an item type appears twice the lower index is
			// assigned last and wins.
			for (int i = Math.Min(this.Items.Length, this.Prefabs.Length) - 1; i >= 0; i--) {
				// These three weapon types are skipped because SetActiveWeapons maps them to the
				// currently active prefabs.
				if (this.Items[i] == IH_ItemType.WEAPON_Spear_0 || this.Items[i] == IH_ItemType.WEAPON_Tomahawk || this.Items[i] == IH_ItemType.WEAPON_Arrow) continue;
				this._ItemPrefabs[ItemLibrary.GetItem(this.Items[i])] = this.Prefabs[i];
			}
			
			this.internalAwake();

			if (this._CharacterInitialized != null)
				this._CharacterInitialized();

			// If the preloader has not completed, _EffectiveSpeed stays 0 and the clamp in
			// LateUpdate forces movement to 0.
			if (Preloader.Preloader.Completed) {
				this._EffectiveSpeed = MobileInputController.CalculateEffectiveSpeed(1f, REFACTOR_LEGACY_TODO.IsUpgradeAvailable(Types.UpgradeIdentifier.Upgrade_Horse));
			}
			
			// A character counts as a horse exactly when it carries a HorseExtension component.
			this.IsHorse = this.GetComponent<NPC.HorseExtension>() != null;
		}
		
		protected virtual void internalAwake() {}

		protected virtual void Update() {}

		/// <summary>
		/// Non-player movement: gravity is written fresh each frame rather than accumulated, and
		/// this path has no jumping.
		/// </summary>
		protected virtual void LateUpdate()
		{
			this.GetMotion(out movement, out rotation, out jumping);

			// Caps the requested speed at ±_EffectiveSpeed.
			movement = Mathf.Clamp(movement, -this._EffectiveSpeed, this._EffectiveSpeed);
			this._MovementSpeed = movement;
			Vector3 total = Vector3.zero;

			if (this.IsMidAir) {
				// In the air only the speed value decays by MidAirSpeedModifier per second; total
				// keeps a zero horizontal part, so no forward motion is applied.
				this._MovementSpeed += -this.CharacterSettings.MidAirSpeedModifier * this._MovementSpeed * Time.deltaTime;
			} else {

				this.speedDelta = movement - this._MovementSpeed;
				this.maxSpeedModifier = 1f / this.CharacterSettings.SpeedSmoothing * Time.deltaTime;
				this._MovementSpeed += Mathf.Clamp(this.speedDelta, -this.maxSpeedModifier, this.maxSpeedModifier);

				// Turns only for a non-zero target direction, because LookRotation cannot build a
				// rotation from a zero vector. Slerp by deltaTime*4 covers a fraction of the
				// remaining angle each frame.
				if (this.rotation.x != 0 || this.rotation.y != 0 || this.rotation.z != 0)
				{
					Quaternion newRotation = Quaternion.LookRotation(rotation, Vector3.up);

					this.transform.rotation = Quaternion.Slerp(this.transform.rotation, newRotation, Time.deltaTime * 4f);
				}

				this.runSpeed = this.IsHorse ? this.CharacterSettings.RideSpeed : this.CharacterSettings.RunSpeed;

				// Multiplying the speed by its magnitude squares it but keeps its sign, for
				// example 0.5 with runSpeed 6 gives 1.5 forward and -0.5 gives 1.5 backward.
				total = this._MovementSpeed * (this._MovementSpeed > 0 ? this._MovementSpeed : -this._MovementSpeed) * this.runSpeed * this.transform.forward;
			}
			
			total.y = this.GetGravity();

			this.Move(total);

			if (this._CharacterMoved != null)
				this._CharacterMoved(this);

			this._UpdateCharacterState();
		}

		private float _EffectiveSpeed;
		private float _EffectiveHeight;
		private bool _IsJumping = false;

		/// <summary>
		/// Player movement with jumping: the vertical velocity is carried across frames in
		/// _EffectiveHeight instead of being reset each frame.
		/// </summary>
		protected virtual void LateUpdatePlayer()
		{
			this.GetMotion(out movement, out rotation, out jumping);

			movement = Mathf.Clamp(movement, -this._EffectiveSpeed, this._EffectiveSpeed);
			this._MovementSpeed = movement;
			Vector3 total = Vector3.zero;

			// While airborne on foot the stored take-off velocity is reused at 90%. The factor
			// applies to the stored value each frame, so it does not compound.
			if (this.IsMidAir && !this.IsHorse) {
				total = this._MoveDirection * 0.9f;
			} else {

				// The first grounded frame after a jump ends it and forces Run, which
				// _UpdateCharacterState then corrects from the actual speed.
				if (this._IsJumping) {
					this._IsJumping = false;
					this.MovementState = MovementState.Run;
				}

				this.speedDelta = movement - this._MovementSpeed;
				this.maxSpeedModifier = 1f / this.CharacterSettings.SpeedSmoothing * Time.deltaTime;
				this._MovementSpeed += Mathf.Clamp(this.speedDelta, -this.maxSpeedModifier, this.maxSpeedModifier);

				if (this.rotation.x != 0 || this.rotation.y != 0 || this.rotation.z != 0)
				{
					Quaternion newRotation = Quaternion.LookRotation(rotation, Vector3.up);

					this.transform.rotation = Quaternion.Slerp(this.transform.rotation, newRotation, Time.deltaTime * 4f);
				}

				this.runSpeed = this.IsHorse ? this.CharacterSettings.RideSpeed : this.CharacterSettings.RunSpeed;

				total = this._MovementSpeed * Mathf.Abs(this._MovementSpeed) * this.runSpeed * this.transform.forward;
			}

			// A jump starts at 4 up and stores the horizontal velocity. Each airborne frame adds
			// gravity*deltaTime, for example 4 - 9.81*0.02 ≈ 3.80 after one 20 ms frame. On the
			// ground the value is reset to plain gravity.
			if (jumping) {
				this._EffectiveHeight = this._JumpSpeed;
				this._MoveDirection = total;
				this.MovementState = MovementState.Jump;
				this._IsJumping = true;
			} else if (!this.IsGrounded) {
				this._EffectiveHeight += this.GetGravity() * Time.deltaTime;
			} else {
				this._EffectiveHeight = this.GetGravity();
			}
			
			total.y = this._EffectiveHeight;

			this.Move(total);

			if (this._CharacterMoved != null)
				this._CharacterMoved(this);

			this._UpdateCharacterState();
		}

		/// <summary>
		/// Subclasses can override this to change the downward pull used by both movement paths.
		/// </summary>
		protected virtual float GetGravity()
		{
			return Physics.gravity.y;
		}

		protected virtual void OnDestroy() {}

		/// <summary>
		/// Runs whenever a subscribed slot changes. It refreshes the weapon prefabs first so the
		/// spawned model matches the active weapon variant.
		/// </summary>
		protected virtual void HandleItemSlotChanged(CharacterSheetSlot slot)
		{
            this.SetActiveWeapons();

			// An emptied slot clears whatever is attached to its bone.
			if (slot.Item == null)
			{
				Helper.Clear(this._AttachementBones[slot]);
				return;
			}

			GameObject prefab;
			if (this._ItemPrefabs.TryGetValue(slot.Item, out prefab))
			{
				Transform parent = this._AttachementBones[slot];
				GameObject instantiatedItem = Instantiate(original: prefab, position: parent.position, rotation: parent.rotation) as GameObject;

				// The attached copy is made kinematic, its collider disabled and its PickupItem
				// removed, so it rides the bone without physics, collisions or being picked up.
				instantiatedItem.rigidbody.isKinematic = true;
				instantiatedItem.collider.enabled = false;

				Destroy(instantiatedItem.GetComponent<PickupItem>());

				instantiatedItem.transform.parent = parent;
				instantiatedItem.transform.localPosition = Vector3.zero;
				instantiatedItem.transform.localEulerAngles = Vector3.zero;

				if (this.SelectedWeapon != null)
				{
                    // Spear stats are the default for the wind value; the ranged and tomahawk
                    // branches replace them.
                    WeaponStats currentInfo = REFACTOR_LEGACY_TODO.GetWeaponStats(IH_ItemType.WEAPON_Spear_0);

					if (this.SelectedWeapon.Classification == WeaponInfo.WeaponClassification.Ranged)
					{
                        currentInfo = REFACTOR_LEGACY_TODO.GetWeaponStats(IH_ItemType.WEAPON_Bow);
						WeaponStats arrowInfo = REFACTOR_LEGACY_TODO.GetWeaponStats(IH_ItemType.WEAPON_Arrow);

                        // Ranged wind combines bow and arrow wind, scaled by the chosen
                        // difficulty.
                        this._CurrentWeaponWindEffectStrength = (currentInfo.wind + arrowInfo.wind) * Difficulty.Chosen.WindDeviation;
						instantiatedItem.transform.localEulerAngles = new Vector3 (0f, 180f, 0f);

						// After ResetBowWeapon destroys the bow, Unity's overloaded == reports it
						// as null, so the next ranged equip spawns a fresh bow in the left hand.
						if (this.BowItemLeftHand == null) {
							this.BowItemLeftHand = Instantiate (original: REFACTOR_LEGACY_TODO.GetActiveWeaponPrefab(IH_ItemType.WEAPON_Bow), position: this._LeftHandBone.position, rotation: this._LeftHandBone.rotation) as GameObject;
							this.BowItemLeftHand.transform.parent = _LeftHandBone;
							this.BowItemLeftHand.transform.localPosition = Vector3.zero;
							this.BowItemLeftHand.transform.localEulerAngles = new Vector3 (0f, 270f, 270f);
						}
                    }

					// The tomahawk is identified by casting the combined Tomahawk and
					// HandThrowable private flags to a classification and comparing for equality.
					if (this.SelectedWeapon.Classification == (WeaponInfo.WeaponClassification)(WeaponInfo.PrivateClassification.Tomahawk | WeaponInfo.PrivateClassification.HandThrowable))
					{
                        currentInfo = REFACTOR_LEGACY_TODO.GetWeaponStats(IH_ItemType.WEAPON_Tomahawk);
						instantiatedItem.transform.localEulerAngles = new Vector3(instantiatedItem.transform.localEulerAngles.x, instantiatedItem.transform.localEulerAngles.y + 180f, instantiatedItem.transform.localEulerAngles.z);

					}

					if (this.SelectedWeapon.Classification != WeaponInfo.WeaponClassification.Ranged)
					{
					    this._CurrentWeaponWindEffectStrength = currentInfo.wind * Difficulty.Chosen.WindDeviation;
					}

					// The halving applies to whatever weapon is selected, not only to arrows.
					if (REFACTOR_LEGACY_TODO.IsUpgradeAvailable(Types.UpgradeIdentifier.Upgrade_SoundlessArrows))
					{
						this._CurrentWeaponWindEffectStrength *= 0.5f;
					}
				}

			}
			else
			{
				// An item with no known prefab is taken out of the slot again, and the left-hand
				// bow is removed.
				slot.Item = null;
			    this.ResetBowWeapon();
			}
		}

        /// <summary>
        /// Returns null when no prefab is mapped for the item.
        /// </summary>
        public GameObject GetPrefab(ItemInfo info)
        {
            GameObject obj = null;
            this._ItemPrefabs.TryGetValue(info, out obj);
            return obj;
        }

		/// <summary>
		/// Also zeroes _LeanBackwardAngle, so the next arrow launches level until the angle is set
		/// again.
		/// </summary>
		protected void ResetBowWeapon()
		{
			if (this.BowItemLeftHand != null) {
				this._LeanBackwardAngle = 0;
				Destroy (this.BowItemLeftHand);
			}
		}

		public IEnumerator Shoot()
        {
            // Enumerable.First throws if the sheet has no slot whose usage includes every
            // WeaponArms flag.
            CharacterSheetSlot weaponSlot = this.Sheet.First(p => (p.Info.SlotUsage & UsageType.WeaponArms) == UsageType.WeaponArms);

            if (weaponSlot.Item != null) {

                RangedWeaponInfo rangedWeapon = weaponSlot.Item as RangedWeaponInfo;
                AnimationState animationState = this.animation[rangedWeapon.Animation];

                Debug.Log("use animation " +rangedWeapon.Animation + " for shooting "+ this.animation[rangedWeapon.Animation].length);
                Debug.Log("use animation " + rangedWeapon.Animation + " for shooting " + rangedWeapon.Name);
                Debug.Log("length: " + animationState.length);
                // Splits the animation in two waits, for example factor 0.4 on a 1.5 s clip waits
                // 0.6 s before release, then 0.9 s minus AnimationOffset afterwards.
                yield return new WaitForSeconds(rangedWeapon.AnimationFactor * animationState.length); // wait till arm comes forward

                weaponSlot.Item = null;

                GameObject weaponObject;

                if (this._ItemPrefabs.TryGetValue(rangedWeapon, out weaponObject))
                {
                    bool flying = false;
                    GameObject weapon = null;

                    Transform parent = this._AttachementBones[weaponSlot];
                    GameObject instantiatedItem = Instantiate(original: weaponObject, position: parent.position, rotation: parent.rotation) as GameObject;
                    // The launched copy is moved to the weapons layer and made non-kinematic so
                    // physics can carry it.
                    instantiatedItem.layer = (int)Layer.Weapons;

                    if (instantiatedItem.rigidbody != null)
                    {
                        instantiatedItem.rigidbody.isKinematic = false;
                    }

                    Destroy(instantiatedItem.GetComponent<PickupItem>());
                    Vector3 direction = new Vector3(0, 0, 1);
                    // Negative X pitch tilts the forward vector upward by the lean angle while the
                    // Y rotation keeps the character's heading.
                    direction = Quaternion.Euler(-this._LeanForwardAngle, this.transform.eulerAngles.y, 0) * direction; // Shoot arrow in the direction the model is facing
                    // This item type is recognised by name and gets a Weidenring component pushed
                    // along the direction, with no follow camera.
                    if (rangedWeapon.Name == "IH_Weidenring")
                    {
                        Weidenring wr = instantiatedItem.AddComponent<Weidenring>();
                        wr.Push(direction);
                    }
                    else if (this.SelectedWeapon.Classification == (WeaponInfo.WeaponClassification)(WeaponInfo.PrivateClassification.Tomahawk | WeaponInfo.PrivateClassification.HandThrowable))
                    {
                        string name = REFACTOR_LEGACY_TODO.GetWeaponStats(IH_ItemType.WEAPON_Tomahawk).name;
                        direction = new Vector3(0, 0, 1);
                        direction = Quaternion.Euler(-this._TomahawkAngle, this.transform.eulerAngles.y, 0) * direction; // Shoot arrow in the direction the model is facing
                        instantiatedItem.transform.LookAt(direction + instantiatedItem.transform.position);

                        instantiatedItem.AddComponent<TomahawkWeapon>();
                        // Only steep throws trigger the follow camera: above 20° for tomahawks,
                        // 15° for arrows and 30° for spears.
                        if (this._TomahawkAngle > 20)
                        {
                            flying = true;
                            weapon = instantiatedItem;
                        }
                    }
                    else if (this.SelectedWeapon.Classification == WeaponInfo.WeaponClassification.Ranged)
                    {
                        string name = REFACTOR_LEGACY_TODO.GetWeaponStats(IH_ItemType.WEAPON_Arrow).name;
                        direction = new Vector3(0, 0, 1);
                        direction = Quaternion.Euler(-this._LeanBackwardAngle, this.transform.eulerAngles.y, 0) * direction; // Shoot arrow in the direction the model is facing
                        instantiatedItem.transform.LookAt(direction + instantiatedItem.transform.position);

                        instantiatedItem.AddComponent<ArrowWeapon>();
                        if (this._LeanBackwardAngle > 15)
                        {
                            flying = true;
                            weapon = instantiatedItem;
                        }
                    }
                    else
                    {
                        string name = REFACTOR_LEGACY_TODO.GetWeaponStats(IH_ItemType.WEAPON_Spear_0).name;
                        direction = new Vector3(0, 0, 1);
                        direction = Quaternion.Euler(-this._LeanForwardAngle, this.transform.eulerAngles.y, 0) * direction; // Shoot arrow in the direction the model is facing
                        instantiatedItem.transform.LookAt(direction + instantiatedItem.transform.position);

                        // Flips the spear's child model 180° around X to point it along the throw.
                        foreach (Transform child in instantiatedItem.transform)
                        {
                            if (child.name == "wpn_speer_C")
                            {
                                child.localEulerAngles = new Vector3(child.localEulerAngles.x + 180, child.localEulerAngles.y, child.localEulerAngles.z);
                            }
                        }

                        instantiatedItem.AddComponent<SpearWeapon>();
                        if (this._LeanForwardAngle > 30)
                        {
                            flying = true;
                            weapon = instantiatedItem;
                        }
                    }

                    if (flying && weapon != null)
                    {
                        // Passes the thrower's current height as the ground reference for the
                        // camera.
                        this.StartWeaponFollowCam(weapon, this.transform.position.y); // player ground height
                    }
                }
                yield return new WaitForSeconds((1f - rangedWeapon.AnimationFactor) * animationState.length - rangedWeapon.AnimationOffset); // wait till arm is backwards

            } else {
				Debug.Log ("no item found");
			}

			// Only a shot made in CombatShoot state reloads. Any remaining slot of the same
			// classification keeps the character in Combat; none left raises _AmmoEmpty and drops
			// to Normal.
			if (this.State == CharacterState.CombatShoot) {

				if (Inventory.Where (p => (p.Count > 0 && p.Item is WeaponInfo && (p.Item as WeaponInfo).Classification == SelectedWeapon.Classification)).Count () == 0) {

					if (_AmmoEmpty != null) {
						_AmmoEmpty (SelectedWeapon.Classification);
					}

					this.State = CharacterState.Normal;
					// Only the player also leaves global combat mode and loses the left-hand bow.
					if (this is PlayerCharacter) {
						REFACTOR_LEGACY_TODO.CombatMode = false;
						this.ResetBowWeapon();
					}

				} else {
					this.State = CharacterState.Combat;

					InventorySlot itemToShoot = Inventory.Where (p => (p.Count > 0 && p.Item is WeaponInfo && (p.Item as WeaponInfo).Classification == SelectedWeapon.Classification)).FirstOrDefault();
					if (this.SelectedWeapon.Classification != WeaponInfo.WeaponClassification.Ranged)
					{
						this.ResetBowWeapon();
					}

					// The count is decremented only when the sheet accepts the item.
					if ( this.Sheet.AttachItem(itemToShoot.Item, null)) {
						DecrementWeaponOrAmmunitionCount(itemToShoot);
					}
				}
			}
		}

		protected virtual void StartWeaponFollowCam(GameObject weaponObject, float Height)
		{
		}

		/// <summary>
		/// A null slot never counts as having infinite ammunition.
		/// </summary>
		protected virtual bool HasInfiniteAmmunition(InventorySlot slot)
		{
			var hasInfAmmo = false;
			if (slot != null) {
				hasInfAmmo = REFACTOR_LEGACY_TODO.IsInfiniteAmmunitionUpgradeAvailableForWeapon(slot.Item);
			}
			return hasInfAmmo;
		}

		/// <summary>
		/// Returns true when a unit was actually consumed. Usage is reported to the web service
		/// under the item name plus "_USED" either way.
		/// </summary>
		protected virtual bool DecrementWeaponOrAmmunitionCount(InventorySlot slot) 
		{
			var regularWeapon = !HasInfiniteAmmunition (slot);
			if (regularWeapon) {
				slot.Count--;
			}
			IHWebserviceManager.Instance.AddValue (slot.Item.Name + "_USED", "1", "USERDATA", null);
			return regularWeapon;
		}

        /// <summary>
        /// Does nothing until the preloader has completed. Otherwise it overwrites the three weapon
        /// entries on every call, so upgrades show up at the next slot change.
        /// </summary>
        public void SetActiveWeapons()
        {
            if (!Preloader.Preloader.Completed)
                return;

            this._ItemPrefabs[ItemLibrary.GetItem(IH_ItemType.WEAPON_Spear_0)] = REFACTOR_LEGACY_TODO.GetActiveWeaponPrefab(IH_ItemType.WEAPON_Spear_0);
            this._ItemPrefabs[ItemLibrary.GetItem(IH_ItemType.WEAPON_Tomahawk)] = REFACTOR_LEGACY_TODO.GetActiveWeaponPrefab(IH_ItemType.WEAPON_Tomahawk);
            this._ItemPrefabs[ItemLibrary.GetItem(IH_ItemType.WEAPON_Arrow)] = REFACTOR_LEGACY_TODO.GetActiveWeaponPrefab(IH_ItemType.WEAPON_Arrow);
        }

        /// <summary>
        /// Copies the delegate to a local before invoking it.
        /// </summary>
        internal void Wound()
        {
            Action playerHit = this._PlayerHit;
            if (this._PlayerHit != null)
                playerHit();
        }

		/// <summary>
		/// Backing field for OnDriverStateChanged; protected so subclasses can raise it.
		/// </summary>
		protected Action<bool> _driverStateChanged;
	}
}
