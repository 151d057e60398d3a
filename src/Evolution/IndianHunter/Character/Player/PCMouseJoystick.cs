/*
 * Reports mouse motion only while the right button is held: X and Y come from the Mouse axes,
 * Force is their length clamped to 1, and DeltaPosition is in screen pixels.
 */
using UnityEngine;

namespace Evolution.IndianHunter.Character.Player
{
  public class PCMouseJoystick : InputBase
  {
    public PCMouseJoystick()
    {
      DeltaPosition = Vector2.zero;
      _prevMousePosition = Input.mousePosition;
    }

    private Vector2 _prevMousePosition;

    public override void Update()
    {
      Force = 0;
      X = 0;
      Y = 0;
      
      if (!Input.GetMouseButton(1))
      {
        // Tracking the position while the button is released makes the first held frame's delta
        // start from the previous frame, not from the end of the last drag.
        _prevMousePosition = Input.mousePosition;
        DeltaPosition = Vector2.zero;
        Force = 0;
        X = 0;
        Y = 0;
        return;
      }

      X = Input.GetAxis("Mouse X");
      Y = Input.GetAxis("Mouse Y");
        

      Force = Mathf.Clamp01(new Vector2(X, Y).magnitude);
      DeltaPosition = new Vector2(Input.mousePosition.x, Input.mousePosition.y) - _prevMousePosition;
      _prevMousePosition = Input.mousePosition;
    }
  }
}
