/*
 * Stores one harvestable type and, when asked for a condition object, builds a
 * HarvestingCompletedCondition from the given quest context and that type.
 */
#region

using Evolution.Components.Character.Quests;
using Evolution.IndianHunter.Types;
using Evolution.Quests;

#endregion

namespace Evolution.IndianHunter.Tutorials.Conditions
{
    internal class HarvestingCompletedConditionInfo : ConditionInfo
    {
        private readonly HarvestableType _type;

        public HarvestingCompletedConditionInfo(HarvestableType type)
        {
            _type = type;
        }

        /// <summary>
        /// Each condition created here gets the same stored type.
        /// </summary>
        protected override Condition CreateConditionObject(QuestContext context)
        {
            return new HarvestingCompletedCondition(context, _type);
        }
    }
}
