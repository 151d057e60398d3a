/*
 * Makes the attached IHButton leave the current level through StateManager.LeaveLevel(false,
 * false) when clicked. Initialize adds the click handler and Deinitialize removes it.
 */
using Lanvovio.Mobile;
using Evolution.IndianHunter.GUI.Controls;


namespace Evolution.IndianHunter.GUI.Behaviours
{
	public class LeaveGameBehaviour : BehaviourGenericBase<IHButton>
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
			StateManager.LeaveLevel(false, false);
		}

	}
}
