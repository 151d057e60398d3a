using System;
using System.Linq;

using Evolution.Components.Character.Items;
using Evolution.Equipment;
using Evolution.IndianHunter.Web;
using Evolution.Quests;

using UnityEngine;

namespace Evolution.IndianHunter.Character.Player
{
    /// <summary>
    /// Generic class for Player Characters
    /// </summary>
    [AddComponentMenu("! EVO !/Alive/Player")]
    public abstract class PlayerCharacter : CharacterBase
    {
        #region Public fields

        public float WindEffectStrength = 0.45f;

        /// <summary>
        /// First person camera
        /// </summary>
        public CameraControllerBase Camera;

        /// <summary>
        /// The equipment slots in this <see langword="Player"/>
        /// </summary>
        public CharacterEquipmentSlots EquipmentSlots;

        /// <summary>
        /// The <see langword="Transform"/> of this <see langword="Player"/> particles. The special particles are place like feather on the point etc.
        /// </summary>
        public Transform theParticlesTransform;

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets flag value. When true the combat routines are enabled otherwise false
        /// </summary>
        /// <value>The is combat enabled.</value>
        public bool IsCombatEnabled { get; set; }

        #endregion

        /// <summary>
        /// Constructor default
        /// </summary>
        public PlayerCharacter()
        {
            //Setting speed movement
            MovementRun = 0.95f;
            MovementWalk = 0.6f;
        }

        #region CharacterBase override methods

        /// <summary>
        /// The method called on creation of the object.
        /// </summary>
        protected override void Awake()
        {
            // Registering before base.Awake() lets code run by the base class, and any other
            // object reading these shared slots, already see this player as the current one.
            EvoApplication.PlayerCharacter = this;
            StateManager.CurrentPlayerCharacter = this;
            base.Awake();

            // Without level states or a level there is nothing to look up, so no quest is added or
            // started; the base setup above still runs.
            if (StateManager.LevelStates == null)
                return;
            if (StateManager.LevelStates.Level == null)
                return;

            if (Quests != null)
            {
                Quests.Add(QuestLibrary.GetItem(StateManager.LevelStates.Level));
                // Only the first quest is started; if the list already held entries before this
                // Add, the level quest is not the one started.
                Quests.First().Start();
            }
        }

#endregion

        #region HandleAmmoEmpty event

        /// <summary>
        /// Gets or sets the <see langword="event"/> of the flag in the exactly moment when all launched projectiles of this <see langword="PlayerCharacter"/> loses it own force
        /// </summary>
        /// <value>The handle hunting weapon.</value>
        public event Action<WeaponInfo.WeaponClassification> HandleAmmoEmpty
        {
            // The accessors forward to _AmmoEmpty, so subscribers are stored in that delegate
            // field and it is what raises the event.
            add
            {
                _AmmoEmpty += value;
            }

            remove
            {
                _AmmoEmpty -= value;
            }
        }

        #endregion

        #region Other method

        /// <summary>
        /// Initialization for all weapons and items this <see langword="PlayerCharacter"/> have
        /// </summary>
        protected void InitEquipment()
        {
            EquipmentWearable wearable;
            // The wearable set follows the player's clan from the web service manager; any clan
            // outside these three gets the Lakota set.
            switch (IHWebserviceManager.Instance.Clan)
            {
                case Clan.Lakota:
                    wearable = EquipmentWearable.Lakota;
                    break;
                case Clan.Pawnee:
                    wearable = EquipmentWearable.Pawnee;
                    break;
                case Clan.Comanche:
                    wearable = EquipmentWearable.Comanche;
                    break;
                default:
                    Debug.LogWarning("No clan found for Equipment Wearable, use Lakato as default");
                    wearable = EquipmentWearable.Lakota;
                    break;
            }
            // A new slots object replaces whatever EquipmentSlots held, including one assigned in
            // the inspector, so items attached earlier are not carried over.
            EquipmentSlots = new CharacterEquipmentSlots(transform, wearable);
            var wearables = IHWebserviceManager.Instance.AttachedEquipmentItems;
            // The player's own attached items go on together with the defaults, after the slots
            // were built for this transform and clan set.
            EquipmentSlots.AttachUserAndDefaultItems(wearables);
        }

        #endregion

        #region Abstract methods

        /// <summary>
        /// Disable input for player character;I use this method for get access of whole screen for gameplay option show, like a stats, restart etc.
        /// </summary>
        public abstract void DisableCharacterInput();

        /// <summary>
        /// Restore/enable input for player character
        /// </summary>
        public abstract void EnableCharacterInput();

        #endregion
    }
}
