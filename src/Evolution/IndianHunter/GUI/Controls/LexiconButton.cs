/*
 * A button with a border image child whose texture is loaded from resources on asset load, only
 * when the border flag is set, and cleared again on unload.
 */
using UnityEngine;
using Lanvovio;
using Lanvovio.Mobile;
using Lanvovio.Mobile.UI;

namespace Evolution.IndianHunter.GUI.Controls
{
	public class LexiconButton : IHButton
	{
		public Lanvovio.Mobile.UI.Image _Border;

		public bool ShowBorder
		{
			get { return _ShowBorder; }
			set
			{
				// Takes effect only at the next LoadAssets call.
				_ShowBorder = value;
			}
		}

		bool _ShowBorder = true;

		public LexiconButton (string name = null) : base(name)
		{
			_Border = new Lanvovio.Mobile.UI.Image();
			_Border.Size = new Vector2(115,115);
			// Offset by -3 on each axis, relative to the button.
			_Border.Position = new Vector2(-3,-3);
			
			
			//Hinzufügen
			AddChild(_Border);
		}

		public override void UnLoadAssets()
		{
			_Border.Texture = null;
			base.UnLoadAssets();
		}
		

		public override void LoadAssets()
		{
			// When false, no texture is loaded and Visible is left unchanged.
			if (ShowBorder)
			{
				var border = Resources.Load("UI/lexikon/buttonborder") as Texture;
				_Border.Visible = true;
				_Border.Texture = border;
			}
			base.LoadAssets();
		}
	}
}
