/*
 * A UI component tied to one weapon type: clicking it makes the current player character select
 * that weapon, then sends a one-shot "weaponContextClicked" action to "GUIINVISIBLE". Its Visible
 * flag is cleared when the player's selected weapon changes, or by InternalUpdate once more than
 * three seconds pass after it was last shown. When the player character is replaced, it moves its
 * selected-weapon subscription from the old character to the new one.
 */
using UnityEngine;
using Evolution.Components.Character.Items;
using Evolution.IndianHunter;
using Evolution.Components.Character;
using Evolution;

using Player = Evolution.IndianHunter.Character.Player;

public class WeaponContextBehaviour : MonoBehaviour {
        private WeaponInfo _weapon;
        private float _time;

        public bool Visible = false;
        public IH_ItemType WeaponType;

        private bool active = false;
        void OnDestroy()
        {
            EvoApplication.PlayerCharacterChanged -= HandlePlayerCharacterChanged;
        }

        void Awake()
        {
            // WeaponType must already be set, as in the Editor, before Awake runs; the cast gives
            // null if the item is not a WeaponInfo.
            _weapon = ItemLibrary.GetItem(WeaponType) as WeaponInfo;
            EvoApplication.PlayerCharacterChanged += HandlePlayerCharacterChanged;
        }

        public void HandleTargetClicked()
        {
                REFACTOR_LEGACY_TODO.ButtonClicked();
                ((Player.PlayerCharacter)EvoApplication.PlayerCharacter).SelectedWeapon = _weapon;
            ActionData actionData = new ActionData(this, "weaponContextClicked", ActionState.Once, null);
                actionData.Send("GUIINVISIBLE");
        }

        private void HandlerSelectedWeaponButtonClicked()
        {
            if (active)
            {
                REFACTOR_LEGACY_TODO.ButtonClicked();
                if (!Visible)
                {
                    // Recorded for InternalUpdate: shown at 10s, it is hidden once Time.time
                    // passes 13s.
                    _time = Time.time;
                    Visible = true;
                }
                else
                {
                    if (Visible)
                    {
                        Visible = false;
                    }
                }
            }
        }

        private void HandlePlayerCharacterChanged(ICharacter oldCharacter)
        {
            // Both casts throw if a character is not a Player.PlayerCharacter.
            if (oldCharacter != null)
            {
                ((Player.PlayerCharacter)oldCharacter).SelectedWeaponChanged -= HandleSelectedWeaponChanged;
            }
            if (EvoApplication.PlayerCharacter != null)
            {
                ((Player.PlayerCharacter)EvoApplication.PlayerCharacter).SelectedWeaponChanged += HandleSelectedWeaponChanged;
            }
        }

        private void HandleSelectedWeaponChanged(ItemInfo info)
        {

            Visible = false;
        }

        protected void InternalUpdate()
        {
            if(Time.time-_time>3f)
            {
                Visible = false;
            }

        }

}
