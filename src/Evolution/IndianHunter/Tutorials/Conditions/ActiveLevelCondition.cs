/*
 * Tracks level loads for a tutorial step, using the level list and AND/OR mode from
 * ActiveLevelConditionInfo. Start sets up from the level current when the step begins and
 * subscribes to StateManager.LevelLoaded, OnLevelLoaded updates Completed on each load, and Stop
 * unsubscribes.
 */
namespace Evolution.IndianHunter.Tutorials.Conditions {
    using Evolution.IndianHunter.Types;
    using Evolution.Quests;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;

    class ActiveLevelCondition : TutorialConditionBase {
        ActiveLevelConditionInfo _info;
        /// <summary>
        /// Per-level loaded flags, used only in AND mode; once Start has run, its keys are exactly
        /// the listed levels.
        /// </summary>
        Dictionary<LevelID, bool> _completed = new Dictionary<LevelID, bool>();

        public ActiveLevelCondition(QuestContext context, ActiveLevelConditionInfo info)
            : base(context) {
                _info = info;
        }

        protected override void Start() {
            base.Start();
            // OR mode checks the current level. AND mode seeds _completed with every listed
            // level, the current one counting as loaded.
            if (_info.UseOrOperator) {
                // With no current level, Completed is left unchanged until a level loads.
                if (StateManager.LevelStates.Level != null) {
                    Completed = _info.LevelID.Contains(StateManager.LevelStates.Level.LevelID);
                }
            } else {
                foreach (LevelID level in _info.LevelID) {
                    _completed[level] = false;
                }
                if (StateManager.LevelStates.Level != null && _completed.ContainsKey(StateManager.LevelStates.Level.LevelID)) {
                    _completed[StateManager.LevelStates.Level.LevelID] = true;
                }
            }
            StateManager.LevelLoaded += OnLevelLoaded;
        }

        private void OnLevelLoaded(Level level) {
            Debug.Log("Level: " + level.LevelID + " was loaded");

            // OR mode recomputes on every load, so loading an unlisted level sets Completed back
            // to false.
            if (_info.UseOrOperator) { 
                Completed = _info.LevelID.Contains(level.LevelID);
                return;
            }

            if (_info.LevelID.Contains(level.LevelID) == false)
                return;

            // Flags are never cleared, so a listed level stays counted after leaving it. Example:
            // levels A and B, started on A so A is true; loading B makes both true and completes.
            _completed[level.LevelID] = true;
            // Complete once every listed level has been loaded.
            Completed = _completed.Values.All(loaded => loaded);
        }

        protected override void Stop() {
            StateManager.LevelLoaded -= OnLevelLoaded;
        }
        protected override void Pause() { }
        protected override void Resume() { }
    }
}
