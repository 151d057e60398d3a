/*
 * Draws a feather rating under a level button by comparing the saved highscore for LevelName with
 * that level's feather limits. Nothing is drawn when the control or its parent is disabled.
 */
using Lanvovio.Mobile.UI;
using UnityEngine;

namespace Evolution.IndianHunter.GUI.Controls
{
	public class LevelRating : Control
	{
		Texture _Texture;

		public string LevelName { get; set; }

		public LevelRating(string name = null) : base(name)
		{}

		/// <summary>
		/// Returns true when the control itself is disabled, or when it is enabled but its direct
		/// parent Control is disabled. It returns false for null and does not look further up than
		/// one parent.
		/// </summary>
		static bool ControlIsDisabledOrParent(Control theControl)
		{
			bool returnValue = false;
			if (theControl != null && !theControl.IsDisabled)
			{
				var parent = (theControl.Parent as Control);
				if (parent != null)
				{
					returnValue = parent.IsDisabled;
				}
			}
			else if (theControl != null && theControl.IsDisabled)
			{
				returnValue = true;
			}

			return returnValue;
		}

		protected override void DrawInternal()
		{
			var isDisabled = ControlIsDisabledOrParent(this);
			if (!isDisabled)
			{
				_Texture = Resources.Load("UI/achievemnt_icon_two") as Texture;

				var __level = (Level)LevelName;
				var points = StateManager.Highscores[__level];
				// The limits are tested from five feathers down, so the highest limit reached
				// wins. A score at or above ThreeFeatherLimit but below FourFeatherLimit gets
				// lr_3, and a score below OneFeatherLimit gets lr_0.
				if (points >= __level.LevelSettings.FiveFeatherLimit)
				{
					_Texture = Resources.Load("UI/lr_5") as Texture;
				}
				else if (points >= __level.LevelSettings.FourFeatherLimit)
				{
					_Texture = Resources.Load("UI/lr_4") as Texture;
				}
				else if (points >= __level.LevelSettings.ThreeFeatherLimit)
				{
					_Texture = Resources.Load("UI/lr_3") as Texture;
				}
				else if (points >= __level.LevelSettings.TwoFeatherLimit)
				{
					_Texture = Resources.Load("UI/lr_2") as Texture;
				}
				else if (points >= __level.LevelSettings.OneFeatherLimit)
				{
					_Texture = Resources.Load("UI/lr_1") as Texture;
				}
				else
				{
					_Texture = Resources.Load("UI/lr_0") as Texture;
				}

				float x = GlobalPosition.x;
				// The image is placed 20 pixels above the bottom edge of the parent, at a fixed
				// size of 157 by 58.
				float y = (GlobalPosition.y + ((Control)Parent).Size.y) - 20;

				UnityEngine.GUI.Label(new Rect(x, y, 157, 58), _Texture);
			}
		}
	}
}
