/*
 * When executed, writes a key and value to Unity PlayerPrefs, picking the setter from the value's
 * runtime type. It then saves PlayerPrefs and stores the value under the PLAYERPREFS group on the
 * webservice.
 */
using System;
using Evolution.IndianHunter.Web;
using UnityEngine;

namespace Evolution.IndianHunter.Tutorials.Triggers
{
    class SetPlayerPrefTrigger : Evolution.Quests.Trigger
    {
        /// <summary>
        /// Only gates debug log lines; it starts false and nothing here changes it.
        /// </summary>
        private bool strongDebug = false;
        private readonly object _value;
        private readonly string _key;
        
        public SetPlayerPrefTrigger(Evolution.Quests.QuestContext context, string key, object value)
            : base(context)
        {
            _value = value;
            _key = key;
        }
        
        protected override void Execute()
        {
            
            if(strongDebug)
                Debug.Log("SETPLAYERPREFTRIGGER: Setting " + _key + " to " + _value);
            // A null key or value writes nothing and skips the webservice sync.
            if(_value == null || _key == null) return;
    
        	string t = _value as string;
        	// Strings use SetString; ints and bools go through Convert.ToInt32, so true becomes 1
        	// and false 0; floats use SetFloat.
        	if(t != null)
            {
                PlayerPrefs.SetString(_key, (string)_value);
        	} else if(_value is int || _value is bool)
            {
                PlayerPrefs.SetInt(_key, Convert.ToInt32(_value));
        	} else if((_value is float)){
                PlayerPrefs.SetFloat(_key, (float)_value);
        	} else 
            {
                Debug.LogWarning("SETPLAYERPREFTRIGGER: Unsupported value type");
        	}

            // Save runs even after the unsupported-type warning. The sync below converts the value
            // with Convert.ToInt32, so a bool true is sent as "1".
            PlayerPrefs.Save();

            //Store to webservice
            SyncWithWebservice(_key, Convert.ToInt32(_value).ToString());
        }
		
		private void SyncWithWebservice(string key, string value)
        {
			// The callback only logs, and only when strongDebug is on.
			IHWebserviceManager.Instance.StoreValue(key, value, "PLAYERPREFS", true, s => {
                if(strongDebug)
                    Debug.Log("SETPLAYERPREFTRIGGER: Stored to webservice...");
                if(strongDebug)
                    Debug.Log("SETPLAYERPREFTRIGGER: Key: " + key + " Value: " + value);
			});
		}
    }
}
