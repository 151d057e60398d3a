/*
 * A button that displays how many TRAIL items the player holds, or ∞ when the SCORPION upgrade is
 * available. It follows player changes: it subscribes to the new character's initialization and
 * attaches the inventory handler only once that has fired.
 */
using System;
using Evolution.IndianHunter.Character;
using Evolution.IndianHunter.GUI.Controls;
using Evolution.IndianHunter.Character.Player;
using Lanvovio;
using Lanvovio.Mobile.UI;
using Lanvovio.Mobile;
using Evolution.IndianHunter.Types;
using UnityEngine;

namespace Evolution.IndianHunter.GUI.Controls
{
	internal class WeaponTrailButton : IHButton
	{
		private IHTextBlock _block;
		private Int32 _inventoryCount = 0;
        
		public WeaponTrailButton (string name) : base(name)
		{
        _block = new IHTextBlock();
        _block.Size = new Vector2(20.0f,20.0f);
        _block.Position = new Vector2(40.0f, 7.0f); 
        _block.VAlign = VerticalAlignment.Bottom;
        Visible = false;
        AddChild(_block);
        _block.Style = IHData.Instance.RegularText;
        EvoApplication.PlayerCharacterChanged += HandlePlayerCharacterChanged;
		}

        /// <summary>
        /// Casting to PlayerCharacter throws InvalidCastException for any other ICharacter. The
        /// inventory subscription waits for CharacterInitialized.
        /// </summary>
        private void HandlePlayerCharacterChanged(ICharacter oldCharacter)
        {
            if(oldCharacter != null)
            {
				((PlayerCharacter)oldCharacter).Inventory.ItemCountChanged -= ItemCountChanged;
                ((PlayerCharacter)oldCharacter).CharacterInitialized -=  HandleCharacterInitialized;
            }

			if (EvoApplication.PlayerCharacter != null)
			{
				((PlayerCharacter)EvoApplication.PlayerCharacter).CharacterInitialized += HandleCharacterInitialized;
			}
        }

        private void DisplayWeaponCount(Int32 countWithinInventory)
        {
            var infinity = REFACTOR_LEGACY_TODO.IsUpgradeAvailable(UpgradeIdentifier.SCORPION);

            // The upgrade check runs on every refresh, so ∞ replaces the number as soon as the
            // upgrade is available.
            _block.Text = infinity ? "∞" : countWithinInventory.ToString();
        }

		public void HandleCharacterInitialized()
		{
			EvoApplication.PlayerCharacter.Inventory.ItemCountChanged += ItemCountChanged;
		}
		
		public void ItemCountChanged(InventorySlot slot, Int32 count)
		{
			// Any slot change refreshes the label, but only the TRAIL slot updates the stored
			// count, which starts at 0.
			if (slot.Item.Name == IH_ItemType.TRAIL.ToString())
			{
				_inventoryCount = count;
			}
            
            DisplayWeaponCount(_inventoryCount);
		}
	}
}
