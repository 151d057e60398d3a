/*
 * Base behaviour for hunted animals whose body is split into head, chest and remaining hit zones.
 * A hit enters through WeWereHit, which applies a one-second cooldown and calls _Wound. _Wound
 * subtracts zone-scaled weapon damage, awards hunt points and raises LifeChanged, and WeWereHit
 * then calls Die when life reaches zero. Die strips the AI, sense and sound components, raises
 * AnimalDied, calls vultures and increments web-service kill counters that can unlock items. The
 * ITargetable part lets the player target the animal: OnClick messages the player object, Mark and
 * Unmark swap the mesh material, and Update animates a rim colour while marked.
 */
using System;
using System.Collections.Generic;
using Evolution.IndianHunter;
using Evolution.IndianHunter.Character;
using Evolution.IndianHunter.Character.NPC;
using Evolution.IndianHunter.Character.Player;
using Evolution.IndianHunter.Web;
using Evolution.IndianHunter.World.Items;
using Evolution.World;
using UnityEngine;

using Random = UnityEngine.Random;

public class NPCBaseWithBodyParts : WaypointAbility, ITargetable
{
    public bool CanBeTargeted = true;

    /// <summary>
    /// Sampled with Time.time in AnimateMaterial to blend ColorA into ColorB. The keys rise from 0
    /// to 1 at 0.5 and fall back to 0 at 1.
    /// </summary>
    public AnimationCurve ColorTransition = new AnimationCurve(
        new Keyframe(0, 0f),
        new Keyframe(0.5f, 1f),
        new Keyframe(1, 0f)
        );

    public Color ColorA = Color.red;
    public Color ColorB = Color.white;

    /// <summary>
    /// Scaled by the chosen difficulty in Awake, which then copies the result into
    /// OriginalLifepoints. For example, 12 with a health factor of 1.5 becomes 18 for both.
    /// </summary>
    public int Lifepoints = 12;
    public int OriginalLifepoints = 12;

    /// <summary>
    /// Static, so it affects every animal at once; _Wound reads it on each counted hit.
    /// </summary>
    public static bool OneHitDeath;

    public List<GameObject> CollisionBodyPartsHead;
    public List<GameObject> CollisionBodyPartsChest;
    public List<GameObject> CollisionBodyPartsRest;

    public GameObject HitSpearPrefab;
    public bool VisualizeBodyParts;
    public Material HitZonesMaterial;

    public AudioClip WeaponHitSound;
    public Shader ShaderMarked;

    /// <summary>
    /// Set by the first wound and never cleared in this class. Once it is true, TurnColliderOn can
    /// no longer switch hit colliders off.
    /// </summary>
    protected bool _IsWounded;

    /// <summary>
    /// Hunt points awarded per lifepoint actually removed.
    /// </summary>
    protected int _PointsForTP = 50;

    private Action _AnimalDied;
    private Material _materialUnmarked;
    private GameObject _mainMesh;

    public event Action AnimalDied
    {
        add { _AnimalDied += value; }
        remove { _AnimalDied -= value; }
    }

    public bool IsDead
    {
        // Life can go below zero, so any value at or under 0 counts as dead.
        get { return this.Lifepoints <= 0; }
    }

    private Action<int> _lifeChanged;

// ReSharper disable AssignNullToNotNullAttribute
    public event Action<int> LifeChanged
// ReSharper restore AssignNullToNotNullAttribute
    {
        add { _lifeChanged += value; }
        remove { _lifeChanged -= value; }
    }

    private Action<bool> _objectTargeted;

    public event Action<bool> ObjectTargeted
    {
        add { _objectTargeted += value; }
        remove { _objectTargeted -= value; }
    }

    private float _LastTimeHit;
    private bool _VisualizeBodyPartsOldState;
    private Material _OriginalMaterial;

    protected override GameObject GetLead()
    {
        return null;
    }

    protected override void FindLead()
    {

    }

