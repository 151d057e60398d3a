/*
 * Builds a ChallengeOpponentCompletedCondition for the quest context; no settings are stored.
 */
namespace Evolution.IndianHunter.Tutorials.Conditions {
    using Evolution.Components.Character.Quests;
    using Evolution.Quests;

    class ChallengeOpponentCompletedConditionInfo : ConditionInfo {
        protected override Condition CreateConditionObject(QuestContext context) {
            return new ChallengeOpponentCompletedCondition(context);
        }
    }
}
