/*
 * Completes a tutorial step when a challenge button click arrives on the TUTORIAL action channel,
 * for the level held in ChallengeButtonClickedConditionInfo or for any level. The handler is
 * registered in Start and removed in Stop; Pause, Resume and leaving a level do nothing.
 */
namespace Evolution.IndianHunter.Tutorials.Conditions {
    using Evolution.Quests;
    using System;
    using System.Collections.Generic;
    using UnityEngine;
    using Evolution.IndianHunter;
    using Evolution.IndianHunter.Types;
    using Evolution.IndianHunter.World;
    using Evolution.IndianHunter.GUI;

    class ChallengeButtonClickedCondition : TutorialConditionBase {
        readonly ChallengeButtonClickedConditionInfo _info;
        public ChallengeButtonClickedCondition(QuestContext context, ChallengeButtonClickedConditionInfo info) : base(context) {
            _info = info;
        }

        protected override void Start() {
            base.Start();

            EvoApplication.ActionChannels["TUTORIAL"].Add(OnActionDataReceived);
        }

        private void OnActionDataReceived(ActionData data) {
            // Other TUTORIAL actions are ignored and leave Completed as it is.
            if (data.Name != "CHALLENGE_BUTTON_CLICKED")
                return;

            Debug.Log("CHALLENGE BUTTON CLICKED CONDITION : User clicked challenge button");

            try {
                // The clicked level travels in Tag; a tag of any other type leaves Completed
                // unchanged.
                if (data.Tag is LevelID) {
                    LevelID level = (LevelID)Enum.Parse(typeof(LevelID), data.Tag.ToString());

                    // CHALLENGE_COUNTER_ATTACK accepts a click for any level; otherwise the level
                    // must match, so with info level X a click on Y sets Completed to false.
                    if (_info.LevelID == LevelID.CHALLENGE_COUNTER_ATTACK) {
                        Completed = true;
                    } else {
                        Completed = level == _info.LevelID;
                    }
                }
            } catch (Exception e) {
                // Failures are logged here instead of leaving the handler as an exception.
                Debug.LogException(e);
            }
        }

        protected override void Stop() {
            EvoApplication.ActionChannels["TUTORIAL"].Remove(OnActionDataReceived);
        }

        protected override void Pause() { }
        protected override void Resume() { }

        public override void HandleLevelLeft() { }
    }
}
