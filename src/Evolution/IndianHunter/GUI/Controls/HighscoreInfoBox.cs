/*
 * Fills in and shows the level results panel whenever the UI state changes to the highscore
 * screen, and hides it for every other state. The constructor subscribes HandleActiveUIChanged to
 * StateManager.ActiveUIChanged. Each call reads the finished level's figures from
 * StateManager.LevelStates and the running total from StateManager.Highscores. Controls are looked
 * up by name through UIContext on every call rather than kept in fields, so the panel relies on
 * those names being present in the loaded UI. Buttons are pointed at their targets by setting
 * Scene or State on their SceneChangeBehaviour or MenuChangeBehaviour scripts, not by replacing
 * their handlers.
 */
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using Evolution.IndianHunter.Types;
using Evolution.Components.Character;

using Evolution.Components;
using Evolution.Common;
using Lanvovio.Mobile.UI;

namespace Evolution.IndianHunter.GUI.Controls
{
	class HighscoreInfoBox : Lanvovio.Mobile.UI.Container
	{
		/// <summary>
		/// The name goes to the base container, and subscribing is the only setup, so the panel
		/// shows nothing until the first state change.
		/// </summary>
		public HighscoreInfoBox (string name) : base (name)
		{
			StateManager.ActiveUIChanged += HandleActiveUIChanged;
		}
		
