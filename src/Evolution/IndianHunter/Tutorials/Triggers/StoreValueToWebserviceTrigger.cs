/*
 * When executed, stores the info's key and value under its group on the webservice, using the
 * three-argument StoreValue call with no callback.
 */
using Evolution.Quests;

namespace Evolution.IndianHunter.Tutorials.Triggers
{
	public class StoreValueToWebserviceTrigger : Trigger {
		private StoreValueToWebserviceTriggerInfo _info;
		
		public StoreValueToWebserviceTrigger(QuestContext context, StoreValueToWebserviceTriggerInfo info) : base(context){
			_info = info;
		}
	
        protected override void Execute()
        {
            IndianHunter.Web.IHWebserviceManager.Instance.StoreValue(_info.Key, _info.Value, _info.Group);
        }
    }
}
