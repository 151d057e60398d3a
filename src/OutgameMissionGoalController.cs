/*
 * Keeps a label showing the goal of the first active visible tutorial quest and decides when the
 * goal object is visible. Awake reads the current quest and subscribes to tutorial changes,
 * language changes and MISC view events; OnDestroy removes all three. The key is kept in a static
 * field, so all instances share the last key, and a language change re-localizes with it.
 */
using Evolution;
using Evolution.Components;
using Evolution.IndianHunter;
using Evolution.IndianHunter.GUI;
using Evolution.IndianHunter.Types;
using Evolution.Quests;
using UnityEngine;

public class OutgameMissionGoalController : MonoBehaviour
{
    public GameObject MissionGoalObject;
    public UILabel MissionGoalLabel;
    public string MissionGoalKey { get { return _missionGoalKey; } }

    private static string _missionGoalKey = "IH_TUTORIAL_KEY";

    private void Awake()
    {
        GetFirstActiveTutorial();
        StateManager.TutorialManager.TutorialStateChanged += OnTutorialStateChanged;
        EvoApplication.Language.LanguageChanged += OnLanguageChanged;
        EvoApplication.ActionChannels["MISC"].Add(OnViewDidAppear);
    }

    private void OnViewDidAppear(ActionData data)
    {
        // Compares exact types, so only senders whose type is exactly StateContainer count.
        if(data.Sender.GetType() != typeof(StateContainer)) return;
        
        if(data.Name != UIState.MainMenu.ToString())
        {
            gameObject.SetActive(true);
            return;
        }

        // On the main menu it hides itself while the current level ID starts with Level or
        // Challenge, and it stays shown when there is no level.
        gameObject.SetActive(!IsLevelOrChallengeMap());
    }

    private void OnTutorialStateChanged(Quest quest)
    {
        GetFirstActiveTutorial();
    }

    private void OnLanguageChanged()
    {
        MissionGoalLabel.text = Localization.Get(_missionGoalKey);
    }

    private void OnDestroy()
    {
        StateManager.TutorialManager.TutorialStateChanged -= OnTutorialStateChanged;
        EvoApplication.Language.LanguageChanged -= OnLanguageChanged;
        EvoApplication.ActionChannels["MISC"].Remove(OnViewDidAppear);
    }

    private void GetFirstActiveTutorial()
    {
        var quest = StateManager.TutorialManager.GetFirstActiveVisibleQuest();

        if (quest == null)
        {
            // With no quest the goal object is hidden, but the key and label text are kept.
            UpdateView(false);
            return;
        }

        // A quest named Abc gives the key Abc_KEY.
        _missionGoalKey = quest.Info.Name + "_KEY";

        UpdateView(true, _missionGoalKey);
    }

    private void UpdateView(bool isVisible, string key = "")
    {
        MissionGoalObject.SetActive(isVisible);

        if(string.IsNullOrEmpty(key))
            return;

        MissionGoalLabel.text = Localization.Get(key);
    }

    private bool IsLevelOrChallengeMap()
    {
        var level = StateManager.LevelStates.Level;
        if(level == null) return false;
        return level.LevelID.ToString().StartsWith("Level") ||
               level.LevelID.ToString().StartsWith("Challenge");
    }
}
