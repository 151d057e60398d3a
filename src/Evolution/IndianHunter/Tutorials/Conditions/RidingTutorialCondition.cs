using System;
using UnityEngine;
using Evolution.IndianHunter.World.Items;
using Evolution.IndianHunter.World;
using Evolution.Quests;
using Evolution.IndianHunter.Web;
using Evolution.IndianHunter;
using Evolution.Components.Character.Quests;

namespace Evolution.IndianHunter.Tutorials.Conditions
{
    /// <summary>
    /// Condition that will wait for the user getting the Riding ability.
    /// If the user has the Riding ability, will be completed immediately.
    /// Otherwise, will wait to check if the user crafted the item.
    /// </summary>
    public class RidingTutorialCondition : TutorialConditionBase
    {
        public RidingTutorialCondition( QuestContext context ) : base( context )
        {
        }

        /// <summary>
        /// The "has seen" flag is read asynchronously, so nothing below runs until the webservice
        /// answers; base.Start is never called here.
        /// </summary>
        protected override void Start()
        {
            IHWebserviceManager.Instance.GetValue( "IH_HAS_SEEN_RIDING_TUTORIAL", "MISC", (pair) =>
            {
                if( pair.Value != null )
                {
                    bool hasSeen = false;
                    // Stored as "1" by the step's StoreValueToWebserviceTriggerInfo; "true" counts too.
                    hasSeen = pair.Value == "1" || ( bool.TryParse( pair.Value, out hasSeen ) && hasSeen );

                    // A player who has already seen the riding tutorial gets no subscription and
                    // the condition never completes.
                    if( hasSeen )
                    {
                        return;
                    }
                }

                // A player who already owns riding completes immediately, but the crafting
                // listener is still added.
                bool hasRiding = Convert.ToBoolean( AttributeManager.Instance.GetCachedAttributeValue( ItemAttributeType.Riding ) );
                Completed = hasRiding;

                CraftingManager.Instance.OnCraftingItemChanged += OnCraftingItemChanged;
            } );
        }

        private void OnCraftingItemChanged( CraftingItem craftingItem )
        {
            if( craftingItem.Type != CraftingItemType.Riding )
            {
                return;
            }

            CraftingStatus status = CraftingManager.Instance.GetCraftingStatus( craftingItem.Type );
            // Only a finished riding craft counts; the handler removes itself only on success and
            // there is no Stop override to remove it otherwise.
            Completed = CraftingManager.Instance.CraftingFinished( craftingItem.Type, status);

            if( Completed )
            {
                CraftingManager.Instance.OnCraftingItemChanged -= OnCraftingItemChanged;
            }
        }
    }

    class RidingTutorialConditionInfo : ConditionInfo
    {
        protected override Condition CreateConditionObject(QuestContext context)
        {
            return new RidingTutorialCondition( context );
        }
    }
}