    protected override Evolution.IndianHunter.Character.NPC.BisonWaypoint GetNextWaypointFromHere()
    {
        var theNextWayPoint = this.GetANearWaypointFromHere(this.transform.position);
        return theNextWayPoint;
    }

    protected override float GetMinMaxWaypointWaitTime(bool isMin)
    {
        return 0;
    }

    protected override void DestinationReached(BisonWaypoint theWayPoint)
    {
    }

    public BisonWaypoint GetNextWanderWaypoint()
    {
        return this.GetNextWaypointFromHere();
    }

    public void TurnOnColliders(bool on)
    {
        foreach (var coll in CollisionBodyPartsHead)
        {
            TurnColliderOn(on, coll);
        }
        foreach (var coll in CollisionBodyPartsChest)
        {
            TurnColliderOn(on, coll);
        }
        foreach (var coll in CollisionBodyPartsRest)
        {
            TurnColliderOn(on, coll);
        }
    }

    private void TurnColliderOn(bool on, GameObject gameObject)
    {
        if (gameObject != null)
        {
            Collider c = gameObject.GetComponent<Collider>();
            if (c != null)
            {
                // The condition reduces to on || !_IsWounded: enabling always happens, while
                // disabling happens only while unwounded.
                if (on || !on && !_IsWounded)
                {
                    c.enabled = on;
                }
            }
        }
    }

    public void SwitchHitCollidersToDeadmode(bool on)
    {
        foreach (var coll in CollisionBodyPartsHead)
        {
            SwitchColliderToDeadmode(on, coll);
        }
        foreach (var coll in CollisionBodyPartsChest)
        {
            SwitchColliderToDeadmode(on, coll);
        }
        foreach (var coll in CollisionBodyPartsRest)
        {
            SwitchColliderToDeadmode(on, coll);
        }
    }

    private void SwitchColliderToDeadmode(bool deadModeOn, GameObject gameObject)
    {
        if (gameObject != null)
        {
            Collider c = gameObject.GetComponent<Collider>();
            if (c != null)
            {
                // Dead mode makes the hit colliders solid, and leaving it turns them back into
                // triggers.
                c.isTrigger = !deadModeOn;
            }
        }
    }

    /// <summary>
    /// The hit point arrives in the body part's local space and is converted to world space. The
    /// position is set before parenting, and Unity keeps the world position when the parent
    /// changes, so the spear stays on the hit point. Its local rotation is built from the given
    /// direction. Nothing is created when wasSaved is false.
    /// </summary>
    protected void _AttachSavedWeaponToNPC(Quaternion theWeaponsRotation, Vector3 theWeaponsDirection, GameObject theHitBodyPart, Vector3 thePointInLocalSpace, bool wasSaved)
    {
        if (wasSaved)
        {
            // Create new arrow
            GameObject spearInstance = Instantiate(HitSpearPrefab) as GameObject;
            spearInstance.transform.position = theHitBodyPart.transform.localToWorldMatrix.MultiplyPoint(thePointInLocalSpace);
            // attach weapon to body part
            spearInstance.transform.parent = theHitBodyPart.transform;
            spearInstance.transform.localRotation = Quaternion.LookRotation(theWeaponsDirection);
        }
    }

    private void _CallVultureToPosition(Vector3 deadAnimalPosition)
    {
        // Looked up by name on every death; without that object or its component, no vultures
        // appear.
        GameObject vultureEmitter = GameObject.Find("*VultureEmitter");
        if (vultureEmitter != null)
        {
            // ReSharper disable once UseNullPropagation
            VultureEmitter v = vultureEmitter.GetComponent<VultureEmitter>();
            if (v != null)
            {
                v.CreateVulturesForDeadAnimalAt(deadAnimalPosition);
            }
        }
    }

