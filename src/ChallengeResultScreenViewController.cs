/*
 * Plays a challenge result sequence. Initialize loads and instantiates a scene prefab and hands
 * this screen to its ChallengeSceneViewController as a back reference. A chain of coroutines then
 * runs the greeting, the contestants popup, the weapon firing and the stat reveal in that order,
 * each step started from the previous step's callback. Result is read by the scene controller
 * while it readies weapons, and again by the win/lose step and the message box at the end.
 * Challenge counters go to the web service, and the overall count it returns unlocks avatar items
 * at fixed thresholds.
 */
using System;
using Evolution.IndianHunter;
using Evolution.IndianHunter.GUI_Classes;
using Evolution.IndianHunter.Web;
using UnityEngine;

public class ChallengeResultScreenViewController : MonoBehaviour
{
    /// <summary>
    /// Set in Initialize, before the scene's ReadyWeaponsAndFire reads the opponent's Items from
    /// it.
    /// </summary>
    public IHWebserviceManager.ChallengeData Result { get; private set; }

    public UILabel opponentNameLabel;
    public UILabel playerNameLabel;

    public SkillDisplayBehaviour[] skillDisplayBehaviours;

    [HideInInspector]
    public float statDisplayDelayTime = .75f;

    public UIGrid playerFeathers;
    public UIGrid opponentFeathers;

    public GameObject featherPrefab;

    public GameObject messageBox;

    public string scenePrefabName = null;

    public GameObject contestantsPopup;

    public string contestantPopupText;

    private GameObject _sceneInstance;
    private ChallengeSceneViewController _challengeSceneViewController;

    public void Initialize(IHWebserviceManager.ChallengeData result)
    {
        Result = result;

        playerNameLabel.text = IHWebserviceManager.Instance.UserName;
        opponentNameLabel.text = ChallengeHelper.Opponent.name;

        // The path is "Prefabs/UI/" plus scenePrefabName, so the field must name a prefab under a
        // Resources folder; a missing prefab is only logged here.
        var prefab = (GameObject)Resources.Load("Prefabs/UI/"+scenePrefabName);
        
        if (prefab == null)
            Debug.LogError("CHALLENGERESULTSCREENVIEWCONTROLLER: Unable to find prefab");

        _sceneInstance = (GameObject)Instantiate(prefab);

        if(_sceneInstance != null)
        {
            _challengeSceneViewController  = _sceneInstance.GetComponent<ChallengeSceneViewController>();

            if(_challengeSceneViewController != null)
            {
                _challengeSceneViewController.Initialize(this);

                // Greet waits three seconds and then invokes this delegate, which starts the
                // contestants popup on this component; the chain only starts when the scene has a
                // ChallengeSceneViewController.
                StartCoroutine(_challengeSceneViewController.Greet(delegate { StartCoroutine(ShowContestantsPopup()); }));
            }
        }
    }

    private System.Collections.IEnumerator ShowContestantsPopup()
    {
        // If the localized lookup or the format throws, the catch builds a fixed text with the
        // same two placeholders, player name first and opponent name second.
        try
        {
            contestantPopupText = string.Format(Localization.Get("IH_CHALLENGE_CONTESTANTS_POPUP_KEY"), IHWebserviceManager.Instance.UserName, ChallengeHelper.Opponent.name);

        }
        catch(Exception)
        {
            contestantPopupText = string.Format("Spieler {0} greift {1} an! Lass den Kampf beginnen!", IHWebserviceManager.Instance.UserName, ChallengeHelper.Opponent.name);
        }

        contestantsPopup.gameObject.SetActive(true);

        yield return new WaitForSeconds(2.5f);

        contestantsPopup.gameObject.SetActive(false);

        // ShowResults is the callback, so the stat reveal starts only after the firing sequence
        // finishes.
        StartCoroutine(_challengeSceneViewController.ReadyWeaponsAndFire(ShowResults));
    }

    public void ShowResults()
    {
        StartCoroutine(ShowStats());
    }

    public void ReturnToMap()
    {
        StateManager.ActiveUI = Evolution.IndianHunter.GUI.UIState.Map;
        CloseThis();
    }

