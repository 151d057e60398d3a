/*
 * Holds text set directly or looked up by TextKey in the shared LanguageDictionary, reloading it
 * for the current key when the language changes. The Text setter raises TextChanged only on a real
 * change, passing new then old.
 */
using UnityEngine;

namespace Lanvovio.Mobile.UI
{
	public class TextControl : Control
	{
		public TextControl (string name = null) : base (name)
		{
			// Subscribes to the shared dictionary; Dispose unsubscribes.
			LanguageDictionary.GetInstance().LanguageChanged += HandleLanguageChanged;
		}

		public override void Dispose()
		{
			LanguageDictionary.GetInstance().LanguageChanged -= HandleLanguageChanged;
			base.Dispose();
		}

		public void HandleLanguageChanged()
		{
			// A key with no translation in the new language leaves the current text.
			if(_TextKey != null)
			{
				string textValue = LanguageDictionary.GetInstance().GetText(_TextKey);

				if(textValue != null)
				{
					Text = textValue;
				}
			}			
		}
		
		private string _Text;

		protected string _TextKey;		

		public virtual string Text
		{
			get { return _Text; }
			set
			{
				if (_Text != value)
				{
					string oldValue = _Text;
					_Text = value;

					var textChanged = _TextChanged;

					if (textChanged != null)
						textChanged(_Text, oldValue);
				}
			}
		}

		public virtual string TextKey {
			private get { return _TextKey; }
			set {
				// Assigning the same key does nothing, so a changed dictionary is picked up only
				// through HandleLanguageChanged.
				if(_TextKey != value)
				{
					_TextKey = value;

					// A null key clears Text, while a key without a translation keeps the previous
					// text.
					if (_TextKey != null) {
						string textValue = LanguageDictionary.GetInstance().GetText (_TextKey);

						if (textValue != null) {
							Text = textValue;
						}
					} else {
						Text = null;
					}
				}
			}
		}
		
		private TextChangedHandler _TextChanged;
		
		public event TextChangedHandler TextChanged
		{
			add { _TextChanged += value; }
			remove { _TextChanged -= value; }
		}
	}
}
