/*
 * Shows up to two mission-goal text panels for the current level's active player quest. Both
 * panels subscribe to the "QUESTS" action channel and to level loading in the constructor, and
 * unsubscribe in Dispose. The first quest action triggers a one-time layout pass. A quest that
 * becomes Active then has its localized goal texts loaded into the panels. The first goal text may
 * have a bracketed placeholder filled from the quest's displayed condition. Loading a new level
 * clears both panels.
 */
using System;
using System.Collections.Generic;
using Evolution;
using Evolution.Common;
using Lanvovio.Mobile;
using Lanvovio.Mobile.UI;
using Evolution.Components;
using Evolution.IndianHunter.Character;
using Evolution.IndianHunter.Character.Player;
using UnityEngine;
using Evolution.Quests;
using Evolution.IndianHunter.Quests;
using Lanvovio.Mobile.UI.Converter;
using Evolution.IndianHunter.Quests.Conditions;

namespace Evolution.IndianHunter.GUI.Controls
{
    class MissionGoalsDisplay : Control
    {
        /// <summary>
        /// The first goal line and its background; panel2 and textBlock2 are the second line,
        /// stacked below.
        /// </summary>
        private IHTextBlock textBlock;
        private Image panel;
        private IHTextBlock textBlock2;
        private Image panel2;



        /// <summary>
        /// The text blocks are children of their panels, so hiding a panel hides its text too.
        /// </summary>
        public MissionGoalsDisplay()
            : base("IH_MissionGoalsDisplay")
        {
            textBlock = new IHTextBlock(null);
            panel = new Image(null);

            panel.AddChild(textBlock);

            textBlock2 = new IHTextBlock(null);
            panel2 = new Image(null);

            panel2.AddChild(textBlock2);
            AddChild(panel);
            AddChild(panel2);

            EvoApplication.ActionChannels["QUESTS"].Add(HandleQuestData);
            StateManager.LevelLoading += onLevelLoading;

        }

        /// <summary>
        /// Detaches the same two handlers the constructor attached; without this the channel and
        /// the event would keep calling into a disposed control.
        /// </summary>
        public override void Dispose()
        {
            StateManager.LevelLoading -= onLevelLoading;
            EvoApplication.ActionChannels["QUESTS"].Remove(HandleQuestData);
            base.Dispose();
        }


        /// <summary>
        /// Runs lazily from HandleQuestData, not from the constructor, so it picks up Style and
        /// Size as set at the first quest action. Changes made after that are not applied. With
        /// Size (300, 80) each text block is 270 by 70 at offset (20, 8), and panel2 sits at y = 80
        /// + 10 = 90.
        /// </summary>
        private void Init()
        {
            _Initialized= true;

            
            textBlock.Style = _Style;
            textBlock.Size = new Vector2(this.Size.x-30, this.Size.y-10);
            textBlock.Position = new Vector2(20f,8f);
            textBlock.HAlign = HorizontalAlignment.CENTER;
            textBlock.VAlign = VerticalAlignment.TOP;
            
            panel.Texture =(Texture) Resources.Load("UI/missiongoal_backround");
            panel.Size = Size;
            panel.TextureScaleMode = ScaleMode.StretchToFill;
            
            panel.Alpha = 0.3f;

            textBlock2.Style = _Style;
            textBlock2.Size = new Vector2(this.Size.x - 30, this.Size.y - 10);
            textBlock2.Position = new Vector2(20f, 8f);
            textBlock2.HAlign = HorizontalAlignment.CENTER;
            textBlock2.VAlign = VerticalAlignment.TOP;

            panel2.Texture = (Texture)Resources.Load("UI/missiongoal_backround");
            panel2.Size = Size;
            panel2.TextureScaleMode = ScaleMode.StretchToFill;
            panel2.Position = new Vector2(0f, panel.Size.y + 10f);
            panel2.Alpha = 0.3f;

        }

        /// <summary>
        /// Re-renders the goals of the last recorded quest using the same steps as the Active
        /// branch of HandleQuestData. It does nothing until a qualifying quest has been stored in
        /// actQuest.
        /// </summary>
        public void UpdateQuestData()
        {
            if (actQuest != null)
            {
                // Goal texts are looked up by the quest name plus "_GOAL"; key 0 feeds the first
                // panel and key 1 the second, and any further keys are ignored.
                string[] goalKeys = EvoApplication.Language.GetKeys(actQuest.Info.Name + "_GOAL");
                Debug.Log("missiongoals quest Data: " + goalKeys);

                if (goalKeys.Length > 0)
                {
                    textBlock.TextKey = null;
                    textBlock.TextKey = goalKeys[0];
                    if (textBlock.Text != null)
                    {
                        textBlock.Text = ParseTextAndSetVariable(textBlock.Text, actQuest);
                        panel.Visible = true;
                    }
                    else
                    {
                        textBlock.TextKey = null;
                        panel.Visible = false;
                    }
                }
                else
                {
                    textBlock.TextKey = null;
                    panel.Visible = false;
                }

                // Only the first goal line goes through placeholder substitution; the second is
                // shown as the raw localized text.
                if (goalKeys.Length > 1)
                {
                    textBlock2.TextKey = goalKeys[1];
                    if (textBlock2.Text != null)
                    {
                        panel2.Visible = true;
                    }
                    else
                    {
                        textBlock2.TextKey = null;
                        panel2.Visible = false;
                    }
                }
                else
                {
                    textBlock2.TextKey = null;
                    panel2.Visible = false;
                }
            }
        }

