/*
 * Writes a test log line and then opens the achievement UI through AchievementManager on each
 * click. The click subscription is paired with storing and clearing the target.
 */
using Lanvovio;
using Lanvovio.Mobile;
using Lanvovio.Mobile.UI;
using UnityEngine;
using Evolution.IndianHunter.Preloader;
using Evolution.IndianHunter.GUI.Controls;
using Evolution.Achievements;


namespace Evolution.IndianHunter.GUI.Behaviours
{
	[BehaviourComponent(typeof(IHButton))]
	internal class ShowAchievementBehaviour : BehaviourGenericBase<IHButton>
	{
		#region Fields

		IHButton _Target;

		#endregion

		#region Methods

		protected override void Deinitialize(IHButton target)
		{
			target.Click -= HandleTargetClicked;
			// Cleared together with the unsubscription, so a detached behaviour keeps no button
			// reference.
			_Target = null;
		}

		protected override void Initialize(IHButton target)
		{
			_Target = target;
			target.Click += HandleTargetClicked;
		}
		#endregion

		#region Event-Handling

		private void HandleTargetClicked()
		{
			IHDebug.Instance.Log("CLICKED DA B UTTON", DebugClass.TEST_LOG);
			AchievementManager.Instance.ShowAchievementUI();
		}

		#endregion
	}
}
