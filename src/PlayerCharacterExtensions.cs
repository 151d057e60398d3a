/*
 * Drives the player avatar. Per-frame stick input from a child input handler becomes movement for
 * the character motor or for a ridden mount, and swipes toggle a sneak mode with a timed blend. In
 * combat, targeting an object starts a mini game, its result sets the fire animation, and Shoot
 * launches the right-hand item as a projectile. Weapons move from the inventory into the
 * right-hand sheet slot and back, and attached models come from a prefab table keyed by item info.
 * Embark and disembark run as a chain of steps, some named as animation events, that switch the
 * motor and controller and parent the avatar to the seat. Camera settings, a night torch and
 * wind-driven scent particles follow character state, camera state, time of day and the senses
 * flag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Evolution;
using Evolution.CombatMiniGame;
using Evolution.Components.Character;
using System.Collections.Generic;
using Evolution.Components.Character;
using Evolution.Components.Character.Items;
using Evolution.Equipment;
using Evolution.IndianHunter;
using Evolution.IndianHunter.Character;
using Evolution.IndianHunter.Character.Player;
using Evolution.IndianHunter.Types;
using Evolution.IndianHunter.World.Weapons;
using Evolution.IndianHunter.World.Items;
using Evolution.World;
using Lanvovio;
using UnityEngine;
using Evolution.IndianHunter.World;
using Evolution.Common;
using Evolution.Weather;
using Evolution.Components.Character.Items;
using Evolution.IndianHunter.Character.NPC;
using Evolution.IndianHunter.World;

/// <summary>
/// Start fetches the motor, animator and controller with GetComponent and uses them without null
/// checks, so these attributes keep all three on the object.
/// </summary>
[RequireComponent(typeof (CharacterMotor))]
[RequireComponent(typeof (Animator))]
[RequireComponent(typeof (CharacterController))]
public class PlayerCharacterExtensions : PlayerCharacter
{
    /// <summary>
    /// OnSneakModeChanged advances its blend by deltaTime*timeScale/0.3 each frame, so at 60 fps a
    /// full sneak blend takes about 18 frames.
    /// </summary>
    private const float SNEAK_TRANSITION_DURATION   = 0.3f; // In seconds
    /// <summary>
    /// In combat state the Pace setter clamps to this value, so a full stick push of 1.0 gives pace
    /// 0.35.
    /// </summary>
    private const float MAX_PACE_WEAPONEQUIPPED     = 0.35f;
    /// <summary>
    /// Outside sneak mode, UpdateInput turns stick forces at or below this into pace 0: force 0.2
    /// gives 0, force 0.3 gives 0.3.
    /// </summary>
    private const float MIN_PACE_WALK               = 0.25f;

    /// <summary>
    /// Camera settings for template tweaks during combat mode.
    /// </summary>
    public CameraSettings CameraSettingsCombat;

    /// <summary>
    /// Camera settings for template tweaks during normal mode.
    /// </summary>
    public CameraSettings CameraSettingsNormal;

    /// <summary>
    /// Shoot divides the target distance by half of this to get projectile speed; at zero or below,
    /// speed stays 1.
    /// </summary>
    public float MaxDistance;

    /// <summary>
    /// Seeds _moveSpeed; leaving sneak mode blends the motor back to _walkMoveSpeed from
    /// InitUpgrades, not to this value.
    /// </summary>
    public float WalkSpeed = 4.5f;

    /// <summary>
    /// When sneaking, this is the target motor speed in OnSneakModeChanged and the factor in
    /// UpdateMovementSpeed.
    /// </summary>
    public float SneakSpeed = 2f;

    /// <summary>
    /// When true, FaceTarget fades the head look weight to zero even while a target is locked.
    /// </summary>
    public bool IgnoreLookAtTarget;

    /// <summary>
    /// Filled once in InitUpgrades from the cached Noise attribute.
    /// </summary>
    public float SneakVolumeModifier { get; private set; }

    /// <summary>
    /// Is character creeping?
    /// </summary>
    public bool IsInSneakMode
    {
        get { return _isInSneakMode; }
        private set
        {
            // Requests for the current value are ignored, so repeated swipes do not restart the
            // blend.
            if (value == _isInSneakMode)                                                                    return;
            // While a blend sits between 5% and 95%, new requests are dropped rather than queued,
            // so sneak can only flip near either end.
            if (_sneakTransitionProgress >= 0.05f && _sneakTransitionProgress <= 0.95f)                     return;

            // StartCoroutine runs the coroutine up to its first yield at once, so _isInSneakMode
            // already holds the new value when this setter returns.
            StartCoroutine(OnSneakModeChanged(value));
        }
    }

    public override bool IsRiding
    {
        // True from the moment OnEmbark or EmbarkImmediately stores the mount, before any mount
        // animation ends, until OnDisembarkComplete clears it.
        get { return IsDriver; }
    }

    /// <summary>
    /// This class only ever sets this to true, in OnClick.
    /// </summary>
    public bool IsInJumpMode { get; set; }

    public float Pace
    {
        get { return _pace; }
        private set
        {
            // The clamp checks State at the time of the set, so a pace set before entering combat
            // keeps its old value until the next input update.
            _pace = State == CharacterState.Combat ? Mathf.Clamp(value, 0f, MAX_PACE_WEAPONEQUIPPED) : value;
        }
    }

    public GameObject[] WeaponPrefabs;

    #region Control Properties

    public bool IsDriver
    {
        // The stored mount reference is the only riding flag; camera, speed, facing and input code
        // branch on it.
        get { return _drivenObject != null; }
    }

    #endregion

    #region Targeting Properties

    public bool IsLockedOnTarget
    {
        // Also true for the EmptyTarget created by FireWithWeaponAt, so FaceTarget turns toward
        // that transform as well.
        get { return _currentTarget != null; }
    }

    #endregion

    #region Inventory & Items

    /// <summary>
    /// Replacing the table changes which models HandleItemSlotChanged attaches and what Shoot
    /// spawns.
    /// </summary>
    public Dictionary<ItemInfo, GameObject> ItemPrefabs
    {
        get { return _ItemPrefabs; }
        set { _ItemPrefabs = value; }
    }

    #endregion

    #region Private Members

    private Vector3 _moveDirection = Vector3.zero;

    /// <summary>
    /// 0 means upright walking and 1 means full sneak; the value is fed to the animator's sneak
    /// float.
    /// </summary>
    private float _sneakTransitionProgress;
    /// <summary>
    /// Set by SetTarget and FireWithWeaponAt; Shoot and FaceTarget read its Transform.
    /// </summary>
    private ITargetable _currentTarget;
    /// <summary>
    /// Non-null while riding; OnEmbark and EmbarkImmediately set it, and OnDisembarkComplete clears
    /// it after calling back into the mount.
    /// </summary>
    private IDrivable _drivenObject;
    private bool _isInSneakMode;
    private float _pace;
    private float _moveSpeed;

    private CharacterController _charController;
    private CharacterMotor _motor;
    private Animator _animator;

    /// <summary>
    /// Smoothed head look weight from 0 to 1, eased toward its goal each frame in FaceTarget.
    /// </summary>
    private float _lookWeight;

    /// <summary>
    /// Filled by the mini game result or by FireWithWeaponAt; Shoot reads its aim point and hit
    /// zone.
    /// </summary>
    private CombatResult _combatResult;
    private Evolution.IndianHunter.Character.Player.InputHandler _inputHandler;

    /// <summary>
    /// While false, UpdateInput zeroes motor and mount movement on every input update instead of
    /// applying the stick.
    /// </summary>
    private bool _inputEnabled = true;

    private bool _hasJumpUpgrade;

    /// <summary>
    /// Motor speed after the Speed upgrade multiplier; leaving sneak mode blends back to this
    /// value.
    /// </summary>
    private float _walkMoveSpeed;

    private CharacterState charState;

    // used to display Scent particles
    private bool _displayScentParticles = false;

    #endregion

    #region Unity Callbacks

    public PlayerCharacterExtensions()
    {
        // Combat starts enabled, so OnObjectTargeted passes its first check unless other code
        // clears the flag.
        IsCombatEnabled = true;
    }

    protected override void Awake()
    {
        base.Awake();

        // Equipment is set up only in challenge levels, story levels and regions.
        if (REFACTOR_LEGACY_TODO.IsChallengeLevel() || REFACTOR_LEGACY_TODO.IsStoryLevel() || REFACTOR_LEGACY_TODO.IsRegion())
        {
            InitEquipment();
        }
    }

    protected override void Start()
    {
        base.Start();

        // Movement is driven by this event, so without an input handler child UpdateInput is never
        // called.
        _inputHandler = GetComponentInChildren<Evolution.IndianHunter.Character.Player.InputHandler>();
        if (_inputHandler != null)
        {
            _inputHandler.LeftInputUpdateCompleted += UpdateInput;
        }

        _charController = GetComponent<CharacterController>();
        _animator = GetComponent<Animator>();

        _moveSpeed = WalkSpeed;

        _motor = GetComponent<CharacterMotor>();


        // EquipDefaultWeapon a few lines below already raises SelectedWeaponChanged, so these
        // handlers must be attached first.
        StateChanged += OnCharacterStateChanged;
        SelectedWeaponChanged += OnSelectedWeaponChanged;

        // The calls specific to EvoCameraController run only when the main camera's controller is
        // of that type.
        Camera = UnityEngine.Camera.main.GetComponent<CameraControllerBase>();

        EvoCameraController _evoCameraController = Camera as EvoCameraController;
        if (_evoCameraController != null)
        {
            _evoCameraController.SetCameraSettings(CameraSettingsNormal);
            _evoCameraController.SetCameraBehindPlayer();
            _evoCameraController.OnCameraStateChanged += OnCameraStateChanged;
        }

        // Order matters: the inventory must hold the weapons and the prefab table must be filled
        // before the default flint is selected, because selecting raises SelectedWeaponChanged.
        // The flint (bow) weapon is ItemLibrary's WEAPON_Arrow entry; WEAPON_Bow is a MiscItem.
        InitInventory();
        InitItemPrefabs();
        // State is not Combat yet, so the resulting ChangeCombatAnimations call returns early and
        // only the selection is stored.
        EquipDefaultWeapon(IH_ItemType.WEAPON_Arrow);

        // Also applies the current time of day at once, so a torch can be attached from the first
        // frame.
        ListenToDayNightCycle();

        InitScentParticles();

        // Needs _motor from above, since it scales the motor's move speed in place.
        InitUpgrades();

        // ScentParticles behaviour based on StateManager.AreSensesActive
        StateManager.OnSensesActiveStateChanged += OnSensesActivated;
        // Particles need senses both active and unlocked; UpdateScentParticles checks this flag
        // every frame.
        _displayScentParticles = StateManager.AreSensesActive && StateManager.AreSensesUnlocked;
        Debug.Log("Display Scent Particles: " + _displayScentParticles);
        Debug.Log("Senses unlocked: " + StateManager.AreSensesUnlocked);
    }

    // Flip flops _displayScentParticles and adjusts ScentParticles gameobject based on its value
    private void OnSensesActivated(bool areActive)
    {
        _displayScentParticles = areActive && StateManager.AreSensesUnlocked;
        Debug.Log("Display Scent Particles: " + _displayScentParticles);
        Debug.Log("Senses unlocked: " + StateManager.AreSensesUnlocked);
        // This handler only hides the particles; showing them again is left to
        // UpdateScentParticles on the next frame.
        if (!_displayScentParticles)
        {
            theParticlesTransform.gameObject.SetActive(false);
        }
    }

    protected override void Update()
    {
        // Runs each frame in this order: head look and facing, the reported movement speed, then
        // scent particle visibility and heading.
        FaceTarget();
        UpdateMovementSpeed();
        UpdateScentParticles();
    }

    protected override void LateUpdate()
    {

    }

    protected override void OnDestroy()
    {
        // Detaches from the camera, the day/night manager and the senses event; the day/night
        // manager is looked up again because no reference is stored.
        EvoCameraController _evoCameraController = Camera as EvoCameraController;
        if (_evoCameraController != null)
        {
            _evoCameraController.OnCameraStateChanged -= OnCameraStateChanged;
        }

        // Unsubscribe from event
        var _dayNightCycleManager = FindObjectOfType<DayNightCycleManager>();
        if (_dayNightCycleManager != null)
        {
            _dayNightCycleManager.OnTimeOfDayChanged -= OnTimeOfDayChanged;
        }

        StateManager.OnSensesActiveStateChanged -= OnSensesActivated;
    }
    #endregion

    /// <summary>
    /// Reads four cached attribute values. Convert.ToBoolean turns any non-zero value into true, so
    /// Jumping 1 grants jumping and 0 does not.
    /// </summary>
    void InitUpgrades()
    {
        _hasJumpUpgrade = Convert.ToBoolean(AttributeManager.Instance.GetCachedAttributeValue(ItemAttributeType.Jumping));

        float walkSpeedMultiplier = (float)AttributeManager.Instance.GetCachedAttributeValue(ItemAttributeType.Speed);
        // Scales the motor setting in place, for example 4 * 1.25 = 5, and stores the result as
        // the walking speed that sneak mode returns to.
        _motor.Settings.MoveSpeed *= walkSpeedMultiplier;
        _walkMoveSpeed = _motor.Settings.MoveSpeed;
        Debug.Log("Walkspeed: " + WalkSpeed);

        SneakVolumeModifier = (float)AttributeManager.Instance.GetCachedAttributeValue(ItemAttributeType.Noise);

        _hasRidingAndShootingUpgrade = Convert.ToBoolean(AttributeManager.Instance.GetCachedAttributeValue(ItemAttributeType.ShootingAndRiding));
    }

    /// <summary>
    /// Reports speed as normalized motion times a base. Walking at SpeedNormalized 0.5 with motor
    /// speed 5 gives 2.5, and sneaking at 0.5 with SneakSpeed 2 gives 1.
    /// </summary>
    void UpdateMovementSpeed()
    {
        
        if (!IsDriver)
        {
            MovementSpeed = IsInSneakMode ? _motor.SpeedNormalized * SneakSpeed : _motor.SpeedNormalized * _motor.Settings.MoveSpeed;
        }
        else
        {            
            // When riding, the mount's normalized speed is scaled by the player's own motor speed,
            // not by a speed read from the mount.
            MovementSpeed = _drivenObject.SpeedNormalized * _motor.Settings.MoveSpeed;
        }
    }

    /// <summary>
    /// Without a DayNightCycleManager in the scene this logs and leaves the torch untouched for the
    /// whole session.
    /// </summary>
    void ListenToDayNightCycle()
    {
        // Get reference to day/night cycle
        var _dayNightCycleManager = FindObjectOfType<DayNightCycleManager>();
        if (_dayNightCycleManager == null)
        {
            Debug.Log("Unable to find Object of type DayNightCycleManager");
            return;
        }

        _dayNightCycleManager.OnTimeOfDayChanged += OnTimeOfDayChanged;

        // Check what time of day it is right now
        OnTimeOfDayChanged(_dayNightCycleManager.TimeOfDay);
    }

    /// <summary>
    /// Picks combat or normal camera settings, taken from the mount while riding, and switches the
    /// camera to the matching state.
    /// </summary>
    void UpdateCameraSettings(CharacterState characterState)
    {
        if (UnityEngine.Camera.main == null || Camera == null)
        {
            return;
        }

        EvoCameraController _evoCameraController = Camera as EvoCameraController;
        if (_evoCameraController == null)
        {
            return;
        }

        if (characterState == CharacterState.Combat)
        {
            // Combat uses the mount's combat settings while riding and the player's own otherwise.
            _evoCameraController.SetCameraSettings(!(IsDriver) ? CameraSettingsCombat : _drivenObject.CameraSettingsCombat);
            _evoCameraController.ChangeState(CameraState.CombatMode);
        }
        else
        {
            _evoCameraController.SetCameraSettings(!(IsDriver) ? CameraSettingsNormal : _drivenObject.CameraSettings);
            _evoCameraController.ChangeState(CameraState.FollowTarget);
        }
    }

    /// <summary>
    /// Finds the child named EvaporateParticles, collects its own particle system and each child's,
    /// and scales start speed and lifetime once by wind strength. For example, wind 0.5 halves
    /// both. The object ends up inactive whatever happens.
    /// </summary>
    void InitScentParticles()
    {
        theParticlesTransform = gameObject.transform.Find("EvaporateParticles"); // gameObject.transform.Find looks it up within the right hierarchy
        if (theParticlesTransform != null)
        {
            theParticlesTransform.gameObject.SetActive(false);
        }

        // Slot 0 holds the root's system and slot i+1 holds child i's system.
        var particleSystems = new ParticleSystem[4];

        if (theParticlesTransform != null)
        {
            particleSystems[0] = theParticlesTransform.GetComponent<ParticleSystem>();
            for (int i = 0; i < theParticlesTransform.childCount; i++)
            {
                var go = theParticlesTransform.GetChild(i).gameObject;
                particleSystems[i + 1] = go.GetComponent<ParticleSystem>();
            }
        }

        // WindObject ( innoformations about wind strength and direction )
        var windObjectGameObject = GameObject.Find("WindObject");
        WindObject windObject = null;
        if (windObjectGameObject != null)
        {
            windObject = windObjectGameObject.GetComponent<WindObject>();
        }
        if (windObject != null)
        {
            // Slots left empty, when the particle object or some children are missing, hold null
            // and are skipped here.
            foreach (var particleSystem in particleSystems)
            {
                if (particleSystem == null) continue;
                particleSystem.startSpeed *= windObject.WindStrength;
                particleSystem.startLifetime *= windObject.WindStrength;
            }
        }

        if (theParticlesTransform != null)
        {
            theParticlesTransform.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Shows the particles only while senses are on, some foe counts as in smelling distance and
    /// wind blows, then turns them to yaw (wind direction + 180) % 360. Direction 90 gives 270, and
    /// 300 gives 480 % 360 = 120.
    /// </summary>
    void UpdateScentParticles()
    {
        if (!_displayScentParticles)
        {
            return;
        }

        if (NPCSmellSense.FoeInDistanceOfCount > 0 && WindObject.GetWindStrength() > 0f)
        {
            if (theParticlesTransform != null)
            {
                if (!theParticlesTransform.gameObject.activeSelf)
                {
                    theParticlesTransform.gameObject.SetActive(true);
                }
            }
        }
        else
        {
            if (theParticlesTransform != null)
            {
                if (theParticlesTransform.gameObject.activeSelf)
                {
                    theParticlesTransform.gameObject.SetActive(false);
                }
            }
        }
        if (theParticlesTransform != null)
        {
            if (theParticlesTransform.gameObject.activeSelf)
            {
                if (theParticlesTransform != null)
                {
                    theParticlesTransform.rotation = Quaternion.Euler(0, (WindObject.GetWindDirection() + 180) % 360, 0);
                }
            }
        }
    }

    /// <summary>
    /// Player movement goes through _motor.Move in UpdateInput, so this override moves nothing.
    /// </summary>
    protected override void Move(Vector3 total)
	{
    }

    protected override void GetMotion(out float movement, out Vector3 targetDirection, out bool jumping)
	{
        // Reports no motion, no direction and no jump for every call.
        movement = 0f;
        targetDirection = Vector3.zero;
        jumping = false;
    }

    protected override void CreateAnimationController()
	{
        
    }

    public override Team Team
    {
        // Every instance reports the player team.
        get { return Evolution.IndianHunter.Teams.Player; }
    }

    /// <summary>
    /// Stops the motor and any mount at once, so the character halts without waiting for the next
    /// input update, and turns off swipe handling.
    /// </summary>
    public override void DisableCharacterInput()
    {
        _inputEnabled = false;

        _motor.Move(0f, 0f, 0f);

        if (IsDriver)
        {
            _drivenObject.Move(0f, 0f, 0f);
        }

        ObjectSwipeBehaviour swipeBehaviour = GetComponent<ObjectSwipeBehaviour>();
        if (swipeBehaviour != null)
        {
            swipeBehaviour.enabled = false;
        }
    }

    /// <summary>
    /// Only the flag and the swipe behaviour are restored; motion resumes with the next input
    /// update.
    /// </summary>
    public override void EnableCharacterInput()
    {
        _inputEnabled = true;

        ObjectSwipeBehaviour swipeBehaviour = GetComponent<ObjectSwipeBehaviour>();
        if (swipeBehaviour != null)
        {
            swipeBehaviour.enabled = true;
        }
    }

    /// <summary>
    /// Unmark is called only when clearing to null. A new non-null target is marked and stored over
    /// the previous one.
    /// </summary>
    public void SetTarget(ITargetable target)
    {
        if (target == null && _currentTarget != null)
        {
            _currentTarget.Unmark();
        }

        _currentTarget = target;

        if (target != null)
        {
            _currentTarget.Mark();
        }
    }

    /// <summary>
    /// Only arrow, tomahawk and spear are accepted as selections; any other type logs an error,
    /// keeps the old selection and still runs EquipWeapon with it.
    /// </summary>
    public void ReadyWeapon(IH_ItemType weapon, Dictionary<ItemInfo, GameObject> itemPrefabs = null)
    {
        if (itemPrefabs != null)
        {
            _ItemPrefabs = itemPrefabs;
        }

        switch (weapon)
        {
            case IH_ItemType.WEAPON_Arrow:
                EquipDefaultWeapon(IH_ItemType.WEAPON_Arrow);
                break;
            case IH_ItemType.WEAPON_Tomahawk:
                EquipDefaultWeapon(IH_ItemType.WEAPON_Tomahawk);
                break;
            case IH_ItemType.WEAPON_Spear_0:
                EquipDefaultWeapon(IH_ItemType.WEAPON_Spear_0);
                break;
            default:
                Debug.LogError("The itemtype is not a weapon");
                break;
        }

        EquipWeapon();
    }

    /// <summary>
    /// Fires without the mini game. It wraps the transform in an EmptyTarget, aims at Vector3.zero
    /// on the body hit zone, and sets the fire flag so the animator plays the shot.
    /// </summary>
    public void FireWithWeaponAt(Transform t)
    {
        _currentTarget = new EmptyTarget();
        (_currentTarget as EmptyTarget).Transform = t;
        _combatResult = new CombatResult()
        {
            ShootAt = Vector3.zero,
            Hitzone = Hitzone.Body
        };

        _animator.SetBool(AnimationHashIDs.FireBool, true);
    }

    #region Weapon Things

    void Shoot()
    {
        // Get arrow object from inventory & Attach the object
        var slot = Sheet.First(p => (p.Info.SlotUsage & UsageType.RightHand) == UsageType.RightHand);
        if (slot.Item == null)
        {
            return;
        }

        var weaponInfo = slot.Item;
        var rightBone = _AttachementBones[slot];
        // Child 0 of the bone is the model that HandleItemSlotChanged parented there, so the
        // projectile starts from its pose.
        var weaponInfoObject = rightBone.GetChild(0).transform;
        slot.Item = null;

        GameObject bowItem1;
        _ItemPrefabs.TryGetValue(weaponInfo, out bowItem1);
        var leftBoneWeapon = _AttachementBones[slot].position;

        var egStartPos = weaponInfoObject.position;
        var egStartRot = weaponInfoObject.rotation;

        var go = (GameObject)Instantiate(bowItem1, egStartPos, egStartRot);
        var projectile = go.AddComponent<Projectile>();

        // Speed grows with distance: with MaxDistance 40, a target 30 away gives 30 / 20 = 1.5,
        // and one 10 away gives 0.5.
        var distance = Vector3.Distance(_currentTarget.Transform.position, transform.position);
        var halfOfMaxDistance = MaxDistance/2;
        var speed = 1f;
        if (halfOfMaxDistance > 0)
        {
            speed = distance/halfOfMaxDistance;
        }

        Debug.Log("Shoot(): Shoot at: "+ _combatResult.ShootAt);

        projectile.Init(_combatResult.ShootAt, leftBoneWeapon, speed, _currentTarget, _combatResult.Hitzone);
        
        // The spawned copy keeps its prefab components except WeaponBase, which is destroyed here;
        // Projectile was added above.
        Destroy(go.GetComponent<WeaponBase>());
        // Clears the weapon's animator flag and the right-hand slot after the item has been
        // launched.
        UnequipWeapon();
    }

    void OnShootComplete()
    {

    }

    /// <summary>
    /// Callback for animation event.
    /// </summary>
    void OnWeaponEquippedComplete()
    {
        // The combat mini game is enabled only in story levels, regions and challenge levels.
        if (REFACTOR_LEGACY_TODO.IsStoryLevel() || REFACTOR_LEGACY_TODO.IsRegion() || REFACTOR_LEGACY_TODO.IsChallengeLevel())
        {
            CombatMiniGameController.Instance.Enable();
        }
    }

    void EnterCombatMode()
    {
        // EquipWeapon sets State to Combat and moves the weapon into the hand before the camera
        // changes.
        EquipWeapon();

        UpdateCameraSettings(CharacterState.Combat);
    }

    void ExitCombatMode()
    {
        // Hand and target are cleared before State returns to None, and the camera switches to
        // follow mode last.
        UnequipWeapon();
        SetTarget(null);
        State = CharacterState.None;

        UpdateCameraSettings(CharacterState.None);
    }

    IEnumerator OnSneakModeChanged(bool sneakMode)
    {
        // The flag and the speed field change before the first yield, so they take effect in the
        // same frame as the request.
        _isInSneakMode = sneakMode;
        _moveSpeed = _isInSneakMode ? SneakSpeed : WalkSpeed;

        // Normalize anim and move speed over seconds
        var t = 0f;
        var progressPreChange = _sneakTransitionProgress;
        while (t < 1f)
        {
            // At time scale 0 t never grows, so the blend stalls and the IsInSneakMode setter
            // keeps rejecting changes.
            t += (1f/SNEAK_TRANSITION_DURATION)*Time.deltaTime*Time.timeScale;

            // The blend starts from the progress value at the time of the change, so a request
            // made near one end moves only the remaining distance.
            _sneakTransitionProgress = sneakMode ? Mathf.Lerp(progressPreChange, 1f, t) : Mathf.Lerp(progressPreChange, 0f, t);
            _animator.SetFloat(AnimationHashIDs.SneakFloat, _sneakTransitionProgress);

            // Each frame lerps from the current motor speed with a growing t, so speed reaches the
            // target sooner than a straight line would, and at t >= 1 it lands exactly on it.
            _motor.Settings.MoveSpeed = sneakMode ? Mathf.Lerp(_motor.Settings.MoveSpeed, SneakSpeed, t) : Mathf.Lerp(_motor.Settings.MoveSpeed, _walkMoveSpeed, t);

            yield return null;
        }

        if (sneakMode)
        {
            // Only entering sneak mode sends the tutorial message, and only after the blend ends.
            new ActionData(this, "sneakTutorial", default(ActionState), null).Send("TUTORIAL");
        }
    }

    #endregion

    #region IK Foot Placement Code

    
    /// <summary>
    /// Casts straight down with no range limit. On a hit it returns the hit point raised along the
    /// surface normal by offset, 0.1 above flat ground for offset 0.1. On a miss it returns the
    /// foot's own position and an up normal.
    /// </summary>
    Vector3 CalculateFootPlacement(Transform foot, float offset, out Vector3 normal)
    {
        // Raycast down
        RaycastHit hit;
        if (Physics.Raycast(foot.position, Vector3.down, out hit))
        {
            normal = hit.normal;
            Debug.DrawLine(foot.position, hit.point, Color.red);
            return hit.point+hit.normal*offset;
        }

        normal = Vector3.up;
        return foot.position;
    }

    #endregion

    private void Jump()
    {
        _motor.Jump();
    }

    private void FaceTarget()
    {
        if (IsLockedOnTarget == false || IgnoreLookAtTarget)
        {
             // With no locked target, or with looking disabled, the weight fades at rate 5 toward
             // zero and the body is not turned.
             _lookWeight = Mathf.Lerp(_lookWeight, 0f, Time.deltaTime*5f);
            _animator.SetLookAtWeight(_lookWeight);
            return;
        }

        // While the motor moves, the weight eases toward 0 and the body keeps its heading;
        // standing still, the weight eases toward 1 and the body turns toward the target.
        _lookWeight = Mathf.Lerp(_lookWeight, _motor.IsMoving ? 0f : 1f, Time.deltaTime*2f);
        _animator.SetLookAtWeight(_lookWeight);
        _animator.SetLookAtPosition(_currentTarget.Transform.position);

        if (_motor.IsMoving)
            return;

        var direction = (_currentTarget.Transform.position-transform.position).normalized;
        var targetRotation = Quaternion.LookRotation(direction, Vector3.up);
        // Clearing x and z keeps the y and w parts, a turn about the up axis, so the body does not
        // pitch toward targets above or below it.
        targetRotation.x = 0;
        targetRotation.z = 0;

        // While riding, the mount is turned instead of the player, at the player's turn speed.
        if (IsDriver == false)
        {
            transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, _motor.Settings.TurnSpeed*Time.deltaTime);
        }
        else
        {
            var driverRotation = _drivenObject.GameObject.transform.rotation;
            _drivenObject.GameObject.transform.rotation = Quaternion.Slerp(driverRotation, targetRotation, _motor.Settings.TurnSpeed*Time.deltaTime);
        }
    }

    #region Inventory & Item Attachment

    /// <summary>
    /// Region scenes share the global inventory object, story and challenge levels copy the level's
    /// item counts, and every other scene gets 6 each of arrow, tomahawk and spear.
    /// </summary>
    private void InitInventory()
    {
        if (REFACTOR_LEGACY_TODO.IsRegion())
        {
            Debug.Log("Applying Global Inventory");
            Inventory = CharacterBase.GlobalInventory;
        }
        else if (REFACTOR_LEGACY_TODO.IsStoryLevel() || REFACTOR_LEGACY_TODO.IsChallengeLevel())
        {
            var inventory = ItemLibrary.GetLevelInventory((LevelID)StateManager.LevelStates.Level);
            if (inventory != null)
            {
                foreach (var kvp in inventory)
                {
                    var item = ItemLibrary.GetItem(kvp.Key);
                    var slot = Inventory.CreateSlot(item, false);
                    slot.Count = kvp.Value;
                }
            }
        }
        else
        {
            var itemsAndcount = new Dictionary<IH_ItemType, int>();
           
            itemsAndcount.Add(IH_ItemType.WEAPON_Arrow, 6);
            itemsAndcount.Add(IH_ItemType.WEAPON_Tomahawk, 6);
            itemsAndcount.Add(IH_ItemType.WEAPON_Spear_0, 6);
           
            foreach (var kvp in itemsAndcount)
            {
                var item = ItemLibrary.GetItem(kvp.Key);
                var slot = Inventory.CreateSlot(item, false);
                slot.Count = kvp.Value;
            }
        }
    }

    private void InitItemPrefabs()
    {
        // Indexer assignment replaces any existing entry instead of throwing as Add would, so the
        // table can already hold these keys.
        _ItemPrefabs[ItemLibrary.GetItem(IH_ItemType.WEAPON_Bow)] = ItemLibrary.GetActiveWeaponPrefab(IH_ItemType.WEAPON_Bow);
        _ItemPrefabs[ItemLibrary.GetItem(IH_ItemType.WEAPON_Spear_0)] = ItemLibrary.GetActiveWeaponPrefab(IH_ItemType.WEAPON_Spear_0);
        _ItemPrefabs[ItemLibrary.GetItem(IH_ItemType.WEAPON_Tomahawk)] = ItemLibrary.GetActiveWeaponPrefab(IH_ItemType.WEAPON_Tomahawk);
        _ItemPrefabs[ItemLibrary.GetItem(IH_ItemType.WEAPON_Arrow)] = ItemLibrary.GetActiveWeaponPrefab(IH_ItemType.WEAPON_Arrow);
    }

    private void EquipDefaultWeapon(IH_ItemType item)
    {
        // Items that are not WeaponInfo become a null selection through the as cast.
        var itemInfo = ItemLibrary.GetItem(item) as WeaponInfo;
        SelectedWeapon = itemInfo;
    }

    public void OnWeaponSelect(Evolution.Components.Character.Items.WeaponInfo weaponInfo)
    {
        SelectedWeapon = weaponInfo;
    }

    public IH_ItemType? GetCurrentWeaponType()
    {
        // Matches by ID and ignores the count, so a weapon with zero stock still reports its type;
        // the result is null when the selection is not in the inventory.
        var slot = Inventory.FirstOrDefault(p => p.Item is WeaponInfo && p.Item.ID == SelectedWeapon.ID);

        if (slot != null)
        {
            return ItemLibrary.GetType(slot.Item);
        }

        return null;
    }

    #endregion

    #region Combat Mechanics

    /// <summary>
    /// Changes combat animations to reflect selected weapon.
    /// </summary>
    void ChangeCombatAnimations()
    {
        // Outside combat a weapon change only stores the selection; nothing in hand or in the
        // animator changes.
        if (State != CharacterState.Combat)
        {
            return;
        }

        _animator.SetBool(AnimationHashIDs.SpearEquippedBool, false);
        _animator.SetBool(AnimationHashIDs.BowEquippedBool, false);
        _animator.SetBool(AnimationHashIDs.TomahawkEquippedBool, false);

        // Remove the arrow in the left hand if it exists
        if (BowItemLeftHand != null)
        {
            Destroy(BowItemLeftHand);
        }

        CharacterSheetSlot itemInfoHand;

        // Clear the weapon out of the right hand
        if (Sheet.FindSlot(UsageType.RightHand, out itemInfoHand))
        {
            Sheet.ClearSlot(itemInfoHand);
        }

        // Changing weapons during combat ends the running mini game round.
        CombatMiniGameController.Instance.Stop();
    }

    protected override void HandleItemSlotChanged(CharacterSheetSlot slot)
    {
        Debug.Log("Character slot changed");
        // An emptied slot clears the models under its bone.
        if (slot.Item == null)
        {
            Evolution.Helper.Clear(_AttachementBones[slot]);
            return;
        }

        GameObject itemPrefab;
        // Items without a prefab in the table are removed from the slot rather than shown.
        if (!_ItemPrefabs.TryGetValue(slot.Item, out itemPrefab))
        {
            slot.Item = null;
            return;
        }

        var attachment = _AttachementBones[slot];
        var go = (GameObject)Instantiate(itemPrefab, attachment.position, attachment.rotation);

            // The attached copy is held in the hand: kinematic, without collisions and without its
            // pickup behaviour.
            go.rigidbody.isKinematic = true;
            go.collider.enabled = false;
            Destroy(go.GetComponent<PickupItem>());
        
        go.transform.parent = attachment;
        // The hand pose comes from the item's rotation and offset fields.
        go.transform.localEulerAngles = (slot.Item as RangedWeaponInfo).Rotation;
        go.transform.localPosition = (slot.Item as RangedWeaponInfo).Offset;


            // Remove the weapon in the left hand if it exists
        if (SelectedWeapon == null)
        {
            return;
        }

        if (BowItemLeftHand != null)
        {
            Destroy(BowItemLeftHand);
        }

           
            // ADD weapon to left hand if its a throwing weapon
        switch (SelectedWeapon.Classification)
        {
            case WeaponInfo.WeaponClassification.Spear:
            {
                break;
            }
            case WeaponInfo.WeaponClassification.BowAndArrows:
            {
                // if the item being dropped is the bow, add an arrow to left hand
                GameObject arrow;
                _ItemPrefabs.TryGetValue(ItemLibrary.GetItem(IH_ItemType.WEAPON_Arrow), out arrow);
                BowItemLeftHand = (GameObject)Instantiate(arrow, _LeftHandBone.position, _LeftHandBone.rotation);
                BowItemLeftHand.transform.parent = _LeftHandBone;
                BowItemLeftHand.transform.ResetLocalValues();
                BowItemLeftHand.transform.localPosition = new Vector3(-0.020854f, -0.004391693f, -0.02208028f); // these values are pretested. DO NOT CHANGE
                BowItemLeftHand.transform.localEulerAngles = new Vector3(3.500005f
                                                                            , -90f
                                                                            , -90f );
                break;
            }
            case WeaponInfo.WeaponClassification.Tomahawk:
            {
                break;
            }
        }
    }

    /// <summary>
    /// Whether or not the bow has ammo left.
    /// </summary>
    public bool HasAmmo()
    {
        // Counts stocked inventory slots whose weapon shares the selected classification. When
        // none are found, the ammo-empty handler is raised with that classification.
        var hasAmmo = Inventory.Count(p => p.Count > 0 && p.Item is WeaponInfo && (p.Item as WeaponInfo).Classification == SelectedWeapon.Classification) != 0;
        if (!hasAmmo)
        {
            // Copying the handler to a local first means a handler removed between the check and
            // the call does not cause a null call.
            var ammoEmptyHandler = _AmmoEmpty;
            if (ammoEmptyHandler != null)
                ammoEmptyHandler(SelectedWeapon.Classification);
        }

        return hasAmmo;
    }

    protected override bool DecrementWeaponOrAmmunitionCount(InventorySlot slot)
    {
        if (slot == null)
            return false;

        // Returns whether a unit was taken; for example 6 arrows become 5 on each successful
        // equip.
        var decrement = !HasInfiniteAmmunition(slot);

        if (decrement)
        {
            slot.Count--;
        }

       

        return decrement;
    }

    protected override bool HasInfiniteAmmunition(InventorySlot slot)
    {
        var infiniteAmmunition = false;
        if (slot != null)
        {
            
        }

        return infiniteAmmunition;
    }

    private void EquipWeapon()
    {
        // Combat state is set before the weapon is fetched, so the Pace clamp applies from the
        // next input update.
        State = CharacterState.Combat;

        GetCurrentWeapon();

        // Equip a visualisation of the chosen weapon
        switch (SelectedWeapon.Classification)
        {
            case WeaponInfo.WeaponClassification.Spear:
                _animator.SetBool(AnimationHashIDs.SpearEquippedBool, true);
                break;
            case WeaponInfo.WeaponClassification.BowAndArrows:
                _animator.SetBool(AnimationHashIDs.BowEquippedBool, true);
                break;
            case WeaponInfo.WeaponClassification.Tomahawk:
                _animator.SetBool(AnimationHashIDs.TomahawkEquippedBool, true);
                break;
            default:
                Debug.LogWarning(GetType().ToString().ToUpper() + ": The current selected weapon does not have a WeaponClassification.");
                break;
        }
    }

    private void UnequipWeapon()
    {
       
        // With no selection, or no animator yet during early setup, nothing in hand or in the
        // animator changes.
        if (SelectedWeapon == null)
        {
            Debug.Log("Selected weapon is null");
            return;
        }

        if (_animator == null)
        {
            return;
        }

        switch (SelectedWeapon.Classification)
        {
            case WeaponInfo.WeaponClassification.Spear:
                _animator.SetBool(AnimationHashIDs.SpearEquippedBool, false);
                break;
            case WeaponInfo.WeaponClassification.BowAndArrows:
                // The bow case also destroys the left-hand arrow.
                Destroy(BowItemLeftHand);
                _animator.SetBool(AnimationHashIDs.BowEquippedBool, false);
                break;
            case WeaponInfo.WeaponClassification.Tomahawk:
                _animator.SetBool(AnimationHashIDs.TomahawkEquippedBool, false);
                break;
            default:
                Debug.LogWarning(GetType().ToString().ToUpper() + ": The current selected weapon does not have a WeaponClassification.");
                break;
        }


        // Clear out the right hand slot
        CharacterSheetSlot slotUsageHolder;
        if (Sheet.FindSlot(UsageType.RightHand, out slotUsageHolder))
        {
            Sheet.ClearSlot(slotUsageHolder);
        }
    }

    /// <summary>
    /// Gets the selected weapon and attaches it to the hand.
    /// </summary>
    private void GetCurrentWeapon()
    {
        // Finds the inventory slot holding the selected weapon by ID, clears the right hand so the
        // new item can attach, and takes one from stock only if AttachItem succeeds.
        var slot = Inventory.FirstOrDefault(p => p.Item is WeaponInfo && p.Item.ID == SelectedWeapon.ID);

        CharacterSheetSlot holder;
        if (Sheet.FindSlot(UsageType.RightHand, out holder))
        {
            Sheet.ClearSlot(holder);
        }

        if (slot != null)
        {
            if (Sheet.AttachItem(slot.Item, null))
                DecrementWeaponOrAmmunitionCount(slot);
        }
        else
        {
            Debug.LogError("Slot was null");
        }
    }

    private InventorySlot GetInventorySlotForCurrentWeapon()
    {
        // Returns the first stocked slot whose weapon shares the selected classification.
        return Inventory.FirstOrDefault(p => p.Count > 0 && p.Item is WeaponInfo && (p.Item as WeaponInfo).Classification == SelectedWeapon.Classification);
    }

    private InventorySlot FindNextAvailableWeapon()
    {
        // Returns the first stocked weapon slot of any classification, in inventory order.
        return Inventory.FirstOrDefault(p => p.Count > 0 && p.Item is WeaponInfo);
    }

    #endregion

    #region Event Callbacks

    void OnSelectedWeaponChanged(ItemInfo itemInfo)
    {
        ChangeCombatAnimations();
    }

    private void OnCharacterStateChanged(CharacterBase character, CharacterState state)
    {
        switch (state)
        {
            case CharacterState.Combat:
            {
                // Entering combat ends sneak mode, unless a blend is midway, in which case the
                // setter drops the request.
                IsInSneakMode = false;
                break;
            }
            case CharacterState.None:
            {
                break;
            }
            case CharacterState.Hunter:
            {
                break;
            }
            case CharacterState.Dead:
            {
                // Death stops movement through the same path used by cutscenes and embarking.
                DisableCharacterInput();
                break;
            }
        }
    }

    private void OnTimeOfDayChanged(TimeOfDay obj)
    {
        // A fresh torch item is built on every call. The slot check keeps night from attaching a
        // second torch and day from detaching an empty slot.
        var torch = new EquipmentItem("avatar_a_torch_all_01_01");
        if (obj == TimeOfDay.Night)
        {
            // Attach torch
            if (EquipmentSlots.GetItemAtSlot(EquipmentSlot.Torch) == null)
            {
                EquipmentSlots.AttachItem(torch, false);
            }
        }
        else
        {
            // Remove torch
            if (EquipmentSlots.GetItemAtSlot(EquipmentSlot.Torch) != null)
            {
                EquipmentSlots.DetachItem(torch, true);
            }
        }
    }

    private void OnCameraStateChanged(CameraState cameraState)
    {
        // Any non-cutscene camera state turns input back on, whatever turned it off.
        if (cameraState == CameraState.Cutscene)
        {
            DisableCharacterInput();
        }
        else
        {
            EnableCharacterInput();
        }
    }

    /// <summary>
    /// Set in InitUpgrades; without it, targeting is ignored while riding.
    /// </summary>
    private bool _hasRidingAndShootingUpgrade;

    private void OnObjectTargeted(ITargetable target)
    {
        // Combat starts only if combat is enabled, the player is alive and not riding without the
        // upgrade, the target is new, a weapon is selected, and no mini game is already running.
        if (IsCombatEnabled == false)
        {
            Debug.Log("Combat mode is currently disabled");
            return;
        }

        if (IsDead)
        {
            return;
        }

        if (IsDriver && _hasRidingAndShootingUpgrade == false)
        {
            return;
        }
        
        if (target == _currentTarget)
        {
            return;
        }

        if (SelectedWeapon == null)
        {
            return;
        }

        if (CombatMiniGameController.IsPlaying)
        {
            return;
        }

        // The three combat handlers are subscribed on each accepted start and removed only in
        // OnCombatAbort.
        CombatMiniGameController.Instance.Play(target, this, delegate(bool canStart)
        {
            if (!canStart)
                return;

            CombatMiniGameController.Instance.OnCombatRestarted += OnCombatRestarted;
            CombatMiniGameController.Instance.OnCombatComplete += OnCombatGameComplete;
            CombatMiniGameController.Instance.OnCombatAbort += OnCombatAbort;

            
            // Combat mode is entered before the target is stored, so the target is marked after
            // the weapon is in hand.
            EnterCombatMode();
            SetTarget(target);
        });
    }

    /// <summary>
    /// Removes the handlers that the start callback in OnObjectTargeted subscribed, then leaves
    /// combat.
    /// </summary>
    void OnCombatAbort()
    {
        CombatMiniGameController.Instance.OnCombatRestarted -= OnCombatRestarted;
        CombatMiniGameController.Instance.OnCombatComplete -= OnCombatGameComplete;
        CombatMiniGameController.Instance.OnCombatAbort -= OnCombatAbort;
        ExitCombatMode();
    }

    /// <summary>
    /// The stored result is what Shoot later reads for the aim point and hit zone, after the fire
    /// animation starts.
    /// </summary>
    void OnCombatGameComplete(CombatResult result)
    {
        _combatResult = result;
        _animator.SetBool(AnimationHashIDs.FireBool, true);
    }

    void OnCombatRestarted()
    {
        if (SelectedWeapon == null)
        {
            return;
        }

        // Out of stock, the mini game is stopped and HasAmmo has already raised the ammo-empty
        // handler.
        if (!HasAmmo())
        {
            CombatMiniGameController.Instance.Stop();
            return;
        }

        Debug.Log("<color=red>Combat restarting...</color>");
        EnterCombatMode();
    }

    /// <summary>
    /// Pace examples: walking with force 0.2 gives 0 and 0.6 gives 0.6, or 0.35 in combat. Sneaking
    /// with any force above 0.1 gives 1, or 0.35 in combat.
    /// </summary>
    void UpdateInput(Evolution.IndianHunter.Character.Player.InputBase input)
    {
        if (_inputEnabled == false)
        {
            _motor.Move(0f, 0f, 0f);

            if (IsDriver)
            {
                _drivenObject.Move(0f, 0f, 0f);
            }

            return;
        }

        if (_isInSneakMode == false)
        {
            Pace = input.Force > MIN_PACE_WALK ? input.Force : 0f;
        }
        else
        {
            Pace = input.Force > 0.1f ? 1f : 0f;
        }
        
        if (IsDead == false && _drivenObject == null)
        {
            _motor.Move(input.X, input.Y, Pace);
        }

        if (IsDriver && IsDead == false)
        {
            // The mount receives the raw stick force rather than the pace computed above.
            _drivenObject.Move(input.X, input.Y, input.Force);

            // Animate driven unit.
            _animator.SetFloat(AnimationHashIDs.SpeedFloat, _drivenObject.SpeedNormalized);
        }

        // A move message is sent on every input update, including zero input.
        new ActionData(this, "move", default(ActionState), new Vector2(input.X, input.Y)).Send("TUTORIAL");
    }

    void OnSwipeUp()
    {
        IsInSneakMode = false;
    }

    void OnSwipeDown()
    {
        // Sneaking can start only from the None state, never in combat or other states.
        if (State != CharacterState.None)
            return;

        IsInSneakMode = true;
    }

    void OnSwipeLeft()
    {
        if (Camera == null)
        {
            return;
        }

        EvoCameraController _evoCameraController = Camera as EvoCameraController;
        if (_evoCameraController != null)
        {
            // A swipe left moves the camera to the right side, and a swipe right moves it to the
            // left side.
            _evoCameraController.SetCameraSide(CameraSide.Right);
        }
    }

    void OnSwipeRight()
    {
        if (Camera == null)
        {
            return;
        }

        EvoCameraController _evoCameraController = Camera as EvoCameraController;
        if (_evoCameraController != null)
        {
            _evoCameraController.SetCameraSide(CameraSide.Left);
        }
    }

    void OnClick()
    {
        // Jump mode is entered only while grounded, not already jumping, in the None state and
        // with the Jumping upgrade.
        if (_charController.isGrounded == false || IsInJumpMode == true || State != CharacterState.None || State == CharacterState.Dead || !_hasJumpUpgrade)
            return;

        IsInJumpMode = true;
    }

    private void IgnoreCollision(bool ignore)
    {
        // Pairs every player collider with every mount collider. Colliders disabled at call time
        // are skipped, so they will still collide once enabled.
        Collider[] myColliders = GetComponentsInChildren<Collider>();
        Collider[] driverColliders = _drivenObject.GameObject.GetComponentsInChildren<Collider>();

        for (int i = 0; i < myColliders.Length; ++i)
        {
            for (int j = 0; j < driverColliders.Length; ++j)
            {
                if (myColliders[i].enabled && driverColliders[j].enabled)
                {
                    Physics.IgnoreCollision(myColliders[i], driverColliders[j], ignore);
                }
            }
        }
    }

    /// <summary>
    /// Input stays off while the player slides to the mount point. t grows by 2 per second, so the
    /// approach lasts about half a second. Each frame slerps from the current pose, then sets the
    /// riding flag, the side-specific mount trigger and root motion.
    /// </summary>
    IEnumerator PrepareEmbark()
    {
        DisableCharacterInput();

        var embark = _drivenObject.MountTransform;
        var lerpSpeed = 2f;

        var t = 0f;
        while (t < 1f)
        {
            t += lerpSpeed * Time.deltaTime;

            transform.position = Vector3.Slerp(transform.position, embark.position, t);
            transform.rotation = Quaternion.Slerp(transform.rotation, embark.rotation, t);

            yield return null;
        }

        _animator.SetBool(AnimationHashIDs.IsRidingBool, true);
        _animator.SetTrigger(_drivenObject.EmbarkSide == EmbarkSide.Right ? AnimationHashIDs.MountRightTrigger : AnimationHashIDs.MountLeftTrigger);
        _animator.applyRootMotion = true;
    }

    /// <summary>
    /// Embarking while already riding is ignored. The motor, controller and physics are turned off
    /// before the approach so they do not fight the scripted movement.
    /// </summary>
    void OnEmbark(IDrivable obj)
    {
        if (IsDriver)
        {
            return;
        }

        _drivenObject = obj;
        _motor.enabled = false;
        IgnoreCollision(true);

        _charController.enabled = false;
        rigidbody.isKinematic = true;

        StartCoroutine(PrepareEmbark());
        EvoCameraController _evoCameraController = Camera as EvoCameraController;
        if (_evoCameraController != null)
        {
            _evoCameraController.SetCameraSettings(_drivenObject.CameraSettings);
            _evoCameraController.RetargetInstantly();
        }
    }

    //
    // Animation events
    //

    void OnEmbarkComplete()
    {
        // Parents the player to the seat and resets its local transform. Input comes back only
        // when the camera is an EvoCameraController, and listeners are told riding has started.
        _drivenObject.OnEmbarkComplete(gameObject);
        transform.parent = _drivenObject.DriverSeatTransform;
        
        transform.Reset();
        _animator.applyRootMotion = false;

        EvoCameraController _evoCameraController = Camera as EvoCameraController;
        if (_evoCameraController != null)
        {
            _evoCameraController.SetCameraSettings(_drivenObject.CameraSettings);
            EnableCharacterInput();
            _evoCameraController.ChangeState(CameraState.FollowTarget);
        }

        // Reports true here, since the player is now riding.
        if (_driverStateChanged != null)
            _driverStateChanged(true);
    }

    /// <summary>
    /// Unparents the player and hands movement to the dismount animation through root motion. Input
    /// stays off until OnDisembarkComplete.
    /// </summary>
    void OnDisembark()
    {
        transform.parent = null;
        _animator.applyRootMotion = true;
        _animator.SetBool(AnimationHashIDs.IsRidingBool, false);

        DisableCharacterInput();

        _charController.enabled = true;
    }

    void OnDisembarkComplete()
    {
        // Collision is restored and the mount notified before the reference is cleared, since both
        // steps need _drivenObject.
        IgnoreCollision(false);
        _animator.applyRootMotion = false;

        _drivenObject.OnDisembarkComplete();
        _drivenObject = null;

        EnableCharacterInput();
        _motor.enabled = true;

        // For two seconds after dismounting, the player is kept on top of the ground.
        StartCoroutine(CheckIfPlayerIsFallingThrough(2f));

        EvoCameraController _evoCameraController = Camera as EvoCameraController;
        if (_evoCameraController != null)
        {
            _evoCameraController.SetCameraSettings(CameraSettingsNormal);
            _evoCameraController.ChangeState(CameraState.FollowTarget);
        }

        if (_driverStateChanged != null)
            _driverStateChanged(false);
    }

    /// <summary>
    /// Mounts at once without the approach. Unlike OnEmbark, input is not disabled and the
    /// rigidbody is not made kinematic.
    /// </summary>
    public void EmbarkImmediately(IDrivable obj)
    {
        if (IsDriver || obj == null)
            return;

        _drivenObject = obj;

        // Ignore collider
        IgnoreCollision(true);

        _animator.SetTrigger(AnimationHashIDs.ForceMountTrigger);
        _animator.SetBool(AnimationHashIDs.IsRidingBool, true);
        _motor.enabled = false;
        _charController.enabled = false;

        transform.parent = obj.DriverSeatTransform;
        transform.ResetLocalValues();

        _drivenObject.OnEmbarkComplete(gameObject);

        EvoCameraController _evoCameraController = Camera as EvoCameraController;
        if (_evoCameraController != null)
        {
            _evoCameraController.SetCameraSettings(_drivenObject.CameraSettings);
            _evoCameraController.ChangeState(CameraState.FollowTarget);
        }
    }

    IEnumerator CheckIfPlayerIsFallingThrough(float seconds)
    {
        var t = 0f;
        // The mask covers every layer except the player's own, so the ray ignores the player's
        // colliders.
        int layerMask = 1 << gameObject.layer;
        layerMask = ~layerMask;

        while (t < seconds)
        {
            t += Time.deltaTime*Time.timeScale;

            RaycastHit hit;
            // Casts from one controller height above the position down across that height. With
            // height 2, any ground between the head and the feet lifts the player to 0.06 above
            // the hit along its normal.
            if (Physics.Raycast(transform.position+Vector3.up*_charController.height, Vector3.down, out hit, _charController.height, layerMask))
            {
                transform.position = hit.point+hit.normal*0.06f;
                yield return -1;
            }

            yield return null;
        }
    }

    #endregion
}
