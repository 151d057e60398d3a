using Evolution.Quests;

namespace Evolution.Components.Character.Quests
{
	/// <summary>
	/// Describes a quest condition; each Quest built from the info gets its own Condition.
	/// </summary>
	public abstract class ConditionInfo
	{
		protected abstract Condition CreateConditionObject(QuestContext context);

		// Quest reaches CreateConditionObject through this (see QuestCallExtensions).
		internal Condition InvokeCreateConditionObject(QuestContext context)
		{
			return CreateConditionObject(context);
		}
	}
}
