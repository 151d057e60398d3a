/*
 * Draws a texture inside the control's rectangle with TextureScaleMode, ScaleToFit by default, at
 * the control's alpha. When TexturePath is set, LoadAssets loads the texture from Resources and
 * UnLoadAssets drops it, so it can be released and loaded again.
 */
using System;
using UnityEngine;

namespace Lanvovio.Mobile.UI
{
	public class Image : Control, ITextureComponent
	{
		public Image(string name=null):base(name){
			TextureScaleMode = ScaleMode.ScaleToFit;
		}
		
		protected Texture _Texture;
		
		private bool _ScaleToTexture = true;

		private string _TexturePath;
		
		[Converter.XmlTypeConverter(typeof(Converter.TextureConverter))]		
		public Texture Texture
		{
			get { return _Texture; }
			set
			{
				_Texture = value;
			}
		}

		public string TexturePath
		{
			get { return _TexturePath; }
			set { _TexturePath = value; }
		}
		
		[Converter.XmlTypeConverter(typeof(Converter.ScaleModeConverter))]
		public ScaleMode TextureScaleMode { get; set; }
		
		protected override void DrawInternal ()
		{
			if(_Texture != null)
			{
				Vector2 gpos = GlobalPosition;
				Vector2 size = Size;
				Color col = GUI.color;
				// Only the alpha of GUI.color is replaced, and the old colour is restored after
				// drawing so later controls are not faded.
				GUI.color = new Color(col.r, col.g, col.b, Alpha);
				GUI.DrawTexture(new Rect(gpos.x, gpos.y, size.x, size.y), _Texture, TextureScaleMode);
				GUI.color = col;
			}
		}

		public override void Dispose ()
		{
			base.Dispose ();
		}

		public override void UnLoadAssets ()
		{
			// A texture assigned directly with no path is kept, since there is no path to reload
			// it from.
			if (_TexturePath != null) {
				_Texture = null;
			}
			base.UnLoadAssets ();
		}

		public override void LoadAssets ()
		{
			if (_TexturePath != null) {
				// The "as" cast leaves the texture null when the resource is missing or is not a
				// Texture.
				_Texture = Resources.Load(_TexturePath) as Texture;
			}
			base.LoadAssets ();
		}

		public void SetTexture(Texture texture)
		{
			Texture = texture;
		}
	}
}
