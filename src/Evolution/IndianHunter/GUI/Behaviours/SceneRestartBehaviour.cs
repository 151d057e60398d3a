/*
 * Makes a button restart the level: Initialize attaches the click handler and Deinitialize removes
 * that same handler, so clicks call StateManager.RestartLevel only while attached.
 */
using Evolution.IndianHunter.GUI.Controls;
using Lanvovio.Mobile;

namespace Evolution.IndianHunter.GUI.Behaviours
{
    public class SceneRestartBehaviour : BehaviourGenericBase<IHButton>
    {
        protected override void Deinitialize(IHButton target)
        {
            target.Click -= HandleTargetClicked;
        }

        protected override void Initialize(IHButton target)
        {
            target.Click += HandleTargetClicked;
        }

        private void HandleTargetClicked()
        {
            StateManager.RestartLevel();
        }
    }
}
