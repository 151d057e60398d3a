/*
 * Shows the challenge highscore panel only while the active UI state is ChallengeHighscores and
 * hides it for every other state, reacting to the StateManager event it subscribes to when
 * constructed. On showing, it points the repeat button's scene change at the current level,
 * assigns the point icons and copies hunt, timer and challenge points from the level state into
 * the text blocks.
 */
using UnityEngine;
using Lanvovio.Mobile;
using Lanvovio.Mobile.UI;
using Lanvovio.Mobile.UI.Converter;
using Lanvovio;
using Evolution.IndianHunter.GUI.Behaviours;


namespace Evolution.IndianHunter.GUI.Controls
{
	internal class ChallengeHighscoreInfoBox : Container
	{

		

		public ChallengeHighscoreInfoBox(string name) : base(name)
		{
			
			StateManager.ActiveUIChanged += HandleActiveUIChanged;
		}

		void HandleActiveUIChanged(UIState oldActiveUi, UIState newActiveUi)
		{
			if (UIState.ChallengeHighscores == newActiveUi) {
				Debug.Log("Got Here in Challenge HighscoreScreen");
					
				
				this.Visible=true;


				var currentLevel = StateManager.LevelStates.Level;
				
				var repeatChallengeButton = UIContext.Instance.GetComponent<IHButton>("levelRepeatChallenge", true);
				// Every SceneChangeBehaviour on the repeat button gets the current level as its
				// scene, so repeating loads the level just played.
				foreach (BehaviourBase behaviorBase in repeatChallengeButton.Behaviours) {
					if (behaviorBase is SceneChangeBehaviour) {
						((SceneChangeBehaviour)behaviorBase).Scene = (string)currentLevel;						
					}
				}
				repeatChallengeButton.Visible=true;
				
				var huntingImage = UIContext.Instance.GetComponent<Image>("hunting-image-challenge", true);
				var timeImage = UIContext.Instance.GetComponent<Image>("time-image-challenge", true);
				timeImage.Texture = (Texture) Resources.Load("UI/time-points");
				huntingImage.Texture = (Texture) Resources.Load("UI/hunting-points");

				var timerScore = UIContext.Instance.GetComponent<IHTextBlock>("timerScore-challenge", true);
				var huntScore = UIContext.Instance.GetComponent<IHTextBlock>("huntScore-challenge", true);
				var levelScore = UIContext.Instance.GetComponent<IHTextBlock>("levelScore-challenge", true);
				
				huntScore.Text = StateManager.LevelStates.HuntPoints.ToString();
				timerScore.Text = StateManager.LevelStates.TimerPoints.ToString();
				levelScore.Text = StateManager.LevelStates.ChallengePoints.ToString();

			}
			else { 
				this.Visible=false;
			}
		}
	}
}
