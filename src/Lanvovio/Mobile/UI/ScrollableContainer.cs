/*
 * Wraps child controls in a Unity scroll view, moved by the scroll bars and by touch drags. Draw
 * opens the scroll view and applies touch movement. The base Draw then renders the children inside
 * it, and the view is closed afterwards. A "LEXICON" action resets the scroll position to the top.
 */
using System;
using Evolution;
using Evolution.Common;
using Evolution.Components;
using UnityEngine;
using Lanvovio.Mobile;
using Lanvovio.Mobile.UI;
using Lanvovio.Mobile.UI.Converter;
using Evolution.IndianHunter;
   


namespace Lanvovio.Mobile.UI {
	public class ScrollableContainer : Control
	{
        System.Action<string> _SelectionChanged;

        #region Properties
        /// <summary>
        /// Setting Style also copies its text color and font into listStyle, the internal style.
        /// </summary>
        [XmlTypeConverter(typeof(StyleConverter))]
		public GUIStyle Style {
			get {return _Style;}
			set {
				_Style = value;
				listStyle.normal.textColor = value.normal.textColor;
				listStyle.font = value.font;
			}
		}

        /// <summary>
        /// Height of the scrollable content; the view can only scroll if this exceeds the control's
        /// Height.
        /// </summary>
        public float InternHeight
        {
            get { return _InternHeight; }
            set { _InternHeight = value; }
        }

        #endregion

        #region Fields
        private GUIStyle _Style;
        protected UnityEngine.GUIContent[] comboBoxList;
        bool forceToUnShow = false;
        bool isClickedComboButton = false;
        protected int selectedItemIndex = 0;
        protected UnityEngine.GUIContent buttonContent;
        private int useControlID = -1;
        private Vector2 scrollViewVector = Vector2.zero;
        private GUIStyle listStyle = new GUIStyle();
        private float _InternHeight;


        #endregion
        #region Events

        public event Action<string> SelectionChanged
        {
            add
            {
                _SelectionChanged += value;
            }

            remove
            {
                _SelectionChanged -= value;
            }
        }
        #endregion

        /// <summary>
        /// The hover backgrounds get a 2 by 2 texture and every padding side is set to 4 pixels.
        /// </summary>
        public ScrollableContainer(string name) : base(name)
        {

            listStyle.normal.textColor = Color.white;
            listStyle.onHover.background = listStyle.hover.background = new Texture2D(2, 2);
            listStyle.padding.left =
            listStyle.padding.right = listStyle.padding.top = listStyle.padding.bottom = 4;
           
            EvoApplication.ActionChannels["LEXICON"].Add(HandleLexiconAction);

        }

        /// <summary>
        /// Any lexicon action scrolls back to the top, whatever data it carries.
        /// </summary>
        private void HandleLexiconAction(ActionData lexiconData)
        {
            this.scrollViewVector = Vector2.zero;

        }
        private void LexiconDataChanged()
        {
        }

        /// <summary>
        /// Left empty because this control draws in Draw, where the children must sit between
        /// BeginScrollView and EndScrollView.
        /// </summary>
        protected override void DrawInternal()
        {
        }

        public override void Draw()
        {
            if (Visible)
            {
                int width = (int)this.Width;
                int height = (int)this.Height;
                

                // The content rect is 30 pixels narrower than the viewport, leaving room for the
                // vertical scroll bar.
                scrollViewVector = GUI.BeginScrollView(
                    new Rect(GlobalPosition.x, GlobalPosition.y, width, height),
                    scrollViewVector, new Rect(GlobalPosition.x, GlobalPosition.y, width- 30, _InternHeight), false, false
                   
                );

                // Each moved touch adds half its vertical delta, so a 20-pixel drag scrolls 10
                // pixels. The change is applied after BeginScrollView has returned, so it shows in
                // the next frame's view.
                foreach (Touch touch in Input.touches)
                {

                    if (touch.phase == TouchPhase.Moved)
                    {
                        scrollViewVector.y += (touch.deltaPosition.y * 0.5f);

                    }

                }
                 

                // Children are drawn while the scroll view is open, so they are offset by the
                // scroll position and clipped to the viewport. EndScrollView must follow every
                // BeginScrollView.
                base.Draw();

                GUI.EndScrollView();
            }
        }




    }
}
