using System;
using Evolution.IndianHunter.World.Items;
using Lanvovio.Mobile.UI;
using UnityEngine;
using System.Collections.Generic;
using Evolution.IndianHunter.World;
using Evolution.IndianHunter.Preloader;
using Evolution.IndianHunter.Types;
using Evolution.Achievements;
using Evolution.Components.Character;


namespace Evolution.IndianHunter.GUI.Controls
{
    /// <summary>
    /// Paged learning box shown when an info item is found. It pauses the game and awards feather
    /// points on close, based on how many pages were viewed.
    /// </summary>
    class ItemInfoBox : IHButton
    {
        private Action<ItemInfo> _LearnboxClosed;
        public event Action<ItemInfo> LearnBoxClosed
        {
            add { _LearnboxClosed += value; }
            remove { _LearnboxClosed -= value; }
        }

        // View
        private IHTextBlock _TextArea;
        private Image _Image;
        private Image _Border;

        //some fields
        private ItemInfo _Item;
        private int _Points;
        private IHButton _Right;
        private IHButton _Left;
        private bool _ItemInfoAlreadyClicked;
        /// <summary>
        /// Items already shown during this level. They award no points again, and the set is
        /// cleared on level load.
        /// </summary>
        private HashSet<ItemInfo> itemInfos = new HashSet<ItemInfo>();

        private int _MaxPosition;
        private int _MaxSeenPosition;
        private int _CurrentPosition;
        private string[] _TextKeys;
        private string _PicturePrefix;
        float _PointsModifier;

        public ItemInfoBox(string name)
            : base(name)
        {
            // A fresh box counts the first page as seen.
            _MaxSeenPosition = 1;
            Click += new Action(ButtonClicked);
            var a = new GUIStyle();
            a.normal.background = null;
            Style = a;

            StateManager.InfoItemRegistered += new Action<ItemInfo, int>(itemRegistered);
            StateManager.LevelLoading += HandleLevelLoading;

            // Init the UI
            _TextArea = new IHTextBlock("iteminfoboxtextarea");
            _Image = new Image(null);
            _Image.HAlign = HorizontalAlignment.Center;
            _Image.Alpha = 0.65f;
            float x;
            float y;
            var i = Resources.Load("UI/lernboxen/Jagduebungen");
            _Image.Texture = (Texture)i;
            
            if (isIPhoneVersion())
            {   //iPhone resolution
                x = 600;
                y = 200;
                _Image.Size = new Vector2(600, 336);
                _Image.Position = new Vector2(0, 50);
                _TextArea.Position = new Vector2(90, 415);
            }
            else //other resolutions
            {
                x = 600;
                y = 200;                
                _Image.Size = new Vector2(600, 336);
                _Image.Position = new Vector2(0, 50);
                _TextArea.Position = new Vector2(90, 415);
            }
                
            _TextArea.Size = new Vector2(x, y);
                
            _TextArea.Style = IHData.Instance.QuestDisplayTitle;
            _TextArea.Alpha = 0.7f;

            this.Visible = false;
			
            // Init the help buttons
            _Right = new IHButton("LeanboxRight");
            _Right.Size = new Vector2(80f, 80f);
            _Right.Texture = (Texture)Resources.Load("UI/pfeil_vor");
            _Right.HAlign = HorizontalAlignment.Right;

            _Left = new IHButton("LeanboxLeft");
            _Left.Size = new Vector2(80f, 80f);
            _Left.Texture = (Texture)Resources.Load("UI/pfeil_back");
    
            //move to the right side
            if (isIPhoneVersion())
            {
                _Right.Position = new Vector2(-20, 150f);
                _Right.Size = new Vector2(100, 100);
                _Left.Size = new Vector2(100,100);
                _Left.Position = new Vector2(-20, 150f);
            }
            else //other resolutions
            {
                _Right.Position = new Vector2(-20, 150f);
                _Left.Position = new Vector2(-20, 150f);
            }
            
            // Add the Child elements to this item
            this.AddChild(_TextArea);
            this.AddChild(_Image);
            this.AddChild(_Border);
            this.AddChild(_Right);
            this.AddChild(_Left);
        }
        /// <summary>
        /// The Method is hooked up to the OnRegisteredEvent in the StateManager and activates when a item has been found and shows the window with item information.
        /// </summary>
        /// <param name="item"></param>
        /// <param name="points"></param>
        public void itemRegistered(ItemInfo item, int points)
        {
            //reset the current position
            _CurrentPosition = 1;

            // Set up the new item
            _Points = points;            
            this.Visible = true;
            
            _TextKeys = EvoApplication.Language.GetKeys(item.Name);

            // Finding an item in Level_05 completes RelicOfTheAncestors once, and an achievement
            // window is shown for each progressed achievement.
            if (StateManager.LevelStates.Level.LevelID == LevelID.Level_05)
            {
                List<KeyValuePair<AchievementIdentifier, double>> achievementsToUpdate = new List<KeyValuePair<AchievementIdentifier, double>>();
                if (!AchievementManager.Instance.IsAchievementComplete(AchievementIdentifier.RelicOfTheAncestors))
                {
                    achievementsToUpdate.Add(new KeyValuePair<AchievementIdentifier, double>(AchievementIdentifier.RelicOfTheAncestors, 100));
                }

                AchievementManager.Instance.AddAchievementsProgress(achievementsToUpdate);

                foreach (KeyValuePair<AchievementIdentifier, double> kvp in achievementsToUpdate)
                {
                    MenuBackground.Instance.UIParent.AddChild(new AchievementWindow(kvp.Key.ToString()));
                }
            }            

            // One page per text key. With zero keys the page is shown without text.
            _MaxPosition = _TextKeys.Length;
            _PicturePrefix = item.IconLarge;

            HandleArrowClick(0);
            updateTextAndPicture();

            _Item = item;    

            if (itemInfos.Contains(item))
            {
                _ItemInfoAlreadyClicked = true;
            }
            else
            {
                _ItemInfoAlreadyClicked = false;
            }
            itemInfos.Add(item);

            // Pauses gameplay and disables picking until the box is closed.
            Time.timeScale = 0f;
            //disable Raycasting (picking enemies with mouse)
            RaycastListener.Instance.Active = false;

            new ActionData(this, "pause", ActionState.On, null).Send("PAUSE");
        }

