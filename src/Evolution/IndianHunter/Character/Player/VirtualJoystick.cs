/*
 * Turns one finger on one half of the screen into joystick input. While idle, Update looks for a
 * touch that begins inside that half. It then follows that finger by fingerId each frame, setting
 * X and Y to the unit direction from the start point, Force to a 0 to 1 value from the distance,
 * and DeltaPosition to the movement since the last frame. Lifting, cancelling or losing the finger
 * resets everything to idle.
 */
namespace Evolution.IndianHunter.Character.Player
{
    using UnityEngine;

    public class VirtualJoystick : InputBase
    {
        public int TouchId { get; private set; }

        public Vector2 TouchStart { get; private set; }

        private Rect _bounds;
        private readonly float _radius;
        private readonly float _deadzone;
        private Vector2 _prevTouchPos;

        // reduce amount of calculations each update to improve performance
        private readonly float _deadzoneRadiusSqrd;
        private readonly float _radiusSqrd;

	    /// <summary>
	    /// A side of 0 selects the left half, and any other value selects the right half, measured
	    /// in screen pixels at construction time. _deadzone and _radius are set before
	    /// GetSqrdDeadzoneRadius, which reads both.
	    /// </summary>
	    public VirtualJoystick(int side, float radius, float deadzone = 0.05f)
        {
            _bounds = side == 0 ? new Rect(0, 0, Screen.width * 0.5f, Screen.height) : new Rect(Screen.width * 0.5f, 0, Screen.width * 0.5f, Screen.height);
            TouchId = -1;
            _deadzone = deadzone;
            _radius = radius;
            IsEnabled = true;
            DeltaPosition = Vector2.zero;
            _deadzoneRadiusSqrd = GetSqrdDeadzoneRadius();
            _radiusSqrd = radius * radius;
        }

        public override void Update()
        {
            // A disabled joystick keeps its last outputs, and nothing is reset.
            if (!IsEnabled)
            {
                return;
            }

            if (TouchId == -1)
            {
                // we are in idle mode
                GetFirstTouch();
            }
            else
            {
                // currently tracking one touch
                var index = GetTouchWithId(TouchId);

                // The tracked finger has gone without an Ended or Canceled phase. The joystick
                // returns to idle so a new touch can be picked up.
                if (index == -1)
                {
                    Reset();
                    return;
                }

                var touch = Input.GetTouch(index);
                ProcessTouch(touch);
            }

        }

        private float GetSqrdDeadzoneRadius()
        {
            var r = _deadzone * _radius;
            return r * r;
        }

        private void GetFirstTouch()
        {
            if (Input.touchCount == 0)
            {
                return;
            }

            for (var i = 0; i < Input.touchCount; i++)
            {
                var touch = Input.GetTouch(i);
                // Only a touch in its Began phase is taken, so a finger sliding in from elsewhere
                // is ignored.
                if (_bounds.Contains(touch.position) && touch.phase == TouchPhase.Began)
                {
                    TouchId = touch.fingerId;
                    TouchStart = touch.position;
                    _prevTouchPos = TouchStart;
                    return;
                }
            }
        }

        private int GetTouchWithId(int id)
        {
            for (var i = 0; i < Input.touchCount; i++)
            {
                if (Input.GetTouch(i).fingerId == TouchId)
                {
                    return i;
                }
            }

            Debug.LogError("VIRTUALJOYSTICK: Unable to find touch with id " + id);
            return -1;
        }

        private void ProcessTouch(Touch touch)
        {
            switch (touch.phase)
            {
                case TouchPhase.Began:
                // A stationary finger gives a zero DeltaPosition but keeps its direction and
                // force.
                case TouchPhase.Stationary:
                case TouchPhase.Moved:
                    DeltaPosition = touch.position - _prevTouchPos;
                    _prevTouchPos = touch.position;
                    UpdateForceAndDirection(touch);
                    break;
                case TouchPhase.Ended:
                case TouchPhase.Canceled:
                    Reset();
                    break;
            }
        }

        private void UpdateForceAndDirection(Touch touch)
        {
            // At the start point the direction is the zero vector.
            var dir = (touch.position - TouchStart).normalized;
            X = dir.x;
            Y = dir.y;

            // adjust for deadzone
            var sqrDeadzone = _radiusSqrd - _deadzoneRadiusSqrd;
            var sqrDistance = (touch.position - TouchStart).SqrMagnitude();
            // Force is the squared distance divided by radius squared minus the squared deadzone
            // radius, clamped to 0..1. Example: radius 100 and deadzone 0.05 give 10000 minus 25 =
            // 9975. A 50 pixel pull then gives 2500 / 9975, about 0.25, and force reaches 1 at
            // about 99.9 pixels.
            Force = Mathf.Clamp01(sqrDistance/sqrDeadzone);
        }

        private void Reset()
        {
            // TouchId -1 is the idle marker that Update checks before looking for a new touch.
            TouchId = -1;
            TouchStart = -Vector2.one;
            DeltaPosition = Vector2.zero;
            X = 0f;
            Y = 0f;
            Force = 0f;
        }
    }
}
