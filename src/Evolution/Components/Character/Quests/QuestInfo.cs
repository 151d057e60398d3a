using System.Collections.Generic;
using Evolution.Quests;
using UnityEngine;

namespace Evolution.Components.Character.Quests
{
	/// <summary>
	/// Describes a quest: its child quests, conditions, the triggers run when it starts and when it
	/// completes, and the quests started once it is completed.
	/// </summary>
	public class QuestInfo
	{
		private static readonly QuestInfo[] _NoQuests = new QuestInfo[0];
		private static readonly ConditionInfo[] _NoConditions = new ConditionInfo[0];
		private static readonly TriggerInfo[] _NoTriggers = new TriggerInfo[0];
		private static readonly QuestReferenceInfo[] _NoReferences = new QuestReferenceInfo[0];

		public string Name { get; set; }
		public bool InvisibleToPlayer { get; set; }
		public bool IsActiveByDefault { get; set; }
		public int DefaultPriority { get; set; }
		/// <summary>
		/// Names of scene objects; Quest fills LocationObject with the objects found.
		/// </summary>
		public string[] Location { get; set; }
		public GameObject[] LocationObject { get; set; }

		/// <summary>
		/// Scripted NPC work for this quest; null when the quest has none.
		/// </summary>
		public AIInfo AIInfo { get; set; }

		public IEnumerable<QuestInfo> Childs { get; private set; }
		public IEnumerable<ConditionInfo> Conditions { get; private set; }
		public IEnumerable<TriggerInfo> StartTriggers { get; private set; }
		public IEnumerable<TriggerInfo> StopTriggers { get; private set; }
		public IEnumerable<TriggerInfo> FailedTriggers { get; private set; }
		public IEnumerable<TriggerInfo> CompleteTriggers { get; private set; }
		public IEnumerable<QuestReferenceInfo> FailedQuestActivations { get; private set; }
		public IEnumerable<QuestReferenceInfo> CompleteQuestActivations { get; private set; }
		public QuestStateManager StateManager { get; private set; }

		/// <summary>
		/// quests are the child quests, actions run when the quest starts (and resumes), triggers
		/// run when it is completed, and requiredQuests are started once it is completed. No
		/// stop or failed triggers and no failed activations. The id is not kept: nothing reads it.
		/// </summary>
		public QuestInfo(uint id, QuestInfo[] quests = null, ConditionInfo[] conditions = null,
		                 TriggerInfo[] triggers = null, QuestReferenceInfo[] requiredQuests = null,
		                 TriggerInfo[] actions = null)
		{
			Childs = quests ?? _NoQuests;
			Conditions = conditions ?? _NoConditions;
			StartTriggers = actions ?? _NoTriggers;
			StopTriggers = _NoTriggers;
			FailedTriggers = _NoTriggers;
			CompleteTriggers = triggers ?? _NoTriggers;
			FailedQuestActivations = _NoReferences;
			CompleteQuestActivations = requiredQuests ?? _NoReferences;
			StateManager = new QuestStateManager();
		}
	}
}
