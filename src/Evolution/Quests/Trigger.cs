namespace Evolution.Quests
{
	/// <summary>
	/// A runtime action of a quest, created from a TriggerInfo each time it runs.
	/// </summary>
	public abstract class Trigger
	{
		protected QuestContext Context { get; private set; }

		protected Trigger(QuestContext context)
		{
			Context = context;
		}

		protected abstract void Execute();

		// Quest reaches Execute through this (see QuestCallExtensions).
		internal void InvokeExecute() { Execute(); }
	}
}
