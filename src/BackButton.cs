/*
 * A back or options button that, when clicked, moves StateManager's active UI to a parent screen,
 * and that shows, hides or reskins itself whenever the active UI changes. Start caches its
 * components and subscribes HandleActiveUIChanged, which records the previous state in _oldState;
 * OnClick reads that field for screens that return to wherever the user came from. A click locks
 * input, and Update reopens it half a second of real time later. Leaving the character editor
 * first saves the attached equipment through the web service.
 */
using UnityEngine;
using Evolution.IndianHunter;
using Evolution.IndianHunter.GUI;
using Evolution.IndianHunter.Web;

public class BackButton : MonoBehaviour
{
	/// <summary>
	/// Lockout after a click, in seconds of Time.realtimeSinceStartup, so it still runs out when
	/// Time.timeScale is zero.
	/// </summary>
	private const float ClickDelayTimer = 0.5f;
	
	public Texture BackTexture;
	public Texture OptionTexture;
	
	UITexture _uiTexture;
	UITexture _background;
	BoxCollider _boxCollider;
	/// <summary>
	/// Positive while a lockout is pending; OnClick sets it and Update clears it.
	/// </summary>
	float _clickDelayTimer;
	private OpenIngameMenuController _ingameMenuController;
	private bool _isInputEnabled = true; 
	
	/// <summary>
	/// The state active before the current one, rewritten on every ActiveUIChanged, so it holds
	/// only one step of history.
	/// </summary>
	public UIState _oldState;
	public UIState _newState;
	private float _startTime;
	
	// Use this for initialization
	void Start()
	{
		_uiTexture = GetComponent<UITexture>();
		_boxCollider = GetComponent<BoxCollider>();
		// The parent must carry a UITexture, because EnableButton toggles it together with this
		// button's own texture.
		_background = transform.parent.GetComponent<UITexture>();
		_ingameMenuController = GetComponent<OpenIngameMenuController>();
		
		// OnDestroy unsubscribes, so the static event stops calling this button once it is
		// destroyed.
		StateManager.ActiveUIChanged += HandleActiveUIChanged;
	}
	
	// Update is called once per frame
	void Update()
	{
		if (_clickDelayTimer > 0)
		{
			_isInputEnabled = false;
			
			// Example: a click at 12.0 s keeps input off until the first frame after 12.5 s.
			if (Time.realtimeSinceStartup > _startTime + ClickDelayTimer)
			{
				_isInputEnabled = true;
				_clickDelayTimer = 0;
			}
		}
	}
	
