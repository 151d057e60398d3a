/*
 * Runs a pop-up that offers a reroll potion before a challenge, then drives the challenge flow
 * from the player's answer. Start reads the potion count and subscribes to the ChallengeDone event
 * and the MISC action channel. Declining sends the challenge, and ChallengeDone stores the result
 * and switches the UI state. The resulting ChallengeResultScreen action then hands that result to
 * the screen's controller before the pop-up destroys itself. Accepting spends one potion and
 * requests updated level stats instead.
 */
using Evolution;
using Evolution.IndianHunter;
using Evolution.IndianHunter.Character;
using Evolution.IndianHunter.GUI;
using Evolution.IndianHunter.Types;
using Evolution.IndianHunter.Web;
using Evolution.IndianHunter.World.Resources;
using System;
using System.Linq;
using UnityEngine;

public class UseConsumbaleDialogueBehaviour : PopUpBase
{
    #region Public variables
    public string dialogueTextKey = string.Empty;
    public string iconDescriptionKey = string.Empty;
    /// <summary>
    /// Text form of the potion count, set by Start; stays "0" when no matching inventory slot
    /// exists.
    /// </summary>
    public string AmountCountString = "0";
    public UILabel iconDescriptionLabel;
    public UILabel dialogueLabel;  
    #endregion

    #region Private variables
    /// <summary>
    /// Kept between OnChallengeDone and ViewDidAppear; null until a non-null result arrives.
    /// </summary>
    private IHWebserviceManager.ChallengeData _result;
    #endregion

    #region Private functions

    private bool HasSufficientConsumbales()
    {
        // Reads the ResourceManager entry, not the inventory slot that Start and OnYes use.
        return ResourceManager.Instance.Resources[ResourceType.RerollPotion] > 0;
    }

    private string GetDialogueTextByKey()
    {
        return dialogueTextKey;
    }

    private string GetIconDescriptionByKey()
    {
        return iconDescriptionKey;
    }

    /// <summary>
    /// Destroys this gameObject.
    /// </summary>
    private void CloseThis()
    {
        Debug.Log("Destroying " + this.name);
        Destroy(this.gameObject);
    }

    private void HideThis()
    {
        // Deactivates rather than destroys, so the object and its handlers stay alive until a
        // later step closes it.
        this.gameObject.SetActive(false);
    }
    private void StartChallenge()
    {
        // A stored 1 sends the dummy-opponent request with a null argument; any other value,
        // including the default 0 for a missing key, sends the live request with an empty string.
        if (PlayerPrefs.GetInt("IH_TUTORIALS_USE_DUMMY_OPP", 0) == 1)
        {
            IHWebserviceManager.Instance.ChallengeUser(ChallengeHelper.LevelChallengedOn, ChallengeHelper.Opponent, null , true);
        }
        else
            IHWebserviceManager.Instance.ChallengeUser(ChallengeHelper.LevelChallengedOn, ChallengeHelper.Opponent, string.Empty, false);

    }

    /// <summary>
    /// Displays the result of challenging a user.
    /// </summary>
    private void ShowChallengeUI()
    {
        StateManager.ActiveUI = UIState.ChallengeResultScreen;             
    }

    #endregion

    #region Unity Overrides

    /// <summary>
    /// Starts this instance.
    /// </summary>
    protected override void Start()
    {
        try
        {
            // First throws when no IH_REROLL_POTION slot exists; the catch turns that, or any
            // other failure, into "0".
            var NreRolls = CharacterBase.GlobalInventory.First(slot => slot.Item.Name == "IH_REROLL_POTION");
            AmountCountString = NreRolls.Count.ToString();
        }
        catch (Exception)
        {
            AmountCountString = "0";
        }
       // Subscribing before base.Start lets the pop-up hear the challenge result and screen action
       // even after OnNo hides it.
       IHWebserviceManager.Instance.ChallengeDone += OnChallengeDone;
       EvoApplication.ActionChannels["MISC"].Add(ViewDidAppear);
        base.Start();
    }

    #endregion
    #region Public functions

