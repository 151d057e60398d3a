/*
 * An on-screen image that turns an upward swipe into an input event. TouchManager hands it
 * touches. IsInRange accepts a finger that lands inside the image's cached rectangle, and also the
 * finger it has already claimed. ProcessTouchInput claims the first finger it sees, locks that
 * finger in TouchManager and stores where it started. When that finger ends inside the rectangle
 * above its start point, UpdateInput is raised with the horizontal offset and the upward distance,
 * and Reset frees the lock. Visibility follows combat mode, and a hidden control takes no touches.
 */
using Lanvovio;
using Lanvovio.Mobile.UI;
using Lanvovio.Mobile.UI.Converter;
using UnityEngine;
using Evolution.Common;

namespace Evolution.IndianHunter.GUI.Controls
{
    public class ShootSwipe : Image, ITouchListener, IPriorityItem
 {
 //Max tap time delta is 0.3 sec
        protected static float _TapTimeDelta = 0.3f;

        //TapCount  used only for one finger

        private int _TapCount;
        /// <summary>
        /// Seconds still open for counting a new finger-down as a further tap. It shrinks only when
        /// ProcessTouchInput runs, by that frame's Time.deltaTime.
        /// </summary>
        private float _TapTimeWindow;

        //trigger that determinate min and max area of Image to understand if it was a swipe or not
        private Vector2 _Min;
        private Vector2 _Max;

        //where was tap first time
        private Vector2 _InitialPosition;

        //Did we initialized this two points above or not?
        private bool _IsInitialized;
        public event InputUpdateHandler UpdateInput
        {
            add { _InputUpdateInvoker += value; }
            remove { _InputUpdateInvoker -= value; }
        }

        private InputUpdateHandler _InputUpdateInvoker;

        public int Radius
        {
            get;
            set;
        }

        int IPriorityItem.Priority
        {
            get { return 1; }
        }

public ShootSwipe(string name = null)
            : base(name)
        {
            TouchManager.Instance.AddListener(this);

            REFACTOR_LEGACY_TODO.CombatModeChanged += this.CombatModeChanged;
            this.Visible = REFACTOR_LEGACY_TODO.CombatMode;
        }

        protected void Reset()
        {
            TouchManager.Instance.RemoveLock(_LastFingerId);
            _LastFingerId = -1;
            _InitialPosition = new Vector2(0.0f, 0.0f);
        }
        bool ITouchListener.IsInRange(Touch touch)
        {
            if (!this.Visible)
			{
				return false;
			}

			// Bounds are read from GlobalPosition and Size once, on the first range check, and are
			// not refreshed if the control later moves or resizes.
			CheckInitialization();
            // The claimed finger stays in range after sliding out of the rectangle, so its end or
            // cancel phase still arrives in ProcessTouchInput.
            if (touch.fingerId == _LastFingerId)
        	{
				return true;
			}

            return this.IsImageTouched(touch);
        }

        private bool IsImageTouched(Touch touch)
        {
	        Vector2 position = touch.position;
	        // Flips Unity's bottom-up touch y to a top-down y before comparing it with the cached
	        // bounds.
	        position.y = Screen.height - position.y;

            return _Min.x <= position.x &&
                   position.x <= _Max.x &&
                   _Min.y <= position.y &&
                   position.y <= _Max.y;
        }
        private int _LastFingerId = -1;

        bool ITouchListener.ProcessTouchInput(Touch touch)
 {
			if (_TapTimeWindow > 0.0f)
			{
				_TapTimeWindow -= Time.deltaTime;
			}
			else
			{
				_TapCount = 0;
			}

			Vector2 position = touch.position;
			position.y = Screen.height - position.y;

			// -1 means no finger is claimed, so the next touch processed is claimed whatever its
			// phase.
			if (_LastFingerId == -1)
			{
				_LastFingerId = touch.fingerId;
				TouchManager.Instance.AddLock(_LastFingerId, this);

				_InitialPosition = position;

				if (_TapTimeWindow > 0.0f)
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
				if (touch.phase == TouchPhase.Ended)
				{
					// In top-down coordinates a smaller y is higher, so only upward swipes fire.
					// For example, a start of (100, 500) and an end of (130, 350) give dx 30 and
					// dy -150, raised as (30, 150).
					if (this.IsImageTouched(touch) && position.y - _InitialPosition.y < 0.0f)
                    {
                        if (_InputUpdateInvoker != null)
                            _InputUpdateInvoker(position.x - _InitialPosition.x, -1 * (position.y - _InitialPosition.y));
					}

					this.Reset();
				}
				else if (touch.phase == TouchPhase.Canceled)
				{
					this.Reset();
				}
            }
			return true;
		}
        private void CheckInitialization()
        {
            if (_IsInitialized == false)
            {
                _Min = new Vector2(this.GlobalPosition.x, this.GlobalPosition.y);
                _Max = new Vector2(this.GlobalPosition.x + this.Size.x, this.GlobalPosition.y + this.Size.y);
                _IsInitialized = true;
            }
        }
        private void CombatModeChanged(bool combatMode)
        {
            this.Visible = combatMode;
        }
    }
}
