/*
 * Lets a player mount, ride and dismount this horse through on-screen NGUI buttons. When
 * OnEmbarkTriggerEnter reports a "Player"-tagged collider and riding is unlocked, a mount button
 * is spawned over the horse. Clicking that button picks the embark side from the player's
 * position, mirrors the mount point for the right side and sends OnEmbark to the player.
 * OnEmbarkComplete records the driver and spawns a dismount button, which Update shows only while
 * the horse is nearly stopped. Clicking it sends OnDisembark to the driver, and
 * OnDisembarkComplete clears the driver.
 */
using UnityEngine;
using Types = Evolution.IndianHunter.Types;

[RequireComponent(typeof(Animator))]
[RequireComponent(typeof(CharacterMotor))]
public class Horse : MonoBehaviour, IDrivable
{
    public UnityEngine.Transform mountTransform;
    public UnityEngine.Transform driverSeatTransform;
    public GameObject mountButtonPrefab;
    public GameObject dismountButtonPrefab;
    public Transform cameraTarget;
    public CameraSettings cameraSettings;
    public CameraSettings cameraSettingsCombat;
    public Transform MountIconPosition;

    private CharacterMotor _characterMotor;
    private Camera _gameCamera;
    private Camera _widgetCamera;

    private UIWidget _mountButton;
    private UIWidget _dismountButton;

    private GameObject _potentialDriver;

    /// <summary>
    /// Read once in Start, so unlocking riding later does not let the player mount a horse that
    /// already exists.
    /// </summary>
    private bool _playerCanRide;    

    /// <summary>
    /// Set on the first mount so that _mountLocalPosition and _mountLocalRotation keep
    /// mountTransform's unmirrored pose from then on.
    /// </summary>
    private bool _mountPoseSaved;
    private Vector3 _mountLocalPosition;
    private Quaternion _mountLocalRotation;

    public bool canBeMounted = true;
    public bool canBeDismounted = true;

    #region Interface implementation
    
    /// <summary>
    /// The gameobject of this entity.
    /// </summary>
    public GameObject GameObject
    {
        get { return gameObject; }
    }

    /// <summary>
    /// The driver of the vehicle.
    /// </summary>
    public GameObject Driver { get; private set; }

    /// <summary>
    /// The transform the driver is mounted to.
    /// </summary>
    public Transform MountTransform { get; private set; }

    /// <summary>
    /// Transform representing the position of the driverSeat.
    /// </summary>
    public UnityEngine.Transform DriverSeatTransform{
        get{ return driverSeatTransform; }
    }

    /// <summary>
    /// Transform representing the camera position to focus on.
    /// </summary>
    public Transform CameraTarget
    {
        get { return cameraTarget; }
    }

    public CameraSettings CameraSettings
    {
        get { return cameraSettings; }
    }

    public CameraSettings CameraSettingsCombat
    {
        get { return cameraSettingsCombat; }
    }

    public float SpeedNormalized { get; set; } 

    /// <summary>
    /// Returns true if the vehicle is driven by a character.
    /// </summary>
    public bool IsDriven
    {
        get { return Driver != null; }
    }

    /// <summary>
    /// Returns true if the vehicle is being mounted.
    /// </summary>
    public bool IsBeingMounted { get; private set; }

    /// <summary>
    /// Returns the embark/disembark side.
    /// </summary>
    public Types.EmbarkSide EmbarkSide { get; private set; }

    /// <summary>
    /// Moves the vehicle.
    /// </summary>
    /// <param name="horizontal">The horizontal movement.</param>
    /// <param name="vertical">The vertical movement.</param>
    /// <param name="force">How much force is used.</param>
    public void Move(float horizontal, float vertical, float force)
    {
        // Passes the (horizontal, vertical, force) values on unchanged. With HorseCharacterMotor,
        // a force of about zero while the horse still has speed slows it down instead of moving
        // it.
        _characterMotor.Move(horizontal, vertical, force);
    }

    #endregion

    // USER INTERFACE/INPUT
    #region IUnity methods

    void Start()
    {
        _characterMotor = GetComponent<CharacterMotor>();

        if (_characterMotor == null)
        {
            gameObject.AddComponent<HorseCharacterMotor>();
        }

        // The game camera renders the horse's layer and the widget camera renders the button
        // prefab's layer. PositionOver gets both cameras when it places a button over a world
        // transform.
        _gameCamera = NGUITools.FindCameraForLayer(gameObject.layer);
        _widgetCamera = NGUITools.FindCameraForLayer(mountButtonPrefab.layer);

        _playerCanRide = PlayerHasUnlockedRiding();

        IgnoreOwnColliders();
    }
    	
