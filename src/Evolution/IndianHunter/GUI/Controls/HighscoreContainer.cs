/*
 * Container pinned to the highscores UI state: it reports UIState.Highscores whatever is assigned,
 * so the base container shows it only while that state is active, and it forwards visibility
 * changes to the base.
 */
using System;
using Lanvovio.Mobile.UI.Converter;
using Lanvovio.Mobile.UI;
using Lanvovio;
using Lanvovio.Mobile;
using Evolution.IndianHunter;
using Evolution.IndianHunter.GUI.Behaviours;
using Evolution.IndianHunter.Character;
using Evolution.IndianHunter.Character.Player;
using UnityEngine;
using Object = UnityEngine.Object;


namespace Evolution.IndianHunter.GUI.Controls
{
	/// <summary>
	/// Container fixed to the highscore state.
	/// </summary>
	public class HighscoreContainer : UIStateContainer
	{	
		private string addScoreURL = "https://highscore.example/loadgamedata/punkteintrag.php?";
		private string highscoreURL = "https://highscore.example/loadgamedata/anzeige.php";
		private string secretKey = "mySecretKey";
		public override bool Visible
		{
			get { return base.Visible; }
			set
			{
				// Assigning the current value again skips the base setter entirely.
				if (value != base.Visible)
				{
					if (value)
					{
						base.Visible = true;
					}
					else
					{
						base.Visible = false;
					}
				}
			}
		}

		public override UIState State
		{
			get { return UIState.Highscores; }
			// The setter ignores values, so serialized settings cannot move this container to
			// another state.
			set { }
		}

		/// <summary>
		/// Initialized from Unity's unique device identifier when an instance is created.
		/// </summary>
		string name = SystemInfo.deviceUniqueIdentifier;
		public HighscoreContainer(string name = null) : base(name)
		{
            
		}
	}
}
