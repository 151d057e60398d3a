/*
 * Holds the resource type a collection step waits for and passes itself to each condition it
 * creates.
 */
using Evolution.IndianHunter.Types;
using Evolution.Components.Character.Quests;

namespace Evolution.IndianHunter.Tutorials.Conditions
{
    class WaitForResourceCollectionConditionInfo : ConditionInfo
    {
        /// <summary>
        /// Set only by the constructor; the condition reads it at Start and on each
        /// ready-to-collect event.
        /// </summary>
        public ResourceType ResType { get; private set; }

        public WaitForResourceCollectionConditionInfo(ResourceType type)
        {
            ResType = type;
        }

        protected override Evolution.Quests.Condition CreateConditionObject(Evolution.Quests.QuestContext context)
        {
            return new WaitForResourceCollectionCondition(context, this);
        }
    }
}