    System.Collections.IEnumerator ShowStats()
    {
        // Adds one to a per-level counter keyed by the challenged level's name plus "_CHALLENGED";
        // no reply is needed for it.
        IHWebserviceManager.Instance.AddValue(ChallengeHelper.LevelChallengedOn.ToString() + "_CHALLENGED", "1", "USERDATA_CHALLENGE", null);

        int challengedCount = 0;
        // The unlock checks run once the callback has the new count.
        IHWebserviceManager.Instance.AddValue("OVERALL_CHALLENGED", "1", "USERDATA_CHALLENGE", d => { challengedCount = int.Parse(d.Value);

        // Each check unlocks its item once the returned overall count reaches the threshold: a
        // count of 250 unlocks the first three items, and 249 unlocks only the first two.
        CheckConditions(20, "avatar_a_shield_all_06_01", challengedCount);
        CheckConditions(100, "avatar_a_pants_all_07_01", challengedCount);
        CheckConditions(250, "avatar_a_pinny_all_07_01", challengedCount);
        CheckConditions(500, "avatar_a_shoulder_all_07_01", challengedCount);
        CheckConditions(750, "avatar_a_warshirt_all_07_01", challengedCount);
        CheckConditions(1000, "avatar_a_shoulder_all_09_01", challengedCount); });



        // Each skill entry is shown by the display at the same index, so skillDisplayBehaviours
        // needs at least as many entries as skillList. With the default 0.75 s delay, four skills
        // take 3 s before the ending plays.
        for (int i = 0; i < Result.skillList.Length; i++)
        {
            skillDisplayBehaviours[i].Show(Result.skillList[i], AddFeather);

            Debug.Log("[CHALLENGE] Playing sound");

            NGUITools.PlaySound(clip, volume, pitch);

            yield return new WaitForSeconds(statDisplayDelayTime);
        }

        // Started on the scene controller, so the animation coroutine runs on the scene object.
        _challengeSceneViewController.StartCoroutine(_challengeSceneViewController.PlayWinLoseAnimations(Result.Resultcounter));

        ShowWonDefeatPopup();
    }

    private void CheckConditions(int amount, string ItemToUnlock, int currentAmount)
    {
        if(currentAmount >= amount)
        {
            IHWebserviceManager.Instance.Inventory.AddUnlockedItem(ItemToUnlock);
        }

      
    }

    /// <summary>
    /// Result codes: -1 (draw) adds nothing, 0 adds a feather to the opponent's grid, and 1 adds
    /// one to the player's. Any other value is ignored, as is every call while either grid is
    /// unassigned.
    /// </summary>
    void AddFeather(int result)
    {
        if(playerFeathers == null || opponentFeathers == null)
            return;

        switch(result)
        {
            case -1:    //Remis
                break;
            case 0:
                var prefabOpponent = (GameObject)Instantiate(featherPrefab);

                prefabOpponent.SetActive(true);

                opponentFeathers.AddChild(prefabOpponent.transform);
                // The local scale is reset to one after parenting, so each feather has unit scale
                // under its grid.
                prefabOpponent.transform.localScale = Vector3.one;
             
                opponentFeathers.Reposition();
                break;

            case 1:
                var prefabPlayer = (GameObject)Instantiate(featherPrefab);

                prefabPlayer.SetActive(true);

                playerFeathers.AddChild(prefabPlayer.transform);
                prefabPlayer.transform.localScale = Vector3.one;

                playerFeathers.Reposition();

                break;
        }
    }

    void CloseThis()
    {
        Destroy(gameObject);
    }

    void ShowWonDefeatPopup()
    {
        if(messageBox != null)
        {
            messageBox.SetActive(true);
            messageBox.GetComponent<MessageBoxController>().Data = Result;
        }
    }

    public AudioClip clip;
    public float volume;
    public float pitch;

    /// <summary>
    /// The scene was instantiated as its own root object, so it is destroyed here along with the
    /// screen.
    /// </summary>
    void OnDestroy()
    {
        if(_sceneInstance != null)
        {
            Destroy(_sceneInstance);
        }
    }

}
