/*
 * Grants a one-time free multiplayer potion. It does nothing if the info reports that the player
 * already received one or the stock is at its maximum; otherwise it adds one potion and records
 * the flag on the webservice.
 */
using Evolution.IndianHunter.World.Items;

namespace Evolution.IndianHunter.Tutorials.Triggers
{
    class AddPotionToInventoryTrigger : Evolution.Quests.Trigger
    {
        private readonly AddPotionToInventoryTriggerInfo _info;

        public AddPotionToInventoryTrigger(Evolution.Quests.QuestContext context, AddPotionToInventoryTriggerInfo info)
            : base(context)
        {
            _info = info;
        }

        protected override void Execute()
        {
            // The flag is set by the info's webservice lookup and reads false until that callback
            // has run.
            if (_info.UserHasReceivedPotion) return;

            ConsumableItem multiplayerPotion = ConsumableItem.GetItemByType(CraftingItemType.MultiplayerPotion);
            if (multiplayerPotion.Count >= multiplayerPotion.MaxStock) return; //maximum inventory

            multiplayerPotion.IncrementBy(1);

            //Flag player as already received free potion
            Web.IHWebserviceManager.Instance.AddValue("IH_USER_HAS_RECEIVED_FREE_POTION", "1", "MISC");
        }
    }
}
