/*
 * Keeps a text block showing the level's points as the localized TEXT_POINTS label, a colon and
 * the number, for example the label followed by ": 120". It redraws when the points change and
 * when the language changes.
 */
using Lanvovio.Mobile;
using Lanvovio.Mobile.UI;
using Evolution.IndianHunter.GUI.Controls;

namespace Evolution.IndianHunter.GUI.Behaviours
{
	public class PointDisplayBehaviour : BehaviourGenericBase<IHTextBlock>
	{
		IHTextBlock _Target;
		int _LastPoints;

		protected override void Deinitialize(IHTextBlock target)
		{
			_Target = null;
			StateManager.LevelStates.PointsChanged -= HandlePlayerPointsChanged;
			EvoApplication.Language.LanguageChanged -= HandleLanguageChanged;
		}

		protected override void Initialize(IHTextBlock target)
		{
			_Target = target;

			// Shows 0 right away, so the text is filled in before the first PointsChanged event
			// arrives.
			HandlePlayerPointsChanged(0);
			StateManager.LevelStates.PointsChanged += HandlePlayerPointsChanged;
			EvoApplication.Language.LanguageChanged += HandleLanguageChanged;
		}

		void HandlePlayerPointsChanged(int points)
		{
			// The last value is kept so a language change can rebuild the text without a new
			// points event.
			_LastPoints = points;
			_Target.Text = EvoApplication.Language.GetText("TEXT_POINTS") + ": " + points;
		}

		void HandleLanguageChanged()
		{
			HandlePlayerPointsChanged(_LastPoints);
		}
	}
}