	void Update ()
    {
	    if(IsDriven && canBeDismounted)
        {
            ShowDisembarkButton();
        }
	}
    #endregion

    private bool PlayerHasUnlockedRiding()
    {
        var isActive = Evolution.IndianHunter.World.AttributeManager.Instance.GetCachedAttributeValue(Evolution.IndianHunter.World.Items.ItemAttributeType.Riding);
        return isActive > 0;
    }

    /// <summary>
    /// Makes every pair of distinct colliders on this object and its active children ignore each
    /// other. Colliders that are added later, or that sit on inactive children at Start, are not
    /// covered.
    /// </summary>
    private void IgnoreOwnColliders()
    {
        Collider[] colliders = GetComponentsInChildren<Collider>();
        for (int i = 0; i < colliders.Length; i++)
        {
            for (int j = 0; j < colliders.Length; j++)
            {
                if (colliders[i] != colliders[j])
                {
                    Physics.IgnoreCollision(colliders[i], colliders[j]);
                }
            }
        }
    }

    private void ShowDisembarkButton()
    {
        if (_dismountButton == null) return;
        // The button stays hidden until acceleration falls below 0.01, so the rider can dismount
        // only when the horse is nearly stopped. HorseCharacterMotor's deceleration curve brings
        // the horse there once input stops.
        _dismountButton.gameObject.SetActive(_characterMotor.Settings.Acceleration < 0.01F);
        if (_dismountButton.gameObject.activeSelf)
        {
            EvoUIHelper.PositionOver(_dismountButton, MountIconPosition ?? this.transform, _widgetCamera, _gameCamera);
        }
    }

    /// <summary>
    /// Swipes do something only while the horse is ridden, and they move the camera to the opposite
    /// side: a left swipe puts it on the right.
    /// </summary>
    private void OnSwipeLeft()
    {
        if (Camera.main == null) return;
        if (!IsDriven) return;
        var camControl = Camera.main.GetComponent<EvoCameraController>();
        if (camControl != null)
        {
            camControl.SetCameraSide(CameraSide.Right);
        }
    }

    private void OnSwipeRight()
    {
        if (Camera.main == null) return;
        if (!IsDriven) return;
        var camControl = Camera.main.GetComponent<EvoCameraController>();
        if (camControl != null)
        {
            camControl.SetCameraSide(CameraSide.Left);
        }
    }

    /// <summary>
    /// Both buttons are children of the NGUI UI root, not of the horse, so they are destroyed here
    /// and in OnDestroy by hand; otherwise they would outlive a level change or the horse.
    /// </summary>
    private void OnLevelWasLoaded(int level)
    {
        if (_mountButton != null)
        {
            Destroy(_mountButton.gameObject);
        }
        if (_dismountButton != null)
        {
            Destroy(_dismountButton.gameObject);
        }
    }

    private void OnDestroy()
    {
        if (_mountButton != null)
        {
            Destroy(_mountButton.gameObject);
        }
        if (_dismountButton != null)
        {
            Destroy(_dismountButton.gameObject);
        }
    }

    #region Embark/Disembark methods
    /// <summary>
    /// Spawns the mount icon when the player enters the trigger.
    /// </summary>
    /// <param name="collider">The trigger that was hit.</param>
    public void OnEmbarkTriggerEnter(Collider collider)
    {
        // The guards come in order: already ridden, mounting disabled or riding locked, collider
        // not tagged Player, no UI root, or a button already shown. Any of these returns without
        // changing state.
        if (IsDriven)
            return;
        if (canBeMounted == false || !_playerCanRide) 
            return;
        if (collider.gameObject.tag != "Player") 
            return;

        //Don't spawn button if we already have one.
        var uiRoot = EvoUIHelper.GetUIRoot();
        if (uiRoot == null)
            return;
        if (_mountButton != null)
            return;

        var btn = NGUITools.AddChild(uiRoot.gameObject, mountButtonPrefab);
        _mountButton = btn.GetComponent<UIWidget>();
        UIEventListener.Get(btn).onClick += OnEmbarkButtonClick;

        EvoUIHelper.PositionOver(_mountButton, MountIconPosition ?? this.transform, _widgetCamera, _gameCamera);

        // Kept only while the player is inside the trigger; OnEmbarkButtonClick does nothing when
        // it is null.
        _potentialDriver = collider.gameObject;
    }

