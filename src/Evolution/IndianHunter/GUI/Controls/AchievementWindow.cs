using System;
using System.Collections;
using UnityEngine;
using Lanvovio;
using Lanvovio.Mobile;
using Lanvovio.Mobile.UI;

namespace Evolution.IndianHunter.GUI.Controls
{
	/// <summary>
	/// Banner for one achievement. It drops in from above the screen, waits, fades out and then
	/// hides itself.
	/// </summary>
	public class AchievementWindow : IHButton
	{
		string achievementID;
		
		Lanvovio.Mobile.UI.Image image;
		
		Lanvovio.Mobile.UI.Image rewardIcon;
		
		IHTextBlock title;
		IHTextBlock desc;
		IHTextBlock reward;
		IHTextBlock rewardtitle;
		
		GameObject tweenObject;
		
		/// <summary>
		/// The ID builds the control name, the icon path under Achievements/ and the upper-cased
		/// text keys. For example, "first" gives IH_ACHIEVEMENTS_FIRST_TITLE.
		/// </summary>
		public AchievementWindow(string achievementID) : base("ctrl_"+achievementID) 
		{
			
			
			Size = new Vector2(600, 221);
			// Starts centered and exactly its own height (221) above the top edge, so it is fully
			// off screen.
			Position = new Vector2(Screen.width/2 - Width/2, -221);
			
			Texture = Resources.Load("UI/AchievementBg") as Texture;
			
			image = new Lanvovio.Mobile.UI.Image();
			image.Texture = Resources.Load("Achievements/"+achievementID) as Texture;
			image.Size = new Vector2(180, 180);
			image.Position = new Vector2(43, 24);
			
			
			title = new IHTextBlock();
			title.TextKey = "IH_ACHIEVEMENTS_"+achievementID.ToUpper()+"_TITLE";
			title.Position = new Vector2(296, 76);
			title.Style = IHData.Instance.RegularText_22;
			title.Size = new Vector2(200, 80);
			
			reward = new IHTextBlock();
			reward.TextKey = "IH_ACHIEVEMENTS_"+achievementID.ToUpper()+"_REWARD";
			reward.Position = new Vector2(296, 135);
			reward.Style = IHData.Instance.RegularText_18;
			reward.Size = new Vector2(200, 150);
			
			
			rewardIcon = new Lanvovio.Mobile.UI.Image();
			rewardIcon.Texture = Resources.Load("UI/achievement_clotheicon") as Texture;
			rewardIcon.Size = new Vector2(66, 66);
			rewardIcon.Position = new Vector2(230, 119);
			
			// A reward text of zero or one character counts as no reward, and both the text and
			// the icon are hidden.
			if (reward.Text.Length <= 1) {
				rewardIcon.Visible = false;
				reward.Visible = false;
			}
			
			AddChild(image);
			AddChild(title);
			AddChild(reward);
			AddChild(rewardIcon);
			
			// The animation starts as soon as the window is built and runs on TouchManager's
			// coroutine host.
			TouchManager.Instance.StartCoroutine(this.Animate());
			
			
			this.achievementID = achievementID;
		}
		
		void ButtonClicked()
		{
			
		}
		
		IEnumerator Animate()
		{
			yield return new WaitForSeconds(0.4f);
			// Moves down 5 px per step until y reaches 7. From -221 that takes 46 steps and ends
			// at y = 9.
			while(Position.y < 7){
				
				 Position = new Vector2(Position.x, Position.y+ 5);
				 
				 title.Position = title.Position;
				 image.Position = image.Position;
				 reward.Position = reward.Position;
				 rewardIcon.Position = rewardIcon.Position;
				
				yield return new WaitForSeconds(.01f);
			}
			
			yield return new WaitForSeconds(3.0f);
			
			// Alpha drops by 0.1 per step, so a fade from 1 takes about ten steps of 0.06 s.
			while(Alpha > 0){
				Alpha -= 0.1f;
				
				// These styles are shared IHData values. Lowering their alpha here affects every
				// text block that uses them until the reset below.
				title.Style.normal.textColor = new Color(title.Style.normal.textColor.r, title.Style.normal.textColor.g, title.Style.normal.textColor.b, title.Style.normal.textColor.a - 0.1f);
					image.Alpha = image.Alpha - 0.1f;
					reward.Style.normal.textColor = new Color(reward.Style.normal.textColor.r, reward.Style.normal.textColor.g, reward.Style.normal.textColor.b, reward.Style.normal.textColor.a - 0.1f);	
					rewardIcon.Alpha = rewardIcon.Alpha - 0.1f;
				
				yield return new WaitForSeconds(.06f);
			}
			
			Visible = false;
			
			// Dieser ganze Blödsinn hier ist weil die Styles als statische Werte im IHData von den Textblocks verwendet werden.
			// An sich müsste ich die Styles gar nicht für die Textblocks hier zurücksetzen, da die Klasse nur genau ein einziges Mal so im Spiel instanziert wird.
			// Trotzdem ist es besser eine Dupliacte Methode im Text IHData zu haben als die den Wert wieder zurückzusetzen zu lassen, da man ja nicht weiß, ob sich dass dann irgendwann doch noch mal ändert.
			title.Style.normal.textColor = new Color(title.Style.normal.textColor.r, title.Style.normal.textColor.g, title.Style.normal.textColor.b, 1f);	
			reward.Style.normal.textColor = new Color(reward.Style.normal.textColor.r, reward.Style.normal.textColor.g, reward.Style.normal.textColor.b, 1f);
			
		}

		
	}
}
