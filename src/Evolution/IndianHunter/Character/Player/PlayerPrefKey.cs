/*
 * Names the keys under which tutorial progress, UI unlock states, button highlights and a few
 * settings are stored, both in Unity's PlayerPrefs and in the web service's PLAYERPREFS group, and
 * keeps the two stores in step. Reset zeroes a set of local flags, and SetKey writes one value to
 * both stores. SyncWithOnlinePrefs pulls the online values into PlayerPrefs through callbacks
 * handed to IHWebserviceManager. The camera sensitivity and senses keys have their own handlers,
 * and the bulk group sync skips them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evolution.IndianHunter.Web;
using UnityEngine;

namespace Evolution.IndianHunter.Character.Player
{
    public class PlayerPrefKey
    {
        // local keys and their default values when they're not in the database (yet)
        public const string HAS_BEEN_ON_MAP = "IH_HAS_BEEN_ON_MAP";
        public const string TUTORIALS_COMPLETED = "IH_TUTORIALS_COMPLETED";
        public const string USE_DUMMY_OPPONENTS = "IH_TUTORIALS_USE_DUMMY_OPP";
        public const string HAS_SEEN_WORKERS_INFO = "IH_TUTORIALS_HAS_SEEN_WORKERS_INFO";

        // UI Lock-state
        public const string TIPI_BUTTON_UNLOCKED = "IH_TIPI_BUTTON_UNLOCKED";
        public const string RESOURCE_PANEL_UNLOCKED = "IH_RESOURCE_PANEL_UNLOCKED";
        public const string CHAR_CREATOR_UNLOCKED = "IH_CHAR_CREATOR_UNLOCKED";
        public const string MESSAGES_INBOX_UNLOCKED = "IH_MESSAGES_INBOX_UNLOCKED";
        public const string SHIELD_BUTTON_UNLOCKED = "IH_SHIELD_UNLOCKED";

        public const string RANKING_BUTTON_UNLOCKED = "IH_RANKING_UNLOCKED";
        public const string ITEMS_BUTTON_UNLOCKED = "IH_ITEMS_UNLOCKED";
        public const string MARKETPLACE_BUTTON_UNLOCKED = "IH_MARKETPLACE_UNLOCKED";
        public const string POTIONS_BUTTON_UNLOCKED = "IH_POTIONS_UNLOCKED";
        public const string MULTIPLAYER_UNLOCKED = "IH_MULTIPLAYER_UNLOCKED";
        public const string ANIMALS_SENSES_UNLOCKED = "IH_ANIMALS_SENSES_UNLOCKED";

        // highlighted buttons
        public const string HIGHLIGHT_LEVEL_01_BUTTON = "IH_HIGHLIGHT_LEVEL_01_BUTTON";
        public const string HIGHLIGHT_REGION_01_BUTTON = "IH_HIGHLIGHT_REGION_01_BUTTON";
        public const string HIGHLIGHT_TIPI_BUTTON = "IH_HIGHLIGHT_TIPI_BUTTON";
        public const string HIGHLIGHT_CHAR_CREATOR_BUTTON = "IH_HIGHLIGHT_CHAR_CREATOR_BUTTON";
        public const string HIGHLIGHT_MARKETPLACE_BUTTON = "IH_HIGHLIGHT_MARKETPLACE_BUTTON";
        public const string HIGHLIGHT_ITEMS_BUTTON = "IH_HIGHLIGHT_ITEMS_BUTTON";
        public const string HIGHLIGHT_BEAVERSKINS_BUTTON = "IH_HIGHLIGHT_BEAVERSKINS_BUTTON";
        public const string HIGHLIGHT_MESSAGES_BUTTON = "IH_HIGHLIGHT_MESSAGES_BUTTON";
        public const string HIGHLIGHT_POTIONS_BUTTON = "IH_HIGHLIGHT_POTIONS_BUTTON";
        public const string HIGHLIGHT_RANKING_BUTTON = "IH_HIGHLIGHT_RANKING_BUTTON";
        public const string HIGHLIGHT_SINGLEPLAYER_BUTTON = "IH_HIGHLIGHT_SINGLEPLAYER_BUTTON";
        public const string HIGHLIGHT_MULTIPLAYER_BUTTON = "IH_HIGHLIGHT_MULTIPLAYER_BUTTON";

        public const string HIGHLIGHT_UPGRADE_BUTTON = "IH_HIGHLIGHT_UPGRADE_BUTTON";
        public const string HIGHLIGHT_AMMO_BUTTON = "IH_HIGHLIGHT_AMMO_BUTTON";
        public const string HIGHLIGHT_SHIELD_BUTTON = "IH_HIGHLIGHT_SHIELD_BUTTON";

        /// <summary>
        /// CAMERA_ORBIT_SENSITIVITY and SENSES_ACTIVE are excluded from the group loop and synced
        /// by SyncCameraSettings. INVERT_CONTROLS gets no special handling here.
        /// </summary>
        public const string CAMERA_ORBIT_SENSITIVITY = "CAMERA_ORBIT_SENSITIVITY";
        public const string INVERT_CONTROLS = "INVERTCONTROLS";
        public const string SENSES_ACTIVE = "SENSES_ACTIVE";


        /// <summary>
        /// Writes 0 locally only and leaves the online store untouched. HAS_SEEN_WORKERS_INFO,
        /// MULTIPLAYER_UNLOCKED, ANIMALS_SENSES_UNLOCKED, HIGHLIGHT_SHIELD_BUTTON and the three
        /// settings keys are not reset.
        /// </summary>
        public static void Reset()
        {
            // local keys
            PlayerPrefs.SetInt(HAS_BEEN_ON_MAP, 0);
            PlayerPrefs.SetInt(TUTORIALS_COMPLETED, 0);
            PlayerPrefs.SetInt(USE_DUMMY_OPPONENTS, 0);

            // UI Lock-state
            PlayerPrefs.SetInt(TIPI_BUTTON_UNLOCKED, 0);
            PlayerPrefs.SetInt(RESOURCE_PANEL_UNLOCKED, 0);
            PlayerPrefs.SetInt(CHAR_CREATOR_UNLOCKED, 0);
            PlayerPrefs.SetInt(MESSAGES_INBOX_UNLOCKED, 0);
            PlayerPrefs.SetInt(SHIELD_BUTTON_UNLOCKED, 0);

            PlayerPrefs.SetInt(RANKING_BUTTON_UNLOCKED, 0);
            PlayerPrefs.SetInt(ITEMS_BUTTON_UNLOCKED, 0);
            PlayerPrefs.SetInt(MARKETPLACE_BUTTON_UNLOCKED, 0);
            PlayerPrefs.SetInt(POTIONS_BUTTON_UNLOCKED, 0);

            // highlighted buttons
            PlayerPrefs.SetInt(HIGHLIGHT_LEVEL_01_BUTTON, 0);
            PlayerPrefs.SetInt(HIGHLIGHT_REGION_01_BUTTON, 0);
            PlayerPrefs.SetInt(HIGHLIGHT_TIPI_BUTTON, 0);
            PlayerPrefs.SetInt(HIGHLIGHT_CHAR_CREATOR_BUTTON, 0);
            PlayerPrefs.SetInt(HIGHLIGHT_MARKETPLACE_BUTTON, 0);
            PlayerPrefs.SetInt(HIGHLIGHT_ITEMS_BUTTON, 0);
            PlayerPrefs.SetInt(HIGHLIGHT_BEAVERSKINS_BUTTON, 0);
            PlayerPrefs.SetInt(HIGHLIGHT_MESSAGES_BUTTON, 0);
            PlayerPrefs.SetInt(HIGHLIGHT_POTIONS_BUTTON, 0);
            PlayerPrefs.SetInt(HIGHLIGHT_RANKING_BUTTON, 0);
            PlayerPrefs.SetInt(HIGHLIGHT_SINGLEPLAYER_BUTTON, 0);
            PlayerPrefs.SetInt(HIGHLIGHT_MULTIPLAYER_BUTTON, 0);

            PlayerPrefs.SetInt(HIGHLIGHT_UPGRADE_BUTTON, 0);
            PlayerPrefs.SetInt(HIGHLIGHT_AMMO_BUTTON, 0);

            // Save writes the changes to disk right away instead of waiting for the application to
            // quit.
            PlayerPrefs.Save();
        }

        /// <summary>
        /// Issues the camera and senses requests before the group request. PlayerPrefs are only
        /// updated inside the callbacks.
        /// </summary>
        public static void SyncWithOnlinePrefs()
        {
            SyncCameraSettings();
            SyncPlayerPrefs();
        }

        private static void SyncCameraSettings()
        {
            // sync camera orbit sensitivity
            float speed = 0f;
            // If the online value is missing, 0.25 is stored online and used locally. If it is
            // present, it is parsed as a float; when parsing fails, float.TryParse leaves speed at
            // 0 and 0 is saved locally. Example: "0.5" becomes 0.5, and "abc" becomes 0.
            Action<IHWebserviceManager.KeyStorePair> onFinishAction = pair =>
            {
                // default value if absent
                if (pair.Value == null)
                {
                    speed = 0.25f;
                    IHWebserviceManager.Instance.StoreValue(CAMERA_ORBIT_SENSITIVITY, speed.ToString(), "PLAYERPREFS");
                }
                else
                {
                    float.TryParse(pair.Value, out speed);
                }

                PlayerPrefs.SetFloat(CAMERA_ORBIT_SENSITIVITY, speed);
                PlayerPrefs.Save();
            };
            IHWebserviceManager.Instance.GetValue(CAMERA_ORBIT_SENSITIVITY, "PLAYERPREFS", onFinishAction);

            // sync sense activation
            onFinishAction = pair =>
            {
                // A missing value turns senses off in StateManager but leaves the local
                // SENSES_ACTIVE pref unchanged.
                if (pair.Value == null)
                {
                    StateManager.AreSensesActive = false;
                    return;
                }

                bool areActive = false;
                // Stored as "1" or "0" through SetKey; "true" counts too, anything else reads as false.
                areActive = pair.Value == "1" || pair.Value.ToLowerInvariant() == "true";
                Debug.Log("Value: " + areActive);
                StateManager.AreSensesActive = areActive;
                Debug.Log("Senses active: " + areActive);
                // Stored locally as the int 1 or 0.
                PlayerPrefs.SetInt(SENSES_ACTIVE, Convert.ToInt32(areActive));
                PlayerPrefs.Save();
            };
            IHWebserviceManager.Instance.GetValue(SENSES_ACTIVE, "PLAYERPREFS", onFinishAction);
        }

        /// <summary>
        /// Writes online first and then locally as an int, so value must be an integer string.
        /// Otherwise int.Parse throws after the online store was already called, and nothing is
        /// written locally.
        /// </summary>
        public static void SetKey(string key, string value, Action callBack = null)
        {
            IHWebserviceManager.Instance.StoreValue(key, value, "PLAYERPREFS");
            PlayerPrefs.SetInt(key, int.Parse(value));
            PlayerPrefs.Save();
        }
        
        // load player prefs from database and replace locals with them
        private static void SyncPlayerPrefs()
        {
            // When Pairs is null the callback only logs, and the local values stay as they are.
            Action<IHWebserviceManager.GroupResponse> onFinishAction = response =>
            {
                if (response.Pairs == null)
                {
                    Debug.Log("PLAYERPREFKEY: Unable to find any values in group PLAYERPREFS");
                    return;
                }

                foreach (KeyValuePair<string, string> keyValuePair in response.Pairs)
                {
                    if (keyValuePair.Value == null ||
                        keyValuePair.Key == CAMERA_ORBIT_SENSITIVITY ||
                        keyValuePair.Key == SENSES_ACTIVE)
                    {
                        // skip non existing values and non-int ones
                        continue;
                    }

                    // Any other key from the group is written locally as an int, including keys
                    // not declared in this class. A non-numeric value becomes 0.
                    int val = 0;
                    int.TryParse(keyValuePair.Value, out val);
                    PlayerPrefs.SetInt(keyValuePair.Key, val);
                }
            };

            // Requests every pair in the PLAYERPREFS group at once, and the lambda above does the
            // writing.
            IHWebserviceManager.Instance.GetGroupValues("PLAYERPREFS", onFinishAction);
        }
    }
}
