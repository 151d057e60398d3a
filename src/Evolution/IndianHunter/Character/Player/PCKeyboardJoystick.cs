/*
 * Reads the Horizontal and Vertical axes as X and Y and eases Force toward 1 while Shift is held,
 * or toward 0.5 without it.
 */
using UnityEngine;

namespace Evolution.IndianHunter.Character.Player
{
  public class PCKeyboardJoystick : InputBase
  {
    public override void Update()
    {
      X = UnityEngine.Input.GetAxis("Horizontal");
      Y = UnityEngine.Input.GetAxis("Vertical");

      // A deltaTime of 0.02 gives a factor of 0.1, so Force closes a tenth of the gap each frame;
      // with no axis input it drops straight to 0.
      if (Mathf.Abs(X) > 0f || Mathf.Abs(Y) > 0f)
      {
        if (UnityEngine.Input.GetKey(KeyCode.LeftShift) || UnityEngine.Input.GetKey(KeyCode.RightShift))
        {
          Force = Mathf.Lerp(Force, 1f, Time.deltaTime * 5f);
        }
        else
        {
          Force = Mathf.Lerp(Force, 0.5f, Time.deltaTime * 5f);
        }
      }
      else
      {
        Force = 0f;
      }
    }
  }
}