    protected virtual void Die()
    {
        // Captured before any components are removed.
        Vector3 deadAnimalPosition = this.gameObject.transform.position;
        this.gameObject.GetComponent<NpcCharacter>().State = CharacterState.Dead;
        Destroy(this.gameObject.GetComponent<RandomSoundPlayer>());
        Destroy(this.gameObject.GetComponent<NPCAnimationController>());
        // LocalAvoidance is switched on with responability set to 0, after the sound and animation
        // controllers have been destroyed.
        this.gameObject.GetComponent<LocalAvoidance>().enabled = true;
        this.gameObject.GetComponent<LocalAvoidance>().responability = 0f;
        this.SwitchHitCollidersToDeadmode(true);
        // Each sense's visuals are removed before the sense component itself is destroyed below.
        if (this.gameObject.GetComponent<NPCSmellSense>() != null)
        {
            this.gameObject.GetComponent<NPCSmellSense>().DestroyVisuals();
        }
        if (this.gameObject.GetComponent<NPCHearSense>() != null)
        {
            this.gameObject.GetComponent<NPCHearSense>().DestroyVisuals();
        }
        if (this.gameObject.GetComponent<NPCSeeSense>() != null)
        {
            this.gameObject.GetComponent<NPCSeeSense>().DestroyVisuals();
        }
        Destroy(this.gameObject.GetComponent<NPCSmellSense>());
        Destroy(this.gameObject.GetComponent<NPCHearSense>());
        Destroy(this.gameObject.GetComponent<NPCSeeSense>());
        // Only the first CapsuleCollider found in this object or its children is destroyed.
        Destroy(this.gameObject.GetComponentInChildren<CapsuleCollider>());

        // AnimalDied subscribers run before the BehaveLikeWanted coroutine is stopped and before
        // vultures are called.
        if (_AnimalDied != null)
        {
            _AnimalDied();
        }

        // Stopping by name affects only a coroutine started through the string overload.
        this.StopCoroutine("BehaveLikeWanted");

        _CallVultureToPosition(deadAnimalPosition);
        // Each call increments its counter only when the animal type's name starts with the
        // prefix. A single death can therefore increment both a group counter here and the
        // per-type counter below.
        CheckUnlockCondition("Bison", 10, "avatar_a_pants_all_03_01");
        CheckUnlockCondition("Wapiti", 10, "avatar_a_pinny_all_02_01");
        CheckUnlockCondition("Grizzly", 1, "avatar_a_warshirt_all_03_01");
        // The counter key is the animal type name followed by _KILLED. A returned value of 100 or
        // more unlocks the shoulder item, whereas CheckUnlockCondition requires strictly more than
        // its amount.
        IHWebserviceManager.Instance.AddValue(_Character.AnimalType + "_KILLED", "1", "USERDATA", (pair) =>
        {
            if (int.Parse(pair.Value) >= 100)
            {
                IHWebserviceManager.Instance.Inventory.AddUnlockedItem("avatar_a_shoulder_all_04_01");
            }
        });
    }


    /// <summary>
    /// The item is unlocked inside the web-service callback when the returned counter value is
    /// greater than amount, for example 11 for an amount of 10. The check repeats on every later
    /// matching kill.
    /// </summary>
    private void CheckUnlockCondition(string AnimalGroupPrefix, int amount, string ItemToUnlock)
    {
        if (_Character.AnimalType.ToString().StartsWith(AnimalGroupPrefix))
        {
            IHWebserviceManager.Instance.AddValue(AnimalGroupPrefix + "_KILLED", "1", "USERDATA", pair =>
            {
                Debug.Log("Return in CHeckUNlockConsdition");
                if (int.Parse(pair.Value) > amount)
                {
                    IHWebserviceManager.Instance.Inventory.AddUnlockedItem(ItemToUnlock);
                }
            });
        }
    }

