namespace Evolution.IndianHunter.Tutorials.Conditions {
    using Evolution.IndianHunter.GUI;
    using Evolution.Quests;
    using System.Collections.Generic;
    using UnityEngine;
    
    /// <summary>
    /// Completes while the active UI matches _uiState. Every MISC action updates it from the active
    /// UI, including ones that are not screen changes.
    /// </summary>
    class ActiveUiStateCondition : TutorialConditionBase {
        UIState _uiState;

        public ActiveUiStateCondition(QuestContext context, UIState uiState) : base(context) {
            _uiState = uiState;
        }

        protected override void Start() {
            base.Start();

            Completed = StateManager.ActiveUI == _uiState;
            EvoApplication.ActionChannels["MISC"].Add(OnActiveUIChange);
        }

        private void OnActiveUIChange(ActionData obj) {
            Completed = StateManager.ActiveUI == _uiState;
        }

        protected override void Stop() {
            EvoApplication.ActionChannels["MISC"].Remove(OnActiveUIChange);
        }
        protected override void Pause() { }
        protected override void Resume() { }
    }
}
