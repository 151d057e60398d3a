/*
 * Runs the opponent-picking popup for a challenge. On start it first checks that the player has
 * stats for the challenged level and then asks the web service for opponents; when a tutorial
 * preference is set, it builds three local dummy opponents instead. Each opponent becomes an
 * EnemyWindow child that slides in with a staggered tween and a woosh sound. Choosing an enemy
 * stores it in ChallengeHelper.Opponent, slides the windows out, destroys the popup and opens the
 * consumable dialogue under the 2D UI root. A ChallengeDone that carries data spawns the challenge
 * display.
 */
using System.Collections;
using System.Collections.Generic;
using Evolution;
using Evolution.IndianHunter.Web;
using UnityEngine;

public class ChallengeModeBehaviour : PopUpBase 
{
    /// <summary>
    /// Prefab cloned once per opponent; it must carry EnemyWindowBehaviour and TweenPosition, since
    /// ShowEnemyPrefabs reads both without null checks.
    /// </summary>
    public GameObject EnemyWindow;
    public GameObject LoadingPrefab;
    public GameObject ChallengePrefab;
    public GameObject UseConsumbaleDialoguePrefab;
	
	public AudioClip woosh;
	
    [HideInInspector]
    public IHWebserviceManager.ChallengeUserData ActChallenger;
    private ChallengeDisplayManager cDM;
    /// <summary>
    /// Layout values in UI units: YTotalOffset moves the window row down, yOffset spaces windows
    /// horizontally when they appear and vertically in the hide tweens, and xOffset sets how far
    /// windows slide.
    /// </summary>
    public int YTotalOffset = 250;
    public int yOffset = 300;
    public int xOffset = 1000;
    /// <summary>
    /// Seconds; the loops wait half of this (0.175 by default) between one window's tween and the
    /// next.
    /// </summary>
    public float waitTime = 0.35f;
    /// <summary>
    /// Every spawned window in spawn order; the hide tweens use each window's index in this list to
    /// place it.
    /// </summary>
    private List<GameObject> _childButtons = new List<GameObject>();

    public override void SetDepth()
    {
    }

    protected override void Start()
    {
        // A nonzero IH_TUTORIALS_USE_DUMMY_OPP skips the web service entirely: no handlers are
        // attached, and only the local dummy windows appear.
        if (PlayerPrefs.GetInt("IH_TUTORIALS_USE_DUMMY_OPP", 0) == 0)
        {
            // Stats are fetched first; OnLevelStatsReceived then decides whether opponents are
            // requested at all.
            ChallengeHelper.GetUpdatedLevelStats(ChallengeHelper.LevelChallengedOn, OnLevelStatsReceived);
        }
        else
        {
            List<IHWebserviceManager.ChallengeUserData> dummyOpponents = CreateDummyOpponents(3);
            StartCoroutine(ShowEnemyPrefabs(dummyOpponents));
        }
        base.Start();
    }

    private void Init()
    {
        // Handlers are attached before GetOpponents, so a reply raised during that call is still
        // caught.
        IHWebserviceManager.Instance.ChallengersLoaded += HandleChallengersLoaded;
        IHWebserviceManager.Instance.ChallengeDone += HandleChallengeDone;

        IHWebserviceManager.Instance.GetOpponents(ChallengeHelper.LevelChallengedOn);
    }

    void OnDisable()
    {
        // OnDestroy repeats this detach, so the popup stops reacting to web service results as
        // soon as it is disabled.
        IHWebserviceManager.Instance.ChallengersLoaded -= HandleChallengersLoaded;
        IHWebserviceManager.Instance.ChallengeDone -= HandleChallengeDone;
    }

    void HandleChallengersLoaded(List<IHWebserviceManager.ChallengeUserData> obj)
    {
        StartCoroutine(ShowEnemyPrefabs(obj));
    }

    void HandleChallengeDone(IHWebserviceManager.ChallengeData data)
    {
        Debug.Log("Challenge Done Called");
        // A null result shows no challenge UI; it only runs HideLoadingScreen.
        if (data != null)
        {
            StartCoroutine(ShowChallengeUI(data));
        }
        else
        {
            StartCoroutine(HideLoadingScreen());
        }
    }