    // ReSharper disable once StyleCop.SA1202
    public virtual bool WeWereHit(GameObject theHitBodyPart, GameObject theCollider, Vector3 thePoint, Vector3 direction)
    {
        // A null body part is rejected without starting the cooldown.
        if (theHitBodyPart == null)
            return false;

        // The parent of the hit body part; a parent tagged Horses is reported as friendly fire.
        var player = theHitBodyPart.transform.parent.gameObject;

        var hasBeenHit = false;
        // Hits within one second of the last counted hit are ignored and return false. For
        // example, hits at 3.0 s and 3.8 s count once, while a further hit at 4.1 s counts.
        if (Time.time - this._LastTimeHit > 1.0f)
        {
            hasBeenHit = true;
            this._LastTimeHit = Time.time;

            if(player != null && player.tag=="Horses")
            {
                StateManager.SetFriendlyFire(player);
            }
            this._Wound(theHitBodyPart);
            
            // The hit sound replaces the clip on this object's audio source and plays only if the
            // source is enabled.
            if (this.WeaponHitSound != null && this.audio != null)
            {
                this.audio.clip = this.WeaponHitSound;
                var audioIsEnabled = this.audio.enabled;
                if (audioIsEnabled)
                {
                    this.audio.Play();
                }
            }

            // Die runs only for a counted hit that brings life to 0 or below.
            if (Lifepoints <= 0)
            {
                Die();
            }
        }

        return hasBeenHit;
    }

    protected virtual void _AddPoints(int points)
    {
        StateManager.LevelStates.HuntPoints += points;
    }

    /// <summary>
    /// Damage comes from the weapon the player currently has selected, not from the object that did
    /// the hitting.
    /// </summary>
    protected virtual void _Wound(GameObject theHitBodyPart)
    {
        PlayerCharacter player = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerCharacter>();

        var hitTypeFromPlayersSelectedWeapon = ItemLibrary.GetType(player.SelectedWeapon);
        WeaponStats painPerHitBodyPart = REFACTOR_LEGACY_TODO.GetWeaponStats(hitTypeFromPlayersSelectedWeapon);
            
        this._IsWounded = true;
        int oldLife = Lifepoints;
        // Subtracted before the zone damage, so life drops far below zero in one hit.
        if (OneHitDeath)
            Lifepoints -= 1500000000;

        // The head takes full damage, the chest half, and any other part, including one in no
        // list, 35 percent, truncated. For example, damage 10 removes 10, 5 or 3.
        if (CollisionBodyPartsHead.Contains(theHitBodyPart))
        {
            Lifepoints -= (int)(painPerHitBodyPart.damage * 1.0);
        }
        else if (CollisionBodyPartsChest.Contains(theHitBodyPart))
        {
            Lifepoints -= (int)(painPerHitBodyPart.damage * 0.5);
        }
        else
        {
            Lifepoints -= (int)(painPerHitBodyPart.damage * 0.35);
        }
        // Points count only life actually lost. For example, 12 life and a chest hit of 5 leave 7,
        // so 5 is lost and 250 points are awarded. With OneHitDeath all 12 count for 600 points,
        // while Lifepoints itself stays far negative.
        var newLife = Lifepoints < 0 ? 0 : Lifepoints;
        var hitPointsNumber = oldLife - newLife;

        Debug.Log(newLife + "," + oldLife + "," + Lifepoints + "," + hitPointsNumber);
        _AddPoints(hitPointsNumber * this._PointsForTP);

        // LifeChanged receives the raw Lifepoints, which may be negative.
        if (_lifeChanged != null)
        {
            _lifeChanged(Lifepoints);
        }
    }

    /// <summary>
    /// Stores the current material when switching to HitZonesMaterial and restores it when
    /// switching back. Does nothing without a skinned mesh or a hit-zone material.
    /// </summary>
    private void _VisualizeBodyParts()
    {
        SkinnedMeshRenderer skin = this.gameObject.GetComponentInChildren<SkinnedMeshRenderer>();
        if (skin != null && this.HitZonesMaterial != null)
        {
            if (VisualizeBodyParts == true)
            {
                _OriginalMaterial = skin.material;
                skin.material = HitZonesMaterial;
            }
            else
            {
                skin.material = _OriginalMaterial;
            }
        }
    }

