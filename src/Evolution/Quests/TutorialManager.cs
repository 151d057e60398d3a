/*
 * Runs the tutorial quests and mirrors which ones are in progress as keys in the IH_TUTORIAL
 * webservice group. StartTutorials fetches the stored keys and restarts those quests in stored
 * order, or starts the first quest once the map screen is active. State changes arrive on the
 * QUESTS channel: a starting quest is written with a time value and a stopped one is deleted,
 * while three lists track active quests, confirmed writes and pending deletions. Clear and
 * ResetTutorials stop and reset everything, the latter also wiping stored keys and local flags.
 */
namespace Evolution.Quests {
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;
    using Evolution.Components.Character.Quests;
    using Evolution.Components;

    using Evolution.IndianHunter;
    using Evolution.IndianHunter.GUI;
    using Evolution.IndianHunter.Tutorials;
    using Evolution.IndianHunter.Tutorials.Conditions;
    using Evolution.IndianHunter.Web;
    using Lanvovio;

    public class TutorialManager : QuestManager {
        // ---------------------------------------------- EVENTS ---
        public event Action<Quest> TutorialStateChanged {
            add { _tutorialStateChanged += value; }
            remove { _tutorialStateChanged -= value; }
        }

        // ------------------------------------------ CONSTANTS ---
        const string TUTORIAL_IDENTIFIER = "IH_TUTORIAL";

        // ------------------------------------ EVENTS & DELEGATES ---
        Action<Quest> _tutorialStateChanged;

        // ------------------------------ PROPERTIES & VARIABLES ---
        private bool _ignoreQuestStateChange; // Used when quests are cleared to prevent currently playing quests from requesting to remove from webservice and then calling reset again on other quests

        /// <summary>
        /// Quests started and not yet stopped, in start order; GetFirstActiveVisibleQuest reads it.
        /// </summary>
        private List<Quest> _activeQuests = new List<Quest>();
        /// <summary>
        /// Names known to have a key in the webservice group, confirmed by an add or found in the
        /// fetched group; deletes are only requested for these.
        /// </summary>
        private List<string> _questsAddedToWebservice = new List<string>();
        /// <summary>
        /// Names of stopped tutorials whose key still has to be deleted; an entry leaves when its
        /// delete reply arrives.
        /// </summary>
        private List<string> _questsWaitingForRemoval = new List<string>();

        // --------------------------------------- INITIALIZATION ---
        public TutorialManager(QuestInfo[] library) {
            LoadTutorials(library);
            EvoApplication.ActionChannels["QUESTS"].Add(HandleActionData);

            // Runs DeleteAnyPendingTutorials as a coroutine hosted by TouchManager.Instance.
            TouchManager.Instance.StartCoroutine(DeleteAnyPendingTutorials());
        }

