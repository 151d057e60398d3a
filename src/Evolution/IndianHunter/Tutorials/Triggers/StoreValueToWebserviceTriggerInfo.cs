/*
 * Holds a key, value and group for a webservice store and hands itself to each trigger it creates.
 */
using Evolution.Components.Character.Quests;
using Evolution.Quests;

namespace Evolution.IndianHunter.Tutorials.Triggers
{
	public class StoreValueToWebserviceTriggerInfo : TriggerInfo {
		public string Key { get; private set; }
		public string Value { get; private set; }
		public string Group { get; private set; }

		/// <summary>
		/// Group defaults to "MISC", the same group the free-potion flag uses.
		/// </summary>
		public StoreValueToWebserviceTriggerInfo(string key, string value, string group = "MISC")
        {
            Key = key;
            Value = value;
			Group = group;
        }

        protected override Trigger CreateConditionObject(QuestContext context)
        {
            return new StoreValueToWebserviceTrigger(context, this);
        }
    }
}
