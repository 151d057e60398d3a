/*
 * Draws Text as a label over the control's rectangle, with null text drawn as empty and a null
 * style as GUIStyle.none; text and localisation come from TextControl.
 */
using System;
using UnityEngine;

namespace Lanvovio.Mobile.UI
{
	public class TextBlock : TextControl
	{
		public TextBlock(string name=null):base(name){
		}
		
		private GUIStyle _Style;

		[Converter.XmlTypeConverter(typeof(Converter.StyleConverter))]
		public virtual GUIStyle Style
		{
			get { return _Style; }
			set { _Style = value; }
		}

		protected override void DrawInternal ()
		{
			Vector2 gpos = GlobalPosition;
			Vector2 size = Size;
			GUI.Label(new Rect(gpos.x, gpos.y, size.x, size.y), Text??"", _Style??GUIStyle.none);
		}
	}
}
