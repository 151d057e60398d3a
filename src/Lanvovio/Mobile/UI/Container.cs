using System;
using UnityEngine;

namespace Lanvovio.Mobile.UI
{
	public class Container : Control
	{
		public Container (string name = null) : base (name)
		{
		}

		public override bool AcceptsChild(object child)
		{
			// Any Control is accepted as a child in addition to what the base allows.
			return base.AcceptsChild(child) || child is Control;
		}

		protected override void SetParent(object child, IContainer value)
		{
			var childControl = child as Control;

			if (childControl != null)
			{
				// Controls are re-parented through their own Parent property; other children fall
				// back to the base.
				childControl.Parent = value;
				return;
			}

			base.SetParent(child, value);
		}
		
		private System.Collections.Generic.List<object> ShownChildren()
		{
			return _Children.FindAll(c => c is Control && ((Control)c).Visible);
		}

		protected internal override void OnTouchesBegan(TouchEvent args)
		{
			// Every visible child hit by the touch receives it, not only the topmost, and each gets
			// its own clone with no control set. Children with InputIgnoreSize receive every touch
			// regardless of position. The container itself handles the touch after its children.
			// Only the children shown when the touch comes take it: a screen shown by an earlier
			// child's handler does not take the same touch.
			foreach(Control c in ShownChildren())
			{
				if (c == null || c.IgnoreInput || !c.Visible) {
					continue;					
				}
				if(!c.InputIgnoreSize){
					if(c.Contains(args.TouchPoint))
						c.OnTouchesBegan (args.Clone(null));
				}else{
					c.OnTouchesBegan (args.Clone(null));
				}
			}
			base.OnTouchesBegan (args);
		}
		protected internal override void OnTouchesMoved(TouchEvent args)
		{
			foreach(Control c in ShownChildren())
			{
				if (c == null || c.IgnoreInput || !c.Visible) {
					continue;					
				}
				if(!c.InputIgnoreSize){
					if(c.Contains(args.TouchPoint))
						c.OnTouchesMoved (args.Clone(null));
				}else{
					c.OnTouchesMoved (args.Clone(null));
				}
			}
			base.OnTouchesMoved (args);
		}
		protected internal override void OnTouchesEnded(TouchEvent args)
		{
			foreach(Control c in ShownChildren())
			{
				if (c == null || c.IgnoreInput || !c.Visible) {
					continue;					
				}
				if(!c.InputIgnoreSize){
					if(c.Contains(args.TouchPoint))
						c.OnTouchesEnded (args.Clone (null));
				}else {
					c.OnTouchesEnded (args.Clone(null));
				}
			}
			base.OnTouchesEnded (args);
		}
	}
}