    /// <summary>
    /// Despawns mount icon.
    /// </summary>
    /// <param name="collider">The trigger that was hit.</param>
    public void OnEmbarkTriggerExit(Collider collider)
    {
        if (IsDriven)
            return;
        if (collider.gameObject.tag != "Player")
            return;
        
        // Cleared before the button check, so a click that arrives after the player has left
        // cannot start a mount.
        _potentialDriver = null;

        if (_mountButton == null)
            return;
        var btn = _mountButton.gameObject;       
        UIEventListener.Get(btn.gameObject).onClick -= OnEmbarkButtonClick;
        Destroy(btn.gameObject);
    }
    #endregion

    #region Button callbacks
    /// <summary>
    /// Embark button callback.
    /// </summary>
    /// <param name="go"></param>
    public void OnEmbarkButtonClick(GameObject go)
    {        
        //Only send the embark event if we currently have no existing driver.
        if (Driver == null && _potentialDriver != null)
        {
            UIEventListener.Get(_mountButton.gameObject).onClick -= OnEmbarkButtonClick;
            Destroy(_mountButton.gameObject);
                       
            Vector3 localPosition = transform.InverseTransformPoint(_potentialDriver.transform.position);
            // The sign of the player's x in the horse's local space picks the side: local x = 0.8
            // gives Right, while -0.8 or exactly 0 gives Left.
            EmbarkSide = localPosition.x > 0 ? Types.EmbarkSide.Right : Types.EmbarkSide.Left;

            MountTransform = mountTransform;
            if (!_mountPoseSaved)
            {
                _mountLocalPosition = MountTransform.localPosition;
                _mountLocalRotation = MountTransform.localRotation;
                _mountPoseSaved = true;
            }
            MountTransform.localPosition = _mountLocalPosition;
            MountTransform.localRotation = _mountLocalRotation;
            Vector3 mountPosition = MountTransform.localPosition;

            if (EmbarkSide == Types.EmbarkSide.Right)
            {
                // Mirrors the saved position across the horse's local YZ plane, so a saved local x
                // of -0.5 becomes 0.5.
                mountPosition.x *= -1;
                // This changes the shared mountTransform itself, so it is reset to its saved
                // pose above before each mount.
                MountTransform.localPosition = mountPosition;
                // Negating x and w gives the same rotation as (x, -y, -z, w), which is the saved
                // rotation mirrored across that same plane to match the mirrored position.
                MountTransform.localRotation = new Quaternion(MountTransform.localRotation.x * -1, MountTransform.localRotation.y, MountTransform.localRotation.z, MountTransform.localRotation.w * -1);
            }

            // With DontRequireReceiver, a player that has no OnEmbark handler raises no error.
            // IsBeingMounted, which HorseAnimationControl passes to the animator, stays true until
            // OnEmbarkComplete clears it.
            _potentialDriver.SendMessage("OnEmbark", this, SendMessageOptions.DontRequireReceiver);

            IsBeingMounted = true;
        }
    }

    /// <summary>
    /// Disembark button callback.
    /// </summary>
    /// <param name="go"></param>
    public void OnDisembarkButtonClick(GameObject go)
    {
        if (_dismountButton == null) return;

        // The actual dismount is left to the driver's OnDisembark handler; Driver stays set until
        // OnDisembarkComplete runs.
        Driver.SendMessage("OnDisembark", SendMessageOptions.DontRequireReceiver);

        UIEventListener.Get(_dismountButton.gameObject).onClick -= OnDisembarkButtonClick;
        Destroy(_dismountButton.gameObject);
    }
    #endregion

    #region Embark/Disembark callbacks
    public void OnEmbarkComplete(GameObject driver)
    {
        IsBeingMounted = false;
        // Driver is set here rather than on click, so IsDriven becomes true only once mounting has
        // finished.
        Driver = driver;

        //Don't spawn button if we already have one.
        if (_dismountButton != null || canBeDismounted == false)
            return;

        // After creation, ShowDisembarkButton sets the button's visibility and position every
        // frame.
        var uiRoot = EvoUIHelper.GetUIRoot();
        var btn = NGUITools.AddChild(uiRoot.gameObject, dismountButtonPrefab);
        _dismountButton = btn.GetComponent<UIWidget>();
        UIEventListener.Get(_dismountButton.gameObject).onClick += OnDisembarkButtonClick;
    }

    public void OnDisembarkComplete()
    {
        Driver = null;
    }
    #endregion

    /// <summary>
    /// Places the mount button over the horse again on each call, so it follows the horse or the
    /// camera as they move. It does nothing when the horse is ridden or no button exists.
    /// </summary>
    public void OnEmbarkTriggerStay(Collider collider)
    {
        if (_mountButton == null) return;
        if(IsDriven) return;

        EvoUIHelper.PositionOver(_mountButton, MountIconPosition ?? this.transform, _widgetCamera, _gameCamera);
    }
}
