/*
 * Draws an immediate-mode checkbox bound to StateManager.TutorialsEnabled. Its style is a copy of
 * the current GUI skin's toggle that takes font, font size and normal text colour from Style.
 */
using Lanvovio.Mobile.UI.Converter;
using Lanvovio.Mobile.UI;
using UnityEngine;

namespace Evolution.IndianHunter.GUI.Controls
{
	internal class TutorialToggle : TextControl	
	{
		private GUIStyle _Style;
		
		[XmlTypeConverter(typeof(StyleConverter))]

		public virtual GUIStyle Style
		{
			get
			{
				return _Style;
			}
			
			set
			{
				_Style = value;
			}
		}
				
		public TutorialToggle(string name = null) : base(name)
		{		
		}
		
		protected override void DrawInternal()
		{
			// Style must be set before drawing, since its fields are read every frame. A fresh
			// GUIStyle is built on each draw. The normal colour is copied into every state so the
			// label keeps one colour on hover, focus and when checked. GUI.Toggle's result is
			// written back every draw, and the leading space separates the label from the box.
			var myGlobalPosition = GlobalPosition;
			var mySize = Size;
			var toggle = new GUIStyle(UnityEngine.GUI.skin.toggle);
            toggle.font = _Style.font;
		    toggle.fontSize = _Style.fontSize;
							
			toggle.onFocused.textColor = _Style.normal.textColor;
			toggle.normal.textColor = _Style.normal.textColor;
			toggle.hover.textColor = _Style.normal.textColor;
			toggle.onActive.textColor = _Style.normal.textColor;
			toggle.onHover.textColor = _Style.normal.textColor;
			toggle.onNormal.textColor = _Style.normal.textColor;
			toggle.focused.textColor = _Style.normal.textColor;
			StateManager.TutorialsEnabled = UnityEngine.GUI.Toggle(new Rect(myGlobalPosition.x, myGlobalPosition.y, mySize.x, mySize.y), StateManager.TutorialsEnabled," " +  Text, toggle);
		}
	}
}
