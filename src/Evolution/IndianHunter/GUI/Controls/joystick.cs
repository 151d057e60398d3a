using UnityEngine;

using Lanvovio;
using Lanvovio.Mobile;
using Lanvovio.Mobile.UI;
using Evolution.Common;

namespace Evolution.IndianHunter.GUI.Controls
{
	public class Joystick : Image, ITouchListener, IPriorityItem
	{
		private Vector2 _Pitch;

		int _TapCount;
		float _TapTimeWindow;
		/// <summary>
		/// Shared by all joysticks: taps within 0.3 s count toward a multi-tap.
		/// </summary>
		protected static float _TapTimeDelta = 0.3f;

		Vector2 _DefaultPosition;
		Vector2 _DefaultGlobalPosition;

		bool _IsInitialized;

		private InputUpdateHandler _InputUpdateInvoker;
		public event InputUpdateHandler UpdateInput
		{
			add { _InputUpdateInvoker += value; }
			remove { _InputUpdateInvoker -= value; }
		}

		public int Radius { get; set; }

		int IPriorityItem.Priority { get { return 1; } }

		int _LastFingerId = -1;

		public Joystick(string name = null) : base(name)
		{
			TouchManager.Instance.AddListener(this);
		}

		/// <summary>
		/// Releases the finger lock, recentres the knob and sends zero input so movement stops when
		/// the finger lifts.
		/// </summary>
		protected void Reset()
		{
			TouchManager.Instance.RemoveLock(_LastFingerId);

			_LastFingerId = -1;

			Position = _DefaultPosition;

			if (_InputUpdateInvoker != null)
			{
				_InputUpdateInvoker(0, 0);
			}
		}

		bool ITouchListener.IsInRange(Touch touch)
		{
			if (!Visible) { return false; }

			// Scaling runs lazily on the first touch test, once layout positions are known; it
			// must precede the radius check.
			CheckInitialization();

			if (touch.fingerId == _LastFingerId)
			{
				return true;
			}

			Vector2 point = touch.position;
			// Touch coordinates start at the bottom of the screen, UI coordinates at the top, so y
			// is flipped and the point centred by half the size.
			point.y = Screen.height - point.y;
			point -= Size / 2f;

			// A new finger is taken only on Began, inside Radius of the rest position, and while
			// no finger is held; squared distances avoid a square root.
			return ((point - _DefaultGlobalPosition).sqrMagnitude < Mathf.Pow(Radius, 2)) && (touch.phase == TouchPhase.Began) && (_LastFingerId == -1);
		}

		bool ITouchListener.ProcessTouchInput(Touch touch)
		{
			// The tap window runs down only while touches arrive; once it expires the tap count
			// resets.
			if (_TapTimeWindow > 0f)
			{
				_TapTimeWindow -= Time.deltaTime;
			}
			else
			{
				_TapCount = 0;
			}

			Vector2 point = touch.position;
			point.y = Screen.height - point.y;
			point -= Size / 2f;

			// If we're instantiated and receiving touches, and we don't have a current touch, we
			// store the fingerID to make all subsequent touch events for that finger route to us,
			// until the finger leaves the area.
			if (_LastFingerId == -1)
			{
				_LastFingerId = touch.fingerId;

				TouchManager.Instance.AddLock(_LastFingerId, this);

				if (_TapTimeWindow > 0f)
				{
					_TapCount++;
				}
				else
				{
					_TapCount = 1;
					_TapTimeWindow = _TapTimeDelta;
				}
			}

			if (_LastFingerId == touch.fingerId)
			{
				// Handle finger movements based on touch phase.
				switch (touch.phase)
				{
					// If the finger is removed, stop managing it.
					case TouchPhase.Ended:
					case TouchPhase.Canceled:
						Reset();
					break;
					// Otherwise, update position and fire event.
					default:
						if (touch.tapCount > _TapCount)
						{
							_TapCount = touch.tapCount;
						}

						point -= _DefaultGlobalPosition;

						// There is an odd quirk with UI where if it is
						// mirrored somehow, you have to mirror your input.
						// As it is, our UI stuff is mirrored, and so?
						if (VAlign == VerticalAlignment.Bottom)
						{
							point.y = -1f * point.y;
						}
						// Same mirroring effect goes on for horizontal...
						if (HAlign == HorizontalAlignment.Right)
						{
							point.x = -1f * point.x;
						}

						// Clamping to Radius before dividing keeps each axis in -1 to 1; e.g.
						// radius 50 and offset (30, 40) give (0.6, 0.8).
						point = Vector2.ClampMagnitude(point, Radius);
						Position = _DefaultPosition + new Vector2(point.x, point.y);

						_Pitch.x = point.x / Radius;
						_Pitch.y = point.y / Radius;

						if (_InputUpdateInvoker != null)
						{
							_InputUpdateInvoker(_Pitch.x, _Pitch.y);
						}

					break;
				}
			}

			return true;
		}

		void CheckInitialization()
		{
			if (!_IsInitialized)
			{
				// Size, Radius and the background are scaled once by the container ratio; the flag
				// keeps repeated calls from compounding.
				Size *= ScalableContainer.Ratio;
				Radius = (int)(Radius * ScalableContainer.Ratio);

				_DefaultPosition = new Vector2(Position.x, Position.y);
				_DefaultGlobalPosition = new Vector2(GlobalPosition.x, GlobalPosition.y);

				var temp = UIContext.Instance.GetComponent<Image>("JoystickBackground", true);
				if (temp != null)
				{
					temp.Size *= ScalableContainer.Ratio;
				}
				_IsInitialized = true;
			}
		}
	}
}
