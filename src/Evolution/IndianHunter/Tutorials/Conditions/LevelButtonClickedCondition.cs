/*
 * Completes a tutorial step when a TUTORIAL action is named after the configured level, with the
 * handler added in Start and removed in Stop.
 */
namespace Evolution.IndianHunter.Tutorials.Conditions {
    using Evolution.Quests;
    using System.Collections.Generic;
    using UnityEngine;
    using Evolution.IndianHunter;
    using Evolution.IndianHunter.Types;
    using Evolution.IndianHunter.World;

    class LevelButtonClickedCondition : TutorialConditionBase {
        readonly LevelButtonClickedConditionInfo _info;
        public LevelButtonClickedCondition(QuestContext context, LevelButtonClickedConditionInfo info) : base(context) {
            _info = info;
        }

        protected override void Start() {
            base.Start();

            EvoApplication.ActionChannels["TUTORIAL"].Add(OnLevelButtonClicked);
        }

        private void OnLevelButtonClicked(ActionData data) {
            // Compares against the enum name of the level, and every TUTORIAL action overwrites
            // Completed, so a later action with another name sets it false.
            Completed = data.Name == _info.LevelID.ToString();
        }

        protected override void Stop() {
            base.Stop();
            EvoApplication.ActionChannels["TUTORIAL"].Remove(OnLevelButtonClicked);
        }
    }
}
