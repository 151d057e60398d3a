/*
 * A record of one touch: its handle, point and an optional target control, none settable from
 * outside. Clone copies handle and point with a new control, which Container uses with null to
 * give each child its own copy.
 */
using UnityEngine;

namespace Lanvovio.Mobile.UI
{
	public class TouchEvent
	{
		public int Handle {
			get;
			private set;
		}

		public Control Control {
			get;
			private set;
		}

		public Vector2 TouchPoint {
			get;
			private set;
		}

		public TouchEvent (int handle, Vector2 touchPoint)
		{
			Handle = handle;
			TouchPoint = touchPoint;
		}

		public TouchEvent Clone (Control control)
		{
			// Control can be set only here; the constructor leaves it null.
			return new TouchEvent (Handle, TouchPoint) { Control = control };
		}

		public override string ToString ()
		{
			return string.Format ("[TouchEvent: Handle={0}, TouchPoint={1}, Control={2}]", Handle, TouchPoint, Control);
		}
	}
}