	public void OnClick()
	{
		// Input stays off for the lockout, so repeated clicks inside it are ignored.
		if (_isInputEnabled)
		{
			_isInputEnabled = false;
			
			// States with no case here change nothing, but the click still starts the lockout.
			switch (StateManager.ActiveUI)
			{
			
				// EquipmentGUI
			case UIState.ItemShopDetail:
				StateManager.ActiveUI = UIState.EquipmentGUI;
				break;
			
				// Achievements
			case UIState.AchievementDetail:
				StateManager.ActiveUI = UIState.Achievements;
				break;
			
				// HuntingTipiSelection
			case UIState.HuntingNewcomers:
			case UIState.HuntingNormal:
			case UIState.HuntingSchweini:
			case UIState.PaintballChallenge:
				StateManager.ActiveUI = UIState.HuntingTipiSelection;
				break;
			
				// CharacterEditor
			case UIState.CharacterEditor:
				// Equipment is saved before ActiveUI changes, so the slots are read while the
				// editor screen is still the active one.
				SaveEquipment();
				StateManager.ActiveUI = UIState.HuntingTipiSelection;
				break;
				// Tipi (the camp hub is on the map)
			case UIState.OptionMenu:
			case UIState.Achievements:
			case UIState.TipiMainMenu:
			case UIState.Challenge :
			case UIState.Compete :
				StateManager.ActiveUI = UIState.Map;
				break;
				// Equipment Shop Buttons
			case UIState.EquipmentShopSlotWeapon:
			case UIState.EquipmentShopSlotHead:
			case UIState.EquipmentShopSlotSkin:
			case UIState.EquipmentShopSlotEsp:
			case UIState.EquipmentShopSlotBag:
			case UIState.EquipmentShopSlotTrousers:
			case UIState.EquipmentShopSlotBoots:
			case UIState.EquipmentShopSlotGauntlet:
			case UIState.EquipmentShopSlotJacket:
			case UIState.EquipmentShopSlotCoats:
			case UIState.EquipmentShopSlotBandana:
			case UIState.EquipmentShopSlotEarring:
			case UIState.EquipmentShopSlotFacewear:
			case UIState.EquipmentShopSlotHeadwear:
			case UIState.EquipmentShopSlotNecklace:
			case UIState.EquipmentShopSlotUpperBody:
			case UIState.EquipmentShopSlotLowerBody:
			case UIState.EquipmentShopSlotBackpack:
				StateManager.ActiveUI = UIState.EquipmentGUI;
				break;

			// The equipment screen leads forward to the equipment tutorial state rather than back.
			case UIState.EquipmentGUI:
				StateManager.ActiveUI = UIState.ModelreviewTutorialEquipment;
				break;

			// Back to _oldState
			case UIState.Tipi:
			case UIState.NavigationMenu:
			case UIState.Profile:
			case UIState.TipiCongrats:
			case UIState.SwitchBonus:
			case UIState.CastleShop:
				// Returns to whatever state came before the current one; for example, opening
				// Profile from Map makes back return to Map.
				StateManager.ActiveUI = _oldState;
				break;
				
			// QuestBook
			case UIState.QuestBook:
				// Back toggles between the player's quest book and the friend's.
				StateManager.ActiveUI = UIState.QuestBookFriend;
				break;
			case UIState.QuestBookFriend:
				StateManager.ActiveUI = UIState.QuestBook;
				break;

			case UIState.HuntingTipiSelection:
				StateManager.ActiveUI = UIState.TipiMainMenu;
				break;
				
			// Tutorial and review states leave ActiveUI unchanged; HandleActiveUIChanged also
			// hides the button in these states.
			case UIState.Preload:
			case UIState.ModelreviewStart:
			case UIState.Introduction:
			case UIState.ModelreviewT1_Camera:
			case UIState.ModelreviewT1_Movement:
			case UIState.ModelreviewT1_Capture_successful:
			case UIState.ModelreviewT1_Outro:
			case UIState.ModelreviewTutorialHunting:
			case UIState.ModelreviewCrowStarted:
			case UIState.ModelreviewCrowAnimation:
			case UIState.ModelreviewWolfStarted:
			case UIState.ModelreviewWolfAnimation:
			case UIState.ModelreviewEssentials:
			case UIState.ModelreviewTutorialEquipment:
				break;

			// From Options
			case UIState.Community:
			case UIState.Support:
			case UIState.Quartermaster:
			case UIState.OptionSound:
				StateManager.ActiveUI = UIState.OptionMenu;
				break;

			case UIState.NewQuestCongrats:
			case UIState.UandMeCongrats:
			case UIState.ModelreviewPartStart:
			case UIState.Modelreview:
			case UIState.ModelreviewComplete:
			case UIState.ModelreviewPartComplete:
			case UIState.ModelreviewClear:
				// These states only log the current state.
				Debug.Log(StateManager.ActiveUI);
				break;
				
			case UIState.Garage:
				StateManager.ActiveUI = UIState.TipiMainMenu;
				break;
			}
			
			// Armed after every click, including clicks that changed nothing.
			_clickDelayTimer = ClickDelayTimer;
			
			_startTime = Time.realtimeSinceStartup;
		}
	}
	
	void OnDestroy()
	{
		StateManager.ActiveUIChanged -= HandleActiveUIChanged;
	}
	
