/*
 * Makes a button return the UI to its prior state: Initialize hooks the click handler,
 * Deinitialize unhooks it, and each click copies StateManager.PreviousActiveUI into
 * StateManager.ActiveUI.
 */
using Evolution.IndianHunter.GUI.Controls;
using Lanvovio.Mobile;

namespace Evolution.IndianHunter.GUI.Behaviours {
	internal class PreviousUIStateBehaviour : BehaviourGenericBase<IHButton> {
		protected override void Deinitialize(IHButton target) {
            target.Click -= HandleTargetClicked;
		}

		protected override void Initialize(IHButton target) {
            target.Click += HandleTargetClicked;
        }

        private void HandleTargetClicked()
        {
            StateManager.ActiveUI = StateManager.PreviousActiveUI;
        }
	}
}
