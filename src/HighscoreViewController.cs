/*
 * Fills the score screen's text properties from the level state, picks a character image by
 * feather count and puts one feather sprite per feather into a grid, all during Awake. If the
 * resource panel is unlocked or developer view is on, it then reads the level's stored feather
 * count from the web service and stores the higher of the old and new counts. After that store or
 * add answers, the resources for the newly reached feather range are granted to ResourceManager
 * and shown as green "+n" labels. The resource labels start at "0" and change only for rewarded
 * types. OnContinue and OnRepeatLevel leave for the map or reload the current level.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Evolution;
using Evolution.IndianHunter;
using Evolution.IndianHunter.World.Resources;
using Evolution.IndianHunter.Types;
using Evolution.IndianHunter.Web;

public class HighscoreViewController : MonoBehaviour
{

    public UITexture Chayton;
    public Texture2D FeatherTex;
    public UIGrid Feathers;
    public GameObject ResourcePanel;
    public string Overall 
    {
        get;
        private set;
    }

    public string FeatherPoints
    {
        get;
        private set;
    }

    public string TimerPoints
    {
        get;
        private set;
    }

    public string HuntPoints
    {
        get;
        private set;
    }

    public string TrackPoints
    {
        get;
        private set;
    }

    public string MiscPoints
    {
        get;
        private set;
    }

    public string WoodCount
    {
        get;
        private set;
    }

    public string SkinCount
    {
        get;
        private set;
    }

    public string FoodCount
    {
        get;
        private set;
    }
    public string BoneCount
    {
        get;
        private set;
    }
    public string BeaverCount
    {
        get;
        private set;
    }

    void Awake()
    {
        // Init must run first: it resets the resource labels to "0" before any reward callback
        // overwrites some of them.
        Init();
        UpdateModelView();
    }


    private void Init()
    {
        WoodCount = "0";
        SkinCount = "0";
        FoodCount = "0";
        BoneCount = "0";
        BeaverCount = "0";
    }

    private void UpdateModelView()
    {
        // Every score value is turned into a string once, at Awake; later changes to LevelStates
        // are not reflected here.
        Overall = StateManager.LevelStates.Points.ToString();
        FeatherPoints = StateManager.LevelStates.FeatherPoints.ToString();
        TimerPoints = StateManager.LevelStates.TimerPoints.ToString();
        HuntPoints = StateManager.LevelStates.HuntPoints.ToString();
        TrackPoints = StateManager.LevelStates.TrackPoints.ToString();
        MiscPoints = StateManager.LevelStates.MiscPoints.ToString();

        LoadChaytonImage();
        LoadFeathers();
        UpdateResources();
    }

    private void LoadChaytonImage()
    {
        int numberOfStarsForImage = StateManager.LevelStates.Feathers;
        
        string chaytonImagePath = "UI/";

        // Feather counts map to one of three images. For example, 4 feathers gives
        // "UI/Chayton-3-Federn". A count outside 0–5 matches no case, so the path stays "UI/".
        switch (numberOfStarsForImage)
        {
            case 0:
            case 1:
            case 2:
                chaytonImagePath += "Chayton-1-Feder";
                break;
            case 3:
            case 4:
            chaytonImagePath += "Chayton-3-Federn";
                break;
            case 5:
                chaytonImagePath += "Chayton-5-Federn";
                break;
        }

        try
        {
            Chayton.mainTexture = Resources.Load<Texture>(chaytonImagePath);
        }
        catch (Exception)
        {
            Debug.LogWarning("Unable to load image at path: ");
        }
    }

    private void LoadFeathers()
    {
        // Without the texture, no feathers are drawn, but UpdateModelView still goes on to
        // UpdateResources.
        if (FeatherTex == null)
        {
            Debug.LogError("Feather texture is missing. Add to prefab.");
            return;
        }
        int feathers = StateManager.LevelStates.Feathers;

        // A single template object is set up once with the sprite, a 56×56 size, a 30° tilt and
        // depth 2. It is cloned once per feather and destroyed after the loop.
        GameObject tempGameObject = new GameObject("Feather", new Type[] { typeof(UITexture) });
        UITexture uiTexture = tempGameObject.GetComponent<UITexture>();
        uiTexture.mainTexture = FeatherTex;
        uiTexture.SetDimensions(56, 56);
        uiTexture.transform.rotation  = Quaternion.Euler(0f,0f,30f);
        uiTexture.depth = 2;
        // With zero or fewer feathers the loop does not run and the grid stays empty.
        for (int i = 0; i < feathers; i++)
        {
            GameObject instantiatedFeather = (GameObject)Transform.Instantiate(tempGameObject);

            Feathers.AddChild(instantiatedFeather.transform);

            // Reparenting keeps the world scale, so the local scale is reset to one after
            // AddChild.
            instantiatedFeather.transform.localScale = Vector3.one;
        }
        // Only the template is destroyed; the clones are already children of the grid.
        Destroy(tempGameObject);

        // Lays out the newly added children in grid order.
        Feathers.Reposition();
    }

    /// <summary>
    /// Reads the feather count last stored on the server for this level, saves the higher count and
    /// hands both to GiveUserRewards. The panel stays hidden unless it is unlocked in PlayerPrefs
    /// or the developer view is on.
    /// </summary>
    private void UpdateResources()
    {
        // If the user hasn't unlocked this and he's not in dev-mode:
        // Hide panel
        if(PlayerPrefs.GetInt("IH_RESOURCE_PANEL_UNLOCKED", 0)==0 && !StateManager.DeveloperViewEnabled)
        {
            // When hidden, no web request is made, so no rewards are granted from this screen.
            ResourcePanel.SetActive(false);
            return;
        }

        // Get last feather-count for this level from webserver
        IHWebserviceManager.Instance.GetValue("IH_" + StateManager.LevelStates.Level.LevelID.ToString().ToUpper() + "_FEATHERS", "LEVELSTATES", delegate(IHWebserviceManager.KeyStorePair keyValuePair)
        {

            // The current count is read when the response arrives, not when the request is sent.
            int newFeatherCount = StateManager.LevelStates.Feathers;
            // Stays 0 when there is no stored value, so on a first clear every feather counts as
            // new.
            int oldFeatherCount = 0;

            // A null value means no key exists yet for this level, and that case goes to AddValue
            // below.
            if (keyValuePair.Value != null)
            {
                // If the stored text does not parse, nothing is stored and no rewards are given,
                // but the panel is still shown below.
                bool success = Int32.TryParse(keyValuePair.Value, out oldFeatherCount);
                if (success)
                {
                    // Store the new one
                    IHWebserviceManager.Instance.StoreValue("IH_" + StateManager.LevelStates.Level.LevelID.ToString().ToUpper() + "_FEATHERS", Math.Max(newFeatherCount, oldFeatherCount).ToString(), "LEVELSTATES", true, delegate(string str)
                    {
                        // For example, old 2 and new 4 stores 4 and calls GiveUserRewards(4, 2).
                        // Old 4 and new 2 keeps 4, and GiveUserRewards(2, 4) returns without
                        // rewards.
                        GiveUserRewards(newFeatherCount, oldFeatherCount);
                    });

                }


            }
            else
            {
                // There was no previous number of feathers
                IHWebserviceManager.Instance.AddValue("IH_" + StateManager.LevelStates.Level.LevelID.ToString().ToUpper() + "_FEATHERS", newFeatherCount.ToString(), "LEVELSTATES", delegate(IHWebserviceManager.KeyStorePair pair)
                {
                    // oldFeatherCount is 0 here, so rewards cover the range from 0 up to the new
                    // count.
                    GiveUserRewards(newFeatherCount, oldFeatherCount);
                });
            }

            // The panel is shown as soon as the read returns, whether or not the store or add
            // callback has run yet.
            ResourcePanel.SetActive(true);

        });
    }


    /// <summary>
    /// Grants only the rewards between the previous best and the new feather count, so repeating a
    /// level with no more feathers gives nothing.
    /// </summary>
    private void GiveUserRewards(int newFeatherCnt, int prevFeatherCnt)
    {
        // Getting the feathers from storeValue is async
        if (newFeatherCnt <= 0)
        {
            return; // just in case the answer takes a very long time (gathering feathers took longer then it took to load highscore-scene)
        }

        // Equal counts also return, since the difference of 0 fails the check.
        if(newFeatherCnt-prevFeatherCnt <= 0)
        {
            return; // even if you got skin from webserver it doesn't matter since you've already had it earlier
        }

        Level level = StateManager.LevelStates.Level;
        
        if (level == null)
        {
            Debug.LogError("HIGHSCOREVIEWCONTROLLER: Level was null");
            return;
        }


 
        // Rewards are looked up for this level over the span from the previous to the new feather
        // count.
        var levelRewards  = StateManager.LevelRewards.Get(level.LevelID, prevFeatherCnt, newFeatherCnt);

        if (levelRewards == null)
        {
            Debug.LogError("HIGHSCOREVIEWCONTROLLER: Resources are null");
            return;
        }

        // For each gained level-resource: Get rewarded with those
        foreach (KeyValuePair<ResourceType, int> gainedReward in levelRewards)
        {
            ResourceType gainedResourceType = gainedReward.Key;

            switch (gainedResourceType)
            {
                case ResourceType.Wood:
                    // NGUI colour markup wraps a signed number. For example, a value of 3 becomes
                    // "[00FF00]+3[-]", and −2 would become "[00FF00]-2[-]".
                    WoodCount = string.Format("[00FF00]{0}[-]", gainedReward.Value.ToString("+#;-#"));
                    break;
                case ResourceType.Skin:
                    SkinCount = string.Format("[00FF00]{0}[-]", gainedReward.Value.ToString("+#;-#"));
                    break;
                case ResourceType.Food:
                    FoodCount = string.Format("[00FF00]{0}[-]", gainedReward.Value.ToString("+#;-#"));
                    break;
                case ResourceType.Bone:
                    BoneCount = string.Format("[00FF00]{0}[-]", gainedReward.Value.ToString("+#;-#"));
                    break;
                case ResourceType.BeaverSkin:
                    BeaverCount = string.Format("[00FF00]{0}[-]", gainedReward.Value.ToString("+#;-#"));
                    break;
                // Types without a label are still added to ResourceManager below.
                default:
                    break;
            }

            // Each reward pair is added to the player's resources, whether or not it has a label
            // here.
            ResourceManager.Instance.AddResource(gainedResourceType, gainedReward.Value);
        }
    }

    public void OnContinue()
    {
        // Clears the active UI before loading the map, then starts the map music.
        StateManager.ActiveUI = Evolution.IndianHunter.GUI.UIState.Undefined;
        StateManager.LoadLevel(Level.Map, true);
        MusicPlayer.Instance.playTitle("IH:Sound:Map", 0);
    }

    public void OnRepeatLevel()
    {
        // Reloads the same level that produced this score.
        StateManager.LoadLevel(StateManager.LevelStates.Level, true);
    }
}