    public void OnNo()
    {
          HideThis(); 
        StateManager.ActiveUI = UIState.Undefined;
        StartChallenge();
    }

    public void OnYes()
    {
        try
        {
            int AmountOfRerollPotions = 0;
            var NreRolls = CharacterBase.GlobalInventory.First(slot => slot.Item.Name == "IH_REROLL_POTION");
            // Assigns and tests in one step: Count 3 is written back as 2 and the flow continues,
            // while Count 0 shows the alert.
            if((AmountOfRerollPotions = NreRolls.Count) > 0)
            {
                AmountOfRerollPotions--;
                NreRolls.Count = AmountOfRerollPotions;
                HideThis();

                StateManager.ActiveUI = UIState.Undefined;
                // Only hidden here; OnUpdatedStatsReceived destroys the pop-up when the callback
                // runs.
                ChallengeHelper.GetUpdatedLevelStats(
                    ChallengeHelper.LevelChallengedOn, new ChallengeHelper.Callback(OnUpdatedStatsReceived)
                );
            }
            else
            {
                PopupManager.Instance.Alert("IH_BUY_POTIONS", "IH_INSUFFICIENT_POTIONS");
            }
        }
        catch(Exception ex)
        {
            Debug.LogWarning("An Exception was caught in UseconsumableDialogueBehavioud: " + ex);
            PopupManager.Instance.Alert("IH_BUY_POTIONS", "IH_INSUFFICIENT_POTIONS");
        }
    }

    public void OnHelp()
    {
        Debug.Log("Help user");
    }

    /// <summary>
    /// Handles the challenge done event.
    /// </summary>
    /// <param name="data">Data.</param>
    private void OnChallengeDone(IHWebserviceManager.ChallengeData data)
    {
        // Unsubscribes first so the pop-up reacts to one result only.
        IHWebserviceManager.Instance.ChallengeDone -= OnChallengeDone;
        if (null != data)
        {
            _result = data;

            //show challenge ui
            ShowChallengeUI();

        }
        else
        {
            // Without data the result screen is skipped and the pop-up is destroyed.
            StateManager.ActiveUI = UIState.CHALLENGE_COOLDOWN;

            Debug.LogError("USECONSUMABLEDIALOGUEBEHAVIOUR: OnChallengeDataDone did not receive any data from IHWebserviceManager");
            this.CloseThis();
        }

    }

    protected override void OnDestroy()
    {
        Debug.Log("Destroyed");
        base.OnDestroy();
        // Covers destruction before ChallengeDone fires; removing an absent delegate from a C#
        // event has no effect.
        IHWebserviceManager.Instance.ChallengeDone -= OnChallengeDone;
        EvoApplication.ActionChannels["MISC"].Remove(ViewDidAppear);
    }

    private void OnConnectionError(string message)
    {
        Debug.LogError("USECONSUMABLEDIALOGUE: " + message);

        this.CloseThis();
    }

    private void OnUpdatedStatsReceived()
    {
        StateManager.ActiveUI = UIState.MAIN_SUCCESS_POPUP;

        CloseThis();
    }

    #endregion

    #region Action functions
    public void ViewDidAppear(ActionData actionData)
    {
        // Only the action caused by ShowChallengeUI is handled; other MISC actions are ignored.
        if (actionData.Name == UIState.ChallengeResultScreen.ToString())
        {
            GameObject ihChallengeScreen = GameObject.FindGameObjectWithTag("ChallengeResultScreen");
            // The handler stays registered here, so a later ChallengeResultScreen notification can
            // retry once the screen exists.
            if (ihChallengeScreen == null)
            {
                Debug.Log("Could not find ChallengeResultScreen. Missing Prefab?");
                return;
            }
            //stop receiving any more events from the channel
            EvoApplication.ActionChannels["MISC"].Remove(ViewDidAppear);
            var resultScreenController = ihChallengeScreen.GetComponent<ChallengeResultScreenViewController>();
            resultScreenController.Initialize(_result);
            CloseThis();

        }
    } 
    #endregion
}
