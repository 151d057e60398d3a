/*
 * Uses keyboard and mouse sources in the editor and two VirtualJoystick sources elsewhere. It
 * polls both every frame, then passes them to the left and right subscribers, swapped when
 * StateManager.AreControlsInverted is true.
 */
namespace Evolution.IndianHunter.Character.Player
{
  using System.Collections.Generic;
  using System;
  using UnityEngine;

  public class InputHandler : MonoBehaviour
  {
    public event Action<InputBase> LeftInputUpdateCompleted
    {
      add
      {
        // A handler that is already subscribed is not added again, so it runs once per frame.
        if (_leftOut == null || !this.DelegateExists(_leftOut, value))
        {
          _leftOut += value;
        }
      }
      remove { _leftOut -= value; }
    }

    public event Action<InputBase> RightInputUpdateCompleted
    {
      add
      {
        if (_rightOut == null || !this.DelegateExists(_rightOut, value))
        {
          _rightOut += value;
        }
      }
      remove { _rightOut -= value; }
    }

    private void Awake()
    {
      if (Application.isEditor)
      {
        _leftInput = new PCKeyboardJoystick();
        _rightInput = new PCMouseJoystick();
      }
      else
      {
        _leftInput = new VirtualJoystick(0,75f, 0.05f);
        _rightInput = new VirtualJoystick(1, 75f, 0.05f);
      }
    }
    
    
    private void Update()
    {
      // Both sources are refreshed before either event fires, so subscribers see this frame's
      // values.
      _leftInput.Update();
      _rightInput.Update();
      
      SendUpdates();
    }

    private bool DelegateExists(Delegate del, Delegate searchedItem)
    {
      // Uses delegate equality, which matches the same method on the same target.
      var allItems = del.GetInvocationList();
      var list = new List<Delegate>();
      list.AddRange(allItems);
      return list.Contains(searchedItem);
    }

    private InputBase _leftInput;
    private InputBase _rightInput;

    private Action<InputBase> _leftOut;
    private Action<InputBase> _rightOut;

    private void SendUpdates()
    {
      // When inverted, the left subscriber receives the right source and the right subscriber the
      // left.
      if (StateManager.AreControlsInverted)
      {
        if (_leftOut != null)
          _leftOut(_rightInput);
        if (_rightOut != null)
          _rightOut(_leftInput);
      }
      else
      {
         if (_leftOut != null)
          _leftOut(_leftInput);
        if (_rightOut != null)
          _rightOut(_rightInput);
      }
    }
  }
}