    private SkinnedMeshRenderer FindSkinnedMeshRendererInHierarchy()
    {
        return this.GetComponentInChildren<SkinnedMeshRenderer>();
    }

    /// <summary>
    /// Only NPCs returned by FindObjectsOfType, which are active ones, are affected.
    /// </summary>
    public static void SwitchAllBodyPartCharacterControllerOnOff(bool isOn)
    {
        var npcList = FindObjectsOfType(typeof(NPCBaseWithBodyParts)) as NPCBaseWithBodyParts[];
        if (npcList != null)
        {
            foreach (NPCBaseWithBodyParts npc in npcList)
            {
                if (npc != null)
                {
                    // ReSharper disable once UseNullPropagation
                    var characterController = npc.GetComponent<CharacterController>();
                    if (characterController != null)
                    {
                        characterController.detectCollisions = isOn;
                    }
                }
            }
        }
    }

    public static void TurnOnAllColliders(bool on)
    {
        var npcList = FindObjectsOfType(typeof(NPCBaseWithBodyParts)) as NPCBaseWithBodyParts[];
        if (npcList != null)
        {
            foreach (NPCBaseWithBodyParts npc in npcList)
            {
                if (npc != null)
                {
                    npc.TurnOnColliders(on);
                }
            }
        }
    }

    /// <summary>
    /// The loop does not stop at a match, so with duplicate names the last match is returned.
    /// Returns null when there is no match or the list is null.
    /// </summary>
    protected static GameObject _FindBodyPart(string name, List<GameObject> theContainer)
    {
        GameObject foundObject = null;
        if (theContainer != null)
        {
            foreach (GameObject colPart in theContainer)
            {
                if (colPart != null)
                {
                    if (colPart.name == name)
                    {
                        foundObject = colPart;
                    }
                }
            }
        }
        return foundObject;
    }

    private void AnimateMaterial()
    {
        if (this._mainMesh == null) return;
        // The rim colour is written to the mesh's material instance on each Update while marked.
        float t = this.ColorTransition.Evaluate(Time.time);
        var color = Color.Lerp(ColorA, ColorB, t);
        this._mainMesh.renderer.material.SetColor("_RimColor", color);
    }

    protected override void Awake()
    {
        base.Awake();
        this.Lifepoints = (int)(this.Lifepoints * Difficulty.Chosen.HealthPoints);
        this.OriginalLifepoints = this.Lifepoints;
        // Falls back to this transform when no child named Center exists; GetHitzone uses it as
        // the default target point.
        this.Center = this.transform.Find("Center") ?? this.transform;
        var skin = this.FindSkinnedMeshRendererInHierarchy();
        if (skin != null)
        {
            this._mainMesh = skin.gameObject;
            // The shared material is kept unmodified; it serves as the template for the marked
            // copy and is restored in Unmark.
            this._materialUnmarked = this._mainMesh.renderer.sharedMaterial;

            if (this.ShaderMarked == null)
            {
                this.ShaderMarked = Shader.Find("Rim Shaders/Diffuse");
            }
        }
    }

    protected virtual void Update()
    {
        // The material swap runs only when the flag changes, so it can be toggled at runtime.
        if (this.VisualizeBodyParts != this._VisualizeBodyPartsOldState)
        {
            this._VisualizeBodyParts();
            this._VisualizeBodyPartsOldState = this.VisualizeBodyParts;
        }

        if (IsMarked)
        {
            this.AnimateMaterial();
        }
    }

    private Action _destroyed;

    public event Action Destroyed
    {
        add { _destroyed += value; }
        remove { _destroyed -= value; }
    }
    /// <summary>
    /// Raises Destroyed when Unity destroys this component.
    /// </summary>
    private void OnDestroy()
    {
        if (this._destroyed != null)
        {
            this._destroyed();
        }
    }

    #region ITargetable

    public Transform Center { get; private set; }

    public bool IsMarked { get; private set; }

