/*
 * When executed, asks the webservice to add a shield lasting the info's number of days and logs
 * the value its callback receives.
 */
using UnityEngine;

namespace Evolution.IndianHunter.Tutorials.Triggers
{
	public class AddShieldTrigger : Evolution.Quests.Trigger
    {
        private readonly AddShieldTriggerInfo _info;
		
        public AddShieldTrigger(Evolution.Quests.QuestContext context, AddShieldTriggerInfo info)
            : base(context)
        {
            _info = info;
        }
		
        protected override void Execute()
        {
            // Days is read from the shared info object at execution time.
            Web.IHWebserviceManager.Instance.AddShield(_info.Days, i => {
                Debug.Log("ADDSHIELDTRIGGER: Added shield for " + i + "days");
            });
        }
    }
}
