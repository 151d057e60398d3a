/*
 * Stores one UIState and builds an ActiveUiStateCondition that completes while the active UI
 * equals it.
 */
namespace Evolution.IndianHunter.Tutorials.Conditions {
    using Evolution.Components.Character.Quests;
    using Evolution.IndianHunter.GUI;
    using Evolution.Quests;

    class ActiveUIStateConditionInfo : ConditionInfo {
        private UIState _uiState;

        public ActiveUIStateConditionInfo(UIState uiState) {
            _uiState = uiState;
        }

        protected override Condition CreateConditionObject(QuestContext context) {
            return new ActiveUiStateCondition(context, _uiState);
        }
    }
}