    public virtual bool IsInRange(float maxDistance, Vector3 fromPos)
    {
        // Comparing squared lengths avoids a square root; for example, a range of 10 and a
        // distance of 9 compare 81 < 100.
        return (this.transform.position - fromPos).sqrMagnitude < (maxDistance * maxDistance);
    }

    /// <summary>
    /// Ignored for untargetable, dead or already marked animals. Otherwise the player object
    /// receives OnObjectTargeted with this instance.
    /// </summary>
    public virtual void OnClick()
    {
        if (!CanBeTargeted || IsDead || IsMarked)
        {
            return;
        }

        var player = GameObject.FindGameObjectWithTag("Player");
        if (player == null)
        {
            Debug.LogWarning(this.GetType().Name.ToUpper()
                                              + ": Could not find player!");
            return;
        }
        Debug.Log("Sending Object TargetedMessage");
        player.SendMessage("OnObjectTargeted", this);
    }

    public virtual void Mark()
    {
        // ObjectTargeted is raised even when there is no mesh to highlight.
        this.IsMarked = true;
        if (_objectTargeted != null)
        {
            _objectTargeted(IsMarked);
        }

        if (_mainMesh == null)
        {     // no material to use
            return;
        }

        if (this.ShaderMarked != null)
        {   //oder default nehmen ... event. mach aber keinen Sinn, da dann das "unbemarkte" NPC im Bemarkthighlight erscheint
            // A copy of the unmarked material gets the marked shader, so the shared material stays
            // intact for Unmark.
            var instance = Instantiate(this._materialUnmarked) as Material;
            instance.shader = ShaderMarked;
            _mainMesh.renderer.material = instance;
        }

        // Each Mark call creates a new lifebar instance and passes it this transform through Init;
        // Mark itself does not check IsMarked.
        var godPrefab = Resources.Load<GameObject>("Prefabs/UI/Lifebar");
        if (godPrefab != null)
        {
            var god = (GameObject)Instantiate(godPrefab);
            god.SendMessage("Init", this.transform, SendMessageOptions.DontRequireReceiver);
        }
        else
        {
            Debug.Log("Could not find prefab for lifebar");
        }
    }

    public virtual void Unmark()
    {
        // Restores the shared unmarked material; the lifebar created in Mark is not touched here.
        this.IsMarked = false;
        if (_objectTargeted != null)
        {
            _objectTargeted(IsMarked);
        }

        if (_mainMesh != null)
        {
            _mainMesh.renderer.material = this._materialUnmarked;
        }
    }

    public Transform Transform
    {
        get { return this.transform; }
    }

    /// <summary>
    /// Returns the squared distance, so callers must compare it against squared values; for
    /// example, an offset of (3, 0, 4) gives 25.
    /// </summary>
    public virtual float GetDistance(Vector3 fromPos)
    {
// ReSharper disable once ArrangeThisQualifier
        return (this.transform.position - fromPos).sqrMagnitude;
    }

    /// <summary>
    /// ONE maps to the head parts, TWO to the chest and FOUR to the rest. Null entries are skipped,
    /// so the array can be empty. Any other value yields only the Center position.
    /// </summary>
    public virtual Vector3[] GetHitzone(Hitzone hitzone)
    {
        List<Vector3> positions = new List<Vector3>();
        switch (hitzone)
        {
            case Hitzone.FOUR:
                foreach (var part in this.CollisionBodyPartsRest)
                {
                    if (part != null)
                    {
                        positions.Add(part.transform.position);
                    }
                }
                return positions.ToArray();

            case Hitzone.TWO:
                foreach (var part in this.CollisionBodyPartsChest)
                {
                    if (part != null)
                    {
                        positions.Add(part.transform.position);
                    }
                }
                return positions.ToArray();

            case Hitzone.ONE:
                foreach (var part in this.CollisionBodyPartsHead)
                {
                    if (part != null)
                    {
                        positions.Add(part.transform.position);
                    }
                }
                return positions.ToArray();
        }

        return new[] {  this.Center.position };
    }

    #endregion
}
