/*
 * Language button: clicking sets StateManager.Language, and the outline shows only while that
 * language equals this button's, refreshed on each LanguageChanged event.
 */
using UnityEngine;
using Evolution.IndianHunter;
using Lanvovio;

public class ChangeLanguageBehaviour : MonoBehaviour 
{
	public SystemLanguage language;
	public GameObject outline;
	
	void Awake()
	{
		// Runs once before subscribing, so the outline is correct before any change arrives.
		OnLanguageChanged();
		LanguageDictionary.GetInstance().LanguageChanged += OnLanguageChanged;
	}

	void OnLanguageChanged()
	{
		outline.SetActive(StateManager.Language == language);
		Localization.Refresh();
	}
	
	public void OnClick () 
	{
			StateManager.Language = language;
	}

	void OnDestroy()
	{
		LanguageDictionary.GetInstance().LanguageChanged -= OnLanguageChanged;
	}
}
