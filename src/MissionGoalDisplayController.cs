/*
 * Keeps the goal texts of the player's current level quest ready for display through the Text,
 * Text2, Visible and Visible2 fields. Awake subscribes HandleQuestData to the QUESTS action
 * channel. It selects the quest whose matching state change was last reported and fills the texts
 * from language keys built from its name. Start and each language change rerun UpdateQuestData to
 * refill them for the same quest. The selected quest is static, so all instances share it and it
 * outlives any single scene object.
 */
using Evolution.Quests;
using UnityEngine;
using Evolution.IndianHunter.Quests.Conditions;
using Evolution.IndianHunter;
using Evolution.IndianHunter.Character.Player;
using Evolution;
using Evolution.Components.Character.Quests;
using Lanvovio;

public class MissionGoalDisplayController: MonoBehaviour
{
    static Quest actQuest;

    bool _Initialized = false;
    public bool Visible = false;
    public string Text = string.Empty;
    public bool Visible2 = false;
    public string Text2 = string.Empty;

    void Start()
    {
        LanguageDictionary.GetInstance().LanguageChanged += OnLanguageChanged;
        this.UpdateQuestData();
    }

    void OnLanguageChanged()
    {
        this.UpdateQuestData();
    }
    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Rebuilds the texts for actQuest and does nothing when no quest has been chosen yet. The
    /// first key's text gets its bracket replaced and must be non-empty to show; the second key's
    /// text is used as is and only needs to be non-null. Unlike the same steps in HandleQuestData,
    /// a parsing exception here is not caught.
    /// </summary>
    public void UpdateQuestData()
    {
        if (actQuest != null)
        {
            var keys = EvoApplication.Language.GetKeys(actQuest.Info.Name + "_GOAL");
            
            Debug.Log("missiongoals quest Data: " + keys);

            if(keys.Length > 0)
            {
                var text = Lanvovio.LanguageDictionary.GetInstance().GetText(keys[0]);
                if (!string.IsNullOrEmpty(text))
                {
                    this.Text = this.ParseTextAndSetVariable(text, actQuest);
                    
                    this.Visible = true;
                }
                else
                {
                    this.Visible = false;
                }

            }
            else
            {
                this.Visible = false;
            }
           

            if (keys.Length > 1)
            {
                var text = Lanvovio.LanguageDictionary.GetInstance().GetText(keys[1]);
                if (text != null)
                {
                    this.Text2 = text;
                    this.Visible2 = true;
                }
                else
                {
                    this.Visible2 = false;
                }
            }
            else
            {
                this.Visible2 = false;
            }
        }
        
        
    }

