/*
 * Steps the chosen difficulty forward on each click. At initialization, it writes the current
 * stage's name as the key of the difficultyTextBlock text block.
 */
using Lanvovio;
using Lanvovio.Mobile;
using Lanvovio.Mobile.UI;
using UnityEngine;
using Evolution.IndianHunter.GUI.Controls;

namespace Evolution.IndianHunter.GUI.Behaviours
{
	[BehaviourComponent(typeof(IHButton))]
	public class NextDifficultyBehaviour : BehaviourGenericBase<IHButton>
	{
		protected override void Initialize (IHButton target)
		{
			target.Click += HandleTargetClicked;
			var textBlock = UIContext.Instance.GetComponent<TextBlock>("difficultyTextBlock", true);
			textBlock.TextKey = Difficulty.Chosen.Stage.ToString();
		}

		protected override void Deinitialize (IHButton target)
		{
			target.Click -= HandleTargetClicked;
		}

		void HandleTargetClicked ()
		{
			var chosenDifficulty = Difficulty.Chosen;
			// Stats is indexed by Chosen.Next, so Next must be a key present in Stats.
			Difficulty.Chosen = Difficulty.Stats[chosenDifficulty.Next];
		}
	}
}
