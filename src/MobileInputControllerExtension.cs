/*
 * Turns the joystick into either camera events or player movement events for a touch screen.
 * Update copies the joystick's direction and force every frame. When a touch starts and no mode is
 * set, a short coroutine watches the drag and picks Camera for a mostly horizontal drag, or Player
 * otherwise. That mode then routes each frame's input to the matching event and action channel
 * until both axes drop to about zero, which raises OnInputStationary and clears the mode. Enable
 * flags and a tutorial action can turn the events off.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Evolution;
using Evolution.IndianHunter.Character.Player;
using Evolution.IndianHunter.World;
using Evolution.IndianHunter.World.Items;

public class MobileInputControllerExtension : InputController
{
    private enum Axis { Horizontal, Vertical }

    public enum ControlState
    {
        None,
        Camera,
        Player
    }

    public delegate void PlayerMove(float horizontal, float vertical, float force);
    public delegate void InputStationary();

    public event InputStationary OnInputStationary;

    public float Force;

    private const float STATE_CHANGE_THRESHOLD = 0.2f;

    private EvoJoystick Joystick;
    private Axis _axis;

    private float _absHorizontalInput;
    private float _absVerticalInput;

    /// <summary>
    /// True while FindControlState runs. It stops a second probe from starting and suppresses
    /// OnInputStationary while the probe runs.
    /// </summary>
    private bool _isFindingState;

    private Action<float, float, float> _cameraMove;
    private Action<float, float, float> _playerMove;
    private bool _firePlayerMoveEvents = true;
    private bool _fireMoveEvents = true;
    private bool _fireCameraMoveEvents = true;

    public event Action<float, float, float> OnCameraMoved
    {
        add
        {
            // A duplicate subscription is ignored, so a handler added twice is still called once
            // per move; removal is the normal delegate removal.
            if (_cameraMove != null && DelegateExists(_cameraMove, value))
                return;
            _cameraMove += value;
        }
        remove
        {
            _cameraMove -= value;
        }
    }

    public event Action<float, float, float> OnPlayerMoved
    {
        add
        {
            if (_playerMove != null && DelegateExists(_playerMove, value))
                return;
            _playerMove += value;
        }
        remove
        {
            _playerMove -= value;
        }
    }

    /// <summary>
    /// True if the user is controlling the camera or if the user is about to control it.
    /// </summary>
    public bool IsControllingCamera { get; private set; }

    /// <summary>
    /// The current state in which the player is controlling.
    /// </summary>
    public ControlState ControllingState { get; private set; }

    protected override void Awake()
    {        
        ControllingState = ControlState.None;
        Joystick = EvoJoystick.Instance;
               
        // Registered here, and removed only when a BlockPlayerMovement action carries true.
        EvoApplication.ActionChannels["TUTORIAL"].Add(HandleCameraTutorialAction);
    }

    protected override void Update()
    {
        HorizontalInput = Joystick.Direction.x;
        VerticalInput = Joystick.Direction.y;
        Force = Joystick.Force;

        _absHorizontalInput = Mathf.Abs(HorizontalInput);
        _absVerticalInput = Mathf.Abs(VerticalInput);

        // Reset when both inputs aren't given.
        if ((_absVerticalInput < 0.001f) && (_absHorizontalInput < 0.001f))
        {
            if (!_isFindingState)
            {
                HandleInputStationary();
            }
            // Once a mode is chosen, it holds until input drops to zero here. A drag that starts
            // horizontal keeps moving the camera even if it turns vertical.
            ControllingState = ControlState.None;
            return;
        }

        switch (ControllingState)
        {
            case ControlState.None:
                {
                    if (!_isFindingState)
                    {
                        // A probe starts only while TouchID is not -1, the same value that
                        // FindControlState treats as the touch ending.
                        if (EvoJoystick.Instance.TouchID != -1)
                        {
                            StartCoroutine(FindControlState(0.1f, state => { ControllingState = state; }));
                        }
                    }
                }
                break;
            case ControlState.Camera:
                HandleCameraMovement();
                break;
            case ControlState.Player:
                HandleCharacterMovement();
                break;
        }
    }

    
    private IEnumerator FindControlState(float seconds, Action<ControlState> callback)
    {
        _isFindingState = true;

        Vector2 touchStart = EvoJoystick.Instance.TouchStart;

        // Each frame, i rises by deltaTime times timeScale divided by seconds. With seconds 0.1
        // and timeScale 1, the loop ends after about 0.1 s; at timeScale 0, i never grows and only
        // the touch ending stops the loop.
        float rate = 1 / seconds;
        float i = 0f;

        while (i < 1f)
        {
            i += rate * Time.deltaTime * Time.timeScale;
            
            // A lifted finger or a new touch start ends the probe without calling back, which
            // leaves the mode at None so Update can start another probe.
            if (EvoJoystick.Instance.TouchID == -1 || touchStart != EvoJoystick.Instance.TouchStart)
            {
                _isFindingState = false;
                yield break;
            }

            yield return null;
        }

        Vector2 touchEnd = EvoJoystick.Instance.TouchEnd;

        var delta = touchEnd - touchStart;
        float absDeltaX = Mathf.Abs(delta.x);
        float absDeltaY = Mathf.Abs(delta.y);

        // Ties go to Vertical: a drag of (30, 10) selects Camera, while (10, 10) or (10, 30)
        // selects Player.
        _axis = absDeltaX > absDeltaY ? Axis.Horizontal : Axis.Vertical;

        if (callback != null)
        {
            callback(_axis == Axis.Horizontal ? ControlState.Camera : ControlState.Player);
        }

        _isFindingState = false;

        yield return null;
    }

    private ControlState GetControlState()
    {
        _axis = _absHorizontalInput > _absVerticalInput ? Axis.Horizontal : Axis.Vertical;

        float target = Mathf.Max(_absVerticalInput * 1.5f, _absHorizontalInput);
        if (target > STATE_CHANGE_THRESHOLD)
        {
            return _axis == Axis.Horizontal ? ControlState.Camera : ControlState.Player;
        }

        return ControlState.None;
    }

    private void HandleInputStationary()
    {
        if (OnInputStationary != null)
        {
            OnInputStationary();
        }
    }

    private void HandleCameraMovement()
    {
        // Both the general flag and the camera flag must be on; if either is off, the CAMERA
        // action message is skipped as well.
        if (!_fireMoveEvents || !_fireCameraMoveEvents) return;
        //Send the event and the horizontal and vertical movement.
        if (_cameraMove != null)
        {
            _cameraMove(HorizontalInput, VerticalInput, Joystick.Force);
        }

        //Send action message, can be captured by action listeners;
        new ActionData( this, "camera", ActionState.Started, new Vector2(HorizontalInput, VerticalInput)  ).Send("CAMERA");
    }

    private void HandleCharacterMovement()
    {
        // Both the general flag and the player flag must be on; if either is off, the TUTORIAL
        // move message is skipped as well.
        if (!_firePlayerMoveEvents || !_fireMoveEvents) return;
        //Send the event and the horizontal and vertical movement.
        if (_playerMove != null)
        {
            _playerMove(HorizontalInput, VerticalInput, Joystick.Force);
        }

        //Send action message, can be captured by action listeners;
        new ActionData(this, "move", ActionState.Started, new Vector2(HorizontalInput, VerticalInput)).Send("TUTORIAL");
    }

    /// <summary>
    /// Delegate equality compares target and method, so the handler is found if any entry in the
    /// invocation list matches it.
    /// </summary>
    private bool DelegateExists(Delegate del, Delegate searchedItem)
    {
        Delegate[] collection = del.GetInvocationList();
        List<Delegate> items = new List<Delegate>();
        items.AddRange(collection);

        return items.Contains(searchedItem);
    }

    public void EnablePlayerMoveEvents(bool enable)
    {
        _firePlayerMoveEvents = enable;
    }

    public void EnableMoveEvents(bool enable)
    {
        _fireMoveEvents = enable;
    }

    public void EnableCameraMoveEvents(bool enable)
    {
        _fireCameraMoveEvents = enable;
    }

    //Conditionally blocks player movement until the user performs the required action e.g. camera control.
    private void HandleCameraTutorialAction(ActionData obj)
    {
        if (obj == null) return;
        if(obj.Name != "BlockPlayerMovement") return;

        // Tag must hold a boxed bool, or the unboxing cast throws. Its value goes directly into
        // _firePlayerMoveEvents.
        bool blockMovement = (bool)obj.Tag;
        Debug.Log("Quest completed: " + blockMovement);
        _firePlayerMoveEvents = blockMovement;
        if (blockMovement)
        {
            EvoApplication.ActionChannels["TUTORIAL"].Remove(HandleCameraTutorialAction);
        }
    }
}