        // ------------------------------------- EVENT HANDLERS ---
        private void HandleActionData(ActionData data) {
            if (data == null)
                return;

            // Only STATE_CHANGE actions sent by a quest whose name starts with IH_TUTORIAL get
            // past these checks.
            if (data.Sender is Quest && data.Name == "STATE_CHANGE") {
                Quest q = data.Sender as Quest;

                if (q == null)
                    return;

                if (q.Info == null || string.IsNullOrEmpty(q.Info.Name))
                    return;

                if (!q.Info.Name.StartsWith(TUTORIAL_IDENTIFIER))
                    return;

                if (_ignoreQuestStateChange) {
                    Debug.Log("Ignoring any quest change from " + q.Info.Name);
                    return;
                }

                // A stop queues the name for deletion first, so if the key's add is not yet
                // confirmed, RemoveAnyCompletedTutorials deletes it once OnTutorialAdded runs.
                if (data.State == ActionState.STOPPED || data.State == ActionState.STOPPING) {
                    Debug.Log("TUTORIALMANAGER: Requesting tutorial " + q.Info.Name + " to be deleted from webservice");
                    _questsWaitingForRemoval.Add(q.Info.Name);
                    RemoveTutorial(q.Info.Name);
                    _activeQuests.Remove(q);
                }

                if (data.State == ActionState.STARTING) {
                    Debug.Log("TUTORIALMANAGER: Requesting tutorial " + q.Info.Name + " to be added to webservice");
                    // A key is written only when none exists, so a quest restarted from the stored
                    // group keeps its first time value and its place in the restart order.
                    IHWebserviceManager.Instance.GetValue(q.Info.Name, TUTORIAL_IDENTIFIER, keyStorePair => {
                        if (keyStorePair.Value == null)
                            IHWebserviceManager.Instance.AddValue(q.Info.Name, IHWebserviceManager.Instance.NormalizedTime.ToString(), TUTORIAL_IDENTIFIER, OnTutorialAdded);
                    });

                    _activeQuests.Add(q);
                }

                Action<Quest> handler = _tutorialStateChanged;
                if (handler != null)
                    handler(q);
            }
        }
        /// <summary>
        /// Marks the key as stored, then retries pending deletions, which covers a tutorial that
        /// stopped before its add was confirmed.
        /// </summary>
        private void OnTutorialAdded(IHWebserviceManager.KeyStorePair keyStorePair) {
            _questsAddedToWebservice.Add(keyStorePair.Key);

            RemoveAnyCompletedTutorials();

            Debug.Log("<color=green>TUTORIALMANAGER: " + keyStorePair.Key + " was successfully added to the webservice</color>");
        }
        private void OnTutorialDeleted(IHWebserviceManager.GroupKeyResponse groupKeyResponse) {
            Debug.Log("<color=red>Tutorial " + groupKeyResponse.Key + " successfully removed</color>");
            _questsWaitingForRemoval.Remove(groupKeyResponse.Key);
        }

        /// <summary>
        /// Makes one pass over pending deletions, then waits two seconds before the coroutine ends.
        /// </summary>
        IEnumerator DeleteAnyPendingTutorials() {
            RemoveAnyCompletedTutorials();
            yield return new WaitForSeconds(2.0f);
        }

        /// <summary>
        /// Only names present in both lists are deleted; a pending name without a confirmed add
        /// stays queued for a later pass.
        /// </summary>
        private void RemoveAnyCompletedTutorials() {
            if (_questsWaitingForRemoval.Count == 0)
                return;

            foreach (string s in _questsWaitingForRemoval) {
                if (_questsAddedToWebservice.Contains(s))
                    IHWebserviceManager.Instance.RemoveKeyValue(TUTORIAL_IDENTIFIER, s, OnTutorialDeleted);
            }
        }

        private void RemoveTutorial(string tutorial) {
            // Skips the request when the key was never confirmed; the caller has already queued
            // the name for a later pass.
            if (_questsAddedToWebservice.Contains(tutorial))
                IHWebserviceManager.Instance.RemoveKeyValue(TUTORIAL_IDENTIFIER, tutorial, OnTutorialDeleted);
        }

        // ------------------------------------------- METHODS ---
        private void LoadTutorials(QuestInfo[] tutorials) {
            var library = tutorials;
            for (int i = 0; i < library.Length; i++) {
                Add(library[i]);
            }
        }

        private void RequestActiveQuests() {
            Debug.Log("TUTORIALMANAGER: Requesting active quests from webservice");
            IHWebserviceManager.Instance.GetGroupValues(TUTORIAL_IDENTIFIER,OnActiveQuestsReceived);
        }

        private void WaitForMapScreen() {
            EvoApplication.ActionChannels["MISC"].Add(OnViewDidAppear);
        }

        private void OnViewDidAppear(ActionData data) {
            if (data.Name != UIState.Map.ToString())
                return;

            Debug.Log("Map has appeared!");

            StartFirst();
        }

