/*
 * Button that refreshes its style and localised text when the language dictionary raises
 * LanguageChanged; Dispose drops that subscription.
 */
using UnityEngine;
using Lanvovio;
using Lanvovio.Mobile.UI;
using Lanvovio.Mobile.UI.Converter;
using Lanvovio.Mobile;


namespace Evolution.IndianHunter.GUI.Controls
{
	public class IHButton : Lanvovio.Mobile.UI.Button {

		public IHButton (string name = null) : base(name)
		{
			LanguageDictionary.GetInstance().LanguageChanged += HandleLanguageChanged2;
		}

		public override void Dispose()
		{
			LanguageDictionary.GetInstance().LanguageChanged -= HandleLanguageChanged2;
			base.Dispose();
		}

		public void HandleLanguageChanged2()
		{
			// Assigning Style to itself runs the property setter again.
			if (Style != null)
				Style = Style;
			
			// Text is only replaced when the lookup returns a value, so a missing key keeps the
			// previous text.
			if (_TextKey != null)
			{
				var text = LanguageDictionary.GetInstance().GetText(_TextKey);
				if (text != null)
					this.Text = text;
			}
			
		}
	}
}
