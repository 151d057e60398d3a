/*
 * Image whose draw rect is offset and shrunk by the local position of a hidden tween object;
 * Animate starts a looping one-second iTween punch on that object, so the image keeps pulsing.
 */
using System.Collections;
using Lanvovio.Mobile;
using Lanvovio;
using Lanvovio.Mobile.UI;
using Lanvovio.Mobile.UI.Converter;
using UnityEngine;

namespace Lanvovio.Mobile.UI
{
	public class AnimatedImage : Image {
		
		GameObject tweenObject;

		public AnimatedImage (string name=null) : base(name) {
			tweenObject = new GameObject();
			GameObject.DontDestroyOnLoad(tweenObject);
		}
		
		protected override void DrawInternal() {
			float posX = tweenObject.transform.localPosition.x;
			float posY = tweenObject.transform.localPosition.y;
			
			if (_Texture != null) {
				Vector2 pos = GlobalPosition;
				Vector2 size = Size;
				Color col = GUI.color;
				GUI.color = new Color(col.r, col.g, col.b, Alpha);
				// Drawing at the position plus the offset, with the size minus twice the offset,
				// keeps the image centred while it shakes.
				GUI.DrawTexture(new Rect(pos.x + posX, pos.y + posY, size.x-posX*2, size.y-posY*2), _Texture, ScaleMode.StretchToFill);
				GUI.color = col;
			}
		}
		
		public void Animate(){
			var punchArgs =  new Hashtable();
 			punchArgs.Add("looptype", iTween.LoopType.loop);
 			punchArgs.Add("amount", new Vector3(15f,15f,0));
			punchArgs.Add("time", 1f);
			
			iTween.PunchPosition (this.tweenObject, punchArgs);
			
		}
		
		/// <summary>
		/// The tween object survives scene loads, so it is destroyed here explicitly.
		/// </summary>
		public override void Dispose() {
			if (tweenObject != null) GameObject.Destroy(tweenObject);
			base.Dispose();
		}
		
		public override void UnLoadAssets() {
			base.UnLoadAssets();
		}
		
		public override void LoadAssets() {
			base.LoadAssets();
		}
	}
}
