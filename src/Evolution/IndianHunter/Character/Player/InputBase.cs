/*
 * Base for the input sources that InputHandler polls each frame; subclasses fill X, Y, Force and
 * DeltaPosition in Update.
 */
using Evolution.IndianHunter.Character.Player;
using Screen = UnityEngine.Screen;

namespace Evolution.IndianHunter.Character.Player
{
  using UnityEngine;

  public abstract class InputBase
  {
    public bool IsEnabled { get; set; }

    public virtual void Update()
    {
    }

    public Vector2 DeltaPosition { get; protected set; }

    public float Force { get; protected set; }

    public float X { get; protected set; }
    public float Y { get; protected set; }

    /// <summary>
    /// DeltaPosition is left as it is.
    /// </summary>
    public void Reset()
    {
      Force = 0;
      X = 0;
      Y = 0;
    }
  }
}
