/*
 * Turns one finger's drag into a virtual analog stick. The first press fixes a center, and while
 * that finger moves the stick reports a unit Direction away from the center and a Force from 0 to
 * 1. Update reads the left mouse button in the editor and real touches elsewhere. Both paths feed
 * OnPress, OnPressDown and OnPressUp, which share the tracked finger id and center. Instance makes
 * a new GameObject carrying this component when none is stored.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Evolution.IndianHunter.Character.Player
{
  public class EvoJoystick : MonoBehaviour
  {
    public float Deadzone = 0.05f;
    public float Radius = 100f;

    private static object _lock = new object();

    public static EvoJoystick Instance
    {
      get
      {
        lock (_lock)
        {
          if (_instance == null)
          {
            var obj = new GameObject("EvoJoystick", typeof (EvoJoystick));
            _instance = obj.GetComponent<EvoJoystick>();
          }

          return _instance;
        }
      }
    }

    public Vector2 Direction { get; private set; }
    public float Force { get; private set; }
    public Vector2 TouchStart { get { return _center; } }
    public Vector2 TouchEnd { get; private set; }

    public int TouchID
    {
      get { return _lastTouchId; }
    }

    public Vector3 DeltaPosition
    {
      get { return _deltaPosition; }
    }

    private static EvoJoystick _instance;
    private Vector2 _center;
    private bool _isDisabled;
    private float _maxRadiusSqrd;
    private float _deadzoneRadiusSqrd;
    private int _lastTouchId;
    private Vector3 _deltaPosition;
    private bool _isInitialized;
    private int _touchCountAtStart;
    private Vector3 _prevMousePos;

    private void Start()
    {
      // Deadzone and Radius are squared only here, so changing them after Start does not affect
      // Force.
      _maxRadiusSqrd = GetMaxRadiusSqrd();
      _deadzoneRadiusSqrd = GetDeadzoneRadiusSqrd();
      // -1 means no finger is tracked.
      _lastTouchId = -1;
      _prevMousePos = Input.mousePosition;
    }

    private void Update()
    {
      if (Application.isEditor)
        ProcessFakeTouch();
      else
        ProcessTouch();
    }

    private void ProcessFakeTouch()
    {
      if (Input.GetMouseButtonDown(0))
      {
        // The mouse acts as finger 0, so the id check in UpdateForceAndDirection passes.
        OnPress(Input.mousePosition, 0);
      }

      if (Input.GetMouseButton(0))
      {
        _deltaPosition = Input.mousePosition - _prevMousePos;
        OnPressDown(Input.mousePosition, 0);
      }

      if (Input.GetMouseButtonUp(0))
      {
        OnPressUp();
      }

      _prevMousePos = Input.mousePosition;
    }

    private void ProcessTouch()
    {
      if (Input.touchCount <= 0)
      {
        _deltaPosition = Vector3.zero;
        Reset();
        return;
      }

      // With no finger tracked, the first touch is taken. Otherwise the tracked finger is looked
      // up by id, because touch indexes shift as other fingers lift.
      var index = _lastTouchId == -1 ? 0 : FindTouch(_lastTouchId);
      // The tracked finger is gone without an Ended phase being seen, so the stick is dropped.
      if (index == -1)
      {
        Reset();
        return;
      }
      var currentTouch = Input.GetTouch(index);

      // Stationary and Canceled phases match no case, so the last Direction and Force are kept.
      switch (currentTouch.phase)
      {
        case TouchPhase.Began:
          OnPress(currentTouch.position, currentTouch.fingerId);
          break;
        case TouchPhase.Ended:
          OnPressUp();
          break;
        case TouchPhase.Moved:
          OnPressDown(currentTouch.position, currentTouch.fingerId);
          break;
      }

      _deltaPosition = currentTouch.deltaPosition;
    }

    private int FindTouch(int id)
    {
      for (var i = 0; i < Input.touchCount; i++)
      {
        if (Input.touches[i].fingerId == id)
        {
          return i;
        }
      }

      return -1;
    }

    private float GetDeadzoneRadiusSqrd()
    {
      var deadzoneRadius = Radius * Deadzone;
      return deadzoneRadius * deadzoneRadius;
    }

    private float GetMaxRadiusSqrd()
    {
      return (Radius) * (Radius);
    }

    private void InitJoystick(Vector2 startPos, int id)
    {
      _center = startPos;
      _lastTouchId = id;
      _isInitialized = true;
    }

    private void Reset()
    {
      _center = Vector2.zero;
      Direction = Vector2.zero;
      Force = 0;
      _isInitialized = false;
      _lastTouchId = -1;
    }

    private void DebugJoystick()
    {
      Debug.Log("Force: " + Force);
    }

    private void UpdateForceAndDirection(Vector2 newPos, int id)
    {
      // Only the finger that set the center can move the stick.
      if (this._lastTouchId != id)
        return;

      Vector2 pos = newPos;
      Direction = (pos - _center).normalized;
      var sqrLen = (_center - pos).SqrMagnitude();
      Force = GetScaledForce(sqrLen, _maxRadiusSqrd, _deadzoneRadiusSqrd);
    }

    private void OnPressUp()
    {
      Reset();
    }

    private void OnPress(Vector2 startPos, int id)
    {
      if (!_isInitialized)
        InitJoystick(startPos, id);
    }

    private void OnPressDown(Vector2 newPos, int id)
    {
      TouchEnd = newPos;
      UpdateForceAndDirection(newPos, id);
    }

    /// <summary>
    /// Works on squared lengths, so Force grows with the square of the distance. With Radius 100
    /// and Deadzone 0.05 the bounds are 25 and 10000. A drag of 50 gives (2500 - 25) / 9975 ≈ 0.25,
    /// a drag of 100 or more gives 1, and a drag under 5 gives 0.
    /// </summary>
    private float GetScaledForce(float length, float maxRadius, float deadzone)
    {
      if (length < deadzone)
        return 0;
      
      return Mathf.Clamp01((length - deadzone)/(maxRadius - deadzone));
    }

    private void Disable()
    {
      this.enabled = false;
    }

    private void Enable()
    {
      this.enabled = true;
    }
  }
}
