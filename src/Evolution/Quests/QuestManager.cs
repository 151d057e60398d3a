/*
 * Keeps the top-level quests for one character, builds each one from its QuestInfo and announces
 * it through QuestAdded.
 */
using System.Collections;
using System.Collections.Generic;
using Evolution.Components.Character.Quests;
using Evolution.Quests;
using UnityEngine;

namespace Evolution.Quests
{
	public class QuestManager : IEnumerable<Quest>
	{
		protected List<Quest> _Quests = new List<Quest>();
		private QuestManagerStateHandler _QuestAdded;
        public ICharacter Character { get; private set; }

        public event QuestManagerStateHandler QuestAdded
        {
		    add { _QuestAdded += value; }
            remove { _QuestAdded -= value; }
        }

        public QuestManager(ICharacter parent)
        {
			Character = parent;
		}

		/// <summary>
		/// Leaves Character null.
		/// </summary>
		protected QuestManager()
		{
    
		}
		
        public virtual Quest Add(QuestInfo quest)
        {
            // Each added quest gets its own QuestContext, which its whole child tree shares. The
            // event fires after the quest is in the list, so handlers can already enumerate it.
            Quest instance = new Quest(new QuestContext(this), quest);
            _Quests.Add(instance);

            if (_QuestAdded != null) _QuestAdded(instance);

        	return instance;
        }

		#region IEnumerable<Quest> Members

        public virtual IEnumerator<Quest> GetEnumerator()
        {
        	return _Quests.GetEnumerator();
        }

        #endregion

		#region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
        	return GetEnumerator();
        }
        #endregion
	}
}
