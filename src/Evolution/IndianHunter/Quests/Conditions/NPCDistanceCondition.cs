using System;
using Evolution.Quests;
using UnityEngine;

namespace Evolution.IndianHunter.Quests.Conditions
{
	/// <summary>
	/// Quest condition of an NPC: completes when it is told that the NPC reached an object, and
	/// then announces the pair to every ConditionAchieved listener.
	/// </summary>
	public class NPCDistanceCondition : Condition, INPCDistanceConditionCallback
	{
		private static Action<GameObject, GameObject> _ConditionAchieved;

		/// <summary>
		/// Static: raised for every NPC's condition, with the NPC that reached first and the
		/// object it reached second.
		/// </summary>
		public static event Action<GameObject, GameObject> ConditionAchieved
		{
			add { _ConditionAchieved += value; }
			remove { _ConditionAchieved -= value; }
		}

		public NPCDistanceCondition(QuestContext context) : base(context)
		{
		}

		/// <summary>
		/// The reacher is the character that owns the quest.
		/// </summary>
		public void GameObjectReached(GameObject theGameObject)
		{
			Completed = true;

			if (_ConditionAchieved != null)
			{
				_ConditionAchieved(((Component)Context.Manager.Character).gameObject, theGameObject);
			}
		}
	}
}
