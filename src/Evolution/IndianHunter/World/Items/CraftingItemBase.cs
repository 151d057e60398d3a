/*
 * Base for craftable item prototypes, holding the type, the resource costs and the crafting
 * duration; subclasses supply the name and description keys.
 */
using System;
using System.Collections.Generic;

using Evolution.IndianHunter.Types;

namespace Evolution.IndianHunter.World.Items
{
    public abstract class CraftingItemBase
    {
        public CraftingItemType Type;
        public Dictionary<ResourceType, int> ResourcesCost;
        public int Duration;

        abstract public string GetNameKey();
        abstract public string GetDescKey();

        /// <summary>
        /// Copies only positive costs into a new dictionary. The CSV loader passes all eleven
        /// resources, and only the nonzero ones remain in ResourcesCost.
        /// </summary>
        public void SetResourcesCost(Dictionary<ResourceType, int> resourcesCost)
        {
            ResourcesCost = new Dictionary<ResourceType, int>();
            foreach (var resourceCost in resourcesCost)
            {
                var type = resourceCost.Key;
                var cost = resourceCost.Value;

                if (cost > 0)
                {
                    ResourcesCost.Add(type, cost);
                }
            }
        }
    }
}