        /// <summary>
        /// Depth-first search by name over the given quests and their Childs, returning the first
        /// match in pre-order, or null.
        /// </summary>
        private Quest FindTutorial(string questName, IEnumerable<Quest> childQuests) {
            foreach (Quest q in childQuests) {
                if (q.Info.Name == questName) {
                    return q;
                }

                Quest found = FindTutorial(questName, q.Childs);
                if (found != null) {
                    return found;
                }
            }
            return null;
        }

        private void OnActiveQuestsReceived(IHWebserviceManager.GroupResponse groupResponse) {
            Debug.Log("TUTORIALMANAGER: Receiving active quests");

            if (groupResponse == null) {
                return;
            }

            // No stored pairs means no tutorial is in progress, so the first tutorial is started.
            if (groupResponse.Pairs == null) {
                Debug.Log ("TUTORIALMANAGER: No active quests found... starting first tutorial");
                StartFirst();
                return;
            }

            Debug.Log("TUTORIALMANAGER: Adding active quests to list");
            List<KeyValuePair<string, string>> quests = new List<KeyValuePair<string, string>>();
            // Every fetched key is recorded as stored so a later stop can delete it.
            foreach (KeyValuePair<string, string> pair in groupResponse.Pairs) {
                Debug.Log ("TUTORIALMANAGER: adding " + pair.Key + " to quests");
                quests.Add(pair);
                _questsAddedToWebservice.Add(pair.Key);
            }
            // Sorted by stored value, which STARTING writes from the webservice's normalized time;
            // example: values 120 and 45 start the 45 quest first.
            quests.Sort(Compare);
            Debug.Log ("TUTORIALMANAGER: Found active quests... starting all active quests");
            foreach (KeyValuePair<string, string> pair in quests) {
                Quest q = FindTutorial(pair.Key, _Quests);
                // Keys with no matching quest are skipped but stay recorded as stored.
                if (q != null) {
                    q.Start();
                }
            }
        }
        
        private int Compare(KeyValuePair<string, string> a, KeyValuePair<string, string> b) {
            // Both values must parse as integers, or int.Parse throws.
            return int.Parse(a.Value).CompareTo(int.Parse(b.Value));
        }

        private void StartFirst() {
            // Removing the map listener first makes StartFirst start a quest at most once per
            // wait.
            EvoApplication.ActionChannels["MISC"].Remove(OnViewDidAppear);

            if (StateManager.ActiveUI == UIState.Map) {
                Debug.Log("UIState has appeared... now starting tutorial");
                // Starts only the first top-level quest in _Quests, or nothing if there are none.
                Quest q = (from quest in _Quests
                           select quest).FirstOrDefault();

                if (q != null) {
                    q.Start();
                }
            } else {
                WaitForMapScreen();
            }
        }

        public void StartTutorials() {
            RequestActiveQuests();
        }

        public Quest GetFirstActiveVisibleQuest() {
            // Returns the earliest started quest not marked InvisibleToPlayer, or null.
            return _activeQuests.FirstOrDefault(quest => !quest.Info.InvisibleToPlayer);
        }

        public void Clear() {
            // Stops, resets and forgets every tutorial with state changes ignored, so the stops
            // neither queue deletions nor raise TutorialStateChanged; stored webservice keys stay
            // as they are.
            _ignoreQuestStateChange = true;
            // While ignored, HandleActionData leaves _activeQuests alone, so stopping inside
            // ForEach does not change the list being walked.
            _activeQuests.ForEach(quest => quest.Stop());
            _activeQuests.Clear();
            _Quests.ForEach(quest => quest.Reset());

            _questsWaitingForRemoval.Clear();
            _questsAddedToWebservice.Clear();

            _ignoreQuestStateChange = false;
        }

