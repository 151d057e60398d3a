/*
 * Builds a JumpTutorialCondition for the quest context without extra settings.
 */
namespace Evolution.IndianHunter.Tutorials.Conditions {
	using Evolution.Components.Character.Quests;
	using Evolution.Quests;

	public class JumpTutorialConditionInfo : ConditionInfo {
		protected override Condition CreateConditionObject (QuestContext context)
		{
			return new JumpTutorialCondition(context);
		}
	}
}
