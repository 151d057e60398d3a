/*
 * Completes a tutorial step when the player buys one of a set of consumable item types. The info
 * object stores the types and the or-flag and creates the condition. Start first runs the stock
 * check, then listens to the static ConsumableItem.ItemBought event until Stop removes the
 * handler.
 */
using Evolution.IndianHunter.Types;
using Evolution.IndianHunter.World.Items;
using Evolution.Quests;
using UnityEngine;

namespace Evolution.IndianHunter.Tutorials.Conditions
{
    internal class ItemBoughtCondition : TutorialConditionBase
    {
        private readonly CraftingItemType[] _types;
        private readonly bool _useOrOperator;

        public ItemBoughtCondition( QuestContext context, CraftingItemType[] type, bool useOrOperator )
            : base( context )
        {
            _types = type;
            _useOrOperator = useOrOperator;
        }

        protected override void Start()
        {
            base.Start();

            CheckPreCondition();

            ConsumableItem.ItemBought += OnItemBought;
        }

        protected override void Stop()
        {
            ConsumableItem.ItemBought -= OnItemBought;
        }

        protected override void Pause()
        {
        }

        protected override void Resume()
        {
        }

        /// <summary>
        /// Checks whether every listed item has Count equal to MaxStock; the &amp;= keeps maxAmmo
        /// true only if all of them do, so counts of 5/5 and 3/5 give false. When all are full, the
        /// first listed type's item is consumed through Consume(null) before listening starts.
        /// </summary>
        private void CheckPreCondition()
        {
            var maxAmmo = true;

            foreach( CraftingItemType type in _types )
            {
                ConsumableItem item = ConsumableItem.GetItemByType( type );
                maxAmmo &= item.Count == item.MaxStock;
            }

            if( maxAmmo )
            {
                Debug.Log( "User has max ammo..." );

                ConsumableItem qItem = ConsumableItem.GetItemByType( _types[ 0 ] );
                qItem.Consume( null );
            }
        }

        private void OnItemBought( CraftingItemType itemType )
        {
            // In or-mode the bought type is compared with each listed type. The break on the first
            // match keeps a later non-matching entry from overwriting Completed with false.
            if( _useOrOperator )
            {
                foreach( CraftingItemType type in _types )
                {
                    Completed = itemType == type;
                    if( Completed )
                    {
                        break;
                    }
                }
            }
        }
    }

    internal class ItemBoughtConditionInfo : Evolution.Components.Character.Quests.ConditionInfo
    {
        private readonly CraftingItemType[] _types;
        private readonly bool _useOrOperator;

        public ItemBoughtConditionInfo( CraftingItemType[] type, bool useOrOperator ) : base()
        {
            _types = type;
            _useOrOperator = useOrOperator;
        }

        protected override Condition CreateConditionObject( QuestContext context )
        {
            return new ItemBoughtCondition( context, _types, _useOrOperator );
        }
    }
}
