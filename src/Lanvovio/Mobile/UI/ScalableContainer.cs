/*
 * Draws its children under a GUI matrix that scales them evenly by the screen height over 768 and
 * shifts them by HAlign and VAlign, then resets the matrix to identity.
 */
using UnityEngine;

namespace Lanvovio.Mobile.UI
{
	public class ScalableContainer : Container
	{
		public ScalableContainer(string name=null):base(name){
		}
		
		public override void Draw ()
		{
			Vector3 pos = new Vector3(1,1,1);

			float halign = 0f;
			float valign = 0f;

			if(HAlign == HorizontalAlignment.Center) {
				// The offset is the space left after scaling: on a 1280 by 720 screen the ratio is
				// 0.9375, so centring shifts by (1280 - 1200) / 2 = 40.
				halign = (Screen.width-Screen.width*Ratio)/2;							
			}else if(HAlign == HorizontalAlignment.Right) {
				halign = (Screen.width-Screen.width*Ratio);
			}


			if(VAlign == VerticalAlignment.Center) {
				valign = (Screen.height-Screen.height*Ratio)/2;
			}else if(VAlign == VerticalAlignment.Bottom) {
				valign = (Screen.height-Screen.height*Ratio);
			}

			pos = new Vector3(halign,valign,0);


			GUI.matrix = Matrix4x4.TRS(pos, Quaternion.identity, new Vector3(Ratio,Ratio,1));
			base.Draw ();
			// The reset to identity keeps controls drawn after this container from being scaled.
			GUI.matrix = Matrix4x4.identity;
		}
		
		public static float Ratio {
			get {
				return Screen.height / 768f;
			}
		}
	}
}
