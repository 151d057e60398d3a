/*
 * Builds an AnimalCorpseReadyForDisposalCondition; it carries no settings of its own.
 */
namespace Evolution.IndianHunter.Tutorials.Conditions
{
	using Evolution.Components.Character.Quests;
	using Evolution.Quests;

	class AnimalCorpseReadyForDisposalConditionInfo : ConditionInfo
	{
		protected override Condition CreateConditionObject ( QuestContext context )
		{
			return new AnimalCorpseReadyForDisposalCondition(context);
		}
	}
}
