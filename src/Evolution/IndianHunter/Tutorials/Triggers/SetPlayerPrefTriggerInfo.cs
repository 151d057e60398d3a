/*
 * Keeps the key and value for a player-pref step and builds a SetPlayerPrefTrigger from them. It
 * passes the two fields rather than itself, as the other infos do.
 */
using Evolution.Components.Character.Quests;

namespace Evolution.IndianHunter.Tutorials.Triggers
{
    class SetPlayerPrefTriggerInfo : TriggerInfo
    {
        private readonly string _key;
        /// <summary>
        /// Its runtime type picks the PlayerPrefs setter in the trigger: string, int, bool or
        /// float.
        /// </summary>
        private readonly object _value;

        public SetPlayerPrefTriggerInfo(string key, object value)
        {
            _key = key;
            _value = value;
        }

        protected override Evolution.Quests.Trigger CreateConditionObject(Evolution.Quests.QuestContext context)
        {
            return new SetPlayerPrefTrigger(context, _key, _value);
        }
    }
}
