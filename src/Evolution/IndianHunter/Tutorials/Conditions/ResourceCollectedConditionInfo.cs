/*
 * Holds the ResourceType a resource-collection tutorial condition waits for and builds a
 * ResourceCollectedCondition that reads it through Type.
 */
namespace Evolution.IndianHunter.Tutorials.Conditions {
    using Evolution.Components.Character.Quests;
    using Evolution.IndianHunter.Types;
    using Evolution.Quests;
    using System;

    class ResourceCollectedConditionInfo : ConditionInfo {
        public ResourceType Type {
            get;
            private set;
        }

        public ResourceCollectedConditionInfo(ResourceType type) {
            Type = type;
        }

        protected override Condition CreateConditionObject(QuestContext context) {
            return new ResourceCollectedCondition(context, this);
        }
    }
}
