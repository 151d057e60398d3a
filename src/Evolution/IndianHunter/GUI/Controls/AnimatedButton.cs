/*
 * Draws a button whose hit area is offset and shrunk by the local position of a hidden tween
 * object, so the iTween punch started on each click makes the button wobble.
 */
using System;
using Lanvovio.Mobile;
using Lanvovio;
using Lanvovio.Mobile.UI;
using Lanvovio.Mobile.UI.Converter;
using UnityEngine;


namespace Evolution.IndianHunter.GUI.Controls
{
	public class AnimatedButton : IHButton {

		GameObject tweenObject;

		public AnimatedButton (string name=null) : base(name) {
			tweenObject = new GameObject();
			GameObject.DontDestroyOnLoad(tweenObject);
		}
		
		protected override void DrawInternal() {
			float posX = tweenObject.transform.localPosition.x;
			float posY = tweenObject.transform.localPosition.y;
			
			if (!overridingAlpha)
				Alpha = IsDisabled ? 0.25f : 1.0f;
			
			Vector2 pos = GlobalPosition;
			Vector2 size = this.Size;
			Color col = UnityEngine.GUI.color;
			UnityEngine.GUI.color = new Color(col.r, col.g, col.b, Alpha);
			// Shrinking by twice the offset keeps the rect centred: offset (5,3) on a 100x50
			// button gives a 90x44 rect moved 5 right and 3 down.
			if (UnityEngine.GUI.Button(new Rect(pos.x + posX, pos.y + posY, size.x-posX*2, size.y-posY*2), Texture, Style ?? GUIStyle.none)) {
			           	
			           	iTween.PunchPosition (tweenObject,new Vector3(15f,15f,0),2);
				Action a = _Clicked;
				if (a != null && !IsDisabled) a();
			}
			
			UnityEngine.GUI.color = col;
			
			if (!string.IsNullOrEmpty(Text)) UnityEngine.GUI.Label(new Rect(pos.x, pos.y, size.x, size.y), Text, _TextStyle ?? GUIStyle.none);
		}
	}
}