	/// <summary>
	/// Records the transition for OnClick, then sets visibility and icon for the new state; states
	/// without a case keep the previous look.
	/// </summary>
	public void HandleActiveUIChanged(UIState oldState, UIState newState)
	{
		_oldState = oldState;
		_newState = newState;
		
		switch (newState)
		{
		// Splash, loading, intro, tutorial, review and congratulation states all hide the button.
		case UIState.Undefined :
		case UIState.SplashScreen :
		case UIState.Preload:
		case UIState.ModelreviewStart:
        case UIState.Introduction:
		case UIState.ModelreviewPartStart:
			EnableButton(false);
			break;
		
        case UIState.Modelreview:
			EnableButton(false);
			break;
		
		case UIState.ModelreviewT1_Camera:
		case UIState.ModelreviewT1_Movement:
		case UIState.ModelreviewT1_Capture_successful:
		case UIState.ModelreviewT1_Outro:
		case UIState.ModelreviewTutorialHunting:
		case UIState.ModelreviewCrowStarted:
		case UIState.ModelreviewCrowAnimation:
		case UIState.ModelreviewWolfStarted:
		case UIState.ModelreviewWolfAnimation:
		case UIState.ModelreviewEssentials:
		case UIState.ModelreviewTutorialEquipment:
		case UIState.ModelreviewComplete:
		case UIState.ModelreviewPartComplete:
        case UIState.ModelreviewClear:
			EnableButton(false);
			break;
			
        case UIState.NewQuestCongrats:
        case UIState.UandMeCongrats:
			EnableButton(false);
			break;
		
        case UIState.Tipi:
        case UIState.OptionMenu:
        case UIState.Achievements:
        case UIState.AchievementDetail:
        case UIState.NavigationMenu:
        case UIState.Community:
		case UIState.Support:
        case UIState.Quartermaster:
        case UIState.OptionSound:
        case UIState.ItemShopDetail:
        case UIState.Profile:
        case UIState.EquipmentGUI:
        case UIState.CharacterEditor:
		case UIState.EquipmentShopSlotWeapon:
		case UIState.EquipmentShopSlotHead:
		case UIState.EquipmentShopSlotSkin:
		case UIState.EquipmentShopSlotEsp:
		case UIState.EquipmentShopSlotBag:
		case UIState.EquipmentShopSlotTrousers:
		case UIState.EquipmentShopSlotBoots:
		case UIState.EquipmentShopSlotGauntlet:
		case UIState.EquipmentShopSlotJacket:
		case UIState.EquipmentShopSlotCoats:
		case UIState.EquipmentShopSlotBandana:
		case UIState.EquipmentShopSlotEarring:
		case UIState.EquipmentShopSlotFacewear:
		case UIState.EquipmentShopSlotHeadwear:
		case UIState.EquipmentShopSlotNecklace:
		case UIState.EquipmentShopSlotUpperBody:
		case UIState.EquipmentShopSlotLowerBody:
		case UIState.EquipmentShopSlotBackpack:
        case UIState.HuntingTipiSelection:
        case UIState.HuntingNewcomers:
        case UIState.HuntingNormal:
        case UIState.HuntingSchweini:
        case UIState.PaintballChallenge:
		case UIState.TipiCongrats:
		case UIState.SwitchBonus:
        case UIState.CastleShop:
        case UIState.Compete:
        case UIState.QuestBookFriend:
			// Screens that have a parent show the back icon.
			_uiTexture.mainTexture = BackTexture;
			EnableButton(true);
			break;

		case UIState.QuestBook:
		case UIState.TipiMainMenu:
			// QuestBook and TipiMainMenu show the options icon instead; a click there opens
			// QuestBookFriend or the Map.
			_uiTexture.mainTexture = OptionTexture;
			EnableButton(true);
			break;
			
        case UIState.Garage:
			_uiTexture.mainTexture = BackTexture;
			EnableButton(true);
			break;
		}
	}
		
	/// <summary>
	/// Disabling the collider keeps NGUI from hitting the button, so it cannot be clicked while
	/// hidden.
	/// </summary>
	void EnableButton(bool value)
	{
		_uiTexture.enabled = value;
		_background.enabled = value;
		_boxCollider.enabled = value;
	}
	
	/// <summary>
	/// Finds the character editor by scene path and returns its PlayerEquipmentEditor's slots, or
	/// logs and returns null when the object or component is missing.
	/// </summary>
	public Evolution.Equipment.CharacterEquipmentSlots GetCharacterEquipmentSlots() {
		GameObject obj = GameObject.Find ("CharacterEditor/char_child_editor");
		if (obj != null) {
			var equipmentEditorComponent = obj.GetComponent<Evolution.IndianHunter.Character.Player.PlayerEquipmentEditor> ();
			if (equipmentEditorComponent != null) {
				return equipmentEditorComponent.EquipmentSlots;
			} else {
				Debug.Log ("Can't find PlayerEquipmentEditor Component in CharacterEditor/char_child_editor");
			}	
		} else {
			Debug.Log ("Can't find CharacterEditor/char_child_editor GameObject");
		}
		
		return null;
	}
	
	/// <summary>
	/// Sends the slots to IHWebserviceManager; without slots it only logs a warning and sends
	/// nothing.
	/// </summary>
	public void SaveEquipment() {
		var equipmentSlots = GetCharacterEquipmentSlots ();
		if (equipmentSlots != null) {
			IHWebserviceManager.Instance.SaveAttachedEquipment (equipmentSlots);
		} else {
			Debug.LogWarning ("Can't get CharacterEquipmentSlots for SaveAttachedEquipment" );
		}
	}
}
