/*
 * Holds the level a challenge-button tutorial condition waits for and builds a
 * ChallengeButtonClickedCondition that reads it.
 */
namespace Evolution.IndianHunter.Tutorials.Conditions {
    using Evolution.Components.Character.Quests;
    using Evolution.IndianHunter.Types;
    using Evolution.Quests;

    class ChallengeButtonClickedConditionInfo : ConditionInfo {
        /// <summary>
        /// Set once by the constructor; the condition compares the clicked level against it.
        /// </summary>
        public LevelID LevelID {
            get;
            private set;
        }

        public ChallengeButtonClickedConditionInfo(LevelID level) {
            LevelID = level;
        }

        protected override Condition CreateConditionObject(QuestContext context) {
            return new ChallengeButtonClickedCondition(context, this);
        }
    }
}