		/// <summary>
		/// Runs on every UI state change, not only highscore ones. The demo next-level button is
		/// updated first for any new state, and then the panel either fills itself for
		/// UIState.Highscores or hides.
		/// </summary>
		private  void HandleActiveUIChanged (UIState oldActiveUi, UIState newActiveUi)
		{
            // The demo button always targets Level_04 and is visible only while the demo end
            // screen is active. If no button with this name is found, this whole step is skipped.
            var nextLevelButton = Lanvovio.Mobile.UIContext.Instance.GetComponent<IHButton>("LoadLevel4Button", true);
            if (nextLevelButton != null)
            {
                foreach (var script in nextLevelButton.Behaviours)
                {
                    if (script is GUI.Behaviours.SceneChangeBehaviour)
                    {
                        ((GUI.Behaviours.SceneChangeBehaviour)script).Scene = (Level)LevelID.Level_04;
                    }
                }
                if (UIState.DemoEndScreen == newActiveUi)
                    nextLevelButton.Visible = true;
                else
                    nextLevelButton.Visible = false;
            }
			
			if(UIState.Highscores == newActiveUi)
			{
				this.Visible = true;
				
				// This is the level just played, and every button target and feather check below
				// is worked out from it.
				Level level = StateManager.LevelStates.Level;

                var nextLevel = Lanvovio.Mobile.UIContext.Instance.GetComponent<IHButton>("nextLevel", true);
                // Next level is hidden for the last level by array index, for a failed run, for
                // Level_11 in the light version, and for Level_12 in any version, because && binds
                // tighter than || here.
                if (level.ArrayIndex == Level.Count - 1 || StateManager.LevelStates.Failed || (REFACTOR_LEGACY_TODO.IsLightVersion && level == Level.Level_11 || level.LevelID==LevelID.Level_12))
                {
                    nextLevel.Visible = false;
                }
                else 
                {
                    nextLevel.Visible = true;
                    // The next scene is the following LevelID by integer value, so Level_03 plus
                    // one gives Level_04.
                    foreach (var script in nextLevel.Behaviours)
                    {
                        if (script is GUI.Behaviours.SceneChangeBehaviour)
                        {
                            ((GUI.Behaviours.SceneChangeBehaviour)script).Scene = (Level)(LevelID)((int)level.LevelID + 1);
                        }
                    }
                    
                }
                var repeat = Lanvovio.Mobile.UIContext.Instance.GetComponent<IHButton>("levelRepeat", true);

                // Repeat always reloads the level just played, whether it was failed or not.
                foreach (var script in repeat.Behaviours)
                {
                    if (script is GUI.Behaviours.SceneChangeBehaviour)
                    {
                        ((GUI.Behaviours.SceneChangeBehaviour)script).Scene = (Level)level;
                    }
                }

                var akechetaImage = Lanvovio.Mobile.UIContext.Instance.GetComponent<Image>("AkechetaImage", true);

                var gameOver = Lanvovio.Mobile.UIContext.Instance.GetComponent<IHButton>("gameOver", true);
                // After Level_12 the game-over button leads to the game-over screen. On other
                // levels it starts hidden, and the demo check below may show it again.
                if (level == Level.Level_12)
                {

                    foreach (var script in gameOver.Behaviours)
                    {
                        if (script is GUI.Behaviours.MenuChangeBehaviour)
                        {
                            ((GUI.Behaviours.MenuChangeBehaviour)script).State = UIState.GameOverScreen;
                        }
                    }
                    gameOver.Visible = true;
                }
                else
                {
                    gameOver.Visible = false;
                }

                //Demoversion showing demoEndscreen 
                if ((level == Level.Level_04 && FirstTimeLevel3())||(level == Level.Level_04 && REFACTOR_LEGACY_TODO.IsDemoVersion))
                {

                    Debug.Log("Got Here");
                    // This branch is reached on Level_04 in the demo version, or the first time
                    // Level_04's results appear on this device. FirstTimeLevel3 is only evaluated
                    // once the level check passes. In this branch the game-over button leads to
                    // the demo end screen instead of the next level.
                    nextLevel.Visible = false;
                    foreach (var script in gameOver.Behaviours)
                    {
                        if (script is GUI.Behaviours.MenuChangeBehaviour)
                        {
                            ((GUI.Behaviours.MenuChangeBehaviour)script).State = UIState.DemoEndScreen;
                        }
                    }
                    gameOver.Visible = true;
                }

                // Feather counts 1 to 5 each pick their own portrait, while 0, negatives or
                // anything above 5 fall back to the one-feather portrait.
                switch (StateManager.LevelStates.Feathers)
                {
                    case 1:
                        akechetaImage.Texture = (Texture)Resources.Load("UI/Chayton-1-Feder");
                        break;
                    case 2:
                        akechetaImage.Texture = (Texture)Resources.Load("UI/Akecheta-2-Federn");
                        break;
                    case 3:
                        akechetaImage.Texture = (Texture)Resources.Load("UI/Chayton-3-Federn");
                        break;
                    case 4:
                        akechetaImage.Texture = (Texture)Resources.Load("UI/Akecheta-4-Federn");
                        break;
                    case 5:
                        akechetaImage.Texture = (Texture)Resources.Load("UI/Chayton-5-Federn");
                        break;
                    default:
                        akechetaImage.Texture = (Texture)Resources.Load("UI/Chayton-1-Feder");
                        break;
                }

                var info = Lanvovio.Mobile.UIContext.Instance.GetComponent<Image>("info-box-image", true);
                var hunting = Lanvovio.Mobile.UIContext.Instance.GetComponent<Image>("hunting-image", true);
                var track = Lanvovio.Mobile.UIContext.Instance.GetComponent<Image>("track-image", true);
                var equipment = Lanvovio.Mobile.UIContext.Instance.GetComponent<Image>("equipment-image", true);
                var time = Lanvovio.Mobile.UIContext.Instance.GetComponent<Image>("time-image", true);

                // The category icons are the same for every result and are reloaded each time the
                // screen opens.
                hunting.Texture = (Texture)Resources.Load("UI/hunting-points");
                track.Texture = (Texture)Resources.Load("UI/track-points");
                info.Texture = (Texture)Resources.Load("UI/info-box-points");
                time.Texture = (Texture)Resources.Load("UI/time-points");
                equipment.Texture = (Texture)Resources.Load("UI/equipment-points");

                var rankText = Lanvovio.Mobile.UIContext.Instance.GetComponent<IHTextBlock>("rank", true);
        
                Debug.Log("Getting Player Rank from Databaseconnector");
                
                int rank = 0;
                if(rank > 0)
                {
                    rankText.Text = string.Format("#{0}",rank.ToString());
                    Debug.Log("Got Rank");
                }
                else
                {
                    rankText.Text = "";
                }

				var trackText = Lanvovio.Mobile.UIContext.Instance.GetComponent<IHTextBlock>("trackScore", true);
				// Each score field shows its value through plain ToString, with no extra
				// formatting.
				trackText.Text = StateManager.LevelStates.TrackPoints.ToString();
				var featherText = Lanvovio.Mobile.UIContext.Instance.GetComponent<IHTextBlock>("featherScore", true);
				featherText.Text = StateManager.LevelStates.FeatherPoints.ToString();
				var miscText = Lanvovio.Mobile.UIContext.Instance.GetComponent<IHTextBlock>("miscScore", true);
                
                miscText.Text = StateManager.LevelStates.MiscPoints.ToString();
				var huntText = Lanvovio.Mobile.UIContext.Instance.GetComponent<IHTextBlock>("huntScore", true);
				huntText.Text = StateManager.LevelStates.HuntPoints.ToString();
				var timeText = Lanvovio.Mobile.UIContext.Instance.GetComponent<IHTextBlock>("timerScore", true);
				timeText.Text = StateManager.LevelStates.TimerPoints.ToString();
				var levelText = Lanvovio.Mobile.UIContext.Instance.GetComponent<IHTextBlock>("levelScore", true);
                Debug.Log("Getting Points " + StateManager.LevelStates.Points.ToString());
				levelText.Text = StateManager.LevelStates.Points.ToString();
				var overallText = Lanvovio.Mobile.UIContext.Instance.GetComponent<IHTextBlock>("overallScore", true);
                Debug.Log("Getting Points2");
                Debug.Log("OverallScore"+StateManager.Highscores);
				// The overall score comes from the running highscore total, not from this level's
				// points shown just above.
				overallText.Text = StateManager.Highscores.OverallScore.ToString();
                Debug.Log("asd");

                Image featherImage = Lanvovio.Mobile.UIContext.Instance.GetComponent<Image>("FeatherImage", true);
				// The feather bar uses a separate lr_ image for each count, and the else branch
				// covers 0 and any value outside 1 to 5.
				if(StateManager.LevelStates.Feathers == 5)
				{
					featherImage.Texture = (Texture)Resources.Load("UI/lr_5");
                    if (level.LevelID==LevelID.Level_06)
                    {
                        // With five feathers on Level_06 the MaximumFeathers achievement gets 100
                        // progress unless it is already complete. The list is passed to
                        // AddAchievementsProgress even when it is empty.
                        List<KeyValuePair<Evolution.Achievements.AchievementIdentifier, double>> achievementList = new List<KeyValuePair<Evolution.Achievements.AchievementIdentifier, double>>();
                        if(!Evolution.Achievements.AchievementManager.Instance.IsAchievementComplete(Evolution.Achievements.AchievementIdentifier.MaximumFeathers))
                        {
                            achievementList.Add(new KeyValuePair<Evolution.Achievements.AchievementIdentifier, double>(Evolution.Achievements.AchievementIdentifier.MaximumFeathers, 100));
                            
                        }
                        Evolution.Achievements.AchievementManager.Instance.AddAchievementsProgress(achievementList);
                    }
				}
				else if(StateManager.LevelStates.Feathers == 4)
				{
					featherImage.Texture = (Texture)Resources.Load("UI/lr_4");
                }
                else if (StateManager.LevelStates.Feathers == 3)
                {
                    featherImage.Texture = (Texture)Resources.Load("UI/lr_3");
                }
                else if (StateManager.LevelStates.Feathers == 2)
                {
                    featherImage.Texture = (Texture)Resources.Load("UI/lr_2");
                }
                else if (StateManager.LevelStates.Feathers == 1)
                {
                    featherImage.Texture = (Texture)Resources.Load("UI/lr_1");
				}
				else
				{
                    featherImage.Texture = (Texture)Resources.Load("UI/lr_0");

                }
				
				// Detail texts appear only for runs that did not fail. There is one key for each
				// score category above zero, in the order hunt, track, time, info, equipment.
				if(!StateManager.LevelStates.Failed)
				{
					
					List<string> texts = new List<string>();
					
					if(StateManager.LevelStates.HuntPoints > 0)
						texts.Add("TEXT_DETAIL_HUNT");
					if(StateManager.LevelStates.TrackPoints > 0)
						texts.Add("TEXT_DETAIL_TRACK");
					if(StateManager.LevelStates.TimerPoints > 0)
						texts.Add("TEXT_DETAIL_TIME");
					if(StateManager.LevelStates.FeatherPoints > 0)
						texts.Add("TEXT_DETAIL_INFO");
					if(StateManager.LevelStates.MiscPoints > 0)
						texts.Add("TEXT_DETAIL_EQUIP");
					
					// A new detail block is created and added as a child each time this branch
					// runs. It takes the panel's current alpha before setText fills it from the
					// keys.
					HighscoreDetailTextBlock highscoreDetails =
                        new HighscoreDetailTextBlock(null, 0.3f, false, 0.6f){HAlign = HorizontalAlignment.Right, VAlign = VerticalAlignment.Top, 
							Position = new Vector2(0, 80), Size = new Vector2(600, 400), TextKeys = texts.ToArray(), TextStyle = IHData.Instance.HighscoreBox, Visible = true};
					this.AddChild(highscoreDetails);
					
					highscoreDetails.Alpha = this.Alpha;
					highscoreDetails.setText();
				}
			}
			else
            {
                this.Visible = false;
			}
		}


		/// <summary>
		/// Returns true only on the first call on this device. It reads the IH_FIRST_TIME_LEVEL_03
		/// player preference, which defaults to 0, and sets it to 1 before returning, so every
		/// later call returns false.
		/// </summary>
		bool FirstTimeLevel3()
        {
            if (PlayerPrefs.GetInt("IH_FIRST_TIME_LEVEL_03", 0) == 0)
            {
                PlayerPrefs.SetInt("IH_FIRST_TIME_LEVEL_03", 1);
                return true;
            }
            return false;
        }
	}
}
