/*
 * Asks the webservice, when constructed, whether the player already received the free potion, and
 * exposes the answer to the triggers it creates. The reply arrives through CallBack, which sets
 * the flag. Triggers hold this same info object, so each of them sees the value once it is set.
 */
using System;
using Evolution.Components.Character.Quests;
using Evolution.IndianHunter.World.Items;
using UnityEngine;

namespace Evolution.IndianHunter.Tutorials.Triggers
{
    class AddPotionToInventoryTriggerInfo : TriggerInfo
    {
        private bool _userHasReceivedPotion = false;

        public bool UserHasReceivedPotion
        {
            get { return _userHasReceivedPotion; }
        }

        public AddPotionToInventoryTriggerInfo()
        {
            //Check if player already received free potion
            Web.IHWebserviceManager.Instance.GetValue(
                "IH_USER_HAS_RECEIVED_FREE_POTION", 
                "MISC",new Action<Web.IHWebserviceManager.KeyStorePair>(CallBack));
        }

        protected override Evolution.Quests.Trigger CreateConditionObject(Evolution.Quests.QuestContext context)
        {
            return new AddPotionToInventoryTrigger(context, this);
        }

        private void CallBack(Web.IHWebserviceManager.KeyStorePair keyStorePair)
        {
            // A null value leaves the flag false. For example, "1" gives true, "True" parses to
            // true, and "0" fails to parse, which gives false.
            if (keyStorePair.Value != null)
            {
                // The flag is stored as "1" (see AddPotionToInventoryTrigger); "true" counts too.
                _userHasReceivedPotion = keyStorePair.Value == "1" || (Boolean.TryParse(keyStorePair.Value, out _userHasReceivedPotion) && _userHasReceivedPotion);
            }
        }
    }
}
