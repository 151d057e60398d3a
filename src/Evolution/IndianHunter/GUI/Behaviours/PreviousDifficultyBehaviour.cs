/*
 * Steps the chosen difficulty back on each click by replacing Difficulty.Chosen with the Stats
 * entry stored under its Previous value. Unlike the forward button, it updates no text block.
 */
using Evolution.IndianHunter.GUI.Controls;
using Lanvovio;
using Lanvovio.Mobile;

namespace Evolution.IndianHunter.GUI.Behaviours
{
	[BehaviourComponent(typeof(IHButton))]
	public class PreviousDifficultyBehaviour : BehaviourGenericBase<IHButton>
	{
		protected override void Initialize (IHButton target)
		{
			target.Click += HandleTargetClicked;
		}
		
		protected override void Deinitialize (IHButton target)
		{
			target.Click -= HandleTargetClicked;
		}

		void HandleTargetClicked ()
		{
			var chosenDifficulty = Difficulty.Chosen;
			Difficulty.Chosen = Difficulty.Stats[chosenDifficulty.Previous];
		}
	}
}