    /// <summary>
    /// Bound to the display manager's ChallengeDone in ShowChallengeUI when that event takes no
    /// arguments; it closes this popup.
    /// </summary>
    private void HandleChallengeDone()
    {
        Destroy(gameObject);
    }

    void OnConnectionError(string message)
    {
        Debug.LogError("CHALLENGEMODEBEHAVIOUR: " + message);
        Destroy(gameObject);
    }

    private void OnLevelStatsReceived()
    {
        // Without stats the popup closes and Init never runs, so no opponents are requested.
        if (ChallengeHelper.HasLevelStats())
        {
            Debug.Log("CHALLENGEMODEBEHAVIOUR: Player has level stats for " + ChallengeHelper.LevelChallengedOn);
            Init();
        }
        else
        {
            Debug.LogError("CHALLENGEMODEBEHAVIOUR: No level stats found for " + ChallengeHelper.LevelChallengedOn + ". Closing popup...");
            Destroy(gameObject);
            
        }
    }
    void OnDestroy()
    {
        IHWebserviceManager.Instance.ChallengersLoaded -= HandleChallengersLoaded;
        IHWebserviceManager.Instance.ChallengeDone -= HandleChallengeDone;

    }

    private IEnumerator HideLoadingScreen()
    {
        yield return null;
    }

    IEnumerator ShowLoadingScreen()
    {
        yield return null;
    }

    IEnumerator ShowChallengeUI(IHWebserviceManager.ChallengeData data)
    {
        // The prefab is spawned at -1000 on every axis, and its manager is then looked up by tag,
        // which returns the first tagged object found.
        Instantiate(ChallengePrefab, new Vector3(-1000, -1000, -1000), Quaternion.identity);
        cDM = GameObject.FindGameObjectWithTag("ChallengeDisplayManager").GetComponent<ChallengeDisplayManager>();
        cDM.Initialize(ActChallenger, data);
        cDM.ChallengeDone += HandleChallengeDone;

        // Show runs only after the loading screen coroutine has finished.
        yield return HideLoadingScreen();
        cDM.Show();
    }

    private IEnumerator ShowEnemyPrefabs(List<IHWebserviceManager.ChallengeUserData> obj)
    {
        // Requires at least one object tagged RadarCamera; indexing an empty result throws before
        // any window is made.
        UICamera ig = GameObject.FindGameObjectsWithTag("RadarCamera")[0].GetComponent<UICamera>();
        for (int i = 0; i < obj.Count; i++)
        {
            IHWebserviceManager.ChallengeUserData player = obj[i];
            // Under this popup, so the attack buttons find it and the windows go with it.
            GameObject button = NGUITools.AddChild(gameObject, EnemyWindow);
            _childButtons.Add(button);
            EnemyWindowBehaviour windBeh = button.GetComponent<EnemyWindowBehaviour>();
            
            windBeh.user = player;
            // Window i slides right by xOffset, starting from x = yOffset * i; with the defaults,
            // window 2 goes from (600, -250) to (1600, -250).
            button.GetComponent<TweenPosition>().to = new Vector3((yOffset * i) + xOffset, -YTotalOffset, 0);
            button.GetComponent<TweenPosition>().from = new Vector3((yOffset * i), -YTotalOffset, 0);
            // ResetToBeginning moves the window to the new from point before enabling starts the
            // tween, so each slide starts fresh.
            button.GetComponent<TweenPosition>().ResetToBeginning();
            button.GetComponent<TweenPosition>().enabled = true;

			NGUITools.PlaySound(woosh);

            // Staggers the windows by waitTime / 2 so they arrive one after another.
            yield return new WaitForSeconds(waitTime / 2);
        }
        yield return null;

    }

    /// <summary>
    /// Public entry to the slide-out; it ends with this popup destroyed and the consumable dialogue
    /// opened.
    /// </summary>
    public void Hide()
    {
        StartCoroutine(HideAndDestroy());
    }

