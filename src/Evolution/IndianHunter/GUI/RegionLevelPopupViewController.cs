/*
 * Builds the two count lines of a region level popup. After base setup, it counts the manager's
 * harvesting items on the given level that are still harvesting or ready to collect, and stores
 * each count as a localized label followed by the number.
 */
using Evolution.IndianHunter.Types;
using Evolution.IndianHunter.World.Resources;
using UnityEngine;

namespace Evolution.IndianHunter.GUI
{
    public class RegionLevelPopupViewController : LevelPopupViewController
    {
        /// <summary>
        /// Localization keys for the label texts; the matching text fields are filled in at
        /// initialization.
        /// </summary>
        public string collectableKey;
        public string harvestingKey;

        [HideInInspector]
        public string collectableText;
        [HideInInspector]
        public string harvestingText;

        public override void Initialize(LevelID level, string levelDescKey)
        {
            base.Initialize(level, levelDescKey);
            //process harvestable items
            var harvestableItems = ResourceManager.Instance.HarvestingItems;
            // Both counts are per level; an item is counted in whichever state flag it currently
            // has.
            var inProgress = harvestableItems.FindAll(x => x.Level == level && x.IsHarvesting).Count.ToString();
            harvestingText = global::Localization.Get(harvestingKey) + ": " + inProgress;
            var finished = harvestableItems.FindAll(x => x.Level == level && x.ReadyToCollect).Count.ToString();
            // Example: if the key resolves to "Ready" and two items are ready, this gives "Ready:
            // 2".
            collectableText = global::Localization.Get(collectableKey) + ": " + finished;  
        }
    }
}
