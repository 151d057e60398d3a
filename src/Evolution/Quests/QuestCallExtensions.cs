using Evolution.Components.Character.Quests;

namespace Evolution.Quests
{
	/// <summary>
	/// Lets Quest call the members that conditions, triggers and their infos keep protected (the
	/// game's subclasses override them as protected). C# binds a call to these extension methods
	/// when the instance method of the same name is out of reach.
	/// </summary>
	internal static class QuestCallExtensions
	{
		public static void Start(this Condition condition) { condition.InvokeStart(); }
		public static void Stop(this Condition condition) { condition.InvokeStop(); }
		public static void Pause(this Condition condition) { condition.InvokePause(); }
		public static void Resume(this Condition condition) { condition.InvokeResume(); }

		public static void Execute(this Trigger trigger) { trigger.InvokeExecute(); }

		public static Condition CreateConditionObject(this ConditionInfo info, QuestContext context)
		{
			return info.InvokeCreateConditionObject(context);
		}

		public static Trigger CreateConditionObject(this TriggerInfo info, QuestContext context)
		{
			return info.InvokeCreateConditionObject(context);
		}
	}
}
