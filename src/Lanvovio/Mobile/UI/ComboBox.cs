/*
 * Draws a combo box: a fixed 200 by 40 button labelled with the current item's tooltip and, while
 * open, a three-column selection grid below it. Picking an item, or a mouse-up while the list is
 * open, reports the item's tooltip through SelectionChanged and closes the list. The open state
 * lives in isClickedComboButton, and forceToUnShow, useControlID and the local done flag decide
 * when it closes.
 */
using System;
using UnityEngine;

namespace Lanvovio.Mobile.UI
{
	public class ComboBox : Control
	{
		public ComboBox (string name) : base (name)
		{
			listStyle.normal.textColor = Color.white;
			listStyle.onHover.background =
				listStyle.hover.background = new Texture2D(2, 2);
			listStyle.padding.left =
				listStyle.padding.right =
					listStyle.padding.top =
						listStyle.padding.bottom = 4;
		}


		public event System.Action<string> SelectionChanged
		{
			add { _SelectionChanged += value; }
			remove { _SelectionChanged -= value; }
		}
		[Converter.XmlTypeConverter(typeof(Converter.StyleConverter))]
		public GUIStyle Style
		{
			
			get { return _Style; }
			set 
			{ 
				_Style = value;
				// Only the text colour and font are copied into listStyle; value must not be null,
				// since its members are read here.
				listStyle.normal.textColor = value.normal.textColor;
				listStyle.font = value.font;
			}
		}		
		
		private bool forceToUnShow = false;

		private bool isClickedComboButton = false;

		protected int selectedItemIndex = 0;

		protected override void DrawInternal ()
		{
			// Set in an earlier draw when the button answered under a different control ID, this
			// closes the list once at the start of the next draw.
			if (forceToUnShow) {
				forceToUnShow = false;
				isClickedComboButton = false;
			}

			bool done = false;
			int controlID = GUIUtility.GetControlID (FocusType.Passive);
			// A mouse-up while the list is open raises SelectionChanged with the current item, and
			// the list closes at the end of this draw.
			if (Event.current.GetTypeForControl (controlID) == EventType.MouseUp) {
				if (isClickedComboButton) {					
					var selectionChanged = _SelectionChanged;
					if (selectionChanged != null)
						selectionChanged(comboBoxList[selectedItemIndex].tooltip);
					done = true;
				}
			}

			// The button rectangle is always 200 by 40 at the control's position, whatever Size
			// says.
			if (GUI.Button (new Rect (GlobalPosition.x, GlobalPosition.y, 200, 40), buttonContent.tooltip, Style)) {
				if (useControlID == -1) {
					useControlID = controlID;
					isClickedComboButton = false;
				}
				
				// A press under a control ID other than the stored one still opens the list, but
				// it is flagged to close on the next draw and the new ID is stored.
				if (useControlID != controlID) {
					forceToUnShow = true;
					useControlID = controlID;
				}
				isClickedComboButton = true;
			}

			
			if (isClickedComboButton) {
				int rectHeight = 160;
				int rectWidth = 160*2;							
				// The grid is 320 by 160, shifted 60 left and 40 down, so a combo at (100, 50)
				// shows its grid from x 40 to 360 and y 90 to 250.
				int newSelectedItemIndex = GUI.SelectionGrid (new Rect (GlobalPosition.x-60, GlobalPosition.y+40, rectWidth, rectHeight), selectedItemIndex, comboBoxList, 3,Style);
				if (newSelectedItemIndex != selectedItemIndex) {									
					selectedItemIndex = newSelectedItemIndex;
					done = true;
					buttonContent = comboBoxList [selectedItemIndex];
					var selectionChanged = _SelectionChanged;
					if (selectionChanged != null)
						selectionChanged(comboBoxList[selectedItemIndex].tooltip);
				}
			}

			// Either a mouse-up or a new selection closes the list.
			if (done)
				isClickedComboButton = false;			
		}
		
		protected GUIContent[] comboBoxList;

		protected GUIContent buttonContent;

		private System.Action<string> _SelectionChanged;

		private GUIStyle _Style;

		private int useControlID = -1;

		private Vector2 scrollViewVector = Vector2.zero;

		private GUIStyle listStyle = new GUIStyle();
	}
}
