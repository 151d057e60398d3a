/*
 * Keeps a success flag for each level name in memory. The flags are read from PlayerPrefs on
 * construction and written to both PlayerPrefs and a web service through the indexer. A web
 * service group can overwrite them, and GetLastDeblockedStoryLevel derives a level id from the
 * first twelve. LevelSucceededStateChanged fires after a PlayerPrefs load and after each indexer
 * write, but not after the web service load or either ResetLevelStates.
 */
using Evolution.IndianHunter.Web;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Evolution.IndianHunter
{
    public sealed class SavedLevelSucceededStates
    {

        /// <summary>
        /// Prefix of every PlayerPrefs and web service key; the full key is this prefix plus a
        /// level name such as IH_LEVEL_01.
        /// </summary>
        public static string SAVED_LEVEL_STATES_KEY = "IH_LEVEL_SUCCEEDED_";
        public delegate void LevelSucceededStateChangedHandler();

        /// <summary>
        /// Backing delegate for the event; it stays null until someone subscribes, hence the null
        /// checks before each raise. The constructor's load runs before anyone can subscribe, so it
        /// notifies nobody.
        /// </summary>
        private LevelSucceededStateChangedHandler _LevelSucceededStateChangedHandler;
        public event LevelSucceededStateChangedHandler LevelSucceededStateChanged
        {
            add
            {
                this._LevelSucceededStateChangedHandler += value;
            }
            remove
            {
                this._LevelSucceededStateChangedHandler -= value;
            }
        }


        /// <summary>
        /// LoadSavedStates fills 23 keys: IH_LEVEL_01 to IH_LEVEL_18, two challenges and three
        /// regions. Reading any other name throws KeyNotFoundException unless the web service load
        /// has added it.
        /// </summary>
        private Dictionary<string, bool> _LevelStates = new Dictionary<string, bool>();

        public SavedLevelSucceededStates()
        {
            LoadSavedStates();
        }

        /// <summary>
        /// Keeps the highest of the first twelve indices whose flag is set, without stopping at
        /// gaps, and returns one past it; with no flag set it returns 0. Example: flags at 0, 1 and
        /// 4 give 4 + 1 = 5, and a set flag at 11 gives 12. Names come from
        /// StateManager.GetIHLevelName, and a name that is not a key throws KeyNotFoundException.
        /// </summary>
        public Evolution.IndianHunter.Types.LevelID GetLastDeblockedStoryLevel()
        {
            int levelID = 0;
            bool isLevelSucceeded = false;
            for (int i = 0; i < 12; i++)
            {
                if(_LevelStates[StateManager.GetIHLevelName(((Evolution.IndianHunter.Types.LevelID)i).ToString())])
                {
                    isLevelSucceeded = true;
                }
                levelID = _LevelStates[StateManager.GetIHLevelName(((Evolution.IndianHunter.Types.LevelID)i).ToString())] ? i : levelID;
            }

            if (isLevelSucceeded)
            {
                return (Evolution.IndianHunter.Types.LevelID)(levelID + 1);
            }

            return (Evolution.IndianHunter.Types.LevelID)levelID;
        }

        /// <summary>
        /// Rereads every flag from PlayerPrefs with the same keys and defaults as LoadSavedStates,
        /// but raises no change event. A call with no arguments binds here rather than to the
        /// callback overload, because C# prefers the candidate that needs no default argument.
        /// </summary>
        public void ResetLevelStates()
        {
            this._LevelStates["IH_LEVEL_01"] = PlayerPrefs.GetInt(SAVED_LEVEL_STATES_KEY + "IH_LEVEL_01", 0) != 0;
            this._LevelStates["IH_LEVEL_02"] = PlayerPrefs.GetInt(SAVED_LEVEL_STATES_KEY + "IH_LEVEL_02", 0) != 0;
            this._LevelStates["IH_LEVEL_03"] = PlayerPrefs.GetInt(SAVED_LEVEL_STATES_KEY + "IH_LEVEL_03", 0) != 0;
            this._LevelStates["IH_LEVEL_04"] = PlayerPrefs.GetInt(SAVED_LEVEL_STATES_KEY + "IH_LEVEL_04", 0) != 0;
            this._LevelStates["IH_LEVEL_05"] = PlayerPrefs.GetInt(SAVED_LEVEL_STATES_KEY + "IH_LEVEL_05", 0) != 0;
            this._LevelStates["IH_LEVEL_06"] = PlayerPrefs.GetInt(SAVED_LEVEL_STATES_KEY + "IH_LEVEL_06", 0) != 0;
            this._LevelStates["IH_LEVEL_07"] = PlayerPrefs.GetInt(SAVED_LEVEL_STATES_KEY + "IH_LEVEL_07", 0) != 0;
            this._LevelStates["IH_LEVEL_08"] = PlayerPrefs.GetInt(SAVED_LEVEL_STATES_KEY + "IH_LEVEL_08", 0) != 0;
            this._LevelStates["IH_LEVEL_09"] = PlayerPrefs.GetInt(SAVED_LEVEL_STATES_KEY + "IH_LEVEL_09", 0) != 0;
            this._LevelStates["IH_LEVEL_10"] = PlayerPrefs.GetInt(SAVED_LEVEL_STATES_KEY + "IH_LEVEL_10", 0) != 0;
            this._LevelStates["IH_LEVEL_11"] = PlayerPrefs.GetInt(SAVED_LEVEL_STATES_KEY + "IH_LEVEL_11", 0) != 0;
            this._LevelStates["IH_LEVEL_12"] = PlayerPrefs.GetInt(SAVED_LEVEL_STATES_KEY + "IH_LEVEL_12", 0) != 0;
            this._LevelStates["IH_LEVEL_13"] = PlayerPrefs.GetInt(SAVED_LEVEL_STATES_KEY + "IH_LEVEL_13", 0) != 0;
            this._LevelStates["IH_LEVEL_14"] = PlayerPrefs.GetInt(SAVED_LEVEL_STATES_KEY + "IH_LEVEL_14", 0) != 0;
            this._LevelStates["IH_LEVEL_15"] = PlayerPrefs.GetInt(SAVED_LEVEL_STATES_KEY + "IH_LEVEL_15", 0) != 0;
            this._LevelStates["IH_LEVEL_16"] = PlayerPrefs.GetInt(SAVED_LEVEL_STATES_KEY + "IH_LEVEL_16", 0) != 0;
            this._LevelStates["IH_LEVEL_17"] = PlayerPrefs.GetInt(SAVED_LEVEL_STATES_KEY + "IH_LEVEL_17", 0) != 0;
            this._LevelStates["IH_LEVEL_18"] = PlayerPrefs.GetInt(SAVED_LEVEL_STATES_KEY + "IH_LEVEL_18", 0) != 0;
            this._LevelStates["IH_CHALLENGE_01"] = PlayerPrefs.GetInt(SAVED_LEVEL_STATES_KEY + "IH_CHALLENGE_01", 0) != 0;
            this._LevelStates["IH_CHALLENGE_02"] = PlayerPrefs.GetInt(SAVED_LEVEL_STATES_KEY + "IH_CHALLENGE_02", 1) != 0;
            this._LevelStates["IH_REGION_01"] = PlayerPrefs.GetInt(SAVED_LEVEL_STATES_KEY + "IH_REGION_01", 1) != 0;
            this._LevelStates["IH_REGION_02"] = PlayerPrefs.GetInt(SAVED_LEVEL_STATES_KEY + "IH_REGION_02", 1) != 0;
            this._LevelStates["IH_REGION_03"] = PlayerPrefs.GetInt(SAVED_LEVEL_STATES_KEY + "IH_REGION_03", 1) != 0;
        }

        /// <summary>
        /// Public entry to the same PlayerPrefs load the constructor runs, including the change
        /// notification.
        /// </summary>
        public void LoadSavedLevelStates()
        {
            this.LoadSavedStates();
        }

        public bool this[string levelName]
        {
            get
            {
                // The getter upper-cases the name, so ih_level_01 finds IH_LEVEL_01.
                return this._LevelStates[levelName.ToUpper()];
            }
            set
            {
                // The setter uses the name as given, so it must match a key exactly; an unknown
                // name throws here, before anything is sent or stored.
                var oldValue = this._LevelStates[levelName];
                IHWebserviceManager.Instance.StoreValue(SAVED_LEVEL_STATES_KEY + levelName, value ? "1" : "0", "LEVELSTATES",  true);
                this._LevelStates[levelName] = value;
                // PlayerPrefs is written only when the old flag was false. Example: setting a true
                // level to false updates the web service and the dictionary, but PlayerPrefs keeps
                // 1, so the next PlayerPrefs load restores true.
                if(!oldValue)
                {
                    PlayerPrefs.SetInt(SAVED_LEVEL_STATES_KEY + levelName, value ? 1 : 0);
                }
                // Subscribers are told on every write, even one that leaves the value unchanged.
                if (_LevelSucceededStateChangedHandler != null)
                {
                    _LevelSucceededStateChangedHandler();
                }
            }
        }

        /// <summary>
        /// Requests the LEVELSTATES group and, in the reply callback, overwrites the flags the
        /// reply names; it does not write PlayerPrefs or raise the change event. The catch covers
        /// exceptions escaping the GetGroupValues call, and the callback only if it runs before
        /// that call returns.
        /// </summary>
        public void LoadSavedStatesFromWebservice()
        {
            try
            {
                IHWebserviceManager.Instance.GetGroupValues("LEVELSTATES", (str) =>
                {

                    // A null reply, or an empty group (no pairs), leaves all flags untouched.
                    if(str == null || str.Pairs == null)
                    {
                        return;
                    }

                    // Each LevelID value from 0 to 18 becomes IH_ plus its upper-cased name. A
                    // flag is applied only when the reply holds that name with
                    // SAVED_LEVEL_STATES_KEY in front, and only the string 1 counts as true. The
                    // dictionary indexer adds any name that LoadSavedStates did not create.
                    for(var i = 0; i < 19; i++)
                    {
                        var j = i;
                        if(str.Pairs.ContainsKey(SAVED_LEVEL_STATES_KEY + "IH_" + ((Evolution.IndianHunter.Types.LevelID)j).ToString().ToUpper()))
                        {
                            this._LevelStates["IH_" + ((Evolution.IndianHunter.Types.LevelID)j).ToString().ToUpper()] = str.Pairs[SAVED_LEVEL_STATES_KEY + "IH_" + ((Evolution.IndianHunter.Types.LevelID)j).ToString().ToUpper()] == "1";
                        }
                        
                    }

                });
            }
            catch(Exception exc)
            {
                Debug.LogError("Caught Exception while loading levelstates from ws: " + exc);
            }

        }
 
        private void LoadSavedStates()
        {
            this._LevelStates["IH_LEVEL_01"] = PlayerPrefs.GetInt(SAVED_LEVEL_STATES_KEY + "IH_LEVEL_01", 0) != 0;
            this._LevelStates["IH_LEVEL_02"] = PlayerPrefs.GetInt(SAVED_LEVEL_STATES_KEY + "IH_LEVEL_02", 0) != 0;
            this._LevelStates["IH_LEVEL_03"] = PlayerPrefs.GetInt(SAVED_LEVEL_STATES_KEY + "IH_LEVEL_03", 0) != 0;
            this._LevelStates["IH_LEVEL_04"] = PlayerPrefs.GetInt(SAVED_LEVEL_STATES_KEY + "IH_LEVEL_04", 0) != 0;
            this._LevelStates["IH_LEVEL_05"] = PlayerPrefs.GetInt(SAVED_LEVEL_STATES_KEY + "IH_LEVEL_05", 0) != 0;
            this._LevelStates["IH_LEVEL_06"] = PlayerPrefs.GetInt(SAVED_LEVEL_STATES_KEY + "IH_LEVEL_06", 0) != 0;
            this._LevelStates["IH_LEVEL_07"] = PlayerPrefs.GetInt(SAVED_LEVEL_STATES_KEY + "IH_LEVEL_07", 0) != 0;
            this._LevelStates["IH_LEVEL_08"] = PlayerPrefs.GetInt(SAVED_LEVEL_STATES_KEY + "IH_LEVEL_08", 0) != 0;
            this._LevelStates["IH_LEVEL_09"] = PlayerPrefs.GetInt(SAVED_LEVEL_STATES_KEY + "IH_LEVEL_09", 0) != 0;
            this._LevelStates["IH_LEVEL_10"] = PlayerPrefs.GetInt(SAVED_LEVEL_STATES_KEY + "IH_LEVEL_10", 0) != 0;
            this._LevelStates["IH_LEVEL_11"] = PlayerPrefs.GetInt(SAVED_LEVEL_STATES_KEY + "IH_LEVEL_11", 0) != 0;
            this._LevelStates["IH_LEVEL_12"] = PlayerPrefs.GetInt(SAVED_LEVEL_STATES_KEY + "IH_LEVEL_12", 0) != 0;
            this._LevelStates["IH_LEVEL_13"] = PlayerPrefs.GetInt(SAVED_LEVEL_STATES_KEY + "IH_LEVEL_13", 0) != 0;
            this._LevelStates["IH_LEVEL_14"] = PlayerPrefs.GetInt(SAVED_LEVEL_STATES_KEY + "IH_LEVEL_14", 0) != 0;
            this._LevelStates["IH_LEVEL_15"] = PlayerPrefs.GetInt(SAVED_LEVEL_STATES_KEY + "IH_LEVEL_15", 0) != 0;
            this._LevelStates["IH_LEVEL_16"] = PlayerPrefs.GetInt(SAVED_LEVEL_STATES_KEY + "IH_LEVEL_16", 0) != 0;
            this._LevelStates["IH_LEVEL_17"] = PlayerPrefs.GetInt(SAVED_LEVEL_STATES_KEY + "IH_LEVEL_17", 0) != 0;
            this._LevelStates["IH_LEVEL_18"] = PlayerPrefs.GetInt(SAVED_LEVEL_STATES_KEY + "IH_LEVEL_18", 0) != 0;
            this._LevelStates["IH_CHALLENGE_01"] = PlayerPrefs.GetInt(SAVED_LEVEL_STATES_KEY + "IH_CHALLENGE_01", 0) != 0;
            // CHALLENGE_02 and the three regions default to 1, so with no saved value they start
            // true, unlike the others.
            this._LevelStates["IH_CHALLENGE_02"] = PlayerPrefs.GetInt(SAVED_LEVEL_STATES_KEY + "IH_CHALLENGE_02", 1) != 0;
            this._LevelStates["IH_REGION_01"] = PlayerPrefs.GetInt(SAVED_LEVEL_STATES_KEY + "IH_REGION_01", 1) != 0;
            this._LevelStates["IH_REGION_02"] = PlayerPrefs.GetInt(SAVED_LEVEL_STATES_KEY + "IH_REGION_02", 1) != 0;
            this._LevelStates["IH_REGION_03"] = PlayerPrefs.GetInt(SAVED_LEVEL_STATES_KEY + "IH_REGION_03", 1) != 0;

            if (_LevelSucceededStateChangedHandler != null)
            {
                _LevelSucceededStateChangedHandler();
            }
        }

        /// <summary>
        /// Sets IH_LEVEL_01 to IH_LEVEL_12, both challenges and all three regions to false in
        /// memory only, then invokes callback synchronously. IH_LEVEL_13 to IH_LEVEL_18 keep their
        /// values; nothing is persisted and no event is raised.
        /// </summary>
        public void ResetLevelStates(System.Action callback = null)
        {
            this._LevelStates["IH_LEVEL_01"] = false;
            this._LevelStates["IH_LEVEL_02"] = false;
            this._LevelStates["IH_LEVEL_03"] = false;
            this._LevelStates["IH_LEVEL_04"] = false;
            this._LevelStates["IH_LEVEL_05"] = false;
            this._LevelStates["IH_LEVEL_06"] = false;
            this._LevelStates["IH_LEVEL_07"] = false;
            this._LevelStates["IH_LEVEL_08"] = false;
            this._LevelStates["IH_LEVEL_09"] = false;
            this._LevelStates["IH_LEVEL_10"] = false;
            this._LevelStates["IH_LEVEL_11"] = false;
            this._LevelStates["IH_LEVEL_12"] = false;
            this._LevelStates["IH_CHALLENGE_01"] = false;
            this._LevelStates["IH_CHALLENGE_02"] = false;
            this._LevelStates["IH_REGION_01"] = false;
            this._LevelStates["IH_REGION_02"] = false;
            this._LevelStates["IH_REGION_03"] = false;


            if(callback != null)
            {
                callback();
            }
        }
    }
}
