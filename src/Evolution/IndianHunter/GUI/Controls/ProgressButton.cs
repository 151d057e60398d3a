/*
 * Draws a button that can show a whole-number countdown over itself. It draws with immediate-mode
 * Unity GUI each frame, tinting with the control's Alpha and restoring the global GUI color
 * afterwards. Clicks reach the handler only while the button is enabled.
 */
using System;
using Lanvovio.Mobile.UI;
using UnityEngine;
using Evolution.Common;
using Lanvovio.Mobile;
using Lanvovio.Mobile.UI.Converter;
using Evolution.IndianHunter.GUI.Behaviours;
using Evolution.IndianHunter.Types;

namespace Evolution.IndianHunter.GUI.Controls
{
    public class ProgressButton : IHButton 
    {
        [XmlTypeConverter(typeof(TextureConverter))]
        public Texture BackgroundTexture { get; set; }
        public float Cooldown = 1.0f;
        public bool Active = true;


        public ProgressButton(string name = null)
            : base(name)
        {
           
            Active = true;
        }

        /// <summary>
        /// GUI.color is global, so it is saved and restored; otherwise every later GUI call in the
        /// frame would inherit this button's alpha.
        /// </summary>
        protected override void DrawInternal()
        {
            Vector2 vec = GlobalPosition;
            Vector2 size = Size;
            Color oldGuiColor = UnityEngine.GUI.color;
            UnityEngine.GUI.color = new Color(oldGuiColor.r, oldGuiColor.g, oldGuiColor.b, Alpha);
            if (UnityEngine.GUI.Button(new Rect(vec.x, vec.y, size.x, size.y), Texture ,Style ?? GUIStyle.none))
            {
                Debug.Log("Button Clicked"); 

                // The handler is copied to a local so the null check and the call use the same
                // delegate.
                Action buttonClickedHandle = _Clicked;

                if (buttonClickedHandle != null && !IsDisabled)
                {
                    buttonClickedHandle();
                }
            }

            // While inactive, Cooldown is drawn truncated, so 2.7 shows "2", offset by a third of
            // the button's size. It is not counted down here.
            if (!Active)
            {
               UnityEngine.GUI.Label(new Rect(vec.x+ size.x/3 , vec.y+ size.y/3 , size.x, size.y), ((int)Cooldown).ToString(), _Style ?? GUIStyle.none);
          
            }
            UnityEngine.GUI.color = oldGuiColor;
        }
    }
}