        public void ResetTutorials(Action callback = null) {

            // Clears these PlayerPrefs keys and saves them before the webservice is touched.
            PlayerPrefs.DeleteKey("IH_HAS_BEEN_ON_MAP");
            PlayerPrefs.DeleteKey("IH_CHAR_CREATOR_UNLOCKED");
            PlayerPrefs.DeleteKey("IH_HIGHLIGHT_BEAVERSKINS_BUTTON");
            PlayerPrefs.DeleteKey("IH_HIGHLIGHT_CHAR_CREATOR_BUTTON");
            PlayerPrefs.DeleteKey("IH_HIGHLIGHT_ITEMS_BUTTON");
            PlayerPrefs.DeleteKey("IH_HIGHLIGHT_MARKETPLACE_BUTTON");
            PlayerPrefs.DeleteKey("IH_HIGHLIGHT_MESSAGES_BUTTON");
            PlayerPrefs.DeleteKey("IH_HIGHLIGHT_POTIONS_BUTTON");
            PlayerPrefs.DeleteKey("IH_HIGHLIGHT_RANKING_BUTTON");
            PlayerPrefs.DeleteKey("IH_HIGHLIGHT_REGION_01_BUTTON");
            PlayerPrefs.DeleteKey("IH_HIGHLIGHT_TIPI_BUTTON");
            PlayerPrefs.DeleteKey("IH_MESSAGES_INBOX_UNLOCKED");
            PlayerPrefs.DeleteKey("IH_RESOURCE_PANEL_UNLOCKED");
            PlayerPrefs.DeleteKey("IH_SHIELD_UNLOCKED");
            PlayerPrefs.DeleteKey("IH_TIPI_BUTTON_UNLOCKED");
            PlayerPrefs.DeleteKey("IH_ITEMS_UNLOCKED");
            PlayerPrefs.DeleteKey("IH_MARKETPLACE_UNLOCKED");
            PlayerPrefs.DeleteKey("IH_POTIONS_UNLOCKED");
            PlayerPrefs.DeleteKey("IH_RANKING_UNLOCKED");
            PlayerPrefs.DeleteKey("IH_TUTORIALS_COMPLETED");
            PlayerPrefs.DeleteKey("IH_TUTORIALS_USE_DUMMY_OPP");
            PlayerPrefs.DeleteKey("IH_LEVEL_SUCCEEDED_IH_LEVEL_02");
            
            PlayerPrefs.Save();

            // Fetches the stored tutorial keys; with none, the active list is cleared, the first
            // tutorial starts and callback runs at once.
            IHWebserviceManager.Instance.GetGroupValues(TUTORIAL_IDENTIFIER, (groupResponse) =>
                {
                    if (groupResponse.Pairs == null) {
                        _activeQuests.Clear();
                        StartFirst();
                        if (callback != null)
                            callback();
                        return;
                    }

                    // Counts delete replies; stop, reset and restart run once, on the reply that
                    // brings count to overall. Example: with three keys they run on the third
                    // reply.
                    int count = 0;
                    int overall = groupResponse.Pairs.Count;

                    foreach (KeyValuePair<string, string> pair in groupResponse.Pairs) {
                        // The reply content is not checked, so every reply counts toward overall.
                        IHWebserviceManager.Instance.RemoveKeyValue(groupResponse.Group, pair.Key, (grpResponse) => {
                            count++;
                            if (count == overall) {
                                // Copies _activeQuests first, so a stop that reports back through
                                // HandleActionData can remove quests without changing the
                                // collection being walked.
                                Quest[] activeQuests = new Quest[_activeQuests.Count];
                                _activeQuests.CopyTo(activeQuests);
                                foreach (Quest quest in activeQuests) {
                                    quest.Stop();
                                }
                                foreach (Quest quest in _Quests) {
                                    quest.Reset();
                                }

                                Debug.Log("TUTORIALMANAGER::RESETTUTORIALS() - Starting first tutorial...");
                                StartFirst();

                                if (callback != null)
                                    callback();
                            }
                        });
                    }
                });
        }
    }
}
