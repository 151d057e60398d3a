/*
 * Holds the level whose button click a LevelButtonClickedCondition waits for, and builds that
 * condition.
 */
namespace Evolution.IndianHunter.Tutorials.Conditions {
    using Evolution.Components.Character.Quests;
    using Evolution.IndianHunter.Types;
    using Evolution.Quests;

    class LevelButtonClickedConditionInfo : ConditionInfo {
        /// <summary>
        /// Set once by the constructor; the condition matches action names against its ToString
        /// form.
        /// </summary>
        public LevelID LevelID {
            get;
            private set;
        }

        public LevelButtonClickedConditionInfo(LevelID level) {
            LevelID = level;
        }

        protected override Condition CreateConditionObject(QuestContext context) {
            return new LevelButtonClickedCondition(context, this);
        }
    }
}
