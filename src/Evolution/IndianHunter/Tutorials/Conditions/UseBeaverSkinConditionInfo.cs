/*
 * Builds a new UseBeaverSkinCondition for the given quest context on each call.
 */
using Evolution.Components.Character.Quests;

namespace Evolution.IndianHunter.Tutorials.Conditions
{
    class UseBeaverSkinConditionInfo : ConditionInfo
    {
        protected override Evolution.Quests.Condition CreateConditionObject(Evolution.Quests.QuestContext context)
        {
            return new UseBeaverSkinCondition(context);
        }
    }
}
