/*
 * A container that draws its texture stretched over its whole rectangle at the control's alpha.
 * Its Texture and Text setters raise TextureChanged and TextChanged only when the value really
 * changes, passing the new value first and the old second.
 */
using UnityEngine;

namespace Lanvovio.Mobile.UI
{
	/// <summary>
	/// Text and Style are stored but not drawn. Children are drawn over the texture by
	/// Control.Draw.
	/// </summary>
	public class Panel : Container
	{
		public Panel (string name=null) : base (name)
		{
		}

		private GUIStyle _Style;

		private string _Text;

		private Texture _Texture;

		private TextureChangedHandler _TextureChanged;

		private TextChangedHandler _TextChanged;

		[Converter.XmlTypeConverter(typeof(Converter.TextureConverter))]
		public Texture Texture
		{
			get { return _Texture; }
			set
			{
				// Assigning the same texture again raises no event.
				if(value != _Texture)
				{
					Texture oldValue = _Texture;
					_Texture = value;
					
					var textureChanged = _TextureChanged;
					
					if (textureChanged != null)
						textureChanged(_Texture, oldValue);
				}
			}
		}

		public string Text
		{
			get { return _Text; }
			set
			{
				// Assigning equal text again raises no event; a change from null to text does.
				if(_Text != value)
				{
					string oldValue = _Text;
					_Text = value;
					
					var textChanged = _TextChanged;
					
					if (textChanged != null)
						textChanged(_Text, oldValue);
				}
			}
		}

		[Converter.XmlTypeConverter(typeof(Converter.StyleConverter))]
		public GUIStyle Style
		{
			get { return _Style; }
			set { _Style = value; }
		}

		public event TextureChangedHandler TextureChanged
		{
			add { _TextureChanged += value; }
			remove { _TextureChanged -= value; }
		}
		
		public event TextChangedHandler TextChanged
		{
			add { _TextChanged += value; }
			remove { _TextChanged -= value; }
		}

		protected override void DrawInternal ()
		{
			Vector2 gpos = GlobalPosition;
			Vector2 size = Size;
			Color col = GUI.color;
			GUI.color = new Color(col.r, col.g, col.b, Alpha);
			// StretchToFill ignores the texture's aspect ratio, so a square texture in a 200 by 50
			// panel is squashed.
			GUI.DrawTexture(new Rect(gpos.x, gpos.y, size.x, size.y), Texture, ScaleMode.StretchToFill);
			GUI.color = col;
		}
	}
}
