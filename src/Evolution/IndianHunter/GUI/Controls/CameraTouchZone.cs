/*
 * Turns a finger drag on the screen into camera rotation deltas sent to CameraUpdate subscribers.
 * It registers with TouchManager when constructed and tracks a single finger through
 * _LastFingerID, where -1 means no finger is tracked.
 */
using Evolution.Common;
using Lanvovio;
using Lanvovio.Mobile.UI;
using UnityEngine;

namespace Evolution.IndianHunter.GUI.Controls
{
	public class CameraTouchZone : Control, ITouchListener, IPriorityItem
	{
		private CameraUpdateHandler _CameraUpdate;

		/// <summary>
		/// Very low priority, so controls with higher priority, such as the joystick at 1, can take
		/// touches first.
		/// </summary>
		int IPriorityItem.Priority { get { return -10000; } }

		public event CameraUpdateHandler CameraUpdate
		{
			add { _CameraUpdate += value; }
			remove { _CameraUpdate -= value; }
		}

		int _LastFingerID = -1;

		public CameraTouchZone(string name = null) : base(name)
		{
			TouchManager.Instance.AddListener(this);
		}

		bool ITouchListener.IsInRange(Touch touch)
		{
			// Accepts a touch that begins while no finger is tracked, and after that only touches
			// from the tracked finger.
			return ((touch.phase == TouchPhase.Began) && (_LastFingerID == -1)) || ((_LastFingerID == touch.fingerId));
		}

		bool ITouchListener.ProcessTouchInput(Touch touch)
		{
			// The finger id is stored only after this block, so the touch that begins does not
			// send a delta. Later touches on the right half of the screen send their delta,
			// doubled on iPhone. Touches on the left half send (0, 0).
			if (_LastFingerID != -1)
			{
				var temp = _CameraUpdate;
				if (temp != null)
				{
					if (touch.position.x > Screen.width*0.5)
					{
						if (Application.platform == RuntimePlatform.IPhonePlayer)
						{
							temp(touch.deltaPosition.x * 2, touch.deltaPosition.y * 2);
						}
						else
						{
							temp(touch.deltaPosition.x, touch.deltaPosition.y);
						}
					}
					else
					{
						temp(0, 0);
					}
				}
			}

			// Lifting the finger frees tracking and sends (0, 0) so the camera stops turning.
			if (touch.phase == TouchPhase.Ended)
			{
				_LastFingerID = -1;
				var temp = _CameraUpdate;
				if (temp != null)
				{
					temp(0, 0);
				}
			}

			if (touch.phase == TouchPhase.Began)
			{
				_LastFingerID = touch.fingerId;
			}

			//Same TouchHandler rules as Button, so we'll use the same
			return true;
		}
	}
}
