/*
 * Applies a language picked in the combo box: the name is mapped to a SystemLanguage, a matching
 * font set is loaded, the language is stored in StateManager, and the box's entries are reloaded
 * from the dictionary.
 */
using Evolution.IndianHunter.GUI.Controls;

using Lanvovio;
using Lanvovio.Mobile;

using UnityEngine;

namespace Evolution.IndianHunter.GUI.Behaviours
{
	public class LanguageSelectionBehaviour : BehaviourGenericBase<LanguageComboBox>
	{
		private LanguageComboBox _Target;
		
		protected override void Deinitialize (LanguageComboBox target)
		{
			target.SelectionChanged -= this.HandleTargetSelectionChanged;
			_Target = null;
		}
		
		protected override void Initialize (LanguageComboBox target)
		{
			target.SelectionChanged += this.HandleTargetSelectionChanged;
			_Target = target;
		}
		
		private void HandleTargetSelectionChanged(string language)
		{
			SystemLanguage langauge = _Target.GetLanguageFromName(language);
			if(langauge == SystemLanguage.Japanese){
				IHData.Instance.loadJapaneseFont();
			} else if(langauge == SystemLanguage.Russian || langauge == SystemLanguage.Polish || langauge == SystemLanguage.Turkish){
				IHData.Instance.loadRussianFont();
			} else if(langauge == SystemLanguage.Chinese){
				IHData.Instance.loadChineseFont();
			} else{
				// Every other language, Unknown included, gets the Latin font set.
				IHData.Instance.loadLatinFont();
			}
			// An unrecognised name still changes the font, but it leaves the stored language and
			// the list untouched.
			if (langauge != SystemLanguage.Unknown) {
				StateManager.Language = langauge;
				this._Target.Values = LanguageDictionary.GetInstance().GetText("IH_MENU_OPTIONS_LANGUAGES");
			}
		}
	}
}
