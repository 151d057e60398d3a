/*
 * Drives the player character: it turns input into movement, keeps the weapon in the hand slot in
 * step with combat mode, and draws an aiming arc that predicts where a throw or shot will land.
 * Awake picks the starting spear and fills the inventory from the global or per-level stock. It
 * also subscribes to combat-mode, trail, weapon and state events, and builds two groups of 30
 * marker objects with a target and a ground hit area each. LateUpdate runs only in Combat while
 * the camera is not following a thrown weapon. It steers the aim angle for the weapon class, fires
 * when allowed, and places markers along a gravity arc, linecasting between fixed sample points to
 * find the first blocking collider. A second, wind-bent arc is drawn only while a trail granted by
 * HandleShootTrail is active.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evolution;
using Evolution.Achievements;
using Evolution.Components;
using Evolution.Components.Character;
using Evolution.Components.Character.Items;
using Evolution.Equipment;
using Evolution.IndianHunter.Character.NPC;
using Evolution.IndianHunter.Character.Player;
using Evolution.IndianHunter.GUI.Controls;
using Evolution.IndianHunter.Types;
using Evolution.IndianHunter.World;
using Evolution.IndianHunter.World.Items;
using UnityEngine;
using Evolution.IndianHunter.Character.Player;

namespace Evolution.IndianHunter.Character.Player
{
	public class PlayerCharacter_LEGACY : PlayerCharacter
	{
		/// <summary>
		/// Set false in Awake and set true only by HandleGUIInvisibleAction on a "firebutton"
		/// action; on Level_01, LateUpdate refuses to shoot until it is true.
		/// </summary>
		private bool _Level1ShootEnabled;

		/// <summary>
		/// Prefab cloned 30 times in Awake to make the markers of the main aiming arc.
		/// </summary>
		public UnityEngine.GameObject ShootPreviewObject;

		/// <summary>
		/// Prefab cloned 30 times in Awake to make the markers of the wind trail arc.
		/// </summary>
		public UnityEngine.GameObject ShootTrailPreviewObject;

		/// <summary>
		/// Replaced by a new 30-element array in Awake, so any value assigned before Awake is
		/// discarded.
		/// </summary>
		public UnityEngine.GameObject[] ShootPreviewObjects;

		public UnityEngine.GameObject[] ShootTrailPreviewObjects;

		/// <summary>
		/// Empty objects placed at the arc's sample points without the animated offset. Collision
		/// linecasts run between consecutive ones, so the hit point does not shift as the visible
		/// markers creep along.
		/// </summary>
		private UnityEngine.GameObject[] _ObjectZeroPositions;

		private UnityEngine.GameObject[] _ObjectTrailZeroPositions;

		/// <summary>
		/// Parent of the main arc, created in Awake at local (0, 1.5, 0) and moved every combat
		/// frame to a per-weapon hand position.
		/// </summary>
		private UnityEngine.GameObject _ShootPreviewGroup;

		private UnityEngine.GameObject _ShootTrailPreviewGroup;

		public UnityEngine.GameObject ShootPreviewTarget;

		public UnityEngine.GameObject ShootTrailPreviewTarget;

		public UnityEngine.GameObject ShootGroundHitAreaObject;

		public UnityEngine.GameObject ShootTrailGroundHitAreaObject;

		private UnityEngine.GameObject _ShootPreviewTarget;

		private UnityEngine.GameObject _ShootTrailPreviewTarget;

		private UnityEngine.GameObject _ShootGroundHitArea;

		private UnityEngine.GameObject _ShootTrailGroundHitArea;

		/// <summary>
		/// Added to every marker's sample time; grows by 0.005 each combat frame and wraps to 0 at
		/// SHOOT_OBJECT_OFFSET (0.15), so the markers slide one slot in 30 frames.
		/// </summary>
		private float _CurrentShootPreviewOffset;

		private float _CurrentShootTrailPreviewOffset;

		/// <summary>
		/// True from a granted trail request until _HandleShootTrail finishes; while true, new
		/// trail requests are ignored and LateUpdate draws the trail arc.
		/// </summary>
		private bool _ShootTrailEnabled;

		/// <summary>
		/// Level time of the last granted trail; HandleShootTrail drops requests that come 3
		/// seconds or less after it.
		/// </summary>
		private float _TimeSinceLastTrail;

		public IHButton VisButton;

		/// <summary>
		/// Created in Awake as a child GameObject, with a mobile or PC component chosen by
		/// platform; every input read in this class goes through it.
		/// </summary>
		public InputController InputController
		{
			get;
			private set;
		}

		/// <summary>
		/// Spear launch angle in degrees, clamped to -20..45. For example, a value of 50 is stored
		/// as 45.
		/// </summary>
		public float LeanForwardAngle
		{
			get
			{
				return _LeanForwardAngle;
			}
			set
			{
				_LeanForwardAngle = UnityEngine.Mathf.Clamp(value, -20f, 45f);
			}
		}

		/// <summary>
		/// Bow launch angle, clamped to -20..30. LateUpdate divides by 45 for the bow, so at the
		/// top limit diffPerc is 1 - 15/45 ≈ 0.67 and never reaches 1.
		/// </summary>
		public float LeanbackwardAngle
		{
			get
			{
				return _LeanBackwardAngle;
			}
			set
			{
				_LeanBackwardAngle = UnityEngine.Mathf.Clamp(value, -20f, 30f);
			}
		}

		/// <summary>
		/// Tomahawk launch angle, clamped to -20..30; LateUpdate divides by 30, so 30 maps to
		/// diffPerc 1.
		/// </summary>
		public float TomahawkAngle
		{
			get
			{
				return _TomahawkAngle;
			}
			set
			{
				_TomahawkAngle = UnityEngine.Mathf.Clamp(value, -20f, 30f);
			}
		}

		/// <summary>
		/// AnimationController sets the flag of the weapon in hand on entering combat and clears
		/// all three on every state change.
		/// </summary>
		public bool LeanSpearInThrow
		{
			get;
			set;
		}

		public bool LeanTomahawkInThrow
		{
			get;
			set;
		}

		public bool LeanBowInThrow
		{
			get;
			set;
		}

		/// <summary>
		/// Same settings object that supplies the Level 12 gravity in GetGravity.
		/// </summary>
		protected override Evolution.IndianHunter.Components.CharacterInfo CharacterSettings
		{
			get
			{
				return MiscLibrary.ChildCharacterSettings;
			}
		}

		/// <summary>
		/// Computed once in Awake from the current level ID; it is not updated afterwards.
		/// </summary>
		public bool IsLevel12
		{
			get
			{
				return _IsLevel12;
			}
		}

		public override Team Team
		{
			get
			{
				return Teams.Player;
			}
		}

		/// <summary>
		/// Handler for REFACTOR_LEGACY_TODO.ShootTrail. It grants a trail only in Combat, only when
		/// no trail is showing, only more than 3 seconds after the last grant, and only with the
		/// infinite-trails upgrade or at least one TRAIL item. For example, after a grant at t=10,
		/// requests at 12.5 and at 13.1 are both refused, because _ShootTrailEnabled stays true
		/// until the 10-second coroutine ends.
		/// </summary>
		private void HandleShootTrail()
		{
			if (State != CharacterState.Combat || _ShootTrailEnabled)
			{
				return;
			}
			// The slot is matched by comparing the item name with the enum member's name string;
			// null means the player holds no trail items.
			InventorySlot viewSlot = Inventory.FirstOrDefault(p => p.Item.Name == IH_ItemType.TRAIL.ToString());
			if (UnityEngine.Time.timeSinceLevelLoad - _TimeSinceLastTrail <= 3f)
			{
				return;
			}
			if (!REFACTOR_LEGACY_TODO.IsUpgradeAvailable(UpgradeIdentifier.UpgradeToInfiniteTrails) && (viewSlot == null || viewSlot.Count <= 0))
			{
				return;
			}
			// The timestamp is stored only after every check passes, so a refused request does not
			// restart the cooldown.
			_TimeSinceLastTrail = UnityEngine.Time.timeSinceLevelLoad;
			// An item is used up whenever the trail slot holds one, even if the upgrade alone would
			// have allowed the trail.
			if (SelectedWeapon.Name != null && viewSlot != null && viewSlot.Count > 0)
			{
				viewSlot.Count--;
			}
			// Set before the coroutine starts so that LateUpdate begins drawing the trail arc on
			// this frame.
			_ShootTrailEnabled = true;
			StartCoroutine(_HandleShootTrail());
		}

		/// <summary>
		/// Keeps the trail visible for _SecondsToShowShootPreview (10) seconds, then hides the
		/// trail group and clears the flag so another trail can be granted.
		/// </summary>
		private System.Collections.IEnumerator _HandleShootTrail()
		{
			yield return new UnityEngine.WaitForSeconds(_SecondsToShowShootPreview);
			_ShootTrailPreviewGroup.SetActiveRecursively(false);
			_ShootTrailEnabled = false;
		}

		/// <summary>
		/// When StateChanged reports CombatShoot, which LateUpdate sets when a shot is allowed,
		/// this starts the Shoot coroutine.
		/// </summary>
		private void HandleStateChanged(CharacterBase character, CharacterState state)
		{
			if (state == CharacterState.CombatShoot)
			{
				StartCoroutine(Shoot());
			}
		}

		/// <summary>
		/// Swaps the weapon in hand while in Combat: it empties the hand, resets the bow and
		/// restarts the throw timer. It then attaches the newly selected weapon and decrements its
		/// stock only if AttachItem succeeds.
		/// </summary>
		private void HandleWeaponChangeInCombatMode()
		{
			InventorySlot slot = Inventory.FirstOrDefault(p => p.Item is WeaponInfo && p.Item.ID == SelectedWeapon.ID);
			CharacterSheetSlot handSlot;
			if (Sheet.FindSlot(UsageType.Hand, out handSlot))
			{
				Sheet.ClearSlot(handSlot);
			}
			ResetBowWeapon();
			// LateUpdate requires more than 2 seconds since this time before a shot, so switching
			// weapons also restarts the shot delay.
			_LastTimeSinceThrow = UnityEngine.Time.timeSinceLevelLoad;
			if (slot != null && slot.Count > 0)
			{
				if (Sheet.AttachItem(slot.Item))
				{
					DecrementWeaponOrAmmunitionCount(slot);
				}
			}
			else
			{
				// If the selected weapon has no inventory slot or no stock, combat mode is cancelled
				// and the hand stays empty.
				REFACTOR_LEGACY_TODO.CombatMode = false;
			}
		}

		/// <summary>
		/// On entering combat without a matching weapon slot or with zero stock, this turns combat
		/// mode back off, empties the hand and returns. Otherwise it sets the state and attaches
		/// and decrements the weapon. On leaving combat it returns to Normal, empties the hand and
		/// resets the bow.
		/// </summary>
		private void HandleCombatModeChanged(bool isCombat)
		{
			InventorySlot slot = Inventory.FirstOrDefault(p => p.Item is WeaponInfo && p.Item.ID == SelectedWeapon.ID);
			if (isCombat)
			{
				if (slot == null || slot.Count == 0)
				{
					REFACTOR_LEGACY_TODO.CombatMode = false;
					CharacterSheetSlot handSlot;
					if (Sheet.FindSlot(UsageType.Hand, out handSlot))
					{
						Sheet.ClearSlot(handSlot);
					}
					return;
				}
			}
			if (isCombat)
			{
				// Here slot is never null, because the branch above returns when it is null or
				// empty.
				State = CharacterState.Combat;
				_LastTimeSinceThrow = UnityEngine.Time.timeSinceLevelLoad;
				if (Sheet.AttachItem(slot.Item))
				{
					DecrementWeaponOrAmmunitionCount(slot);
				}
			}
			else
			{
				State = CharacterState.Normal;
				CharacterSheetSlot handSlot;
				if (Sheet.FindSlot(UsageType.Hand, out handSlot))
				{
					Sheet.ClearSlot(handSlot);
				}
				ResetBowWeapon();
			}
		}

		/// <summary>
		/// Hands the thrown object to the CameraController; while the camera follows a weapon,
		/// LateUpdate hides both aiming arcs.
		/// </summary>
		protected override void StartWeaponFollowCam(UnityEngine.GameObject weaponObject, float height)
		{
			Camera.GetComponent<CameraController>().setThrowCameraTarget(weaponObject, height);
		}

		/// <summary>
		/// Acts only in Combat state; in other states the hand slot is filled when combat mode next
		/// starts.
		/// </summary>
		private void HandleSelectedWeaponChanged(ItemInfo weapon)
		{
			if (State == CharacterState.Combat)
			{
				HandleWeaponChangeInCombatMode();
			}
		}

		/// <summary>
		/// Turns a per-second motion vector into this frame's step; for example, 3 units/s at a
		/// 0.02 s frame moves 0.06 units.
		/// </summary>
		protected override void Move(UnityEngine.Vector3 total)
		{
			total *= UnityEngine.Time.deltaTime;
			Avoidance.JumpMove(total);
		}

		/// <summary>
		/// Level 12 uses the negated Gravity of the child settings (a Gravity of 20 gives -20);
		/// every other level uses the physics engine's y gravity.
		/// </summary>
		protected override float GetGravity()
		{
			if (!_IsLevel12)
			{
				return UnityEngine.Physics.gravity.y;
			}
			return -MiscLibrary.ChildCharacterSettings.Gravity;
		}

		/// <summary>
		/// Falls back to the button-click clip for any value not listed; a null clip plays nothing.
		/// Sound is played one-shot on the camera's audio source at the effects volume.
		/// </summary>
		public void PlayFeedbackSound(FeedbackSound sound)
		{
			UnityEngine.AudioClip clipToPlay = IHData.Instance.ButtonClickSound;
			switch (sound)
			{
			case FeedbackSound.ButtonClicked:
				clipToPlay = IHData.Instance.ButtonClickSound;
				break;
			case FeedbackSound.PointsIncrease:
				clipToPlay = IHData.Instance.PointsAddSound;
				break;
			case FeedbackSound.PointsDecrease:
				clipToPlay = IHData.Instance.PointsRemoveSound;
				break;
			case FeedbackSound.ItemPickedUp:
				clipToPlay = IHData.Instance.ItemClickSound;
				break;
			case FeedbackSound.ButtonActive:
				clipToPlay = IHData.Instance.ButtonActive;
				break;
			case FeedbackSound.ButtonInactive_1:
				clipToPlay = IHData.Instance.ButtonInactive_1;
				break;
			case FeedbackSound.ButtonInactive_2:
				clipToPlay = IHData.Instance.ButtonInactive_2;
				break;
			}
			if (clipToPlay != null)
			{
				Camera.audio.PlayOneShot(clipToPlay, StateManager.EffectsVolume);
			}
		}

		protected override void Awake()
		{
			// The base Awake runs first so that the inventory, sheet and other inherited members
			// are ready for the steps below.
			base.Awake();
			InitEquipment();
			_Level1ShootEnabled = false;
			// The spear is the starting weapon, so LateUpdate's spear branch applies until another
			// weapon is selected.
			SelectedWeapon = ItemLibrary.GetItem(IH_ItemType.WEAPON_Spear_0) as WeaponInfo;
			EvoApplication.ActionChannels["GUIINVISIBLE"].Add(HandleGUIInvisibleAction);
			Instantiate(UnityEngine.Resources.Load("Prefabs/SpiritAnimal"), new UnityEngine.Vector3(-1000f, -1000f, -1000f), UnityEngine.Quaternion.identity);
			// In region mode the shared GlobalInventory replaces this character's inventory.
			// Otherwise, a slot is created for each item in the level's list with the listed
			// count, and a null list adds nothing.
			if (REFACTOR_LEGACY_TODO.IsRegion())
			{
				UnityEngine.Debug.Log("Applying Global Inventory");
				Inventory = CharacterBase.GlobalInventory;
			}
			else
			{
				Dictionary<IH_ItemType, int> levelInventory = ItemLibrary.GetLevelInventory(StateManager.LevelStates.Level.LevelID);
				if (levelInventory != null)
				{
					foreach (KeyValuePair<IH_ItemType, int> pair in levelInventory)
					{
						ItemInfo data = ItemLibrary.GetItem(pair.Key);
						InventorySlot slot = Inventory.CreateSlot(data);
						slot.Count = pair.Value;
					}
				}
			}
			// Runs after the inventory is filled, so the abilities are synchronised against the
			// final inventory.
			AbilityManager.SynchronizeCharacterAbilities(this);
			REFACTOR_LEGACY_TODO.CombatModeChanged += HandleCombatModeChanged;
			REFACTOR_LEGACY_TODO.ShootTrail += HandleShootTrail;
			SelectedWeaponChanged += HandleSelectedWeaponChanged;
			// iPhone and Android builds get MobileInputController; every other platform gets
			// PCInputController.
			InputController = new UnityEngine.GameObject("InputController", new[] { UnityEngine.Application.platform == UnityEngine.RuntimePlatform.IPhonePlayer || UnityEngine.Application.platform == UnityEngine.RuntimePlatform.Android ? typeof(MobileInputController) : typeof(PCInputController) }).GetComponent<InputController>();
			InputController.transform.parent = transform;
			StateChanged += HandleStateChanged;
			_IsLevel12 = StateManager.LevelStates.Level.LevelID == LevelID.Level_12;
			_ShootPreviewGroup = new UnityEngine.GameObject("ShootPreview");
			_ShootPreviewGroup.transform.parent = transform;
			// Starting height of the aiming group; LateUpdate overwrites this position every
			// combat frame.
			_ShootPreviewGroup.transform.localPosition = new UnityEngine.Vector3(0f, 1.5f, 0f);
			_ShootPreviewGroup.transform.localEulerAngles = UnityEngine.Vector3.zero;
			ShootPreviewObjects = new UnityEngine.GameObject[30];
			_ObjectZeroPositions = new UnityEngine.GameObject[30];
			for (int i = 0; i < 30; i++)
			{
				ShootPreviewObjects[i] = UnityEngine.Object.Instantiate(ShootPreviewObject) as UnityEngine.GameObject;
				ShootPreviewObjects[i].transform.parent = _ShootPreviewGroup.transform;
				// Initial marker sizes grow from 0.05 (i=0) to 1.5 (i=29); LateUpdate replaces
				// them with t*0.25 once aiming starts.
				float scale = 0.05f + ((float)i * 0.05f);
				ShootPreviewObjects[i].transform.localScale = new UnityEngine.Vector3(scale, scale, scale);
				ShootPreviewObjects[i].transform.localEulerAngles = UnityEngine.Vector3.zero;
				// Each marker gets an empty sibling that holds its fixed sample point for the
				// collision linecasts.
				_ObjectZeroPositions[i] = new UnityEngine.GameObject();
				_ObjectZeroPositions[i].transform.parent = _ShootPreviewGroup.transform;
			}
			_ShootPreviewTarget = UnityEngine.Object.Instantiate(ShootPreviewTarget) as UnityEngine.GameObject;
			_ShootPreviewTarget.transform.parent = _ShootPreviewGroup.transform;
			_ShootGroundHitArea = UnityEngine.Object.Instantiate(ShootGroundHitAreaObject) as UnityEngine.GameObject;
			_ShootGroundHitArea.transform.parent = _ShootPreviewGroup.transform;
			_ShootTrailPreviewGroup = new UnityEngine.GameObject("ShootTrailPreview");
			_ShootTrailPreviewGroup.transform.parent = transform;
			_ShootTrailPreviewGroup.transform.localPosition = new UnityEngine.Vector3(0f, 1.5f, 0f);
			_ShootTrailPreviewGroup.transform.localEulerAngles = UnityEngine.Vector3.zero;
			ShootTrailPreviewObjects = new UnityEngine.GameObject[30];
			_ObjectTrailZeroPositions = new UnityEngine.GameObject[30];
			for (int i = 0; i < 30; i++)
			{
				ShootTrailPreviewObjects[i] = UnityEngine.Object.Instantiate(ShootTrailPreviewObject) as UnityEngine.GameObject;
				ShootTrailPreviewObjects[i].transform.parent = _ShootTrailPreviewGroup.transform;
				float scale = 0.05f + ((float)i * 0.05f);
				ShootTrailPreviewObjects[i].transform.localScale = new UnityEngine.Vector3(scale, scale, scale);
				ShootTrailPreviewObjects[i].transform.localEulerAngles = UnityEngine.Vector3.zero;
				_ObjectTrailZeroPositions[i] = new UnityEngine.GameObject();
				_ObjectTrailZeroPositions[i].transform.parent = _ShootTrailPreviewGroup.transform;
			}
			_ShootTrailPreviewTarget = UnityEngine.Object.Instantiate(ShootTrailPreviewTarget) as UnityEngine.GameObject;
			_ShootTrailPreviewTarget.transform.parent = _ShootTrailPreviewGroup.transform;
			_ShootTrailGroundHitArea = UnityEngine.Object.Instantiate(ShootTrailGroundHitAreaObject) as UnityEngine.GameObject;
			_ShootTrailGroundHitArea.transform.parent = _ShootTrailPreviewGroup.transform;
			// NameToLayer returns -1 for an undefined layer name, matching the fields' default of
			// -1.
			_GroundLayer = UnityEngine.LayerMask.NameToLayer("T4MObj");
			_SecondGroundLayer = UnityEngine.LayerMask.NameToLayer("Ground");
			_LevelBorderLayer = UnityEngine.LayerMask.NameToLayer("LevelBorder");
			_LevelBorderTriggerLayer = UnityEngine.LayerMask.NameToLayer("LevelBorderTrigger");
		}

		/// <summary>
		/// Finds the EvaporateParticles child and gathers its particle system and those of its
		/// children. When a WindObject exists in the scene, it scales their start speed and
		/// lifetime by the wind strength. The effect is left disabled; UpdateSmellParticles turns
		/// it on when needed.
		/// </summary>
		private void Start()
		{
			theParticlesTransform = gameObject.transform.Find("EvaporateParticles");
			if (theParticlesTransform != null)
			{
				theParticlesTransform.gameObject.SetActiveRecursively(false);
			}
			UnityEngine.ParticleSystem[] theParticleSystems = new UnityEngine.ParticleSystem[4];
			if (theParticlesTransform != null)
			{
				theParticleSystems[0] = theParticlesTransform.GetComponent<UnityEngine.ParticleSystem>();
				for (int i = 0; i < theParticlesTransform.childCount; i++)
				{
					UnityEngine.GameObject childGameObject = (theParticlesTransform.GetChild(i)).gameObject;
					theParticleSystems[i + 1] = childGameObject.GetComponent<UnityEngine.ParticleSystem>();
				}
			}
			UnityEngine.GameObject windGameObject = UnityEngine.GameObject.Find("WindObject");
			WindObject windObject = null;
			if (windGameObject != null)
			{
				windObject = windGameObject.GetComponent<WindObject>();
			}
			if (theParticleSystems != null && windObject != null)
			{
				foreach (UnityEngine.ParticleSystem theParticlesSystem in theParticleSystems)
				{
					if (theParticlesSystem == null)
					{
						continue;
					}
					// A wind strength of 2 doubles both speed and lifetime; a strength of 0 sets
					// both to 0.
					theParticlesSystem.startSpeed *= windObject.WindStrength;
					theParticlesSystem.startLifetime *= windObject.WindStrength;
				}
			}
			if (theParticlesTransform != null)
			{
				theParticlesTransform.gameObject.SetActiveRecursively(false);
			}
		}

		/// <summary>
		/// For each completed achievement whose reward key starts with "char", this loads
		/// Cloth/&lt;key&gt; as a texture and puts it on the matching instanced material. Only
		/// three keys are recognised: pants, pinny and shoes. Keys without a loadable texture are
		/// skipped.
		/// </summary>
		private void ChangeTexturesForItemsOrCharacter()
		{
			UnityEngine.Transform target = transform.FindChild("fbx_char_child");
			if (target == null)
			{
				UnityEngine.Debug.Log(" fbx transform in char child not found");
				return;
			}
			UnityEngine.SkinnedMeshRenderer renderer = target.gameObject.GetComponent<UnityEngine.SkinnedMeshRenderer>();
			foreach (KeyValuePair<AchievementIdentifier, string> keyValues in AchievementManager.Instance.achievemetToRewardMap)
			{
				if (keyValues.Value.StartsWith("char") && AchievementManager.Instance.IsAchievementComplete(keyValues.Key))
				{
					string resourceTexture = "Cloth/" + keyValues.Value;
					UnityEngine.Texture texture = UnityEngine.Resources.Load(resourceTexture) as UnityEngine.Texture;
					if (texture != null)
					{
						// Renderer.materials returns per-renderer instances, whose names carry the
						// " (Instance)" suffix that the comparisons below expect.
						foreach (UnityEngine.Material material in renderer.materials)
						{
							if (keyValues.Value == "char_child_pants_b")
							{
								if (material.name == "child_pants (Instance)")
								{
									material.mainTexture = texture;
								}
							}
							if (keyValues.Value == "char_child_pinny_b")
							{
								if (material.name == "child_pinny (Instance)")
								{
									material.mainTexture = texture;
								}
							}
							if (keyValues.Value == "char_child_shoes_b")
							{
								if (material.name == "child_shoes (Instance)")
								{
									material.mainTexture = texture;
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// For each completed achievement whose reward key starts with "item", this instantiates
		/// the Cloth/&lt;key&gt; resource and binds its skinned mesh to this character's transform.
		/// </summary>
		private void MergeMeshesForAchievementsWithPlayer()
		{
			foreach (KeyValuePair<AchievementIdentifier, string> keyValues in AchievementManager.Instance.achievemetToRewardMap)
			{
				if (AchievementManager.Instance.IsAchievementComplete(keyValues.Key) && keyValues.Value.StartsWith("item"))
				{
					string itemToAdd = "Cloth/" + keyValues.Value;
					UnityEngine.GameObject addObject = UnityEngine.Object.Instantiate(UnityEngine.Resources.Load(itemToAdd)) as UnityEngine.GameObject;
					if (addObject != null)
					{
						SkinnedMeshTools.AddSkinnedMeshTo(addObject, transform);
					}
				}
			}
		}

		/// <summary>
		/// Unlocks shooting on Level_01 once the GUI reports the "firebutton" action; other action
		/// names are ignored.
		/// </summary>
		private void HandleGUIInvisibleAction(ActionData data)
		{
			if (data.Name == "firebutton")
			{
				_Level1ShootEnabled = true;
			}
		}

		/// <summary>
		/// Runs the per-frame aiming logic after the base player update and the smell particles.
		/// </summary>
		protected override void LateUpdate()
		{
			UpdateSmellParticles();
			LateUpdatePlayer();
			// Outside Combat, or while the camera follows a thrown weapon, both arcs are hidden
			// and nothing else runs, including shot input.
			if (State != CharacterState.Combat || Camera.IsCameraFollowWeapon())
			{
				if (_ShootPreviewGroup.active)
				{
					_ShootPreviewGroup.SetActiveRecursively(false);
				}
				if (_ShootTrailPreviewGroup.active)
				{
					_ShootTrailPreviewGroup.SetActiveRecursively(false);
				}
				return;
			}
			if (!IsRiding)
			{
				// Turns the character about its vertical axis at CameraHorizontalInput degrees per
				// second.
				transform.Rotate(0f, UnityEngine.Time.deltaTime * InputController.CameraHorizontalInput, 0f);
			}
			else
			{
				transform.Rotate(0f, UnityEngine.Time.deltaTime * InputController.CameraHorizontalInput, 0f);
			}
			float weaponDirection = 0f;
			float weaponDistance = 0f;
			float previewX = 0f;
			float previewY = 0f;
			float previewZ = 0f;
			float diffPerc = 0f;
			// Spear aim: vertical camera input changes the angle, range comes from the spear's
			// stats, and diffPerc moves the arc origin with the lean. For example, an angle of
			// 22.5 gives diffPerc 0.5 and an origin of (0.11, 1.70, 0.275); negative angles clamp
			// diffPerc to 0.
			if (SelectedWeapon.Classification == WeaponInfo.WeaponClassification.Spear)
			{
				LeanForwardAngle += InputController.CameraVerticalInput * UnityEngine.Time.deltaTime;
				weaponDirection = LeanForwardAngle;
				weaponDistance = REFACTOR_LEGACY_TODO.GetWeaponStats(IH_ItemType.WEAPON_Spear_0).distance;
				diffPerc = UnityEngine.Mathf.Clamp(1f - ((45f - LeanForwardAngle) / 45f), 0f, 1f);
				previewX = -0.1f + (0.42f * diffPerc);
				previewY = 1.75f - (0.1f * diffPerc);
				previewZ = 0.4f - (0.25f * diffPerc);
			}
			if (SelectedWeapon.Classification == WeaponInfo.WeaponClassification.Bow)
			{
				LeanbackwardAngle += InputController.CameraVerticalInput * UnityEngine.Time.deltaTime;
				weaponDirection = LeanbackwardAngle;
				// Bow range is the bow's distance plus the arrow's. For example, 20 + 10 = 30,
				// raised to 33 by the flight-distance upgrade.
				weaponDistance = REFACTOR_LEGACY_TODO.GetWeaponStats(IH_ItemType.WEAPON_Bow).distance + REFACTOR_LEGACY_TODO.GetWeaponStats(IH_ItemType.WEAPON_Arrow).distance;
				if (REFACTOR_LEGACY_TODO.IsUpgradeAvailable(UpgradeIdentifier.UpgradeArrowFlightDistance))
				{
					weaponDistance *= 1.10f;
				}
				diffPerc = UnityEngine.Mathf.Clamp(1f - ((45f - LeanbackwardAngle) / 45f), 0f, 1f);
				previewX = 0.07f;
				previewY = 1.36f + (0.10f * diffPerc);
				previewZ = 0.44f - (0.235f * diffPerc);
			}
			if (SelectedWeapon.Classification == WeaponInfo.WeaponClassification.Axe)
			{
				TomahawkAngle += InputController.CameraVerticalInput * UnityEngine.Time.deltaTime;
				weaponDirection = TomahawkAngle;
				weaponDistance = REFACTOR_LEGACY_TODO.GetWeaponStats(IH_ItemType.WEAPON_Tomahawk).distance;
				// Tomahawk aim: an angle of 15 gives diffPerc 0.5 and an origin of (0.15, 1.62,
				// 0.075).
				diffPerc = UnityEngine.Mathf.Clamp(1f - ((30f - TomahawkAngle) / 30f), 0f, 1f);
				previewX = 0.17f - (diffPerc * 0.04f);
				previewY = 1.5f + 0.12f;
				previewZ = 0.2f - (0.25f * diffPerc);
			}
			_ShootPreviewGroup.transform.localPosition = new UnityEngine.Vector3(previewX, previewY, previewZ);
			// The trail arc starts from the same point as the main arc, so the two curves are
			// directly comparable.
			_ShootTrailPreviewGroup.transform.localPosition = _ShootPreviewGroup.transform.localPosition;
			// Records this frame's forward input with a timestamp; the loop below drops samples
			// older than 0.5 seconds and stops when the queue is empty.
			_ShootMovement.Enqueue(new TimeQueueItem()
			{
				Value = InputController.VerticalInput,
				Time = UnityEngine.Time.timeSinceLevelLoad
			});
			if (_ShootMovement.Count > 0)
			{
				TimeQueueItem item = _ShootMovement.Peek();
				while (UnityEngine.Time.timeSinceLevelLoad - item.Time > 0.5f)
				{
					_ShootMovement.Dequeue();
					if (_ShootMovement.Count == 0)
					{
						break;
					}
					item = _ShootMovement.Peek();
				}
			}
			// A shot is granted when the button or input is active, more than 2 seconds have
			// passed since the last throw, and, on Level_01, the fire button has been unlocked.
			// ShootButtonPressed is cleared only when a shot is granted, so a press during the
			// delay stays pending.
			if (ShootButtonPressed || InputController.ShootInput > 0f)
			{
				if (UnityEngine.Time.timeSinceLevelLoad - _LastTimeSinceThrow > 2f)
				{
					if (StateManager.LevelStates.Level != Level.Level_01 || (StateManager.LevelStates.Level == Level.Level_01 && _Level1ShootEnabled))
					{
						State = CharacterState.CombatShoot;
						_LastTimeSinceThrow = UnityEngine.Time.timeSinceLevelLoad;
						ShootButtonPressed = false;
					}
				}
			}
			if (!_ShootPreviewGroup.active)
			{
				_ShootPreviewGroup.SetActiveRecursively(true);
			}
			// Once a segment hits something, every later marker is deactivated and no further
			// linecasts run this frame.
			bool objectCollision = false;
			_CurrentShootPreviewOffset += 0.005f;
			if (_CurrentShootPreviewOffset >= SHOOT_OBJECT_OFFSET)
			{
				_CurrentShootPreviewOffset = 0;
			}
			_ShootGroundHitArea.active = true;
			for (int i = 0; i < 30; i++)
			{
				ShootPreviewObjects[i].active = !objectCollision;
				if (!objectCollision)
				{
					// Sample time t = (i+1)*0.15 plus the animated offset, spanning 0.15 to about
					// 4.5.
					float t = (((float)i + 1f) * SHOOT_OBJECT_OFFSET) + _CurrentShootPreviewOffset;
					float zeroT = ((float)i + 1f) * SHOOT_OBJECT_OFFSET;
					// Projectile motion: forward = distance*cos(angle)*t and height =
					// distance*sin(angle)*t - 4.905*t², where 4.905 is half of 9.81 and
					// 0.017453292 converts degrees to radians. For example, distance 20 at 30° and
					// t=1 gives forward 17.32 and height 5.095.
					float xPos = weaponDistance * UnityEngine.Mathf.Cos(weaponDirection * 0.017453292f) * t;
					float yPos = (weaponDistance * UnityEngine.Mathf.Sin(weaponDirection * 0.017453292f) * t) - (4.905f * t * t);
					float zeroXPos = weaponDistance * UnityEngine.Mathf.Cos(weaponDirection * 0.017453292f) * zeroT;
					float zeroYPos = (weaponDistance * UnityEngine.Mathf.Sin(weaponDirection * 0.017453292f) * zeroT) - (4.905f * zeroT * zeroT);
					// Forward distance goes on local z and height on local y, so the arc follows
					// the character's facing.
					ShootPreviewObjects[i].transform.localPosition = new UnityEngine.Vector3(0, yPos, xPos);
					// Markers grow along the arc; at t=4.5 the scale is 1.125.
					float sizePercentage = t * 0.25f;
					ShootPreviewObjects[i].transform.localScale = new UnityEngine.Vector3(sizePercentage, sizePercentage, sizePercentage);
					_ObjectZeroPositions[i].transform.localPosition = new UnityEngine.Vector3(0, zeroYPos, zeroXPos);
					if (i > 0 && !objectCollision)
					{
						UnityEngine.RaycastHit hitInfo;
						// The segment is cast forward and then backward, because a physics
						// linecast does not report a collider that contains its start point.
						if (UnityEngine.Physics.Linecast(_ObjectZeroPositions[i - 1].transform.position, _ObjectZeroPositions[i].transform.position, out hitInfo))
						{
							// Humans- and Projectile-tagged colliders, triggers and level-border
							// layers do not stop the arc.
							if (hitInfo.collider.transform.tag != "Humans" && hitInfo.collider.transform.tag != "Projectile" && !hitInfo.collider.isTrigger && hitInfo.collider.gameObject.layer != _LevelBorderLayer && hitInfo.collider.gameObject.layer != _LevelBorderTriggerLayer)
							{
								// With the hit d units from the player: the ground area is raised
								// by 1 + 0.4d, the target is scaled by 0.015d, turned to face the
								// camera and pulled 0.4d toward it. For example, d=50 gives a lift
								// of 21, a scale of 0.75 and a pull of 20. The reported throw
								// distance is truncated to an integer.
								float hitDistance = (transform.position - hitInfo.point).magnitude;
								_ShootGroundHitArea.transform.position = hitInfo.point + new UnityEngine.Vector3(0f, 1f + (hitDistance * 0.4f), 0f);
								ShootPreviewObjects[i].active = false;
								_ShootPreviewTarget.transform.position = hitInfo.point;
								sizePercentage = hitDistance * 0.015f;
								_ShootPreviewTarget.transform.localScale = new UnityEngine.Vector3(sizePercentage, sizePercentage, sizePercentage);
								_ShootPreviewTarget.transform.LookAt(Camera.transform.position);
								_ShootPreviewTarget.transform.position = hitInfo.point + (_ShootPreviewTarget.transform.forward * hitDistance * 0.4f);
								objectCollision = true;
								REFACTOR_LEGACY_TODO.SetThrowDistance((int)hitDistance);
							}
						}
						if (!objectCollision)
						{
							if (UnityEngine.Physics.Linecast(_ObjectZeroPositions[i].transform.position, _ObjectZeroPositions[i - 1].transform.position, out hitInfo))
							{
								if (hitInfo.collider.transform.tag != "Humans" && hitInfo.collider.transform.tag != "Projectile" && !hitInfo.collider.isTrigger && hitInfo.collider.gameObject.layer != _LevelBorderLayer && hitInfo.collider.gameObject.layer != _LevelBorderTriggerLayer)
								{
									float hitDistance = (transform.position - hitInfo.point).magnitude;
									_ShootGroundHitArea.transform.position = hitInfo.point + new UnityEngine.Vector3(0f, 1f + (hitDistance * 0.4f), 0f);
									ShootPreviewObjects[i].active = false;
									_ShootPreviewTarget.transform.position = hitInfo.point;
									sizePercentage = hitDistance * 0.015f;
									_ShootPreviewTarget.transform.localScale = new UnityEngine.Vector3(sizePercentage, sizePercentage, sizePercentage);
									_ShootPreviewTarget.transform.LookAt(Camera.transform.position);
									_ShootPreviewTarget.transform.position = hitInfo.point + (_ShootPreviewTarget.transform.forward * hitDistance * 0.4f);
									objectCollision = true;
									REFACTOR_LEGACY_TODO.SetThrowDistance((int)hitDistance);
								}
							}
						}
					}
					// Reached only when no earlier segment hit, so the ground hit area is hidden
					// only when the hit is found on the last segment.
					if (i == AMOUNT_SHOOT_PREVIEW_OBJECTS - 1)
					{
						if (objectCollision)
						{
							_ShootGroundHitArea.active = false;
						}
					}
				}
			}
			// The trail arc below is computed only while a trail granted by HandleShootTrail is
			// active.
			if (!_ShootTrailEnabled)
			{
				return;
			}
			if (!_ShootTrailPreviewGroup.active)
			{
				_ShootTrailPreviewGroup.SetActiveRecursively(true);
			}
			objectCollision = false;
			_CurrentShootTrailPreviewOffset += 0.005f;
			if (_CurrentShootTrailPreviewOffset >= SHOOT_OBJECT_OFFSET)
			{
				_CurrentShootTrailPreviewOffset = 0;
			}
			_ShootTrailGroundHitArea.active = true;
			// Wind direction relative to the character's yaw. C# % keeps the sign, so a yaw of 10
			// and a wind direction of 300 give -110; the sine and cosine below still work on
			// negative angles.
			float windDirection = (transform.localEulerAngles.y + 180f - WindObject.GetWindDirection()) % 360;
			// Wind strength is scaled by the current weapon's wind-effect factor.
			float windStrength = WindObject.GetWindStrength() * _CurrentWeaponWindEffectStrength;
			float windStrengthZ = (UnityEngine.Mathf.Sin(windDirection * 0.017453292f) * windStrength);
			float windStrengthX = (UnityEngine.Mathf.Cos(windDirection * 0.017453292f) * windStrength);
			for (int i = 0; i < 30; i++)
			{
				ShootTrailPreviewObjects[i].active = !objectCollision;
				if (!objectCollision)
				{
					float t = (((float)i + 1f) * SHOOT_OBJECT_OFFSET) + _CurrentShootTrailPreviewOffset;
					float zeroT = ((float)i + 1f) * SHOOT_OBJECT_OFFSET;
					// The crosswind part of the wind pushes the trail sideways on local x, growing
					// with t²*WindEffectStrength. The along-track part adds windX*t²*0.1 to the
					// forward distance; the height uses the same formula as the main arc.
					float xWindPos = (-windStrengthZ * t * WindEffectStrength * t);
					float xPos = (weaponDistance * UnityEngine.Mathf.Cos(weaponDirection * 0.017453292f) * t) + (windStrengthX * t * t * 0.1f);
					float yPos = (weaponDistance * UnityEngine.Mathf.Sin(weaponDirection * 0.017453292f) * t) - (4.905f * t * t);
					float zeroXWindPos = (-windStrengthZ * zeroT * WindEffectStrength * zeroT);
					float zeroXPos = (weaponDistance * UnityEngine.Mathf.Cos(weaponDirection * 0.017453292f) * zeroT) + (windStrengthX * zeroT * zeroT * 0.1f);
					float zeroYPos = (weaponDistance * UnityEngine.Mathf.Sin(weaponDirection * 0.017453292f) * zeroT) - (4.905f * zeroT * zeroT);
					ShootTrailPreviewObjects[i].transform.localPosition = new UnityEngine.Vector3(xWindPos, yPos, xPos);
					// Trail markers are drawn at half the size of the main arc's markers.
					float sizePercentage = t * 0.25f * 0.5f;
					ShootTrailPreviewObjects[i].transform.localScale = new UnityEngine.Vector3(sizePercentage, sizePercentage, sizePercentage);
					_ObjectTrailZeroPositions[i].transform.localPosition = new UnityEngine.Vector3(zeroXWindPos, zeroYPos, zeroXPos);
					if (i > 0 && !objectCollision)
					{
						UnityEngine.RaycastHit hitInfo;
						if (UnityEngine.Physics.Linecast(_ObjectTrailZeroPositions[i - 1].transform.position, _ObjectTrailZeroPositions[i].transform.position, out hitInfo))
						{
							// Trail hits use the same filter as the main arc, but they do not turn
							// the target toward the camera or report a throw distance.
							if (hitInfo.collider.transform.tag != "Humans" && hitInfo.collider.transform.tag != "Projectile" && !hitInfo.collider.isTrigger && hitInfo.collider.gameObject.layer != _LevelBorderLayer && hitInfo.collider.gameObject.layer != _LevelBorderTriggerLayer)
							{
								float hitDistance = (transform.position - hitInfo.point).magnitude;
								_ShootTrailGroundHitArea.transform.position = hitInfo.point + new UnityEngine.Vector3(0f, 1f + (hitDistance * 0.4f), 0f);
								ShootTrailPreviewObjects[i].active = false;
								_ShootTrailPreviewTarget.transform.position = hitInfo.point;
								sizePercentage = hitDistance * 0.015f;
								_ShootTrailPreviewTarget.transform.localScale = new UnityEngine.Vector3(sizePercentage, sizePercentage, sizePercentage);
								objectCollision = true;
							}
						}
						if (!objectCollision)
						{
							if (UnityEngine.Physics.Linecast(_ObjectTrailZeroPositions[i].transform.position, _ObjectTrailZeroPositions[i - 1].transform.position, out hitInfo))
							{
								if (hitInfo.collider.transform.tag != "Humans" && hitInfo.collider.transform.tag != "Projectile" && !hitInfo.collider.isTrigger && hitInfo.collider.gameObject.layer != _LevelBorderLayer && hitInfo.collider.gameObject.layer != _LevelBorderTriggerLayer)
								{
									float hitDistance = (transform.position - hitInfo.point).magnitude;
									_ShootTrailGroundHitArea.transform.position = hitInfo.point + new UnityEngine.Vector3(0f, 1f + (hitDistance * 0.4f), 0f);
									ShootTrailPreviewObjects[i].active = false;
									_ShootTrailPreviewTarget.transform.position = hitInfo.point;
									sizePercentage = hitDistance * 0.015f;
									_ShootTrailPreviewTarget.transform.localScale = new UnityEngine.Vector3(sizePercentage, sizePercentage, sizePercentage);
									objectCollision = true;
								}
							}
						}
					}
					if (i == AMOUNT_SHOOT_PREVIEW_OBJECTS - 1)
					{
						if (objectCollision)
						{
							_ShootTrailGroundHitArea.active = false;
						}
					}
				}
			}
		}

		/// <summary>
		/// Removes the REFACTOR_LEGACY_TODO and GUIINVISIBLE subscriptions made in Awake and clears
		/// both global player references.
		/// </summary>
		protected override void OnDestroy()
		{
			base.OnDestroy();
			EvoApplication.PlayerCharacter = null;
			REFACTOR_LEGACY_TODO.CombatModeChanged -= HandleCombatModeChanged;
			REFACTOR_LEGACY_TODO.ShootTrail -= HandleShootTrail;
			EvoApplication.ActionChannels["GUIINVISIBLE"].Remove(HandleGUIInvisibleAction);
			StateManager.CurrentPlayerCharacter = null;
		}

		/// <summary>
		/// Turns input into a movement amount, a world direction and a jump flag. Movement is
		/// frozen while shooting with combat walk enabled, while input is disabled, or in input
		/// combat mode without combat walk. With combat walk in Combat, only forward and back along
		/// the character's facing are used: on foot, an input of 0.8 gives 0.64*0.5 = 0.32, and
		/// -0.8 gives -0.32 with a zero direction.
		/// </summary>
		protected override void GetMotion(out float movement, out UnityEngine.Vector3 targetDirection, out bool jumping)
		{
			bool combatWalk = REFACTOR_LEGACY_TODO.WalkInCombatMode;
			if (State == CharacterState.CombatShoot && combatWalk || !InputController.enabled)
			{
				movement = 0f;
				targetDirection = UnityEngine.Vector3.zero;
				jumping = false;
				return;
			}
			if (InputController != null && InputController.CombatMode || !InputController.enabled)
			{
				if (!combatWalk)
				{
					movement = 0f;
					targetDirection = UnityEngine.Vector3.zero;
					jumping = false;
					return;
				}
			}
			UnityEngine.Vector3 vector = new UnityEngine.Vector3(InputController.HorizontalInput, 0f, InputController.VerticalInput);
			float num;
			if (State == CharacterState.Combat && combatWalk)
			{
				num = InputController.VerticalInput;
				if (IsRiding && num < 0f)
				{
					// When riding, backward input is clamped to 0, so the resulting movement is 0.
					num = 0f;
				}
				vector = new UnityEngine.Vector3(0f, 0f, num);
			}
			// Free movement is relative to the camera's facing; combat walk is relative to the
			// character's facing. The y component is flattened in both cases.
			UnityEngine.Vector3 temp = Camera.transform.forward;
			if (State == CharacterState.Combat && combatWalk)
			{
				temp = transform.forward;
			}
			temp.y = 0f;
			targetDirection = UnityEngine.Quaternion.LookRotation(temp) * vector;
			if (State == CharacterState.Combat && combatWalk)
			{
				if (InputController.VerticalInput < 0f)
				{
					targetDirection = UnityEngine.Vector3.zero;
				}
				else
				{
					targetDirection.y = 0f;
				}
			}
			// Squaring the magnitude gives finer control at low input: 0.5 becomes 0.25, while a
			// full diagonal (magnitude √2) becomes 2.
			movement = vector.magnitude;
			movement *= movement;
			if (State == CharacterState.Combat && combatWalk)
			{
				if (!IsRiding)
				{
					movement = movement * 0.5f;
				}
				else
				{
					// When riding, combat walk keeps 75% of the speed instead of the 50% used on
					// foot.
					movement = movement * 0.75f;
				}
				if (InputController.VerticalInput < 0f)
				{
					movement = movement * -1;
				}
			}
			jumping = false;
			// Jumping requires the Jumping attribute, a running timescale, Normal state, ground
			// contact and no horse. A touch whose camera ray hits this character's own collider
			// counts as a jump press, and the press is reset on every evaluation.
			if (AttributeManager.Instance.GetCachedAttributeValue(Evolution.IndianHunter.World.Items.ItemAttributeType.Jumping) > 0.0d && UnityEngine.Time.timeScale > 0f && (State == CharacterState.Normal && IsGrounded) && !IsRiding)
			{
				JumpButtonPressed = false;
				for (int i = 0; i < UnityEngine.Input.touchCount; i++)
				{
					UnityEngine.Touch touch = UnityEngine.Input.GetTouch(i);
					if (touch.phase == UnityEngine.TouchPhase.Began)
					{
						UnityEngine.Ray camRay = Camera.gameObject.camera.ScreenPointToRay(UnityEngine.Input.GetTouch(i).position);
						UnityEngine.RaycastHit hit;
						if (UnityEngine.Physics.Raycast(camRay, out hit))
						{
							if (hit.collider.gameObject == gameObject)
							{
								JumpButtonPressed = true;
							}
						}
					}
				}
				if (JumpButtonPressed || InputController.JumpInput > 0f)
				{
					jumping = true;
				}
			}
		}

		/// <summary>
		/// Adds the AnimationController that LeanSpearInThrow and the other throw flags are set by.
		/// </summary>
		protected override void CreateAnimationController()
		{
			gameObject.AddComponent<AnimationController>();
		}

		/// <summary>
		/// Adds up the Value of every queued sample; an empty queue gives 0.
		/// </summary>
		private float Sum(System.Collections.Generic.Queue<TimeQueueItem> items)
		{
			float result = 0f;
			foreach (TimeQueueItem item in items)
			{
				result += item.Value;
			}
			return result;
		}

		/// <summary>
		/// Recent forward-input samples, trimmed in LateUpdate to the last 0.5 seconds.
		/// </summary>
		private readonly System.Collections.Generic.Queue<TimeQueueItem> _ShootMovement = new System.Collections.Generic.Queue<TimeQueueItem>();

		protected int _GroundLayer = -1;

		protected int _SecondGroundLayer = -1;

		/// <summary>
		/// How long, in seconds, a granted trail stays visible; it also blocks new trail requests
		/// for that whole time.
		/// </summary>
		private int _SecondsToShowShootPreview = 10;

		protected int _LevelBorderLayer = -1;

		protected int _LevelBorderTriggerLayer = -1;

		public UnityEngine.LayerMask DontPushNpcAtLayer = IHData.Instance.DontPushLayer;

		private bool _CanJump;

		protected bool _IsRiding;

		protected AnimationController _HorseAnimationController;

		public const float LEAN_FORWARD_MAX = 45f;

		public const float LEAN_BACKWARD_MAX = 30f;

		public const float BOW_ANIM_LEAN_BACKWARD_MAX = 45f;

		public const float TOMAHAWK_LEAN_BACKWARD_MAX = 30f;

		private float _LastTimeSinceThrow;

		private bool _IsLevel12;

		public const float SWIPE_TIME = 0.5f;

		/// <summary>
		/// The loops in Awake and LateUpdate use the literal 30 while the last-index checks use
		/// this constant, so the two must stay equal.
		/// </summary>
		public const int AMOUNT_SHOOT_PREVIEW_OBJECTS = 30;

		/// <summary>
		/// Time step between consecutive arc samples, and the limit at which the animated marker
		/// offset wraps.
		/// </summary>
		public const float SHOOT_OBJECT_OFFSET = 0.15f;

		/// <summary>
		/// Set by outside input code; LateUpdate clears it only when it grants a shot.
		/// </summary>
		public bool ShootButtonPressed;

		private bool JumpButtonPressed;

		public virtual void HorseMountButtonPressed()
		{
		}

		/// <summary>
		/// Shows the evaporate particles when combat mode is on or any foe is within smell range,
		/// but only if there is wind; otherwise they are hidden. While visible, they face the wind
		/// direction plus 180 degrees, taken modulo 360.
		/// </summary>
		protected void UpdateSmellParticles()
		{
			if (REFACTOR_LEGACY_TODO.CombatMode || NPCSmellSense.FoeInDistanceOfCount > 0)
			{
				if (WindObject.GetWindStrength() > 0)
				{
					if (theParticlesTransform != null && !theParticlesTransform.gameObject.active)
					{
						theParticlesTransform.gameObject.SetActiveRecursively(true);
					}
				}
				else
				{
					if (theParticlesTransform != null && theParticlesTransform.gameObject.active)
					{
						theParticlesTransform.gameObject.SetActiveRecursively(false);
					}
				}
			}
			else
			{
				if (theParticlesTransform != null && theParticlesTransform.gameObject.active)
				{
					theParticlesTransform.gameObject.SetActiveRecursively(false);
				}
			}
			if (theParticlesTransform != null && theParticlesTransform.gameObject.active)
			{
				if (theParticlesTransform != null)
				{
					theParticlesTransform.rotation = UnityEngine.Quaternion.Euler(0f, (WindObject.GetWindDirection() + 180) % 360f, 0f);
				}
			}
		}

		/// <summary>
		/// Turns off input reading, the CharacterController and animation together;
		/// EnableCharacterInput turns them back on, with input last.
		/// </summary>
		public override void DisableCharacterInput()
		{
			InputController.enabled = false;
			GetComponent<UnityEngine.CharacterController>().enabled = false;
			GetComponent<AnimationController>().enabled = false;
		}

		public override void EnableCharacterInput()
		{
			GetComponent<UnityEngine.CharacterController>().enabled = true;
			GetComponent<AnimationController>().enabled = true;
			InputController.enabled = true;
		}
	}
}
