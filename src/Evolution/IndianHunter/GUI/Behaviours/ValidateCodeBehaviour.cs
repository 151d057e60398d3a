/*
 * Turns a button click into a code check. When attached to an IHButton, it reads the text of the
 * UI control registered as "PromotionCode" and compares it with a fixed set of strings. Each
 * recognised string runs one action: unlocking levels, toggling the debug helper, switching fog,
 * sending debug logs or clearing PlayerPrefs. It then writes a short confirmation into the
 * "validationOutput" text block.
 */
using System;
using Evolution.Common;
using Evolution.IndianHunter.GUI.Controls;
using Evolution.IndianHunter.Misc;
using Evolution.IndianHunter.World.Resources;
using Lanvovio.Mobile;
using Lanvovio.Mobile.UI;
using Lanvovio.Mobile.UI.Converter;
using UnityEngine;
using Lanvovio;

namespace Evolution.IndianHunter.GUI.Behaviours
{
	public class ValidateCodeBehaviour : BehaviourGenericBase<IHButton>
	{
		/// <summary>
		/// Undoes exactly what Initialize adds, so a detached behaviour no longer runs the check on
		/// clicks.
		/// </summary>
		protected override void Deinitialize(Evolution.IndianHunter.GUI.Controls.IHButton target)
		{
			target.Click -= HandleTargetClicked;
		}

		protected override void Initialize(Evolution.IndianHunter.GUI.Controls.IHButton target)
		{
			target.Click += HandleTargetClicked;
		}
		
		/// <summary>
		/// Static, so every instance shares one handler list, which add and remove combine into the
		/// single backing delegate below.
		/// </summary>
		public static event Action ShopItemPurchased
		{
			add
			{
				_shopItemPurchased = (Action) Delegate.Combine(_shopItemPurchased, value);
			}
			remove
			{
				_shopItemPurchased = (Action) Delegate.Remove(_shopItemPurchased, value);
			}
		}

		private static Action _shopItemPurchased;
				
		
		
		
		/// <summary>
		/// The as-cast leaves _promocode null when the control is missing or is not a TextField,
		/// and then the click does nothing.
		/// </summary>
		private void HandleTargetClicked()
		{
			var _promocodeControll  = UIContext.Instance["PromotionCode"];
			TextField _promocode = _promocodeControll as TextField;
			if (_promocode != null) {
				string text = _promocode.Text;
				Validate(text);
			}
		}
	
		
		private void Validate(string codeToValidate)
		{
			// Matching is exact and case-sensitive; text that matches none of the branches runs no
			// action and shows no message.
			if (codeToValidate == "sesamoeffnedich")
			{
				REFACTOR_LEGACY_TODO.FreeAllLevels();
				
				var output = UIContext.Instance.GetComponent<TextBlock>("validationOutput", true);
				output.Text = "Tritt ein!";
			} 
			else if (codeToValidate == "ToggleDebug") {
					
					
				// When no debug instance exists, the toggle does nothing and no message is shown.
				if (IHDebug.Instance!=null) {
					if(!IHDebug.Instance.isActive){
						IHDebug.Instance.isActive=true;
						var output = UIContext.Instance.GetComponent<TextBlock>("validationOutput", true);
						output.Text = "ON!";
					} else {
						IHDebug.Instance.isActive=false;
						var output = UIContext.Instance.GetComponent<TextBlock>("validationOutput", true);
						output.Text = "OFF!";
					}
				}
		
			} else if (codeToValidate == "SetLowQuality") {
				RenderSettings.fog = false;
				var output = UIContext.Instance.GetComponent<TextBlock>("validationOutput", true);
				output.Text = "Set Low!";
					
			} else if (codeToValidate == "SendDebugLogs") {
				IHDebug.Instance.SendFilesToServer();
				var output = UIContext.Instance.GetComponent<TextBlock>("validationOutput", true);
				output.Text = "Doin it!";
					
			} else if (codeToValidate =="SetHighQuality") {
				RenderSettings.fog = true;
				var output = UIContext.Instance.GetComponent<TextBlock>("validationOutput", true);
				output.Text = "Set High!";
			} else if (codeToValidate == "Reset") {
				PlayerPrefs.DeleteAll();
				var output = UIContext.Instance.GetComponent<TextBlock>("validationOutput", true);
				output.Text = "Deleted";
			}
		}
	}
}