    private void HandleQuestData(ActionData data)
    {

        if (!this._Initialized)
        {
            this.Init();
        }

        if (StateManager.State == GameState.IN_GAME && StateManager.LevelStates.Level != null)
        {
            Debug.Log("HandleQuestData: " + data.Sender + "   " + data.Name + "  " + data.State + "  State: " + actQuest);
        }

        // For example, LevelID "welverio" gives the prefix "IH_WELVERIO".
        if (StateManager.LevelStates.Level == null)
        {
            return;
        }
        string levelid = "IH_" + StateManager.LevelStates.Level.LevelID.ToString().ToUpper();
        Debug.Log("data" + levelid);
        // Only events that report a STATE_CHANGE of a quest owned by the player character, not
        // hidden from the player, carrying a QuestState tag and named with this level's prefix are
        // handled.
        if (data.Sender is Quest && (((Quest)data.Sender).Manager.Character is PlayerCharacter) && !((Quest)data.Sender).Info.InvisibleToPlayer
        && (data.Tag is QuestState) && data.Name == "STATE_CHANGE" && ((Quest)data.Sender).Info.Name.StartsWith("" + levelid))
        {
            var quest = (Quest)data.Sender;
            // A repeated event for the current quest is ignored, so its texts are not rebuilt
            // here.
            if (quest == actQuest)
            {
                return;
            }
            // actQuest is replaced before the state is examined, so a Completed or other state
            // still selects the quest while leaving the previous quest's texts in place.
            actQuest = quest;
            var state = (QuestState)data.Tag;
            
            switch (state)
            {
                case QuestState.Active:
                    var Keys = EvoApplication.Language.GetKeys(actQuest.Info.Name + "_GOAL");

                    if (Keys.Length > 0)
                    {
                        var text = Lanvovio.LanguageDictionary.GetInstance().GetText(Keys[0]);
                        if (!string.IsNullOrEmpty(text))
                        {
                            try
                            {

                                this.Text = this.ParseTextAndSetVariable(text, actQuest);
                            }
                            catch (System.Exception e)
                            {
                                Debug.LogError("Quest Goal Parsing error on question KEY " + Keys[0] + " STATENAME: " + actQuest.Info.Name + "_GOAL" + " in quest " + actQuest.Info.Name + "    Exception: " + e);
                            }
                            // Set even when parsing threw, in which case Text keeps its previous
                            // value.
                            this.Visible = true;
                        }
                        else
                        {
                            this.Visible = false;
                        }

                    }
                    else
                    {
                        this.Visible = false;
                    }

                    if (Keys.Length > 1)
                    {
                        var text = Lanvovio.LanguageDictionary.GetInstance().GetText(Keys[1]);
                        if (text != null)
                        {
                            this.Text2 = text;
                            this.Visible2 = true;
                        }
                        else
                        {
                            this.Visible2 = false;
                        }
                    }
                    else
                    {
                        this.Visible2 = false;
                    }
                    break;
                case QuestState.Completed:
                    break;

                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Only the first DisplayedConditionInfo among the quest's conditions is used: its
    /// StringToDisplay replaces the span from the first '[' through the first ']'. For example,
    /// "Hunt [n] bison" with "3/5" becomes "Hunt 3/5 bison". The text comes back unchanged when no
    /// such condition exists, when '[' or ']' is missing, or when the first ']' lies before the
    /// first '['.
    /// </summary>
    private string ParseTextAndSetVariable(string p, Quest q)
    {
        

        foreach (var condition in q.Info.Conditions)
        {
            if(condition is DisplayedConditionInfo)
            {
                Debug.Log("Parsing String p: " + p);

                Debug.Log(" DisplayCondition found" + ((DisplayedConditionInfo)condition).StringToDisplay);
                int start = p.IndexOf('[');
                int end = p.IndexOf(']');
                if (start < 0 || end < start)
                {
                    return p;
                }
                var before = p.Substring(0, start);
                var after = p.Substring(end + 1);

                return before + ((DisplayedConditionInfo)condition).StringToDisplay + after;

            }


        }
        return p;
    }

    void Awake()
    {
       
        // OnDestroy undoes both of these registrations and also the language subscription made in
        // Start.
        EvoApplication.ActionChannels["QUESTS"].Add(this.HandleQuestData);
        StateManager.LevelLoading += this.onLevelLoading;
    }

    void OnDestroy()
    {
        LanguageDictionary.GetInstance().LanguageChanged -= OnLanguageChanged;
        StateManager.LevelLoading -= this.onLevelLoading;

        EvoApplication.ActionChannels["QUESTS"].Remove(this.HandleQuestData);
    }

    void onLevelLoading(Level level)
    {
        // A level load makes the first goal text visible again, whatever the quest state.
        this.Visible = true;
    }
    private void Init()
    {
        this._Initialized = true;
    }


    void HandleGUIInvisibleAction(ActionData data)
    {
        // Only actions without a name are handled: START shows the first goal text and END hides
        // it.
        if (data.Name == null)
        {
            if (data.State == ActionState.START)
            {
                this.Visible = true;

            }
            else if (data.State == ActionState.END)
            {
                this.Visible = false;

            }
            else
            {
                Debug.Log("unexpected state for invisible gui");
            }
        }
    }
}
