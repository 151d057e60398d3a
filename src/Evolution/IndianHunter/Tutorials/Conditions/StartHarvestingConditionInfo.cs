/*
 * Stores a harvestable type and hands it, with the quest context, to each StartHarvestingCondition
 * it creates.
 */
using Evolution.Components.Character.Quests;
using Evolution.Quests;

namespace Evolution.IndianHunter.Tutorials.Conditions
{
    internal class StartHarvestingConditionInfo : ConditionInfo
    {
        private HarvestableType _type;

        public StartHarvestingConditionInfo(HarvestableType type)
        {
            _type = type;
        }
        
        /// <summary>
        /// Every call builds a new condition object, and each one gets the same type fixed at
        /// construction.
        /// </summary>
        protected override Condition CreateConditionObject(QuestContext context)
        {
            return new StartHarvestingCondition(context, _type);
        }
    }
}
