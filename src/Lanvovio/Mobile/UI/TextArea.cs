/*
 * An editable multi-line text field; each draw writes the edited text back through Text, whose
 * setter raises TextChanged only when the text actually changed, passing new then old.
 */
using UnityEngine;

namespace Lanvovio.Mobile.UI
{
	public class TextArea : Control
	{
		public TextArea(string name=null):base(name){
		}
		
		private string _Text;
		
		private GUIStyle _Style;

		private TextChangedHandler _TextChanged;

		public virtual string Text
		{
			get { return _Text; }
			set
			{
				if (_Text != value)
				{
					string oldValue = _Text;
					_Text = value;
					
					var textChanged = _TextChanged;
					
					if (textChanged != null)
						textChanged(_Text, oldValue);
				}
			}
		}
		
		public GUIStyle Style
		{
			get { return _Style; }
			set 
			{ 
				_Style = value;
			}
		}
		
		
		public event TextChangedHandler TextChanged
		{
			add { _TextChanged += value; }
			remove { _TextChanged -= value; }
		}

		protected override void DrawInternal ()
		{
			// Word wrap is set on the assigned style object itself, so any other control sharing
			// that style wraps too.
			if (Style != null)
				Style.wordWrap = true;
			Vector2 gpos = GlobalPosition;
			Vector2 size = Size;
			// The edited text returned by GUI.TextArea is assigned back to Text.
			Text = GUI.TextArea(new Rect(gpos.x, gpos.y, size.x, size.y), _Text??"", Style??GUIStyle.none);
		}
	}
}
