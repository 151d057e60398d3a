/*
 * Adds sensing, hit notification and corpse creation for animals on top of NPCBaseWithBodyParts.
 * The see, hear and smell callbacks all take the same path: they remember who was sensed, raise
 * PlayerSensed and then set foeNoticed. WeWereHit lets the base class handle the hit and then
 * raises GotHit. When an animal dies in one of the three regions checked in Die, its GameObject is
 * turned into a harvestable corpse before the base death logic runs.
 */
using System;
using Evolution.IndianHunter;
using Evolution.IndianHunter.Character.NPC;
using Evolution.IndianHunter.Web;
using Evolution.IndianHunter.World.Items;
using Evolution.IndianHunter.World.Resources;
using Evolution.IndianHunter.Types;
using UnityEngine;
using Random = UnityEngine.Random;

public class AnimalExtension :
    NPCBaseWithBodyParts,
    ISeeSenseCallback,
    IHearSenseCallback,
    ISmellSenseCallback
{
    public BisonWaypoint HidingPlace;
    protected float _LastNoticeTimeStamp;
    protected bool foeNoticed;
    public string GroupIdentifier;
    /// <summary>
    /// Fetched in Awake from the same GameObject after the base initialisation has run.
    /// </summary>
    protected NpcCharacter NPCPart;
    public GameObject lastNoticedFoe;

    private Action _PlayerSensed;

    private Action _GotHit;

    public event Action PlayerSensed
    {
        add { _PlayerSensed += value; }
        remove { _PlayerSensed -= value; }
    }

    public event Action GotHit
    {
        add { _GotHit += value; }
        remove { _GotHit -= value; }
    }

    protected override void Awake()
    {
        // Set before base.Awake, so the flag is already in place while the base classes
        // initialise. base.Awake also scales Lifepoints by the chosen difficulty.
        this.DontBehaveLikeWanted = true;
        base.Awake();
        this.AddWaypointsToContainer(this.WayPointTagName);
        this.NPCPart = this.gameObject.GetComponent<NpcCharacter>();
    }

    /// <summary>
    /// Forwards to the base Update so the hit-zone visualisation toggle and the marked-material
    /// animation keep running.
    /// </summary>
    protected void Update()
    {
        base.Update();
    }


    /// <summary>
    /// PlayerSensed handlers run before foeNoticed is set. They therefore see the new
    /// lastNoticedFoe but still the previous foeNoticed value. HasSmelled and HasHeard repeat the
    /// same three steps.
    /// </summary>
    public void HasSeen(GameObject who) // ISeeSense Methode
    {
        this.lastNoticedFoe = who;
        if (this._PlayerSensed != null)
        {
            this._PlayerSensed();
        }
        this.foeNoticed = true;
    }

    public void HasSmelled(GameObject who) // ISmellSense Methode
    {
        this.lastNoticedFoe = who;
        if (this._PlayerSensed != null)
        {
            this._PlayerSensed();
        }
        this.foeNoticed = true;
    }

    public void HasHeard(GameObject who) // IHearSense Methode
    {
        this.lastNoticedFoe = who;
        if (this._PlayerSensed != null)
        {
            this._PlayerSensed();
        }
        this.foeNoticed = true;
    }

    protected override void DestinationReached(BisonWaypoint theWayPoint)
    {
    }

    /// <summary>
    /// GotHit is raised after the base handling whatever it returned. It therefore also fires for
    /// hits that the one-second cooldown ignored, and after Die has already run for a fatal hit.
    /// </summary>
    public override bool WeWereHit(GameObject theHitBodyPart, GameObject theCollider, Vector3 thePoint, Vector3 direction)
    {
        // ReSharper disable once InconsistentNaming
        var returnZuWem = base.WeWereHit(theHitBodyPart, theCollider, thePoint, direction);
        if (this._GotHit != null)
        {
            this._GotHit();
        }
        return returnZuWem;
    }

    protected override void _Wound(GameObject theHitBodyPart)
    {
        var weaponStats = REFACTOR_LEGACY_TODO.GetWeaponStats(IH_ItemType.WEAPON_Arrow);

        // ReSharper disable once RedundantBaseQualifier
        base._Wound(theHitBodyPart);
    }

    protected override void Die()
    {
        // Seeded from whole seconds of play time, so two deaths within the same second get the
        // same random sequence for the corpse Id.
        Random.seed = (int) Time.time;

        if (StateManager.LevelStates.Level == Level.Region_01 ||
            StateManager.LevelStates.Level == Level.Region_02 ||
            StateManager.LevelStates.Level == Level.Region_03)
        {
            // Amount scales with the difficulty-adjusted starting life, and HarvestingTime is that
            // product times a further factor, truncated. Id multiplies a random value in 0..49999
            // by the truncated (x + y) * 12 of the position; for example, x + y = 10.3 gives 123.
            // Id is 0 when either factor is 0 and negative for negative positions. StartTime and
            // SpawnTime both take the current Unix time.
            var harvestableInfo = new HarvestableInfo()
            {
                Position = this.transform.position,
                Rotation = this.transform.rotation,
                Id = Random.Range(0, 50000) * (int)((transform.position.x + transform.position.y) * 12),
                Level = StateManager.LevelStates.Level.LevelID,
                HType = HarvestableType.Animal,
                Amount = (int)(this.OriginalLifepoints * ResourceManager.AmountLifepointFactor),
                Stage = HarvestStage.Skin,
                Resource = ResourceManager.Instance.GetResourceType(HarvestableType.Animal, this._Character.AnimalType, HarvestStage.Skin),
                HarvestingTime = (int)(this.OriginalLifepoints * ResourceManager.AmountLifepointFactor *
                                                     ResourceManager.HarvestingTimeFactor),
                AnimalType = this._Character.AnimalType,
                StartTime = ResourceManager.Instance.GetUnixTime(),
                SpawnTime = ResourceManager.Instance.GetUnixTime(),
            };

            // disable or remove all components for corpses
            var monoBehaviourComponents = this.GetComponents<MonoBehaviour>();
            // Seeker, LocalAvoidance and NpcCharacter are kept and only disabled; base.Die later
            // sets NpcCharacter's state and re-enables LocalAvoidance. Every other MonoBehaviour,
            // this one included, is destroyed. Unity performs that destruction after the current
            // frame's update, so base.Die below still runs.
            foreach (var monoBehaviourComponent in monoBehaviourComponents)
            {
                if (monoBehaviourComponent is Seeker || monoBehaviourComponent is LocalAvoidance || monoBehaviourComponent is NpcCharacter)
                {
                    monoBehaviourComponent.enabled = false;
                }
                else
                {
                    GameObject.Destroy(monoBehaviourComponent);
                }
            }

            // Every collider in the hierarchy, including the hit-zone colliders, is switched off
            // so the corpse stops colliding.
            foreach (var coll in GetComponentsInChildren<Collider>())
            {
                coll.enabled = false;
            }

            // The corpse info is applied and registered with ResourceManager only if the
            // Harvestable component was actually added.
            var c = this.gameObject.AddComponent(typeof(Harvestable)) as Harvestable;
            if (c != null)
            {
                c.SetInfo(harvestableInfo);
                Debug.Log("Building New Info: " + harvestableInfo);
                ResourceManager.Instance.AddAnimalCorpse(harvestableInfo);
                ResourceManager.Instance.Capacities.UpdateForInfo(harvestableInfo);
                Debug.Log("Added an HarvestableInfo to: " + StateManager.LevelStates.Level);
            }
        }

        // Base death handling runs in every level; in the three regions it runs after the corpse
        // setup.
        base.Die();
    }
}