        /// <summary>
        /// The most recent quest of the current level that went Active for the player;
        /// UpdateQuestData reads it.
        /// </summary>
        private Quest actQuest;

        /// <summary>
        /// Three filters apply before anything is shown. The quest must belong to the
        /// PlayerCharacter and must not be invisible to the player. Its name must start with "IH_"
        /// plus the upper-cased level ID, so a quest named "IH_FOREST..." is accepted only in level
        /// "forest". Only STATE_CHANGE messages carrying a QuestState are handled, and only the
        /// Active state changes the display.
        /// </summary>
        private void HandleQuestData(ActionData data)
        {
            
            // Init runs here, before the filters, so any quest message, even one that is ignored,
            // completes the layout.
            if (!_Initialized)
                Init();
 
            
            if (data.Sender is Quest && ((Quest)data.Sender).Manager.Character is PlayerCharacter && !((Quest)data.Sender).Info.InvisibleToPlayer)
            {
                string levelId = "IH_" + StateManager.LevelStates.Level.LevelID.ToString().ToUpper();
                if (data.Tag is QuestState && data.Name == "STATE_CHANGE")
                {
                    if (((Quest)data.Sender).Info.Name.StartsWith(levelId))
                    {
                        Quest actQuest = ((Quest)data.Sender);
                        this.actQuest = actQuest;

                        QuestState state = (QuestState)data.Tag;
                        
                        switch (state)
                        {
                            
                            case QuestState.Active:
                                string[] goalKeys = EvoApplication.Language.GetKeys(actQuest.Info.Name + "_GOAL");

                                if (goalKeys.Length > 0)
                                {
                                    // As in UpdateQuestData: the same quest active again (a restarted level) reloads the raw text.
                                    textBlock.TextKey = null;
                                    textBlock.TextKey = goalKeys[0];
                                    if (textBlock.Text != null)
                                    {
                                        textBlock.Text = ParseTextAndSetVariable(textBlock.Text, actQuest);
                                        panel.Visible = true;
                                    }
                                    else
                                    {
                                        textBlock.TextKey = null;
                                        panel.Visible = false;
                                    }
                                }
                                else
                                {
                                    textBlock.TextKey = null;
                                    panel.Visible = false;
                                }

                                // A missing second key, or a key whose text resolves to null,
                                // hides panel2 so no stale text from an earlier quest remains.
                                if (goalKeys.Length > 1)
                                {
                                    textBlock2.TextKey = goalKeys[1];
                                    if (textBlock2.Text != null)
                                    {
                                        panel2.Visible = true;
                                    }
                                    else
                                    {
                                        textBlock2.TextKey = null;
                                        panel2.Visible = false;
                                    }
                                }
                                else
                                {
                                    textBlock2.TextKey = null;
                                    panel2.Visible = false;
                                }
                             
                                break;

                        }

                    }
                }
            }

            
        }


        /// <summary>
        /// Uses the first DisplayedConditionInfo among the quest's conditions and returns at once,
        /// so any later displayed conditions are ignored. The text is expected to contain a "[...]"
        /// placeholder. Everything from the first '[' through the first ']' is replaced: "Collect
        /// [n] furs" with StringToDisplay "5" gives "Collect 5 furs". With no displayed condition
        /// the text is returned unchanged.
        /// </summary>
        private string ParseTextAndSetVariable(String p, Quest q)
        {
           

            foreach (Evolution.Components.Character.Quests.ConditionInfo condition in q.Info.Conditions)
            {
                if (condition is DisplayedConditionInfo)
                {
                   
                    Debug.Log("Parsing String p: " + p);
                     Debug.Log(" DisplayCondition found" + ((DisplayedConditionInfo)condition).StringToDisplay );

                    String firstHalf = p.Substring(0, p.IndexOf('['));
                    String secondHalf = p.Substring(p.IndexOf(']') + 1);
                   

                    String result = firstHalf + ((DisplayedConditionInfo)condition).StringToDisplay  + secondHalf;
                 
                    return result;
                }
            }
            return p;

        }



        #region Properties
        [XmlTypeConverter(typeof(StyleConverter))]
        public virtual GUIStyle Style
        {
            get { return _Style; }
            set { _Style = value; }
        }
        #endregion
        #region Fields

        private GUIStyle _Style;
        private bool _WasVisible;
        private bool _Initialized;  
        #endregion


        #region Actions

        /// <summary>
        /// Acts only on unnamed actions. Ended hides the control and remembers whether it had been
        /// visible. Started shows it again only if it was visible when hidden, so a control that
        /// was already hidden stays hidden.
        /// </summary>
        private void HandleGUIInvisibleAction(ActionData data)
        {
            if (data.Name != null)
                return;

            switch (data.State)
            {
                case ActionState.Ended:
                    if (Visible)
                    {
                        _WasVisible = Visible;
                        Visible = false;
                    }
                    else
                        _WasVisible = false;
           
                    break;
                case ActionState.Started:
                   
                    if (_WasVisible)
                    {
                        Visible = true;
                    }
                    break;
                default:
                    Debug.Log("unexpected state for invisible gui");
                    break;
            }
        }


        #endregion

        /// <summary>
        /// Clears both goal lines and makes the whole control visible again, so goals from the
        /// previous level never carry over.
        /// </summary>
        private void onLevelLoading(Level level)
        {
            textBlock.TextKey = null;
            panel.Visible = false;
            textBlock2.TextKey = null;
            panel2.Visible = false;
            Visible = true;
        
        }
    }
}
