using Evolution.IndianHunter.GUI.Controls;
using Lanvovio.Mobile;

namespace Evolution.IndianHunter.GUI.Behaviours
{
	/// <summary>
	/// Button behaviour that shows the mission goals display ("IH_MissionGoalsDisplay") again with
	/// the goals of the current quest.
	/// </summary>
	internal class ActivateMissionGoalsBehaviour : BehaviourGenericBase<IHButton>
	{
		#region Methods

		protected override void Initialize(IHButton target)
		{
			target.Click += HandleTargetClicked;
		}

		protected override void Deinitialize(IHButton target)
		{
			target.Click -= HandleTargetClicked;
		}

		#endregion

		#region Event-Handling

		private void HandleTargetClicked()
		{
			REFACTOR_LEGACY_TODO.ButtonClicked();
			MissionGoalsDisplay display = UIContext.Instance.GetComponent<MissionGoalsDisplay>("IH_MissionGoalsDisplay");
			display.Visible = true;
			display.UpdateQuestData();
		}

		#endregion
	}
}