        private void updateTextAndPicture()
        {
            //load image & text for the current position -1 (because of the array)
            //and add the position as suffix
            _Image.Texture = ItemLibrary.LoadTexture(_PicturePrefix + "_" + _CurrentPosition);
            // Pages are 1-based while the key array is 0-based, so page 1 uses key 0 and the image
            // suffix "_1".
            _TextArea.Text = _TextKeys.Length > 0 ? EvoApplication.Language.GetText(_TextKeys[_CurrentPosition-1]) : string.Empty;
        }

        /// <summary>
        /// The Method is hooked up to the ButtonClicked Event of the Label itself and therefore activates when the label is pressed.
        /// </summary>
        public void ButtonClicked()
        {
            // Make sure we really were hit
            Event currentEvent = Event.current;
            Vector2 mousePos = currentEvent.mousePosition;
            // The whole box is one button, so a click inside a visible arrow pages instead of
            // closing.
            if (_Right.Visible && _Right.Contains(mousePos))
            {
                HandleArrowClick(+1);
                return;
            }
            else if (_Left.Visible && _Left.Contains(mousePos))
            {
                HandleArrowClick(-1);
                return;
            }

            this.Visible = false;
            // Points depend on the furthest page reached: 1→50, 2→75, 3→100, 4→150, 5+→200. They
            // are then scaled by the attribute, e.g. a modifier of 1.5 on 3 pages gives 150.
            if (!_ItemInfoAlreadyClicked)                
            {
                //one page seen
                if (_MaxSeenPosition == 1)
                {
                    _Points = 50;
                }
                //two pages seen
                else if (_MaxSeenPosition == 2)
                {
                    _Points = 75;
                }
                //three pages seen
                else if (_MaxSeenPosition == 3)
                {
                    _Points = 100;
                }
                //four pages seen
                else if (_MaxSeenPosition == 4)
                {
                    _Points = 150;
                }
                //five or more pages seen
                else
                {
                    _Points = 200;
                }

                _PointsModifier = (float)AttributeManager.Instance.GetCachedAttributeValue(ItemAttributeType.LearningBoxesMoreEXP);

                _Points = Mathf.RoundToInt(_PointsModifier * _Points);

                StateManager.LevelStates.FeatherPoints += _Points;
            }

            REFACTOR_LEGACY_TODO.ButtonClicked();

            //If we are only viewing them (like when we have no pause), then we don't want to re-enable the game.
            if (StateManager.UIType != UIType.IngameMenu)
            {
                Time.timeScale = 1f;
                //enable Raycasting
                RaycastListener.Instance.Active = true;
            }

            new ActionData(this, "pause", ActionState.Off, null).Send("PAUSE");
            var act = _LearnboxClosed;
            if (act != null)
            {
                act(_Item);
            }
            // Reset so the next item starts at one seen page.
            _MaxSeenPosition= 1;
            _Item = null;
            _Image.Texture = null;
        }

        private void HandleLevelLoading(Level level)
        {
            this.Visible = false;
            _Item = null;
            _Image.Texture = null;
            itemInfos.Clear();
        }

        private void HandleArrowClick(int direction)
        {
            //update the current position
            _CurrentPosition += direction;

            //update the max position if it exceeds the old max
            if (_MaxSeenPosition <= _CurrentPosition)
            {
                _MaxSeenPosition = _CurrentPosition;
                Debug.Log(_MaxSeenPosition);
            }

            //update everything
            updateTextAndPicture();

            //set the visiblities for the buttons right
            _Left.Visible = (_CurrentPosition == 1) ? false : true;
            _Right.Visible = (_CurrentPosition < _MaxPosition) ? true : false;
        }

        // Check if this is an iPhone resolution
        private bool isIPhoneVersion()
        {
            // Both branches that use this currently set the same layout values.
            if (Screen.width == 1136 || Screen.width == 960)
                return true;
            else
                return false;
        }
    }
}
