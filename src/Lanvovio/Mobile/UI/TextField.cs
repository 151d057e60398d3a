using UnityEngine;

namespace Lanvovio.Mobile.UI
{
	/// <summary>
	/// An editable one-line text: a click gives it the keyboard, typed text goes into Text.
	/// </summary>
	public class TextField : TextControl
	{
		public TextField(string name = null) : base(name)
		{
		}

		private GUIStyle _Style;

		[Converter.XmlTypeConverter(typeof(Converter.StyleConverter))]
		public GUIStyle Style
		{
			get { return _Style; }
			set { _Style = value; }
		}

		protected override void DrawInternal()
		{
			Vector2 gpos = GlobalPosition;
			Vector2 size = Size;
			Text = Edit(new Rect(gpos.x, gpos.y, size.x, size.y), Text ?? "", _Style ?? GUIStyle.none);
		}

		protected virtual string Edit(Rect rect, string text, GUIStyle style)
		{
			return GUI.TextField(rect, text, style);
		}
	}
}