    private IEnumerator HideAndDestroy()
    {
        int i = 0;
        foreach (GameObject g in _childButtons)
        {
            TweenPosition p = g.GetComponent<TweenPosition>();
            // Each window slides from x = 0 to xOffset + 1000 at a height that steps down per
            // index; with the defaults, window 1 moves from (0, -550) to (2000, -550).
            p.to = new Vector3(xOffset + 1000, -((yOffset * (_childButtons.IndexOf(g))) + YTotalOffset), 0);
            p.from = new Vector3(0, -((yOffset * (_childButtons.IndexOf(g))) + YTotalOffset), 0);
            p.ResetToBeginning();
            p.enabled = true;
            yield return new WaitForSeconds(waitTime / 2);
            i++;
        }
        // Destroy takes effect only after the current frame, so the next line still runs and opens
        // the dialogue.
        Destroy(gameObject);
        OnHideAndDestroyComplete();

    }

    private void OnHideAndDestroyComplete()
    {
     
        // The dialogue is parented to the object tagged 2D-UI-Root rather than to this popup, so
        // it remains after the popup is destroyed.
        NGUITools.AddChild(GameObject.FindWithTag("2D-UI-Root"), UseConsumbaleDialoguePrefab);
    }

    /// <summary>
    /// Same staggered slide as HideAndDestroy, but only to xOffset, and the popup is kept.
    /// </summary>
    private IEnumerator HideThem()
    {
        int i = 0;
        foreach (GameObject g in _childButtons)
        {
            TweenPosition p = g.GetComponent<TweenPosition>();
            p.to = new Vector3(xOffset, -((yOffset * (_childButtons.IndexOf(g))) + YTotalOffset), 0);
            p.from = new Vector3(0, -((yOffset * (_childButtons.IndexOf(g))) + YTotalOffset), 0);
            p.ResetToBeginning();
            p.enabled = true;
            yield return new WaitForSeconds(waitTime / 2);
            i++;
        }
    }

    void ChallengeUser(IHWebserviceManager.ChallengeUserData challengeUserData)
    {
        // The chosen opponent is stored in ChallengeHelper before the popup is torn down, so it
        // outlives this object.
        ChallengeHelper.Opponent = challengeUserData;
        // Both coroutines start in the same frame and run side by side.
        StartCoroutine(HideAndDestroy());
        StartCoroutine(ShowLoadingScreen());
    }

    /// <summary>
    /// Public entry for picking an opponent; it forwards to ChallengeUser.
    /// </summary>
    public void SelectEnemy(IHWebserviceManager.ChallengeUserData challengeUserData)
    {
        ChallengeUser(challengeUserData);
    }

    /// <summary>
    /// count must be at most 3, the length of names, or names[i - 1] goes out of range; every dummy
    /// gets the same equipment and 1000 feathers.
    /// </summary>
    List<IHWebserviceManager.ChallengeUserData> CreateDummyOpponents(int count)
    {
        List<IHWebserviceManager.ChallengeUserData> opps = new List<IHWebserviceManager.ChallengeUserData>();

        string[] names = { "Afraid of his wife", "Sleeps long", "Hunts nothing" };

        for (int i = 1; i < count + 1; i++)
        {
            // Random.Range with int bounds excludes the upper one, so clan is cast from 1, 2 or 3.
            IHWebserviceManager.ChallengeUserData testData = new IHWebserviceManager.ChallengeUserData()
            {
                name = names[i - 1],
                clan = (Clan)Random.Range(1, 4),
                attachedEquipment = new string[] {
                                                        "avatar_a_pants_all_08_01",
                                                        "avatar_a_shoes_com_02_02",
                                                        "avatar_a_chestprotect_com_04_01",
                                                        "avatar_a_hair_lak_07_01",
                                                        "avatar_a_headdress_all_05_01",
                                                        "avatar_a_shoulder_all_08_01",
                                                        "avatar_a_shield_all_07_01",
                                                        "avatar_a_pinny_all_07_01",
                                                        "avatar_a_quiver_all_03_01",
                                                        "avatar_a_warshirt_all_07_01",
                                                        "avatar_a_head_all_02_01",
                                                    },
                feathers = 1000,
            };
            opps.Add(testData);
            Debug.Log(testData);
        }
        return opps;
    }
}
