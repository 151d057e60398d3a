using Evolution.Quests;

namespace Evolution.Components.Character.Quests
{
	/// <summary>
	/// Describes a quest trigger; Quest creates a new Trigger from it each time the trigger runs.
	/// </summary>
	public abstract class TriggerInfo
	{
		protected abstract Trigger CreateConditionObject(QuestContext context);

		// Quest reaches CreateConditionObject through this (see QuestCallExtensions).
		internal Trigger InvokeCreateConditionObject(QuestContext context)
		{
			return CreateConditionObject(context);
		}
	}
}
