/*
 * Runs a timing bar. An arrow swings between MaxRotation and -MaxRotation on each physics step
 * until a press, then reports which colored band it stopped in. Start measures the band edges from
 * the Vertices relative to the arrow. A press runs StopArrow, which samples the band, freezes the
 * arrow, plays an optional TweenScale, and after half a second raises OnPowerbarPressed and
 * deactivates the object; OnEnable and OnDisable reset the arrow and the timer.
 */
using UnityEngine;

namespace Evolution.CombatMiniGame
{
    public class CombatPowerBar : MonoBehaviour
    {
        public const float DEFAULT_SPEED = 5;
        public const float MIN_SPEED = 2;
        public const float MAX_SPEED = 8;
        private const float SPEED_DAMPENING = 0.2f;

        public enum Color { Red, Green, Yellow };

        internal delegate void PowerbarPressed(Color result);
        internal event PowerbarPressed OnPowerbarPressed;
        public Transform[] Vertices;

        public UIWidget Arrow;
        public float MaxRotation;

        public float RotationSpeed = DEFAULT_SPEED;
        public AnimationCurve ArrowAcceleration;
        private float _curTime;
        private bool _stopArrow;

        /// <summary>
        /// Green and Yellow map to {upper, lower} angle limits in degrees, mirrored about zero; any
        /// angle outside Yellow counts as Red.
        /// </summary>
        System.Collections.Generic.Dictionary<Color, float[]> _colorAreaBounds;

        void Start()
        {
            _colorAreaBounds = new System.Collections.Generic.Dictionary<Color, float[]>();
            CalculateColorBounds();
            _curTime = 0;
            _stopArrow = false;
            Arrow.transform.rotation = Quaternion.Euler(0, 0, MaxRotation);
        }

        void FixedUpdate()
        {
            RotateArrow();
        }

        void OnEnable()
        {
            _curTime = 0;
            _stopArrow = false;
            Arrow.transform.rotation = Quaternion.Euler(0, 0, MaxRotation);

            TweenScale tween = GetComponent<TweenScale>();
            if (tween != null)
            {
                tween.ResetToBeginning();
                tween.enabled = false;
            }
        }

        void OnDisable()
        {
            _curTime = 0;
            _stopArrow = false;
            Arrow.transform.rotation = Quaternion.Euler(0, 0, MaxRotation);
        }

        private void RotateArrow()
        {
            if(_stopArrow)
            {
                return;
            }

            // At RotationSpeed 5 and a 0.02 s fixed step, _curTime grows by 0.02 per step (1 per
            // second), so one sweep between the extremes takes a second.
            _curTime += Time.fixedDeltaTime * RotationSpeed * SPEED_DAMPENING;

            float curAngle = Mathf.Lerp(MaxRotation, -MaxRotation, Mathf.PingPong(_curTime, 1f));
            Arrow.transform.rotation = Quaternion.Euler(0, 0, curAngle);
        }
	
        void CalculateColorBounds()
        {
            // Needs two or more Vertices; Vector2.Angle is unsigned and measured from straight up,
            // so each band is stored as {+a, -a}.
            float greenAngle = GetAngle(Vertices[0], Arrow.transform);
            _colorAreaBounds.Add(Color.Green, new float[] { greenAngle, -greenAngle});

            float yellowAngle = GetAngle(Vertices[1], Arrow.transform);
            _colorAreaBounds.Add(Color.Yellow, new float[] { yellowAngle, -yellowAngle });
        }

        float GetAngle(Transform vertex, Transform center)
        {
            Vector3 relative = vertex.position - center.position;
            return Vector2.Angle(relative, Vector2.up);
        }

        Color GetColorFromArrowRotation(float angle)
        {
            // localEulerAngles.z is 0..360, so values above 180 are turned into signed angles,
            // e.g. 350 becomes -10.
            if(angle > 180)
            {
                angle -= 360;
            }

            // With a green edge of 20 and a yellow edge of 45, an angle of 30 gives Yellow and -50
            // gives Red.
            if (angle < _colorAreaBounds[Color.Green][0] && angle > _colorAreaBounds[Color.Green][1])
            {
                return Color.Green;
            }
            else if (angle < _colorAreaBounds[Color.Yellow][0] && angle > _colorAreaBounds[Color.Green][0] ||
                angle < _colorAreaBounds[Color.Green][1] && angle > _colorAreaBounds[Color.Yellow][1])
            {
                return Color.Yellow;
            }
            return Color.Red;
        }

        System.Collections.IEnumerator StopArrow()
        {
            // The angle is read before _stopArrow is set, so the result is the arrow's angle at
            // the press itself.
            float angle = Arrow.transform.localEulerAngles.z;
            Color col = GetColorFromArrowRotation(angle);            
            _stopArrow = true;

            TweenScale tweenScale = GetComponent<TweenScale>();
            if(tweenScale != null)
            {
                tweenScale.enabled = true;
            }

            yield return new WaitForSeconds(0.5f);
            if (OnPowerbarPressed != null)
            {
                OnPowerbarPressed(col);
            }            
            // Deactivating runs OnDisable, which already resets the arrow; the lines below repeat
            // that reset.
            gameObject.SetActive(false);

            _stopArrow = false;
            Arrow.transform.rotation = Quaternion.Euler(0, 0, MaxRotation);
            _curTime = 0;
        }
        
        void OnPress(bool isPressed)
        {
            if(isPressed == false)
            {
                return;
            }
            
            StartCoroutine(StopArrow());
        }
    }
}
