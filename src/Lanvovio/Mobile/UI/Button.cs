using System;

using UnityEngine;

namespace Lanvovio.Mobile.UI
{
	public class Button : TextControl, ITextureComponent
	{
		protected System.Action _Clicked;
		[Converter.XmlTypeConverter(typeof(Converter.StyleConverter))]
		public GUIStyle Style
		{
			get { return _Style; }
			set 
			{ 
				_Style = value;

				// The label style is copied from the button style so the caption is drawn with its
				// font, colour, wrap, alignment and padding but without the button's backgrounds.
				// Assigning null throws here.
				_TextStyle = new GUIStyle();
				_TextStyle.font = _Style.font;
				_TextStyle.normal.textColor = _Style.normal.textColor;
				_TextStyle.wordWrap = _Style.wordWrap;
				_TextStyle.alignment = _Style.alignment;
				_TextStyle.padding = _Style.padding;
			}
		}	
		
		public Button (string name = null) : base (name)
		{			
		}
		
		protected override void DrawInternal ()
		{
			// Disabled buttons draw at a quarter alpha unless Alpha was set through the property
			// below.
			if (!overridingAlpha) {
				base.Alpha = IsDisabled ? 0.25f : 1;
			}

			Vector2 gpos = GlobalPosition;
			Vector2 size = Size;
			Color col = GUI.color;
			GUI.color = new Color(col.r, col.g, col.b, Alpha);

			// Clicks still register while disabled; the handler is suppressed by the check inside.
			// A touch raises Click in OnTouchesBegan, so the mouse click made of it is not counted.
			if(GUI.Button(new Rect(gpos.x, gpos.y, size.x, size.y), Texture, Style ?? GUIStyle.none) && Input.touchCount == 0)
			{
				var clicked = _Clicked;

				if(clicked != null && !IsDisabled)
					clicked();
			}

			// GUI.color is restored before the caption so the text is not faded.
			GUI.color = col;
			if (!String.IsNullOrEmpty (Text)) {
				GUI.Label (new Rect (gpos.x, gpos.y, size.x, size.y), Text, _TextStyle ?? GUIStyle.none);
			}
		}

		/// <summary>
		/// Touches raise Click directly; the IMGUI path in DrawInternal counts only the mouse.
		/// </summary>
		protected internal override void OnTouchesBegan (TouchEvent args)
		{
			Vector2 size = Size;
			Vector2 pos = GlobalPosition;

			if(new Rect(pos.x, pos.y, size.x, size.y).Contains(args.TouchPoint))
			{
				var clicked = _Clicked;

				if(clicked != null && !IsDisabled)
					clicked();
			}
		}
		
		public override event System.Action Click
		{
			add { _Clicked += value; }
			remove { _Clicked -= value; }
		}

		public event TextureChangedHandler TextureChanged
		{
			add { _TextureChanged += value; }
			remove { _TextureChanged -= value; }
		}			
	
		protected TextureChangedHandler _TextureChanged;
		
		private Texture _Texture;
		
		[Converter.XmlTypeConverter(typeof(Converter.TextureConverter))]
		public Texture Texture
		{
			get { return _Texture; }
			set
			{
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

		/// <summary>
		/// Set to true if you're overriding the alpha value manually, so it doesn't include 
		/// the disabled modifier.
		/// </summary>
		protected bool overridingAlpha;

		/// <summary>
		/// Overrides the automatic alpha value. Call this in an update method
		/// to set the alpha value of the control manually.
		/// </summary>
		/// <value>The float value of the alpha.</value>
		public new float Alpha
		{
			get { return base.Alpha; }
			set { 
				// Once set, the automatic disabled alpha is never applied again for this button.
				overridingAlpha = true;
				base.Alpha = value;
			}
		}

		public void SetTexture(Texture texture)
		{
			Texture = texture;
		}
		
		protected GUIStyle _Style;
		
		protected GUIStyle _TextStyle;
	}
}
