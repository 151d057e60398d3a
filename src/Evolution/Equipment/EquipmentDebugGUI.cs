/*
 * Draws an on-screen debug menu that lets a player character's equipment be changed by clicking.
 * Start takes the equipment slots from a PlayerRideCharacter on the same object, or else from a
 * PlayerEquipmentEditor. On each OnGUI pass while DrawGui is set, it draws one button per slot
 * category. A click on a category loads that category's items, filtered by what the character can
 * wear unless ShowItemsForAllFractions is set. The items are drawn to the right of the category
 * columns; clicking one toggles it on the slots and sends the equipment to the web service when
 * the toggle reports success.
 */
namespace Evolution.Equipment
{
    using Evolution.IndianHunter.Character.Player;

    using System.Collections.Generic;

    using UnityEngine;

    public class EquipmentDebugGUI : MonoBehaviour
    {
        public void Start()
        {
            PlayerRideCharacter playerRideCharacter = this.GetComponent<PlayerRideCharacter>();
            // If neither component is on this object, CharEqSlots stays null.
            if (playerRideCharacter != null)
            {
                CharEqSlots = playerRideCharacter.EquipmentSlots;
            }
            else
            {
                PlayerEquipmentEditor playerEquipmentEditor = this.GetComponent<PlayerEquipmentEditor>();
                if (playerEquipmentEditor != null)
                {
                    CharEqSlots = playerEquipmentEditor.EquipmentSlots;
                }
            }
            
            this.Inventory = Evolution.IndianHunter.Web.IHWebserviceManager.Instance.Inventory;
        }

        public void OnGUI()
        {
            if (!DrawGui)
            {
                return;
            }
            
            // Category buttons are drawn first because drawCats records XOffset, and drawItems
            // starts its item columns from that offset, after the last category column.
            EquipmentSlot category = drawCats();
            if (category != EquipmentSlot.None)
            {
                this.OpenCat = category;
                
                // Items are fetched only when a category is clicked, not every frame, and the list
                // is kept until another category is chosen.
                this.SelectedCatItems =
                    EquipmentItem.GetAllItemsForSlot(this.OpenCat, ShowItemsForAllFractions ? EquipmentWearable.All : CharEqSlots.Wearable);
            }

            if (this.OpenCat != EquipmentSlot.None)
            {
                EquipmentItem invItem = drawItems(this.OpenCat);
                if (invItem != null)
                {
                    // Saving happens only when ToggleItem returns true.
                    if (CharEqSlots.ToggleItem(invItem, true, true))
                    {
                        save();
                    }
                }
            }
        }

        private EquipmentSlot drawCats()
        {
            EquipmentSlot category = EquipmentSlot.None;

            int xOffset = 0;
            int yOffset = 0;
            // Buttons fill a column 35 pixels apart and wrap 90 pixels to the right when the next
            // one would pass the bottom of the screen. With a 200 pixel screen and a top offset of
            // 20, offsets 0 to 140 fit (20+140+35=195), so the sixth button starts a new column.
            foreach (EquipmentSlot s in ((EquipmentSlot[])System.Enum.GetValues(typeof(EquipmentSlot))))
            {
                if (s == EquipmentSlot.None)
                {
                    continue;
                }

                if (CatOffset.y + yOffset + 35f > Screen.height)
                {
                    yOffset = 0;
                    xOffset += 90;
                }
                
                if (GUI.Button(new Rect(CatOffset.x + xOffset, CatOffset.y + yOffset, 80, 30), s.ToString()))
                {
                    category = s;
                }

                yOffset += 35;
            }

            this.XOffset = xOffset;
            return category;
        }

        private EquipmentItem drawItems(EquipmentSlot cat)
        {
            EquipmentItem item = null;

            // Button width is 200, or 235 with IDs shown, plus 45 when all fractions are shown.
            // With both set the width is 280 and each further column sits 290 pixels to the right.
            int w = ShowItemID ? 235 : 200;
            
            if (ShowItemsForAllFractions) {
                w += 45;
            }
            
            int h = 30;

            int yoffset = 0;
            int xOffset = this.XOffset;

            int buttonHeight = h + 5;
            int buttonWidth = w + 10;
            
            if (this.SelectedCatItems == null)
            {
                return item;
            }

            foreach (EquipmentItem inventoryItem in this.SelectedCatItems)
            {
                if (InvOffset.y + yoffset + buttonHeight > Screen.height)
                {
                    yoffset = 0;
                    xOffset += buttonWidth;
                }

                // Shows the item ID, or else the localized name, falling back to the ID when no
                // text is found for the name key.
                string itemLabel = ShowItemID ? inventoryItem.ID : Lanvovio.LanguageDictionary.GetInstance().GetText(inventoryItem.GetNameTextKey());

                if (itemLabel == null)
                    itemLabel = inventoryItem.ID;

                if (ShowItemsForAllFractions) {
                    itemLabel = itemLabel + " - " + inventoryItem.WearableMask;
                }

                if (GUI.Button(new Rect(InvOffset.x + xOffset, InvOffset.y + yoffset, w, h), itemLabel))
                {
                    item = inventoryItem;
                }

                yoffset += buttonHeight;
            }

            return item;
        }

        private void save()
        {
            Evolution.IndianHunter.Web.IHWebserviceManager.Instance.SaveAttachedEquipment(CharEqSlots);
        }

        public bool ShowItemsForAllFractions;
        public bool DrawGui;

        public bool ShowItemID = true;
        private Vector2 CatOffset = new Vector2(10, 20);
        private Vector2 InvOffset = new Vector2(110, 20);

        private List<EquipmentItem> SelectedCatItems = new List<EquipmentItem>();

        private CharacterEquipmentSlots CharEqSlots;
        private EquipmentInventory Inventory;

        private EquipmentSlot OpenCat;
        private int XOffset;
    }
}
