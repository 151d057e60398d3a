/*
 * Immediate-mode text box whose content lives in StateManager.PromoCode: each draw shows the
 * stored string and writes back the edited result, capped at 255 characters.
 */
using UnityEngine;
using Lanvovio;
using Lanvovio.Mobile.UI;


namespace Evolution.IndianHunter.GUI.Controls
{
	public class InputTextField : Lanvovio.Mobile.UI.Control
	{
		public InputTextField (string name = null) : base(name)
		{
		
			
		}
		
		protected override void DrawInternal() { 
			Vector2 pos = GlobalPosition;
			Vector2 size = Size;
			

			StateManager.PromoCode = UnityEngine.GUI.TextField(new Rect(pos.x, pos.y, size.x, size.y), StateManager.PromoCode, 255);
		}
	}
}
