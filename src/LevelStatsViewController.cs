/*
 * Level stats popup. Init hides both this popup and the level popup, then asks ChallengeHelper for
 * updated stats. When they arrive, the score strings are filled and the stored feather count is
 * read from the web service. Feather sprites are then built into the grid and the popup becomes
 * visible. OnConfirm shows the level popup again and destroys this one, while Dismiss destroys
 * both.
 */
using UnityEngine;
using System;
using Evolution.IndianHunter;
using Evolution.IndianHunter.Types;
using Evolution.IndianHunter.GUI;
using Evolution.IndianHunter.Web;

public class LevelStatsViewController : PopUpBase
{
    public string LevelKeyName
    {
        get;
        private set;
    }

    public string FeatherTexturePath;
    public UIGrid Feathers;

    public string HuntPoints
    {
        get; private set;
    }
    public string MiscPoints
    {
        get;
        private set;
    }

    public string TrackPoints
    {
        get;
        private set;
    }

    public string Overall
    {
        get; private set;
    }

    public string FeatherPoints
    {
        get;
        private set;
    }

    public string TimePoints
    {
        get;
        private set;
    }
    public string BestRunPoints
    {
        get;
        private set;
    }

    private LevelID _level;
    private GameObject _levelPopup;

    public void Init(LevelID level, GameObject levelPopup)
    {
        // The popup stays hidden until the stats and feather data have arrived.
        gameObject.SetActive(false);
        _level = level;
        _levelPopup = levelPopup;
        _levelPopup.SetActive(false);
        // For example, a level whose name is "Abc" gets the key name "IH_ABC".
        LevelKeyName = "IH_" + level.ToString().ToUpper();
        ChallengeHelper.GetUpdatedLevelStats(level, OnLevelStatsReceived);
    }

    public void OnConfirm()
    {
        _levelPopup.SetActive(true);
        Destroy(gameObject);
    }

    private void OnLevelStatsReceived()
    {
        HuntPoints = ChallengeHelper.GetStatValue(ChallengeHelper.IHStat.LevelHuntPoints).ToString();
        MiscPoints = ChallengeHelper.GetStatValue(ChallengeHelper.IHStat.LevelMiscPoints).ToString();
        TrackPoints = ChallengeHelper.GetStatValue(ChallengeHelper.IHStat.LevelTrackPoints).ToString();
        Overall = ChallengeHelper.GetStatValue(ChallengeHelper.IHStat.LevelOverallPoints).ToString();
        FeatherPoints = ChallengeHelper.GetStatValue(ChallengeHelper.IHStat.LevelFeatherPoints).ToString();
        TimePoints = ChallengeHelper.GetStatValue(ChallengeHelper.IHStat.LevelTimerPoints).ToString();
        BestRunPoints = ChallengeHelper.GetStatValue(ChallengeHelper.IHStat.LevelBestRunPoints).ToString();

        // This reads the same key that HighscoreViewController writes after a level, which holds
        // the best feather count.
        IHWebserviceManager.Instance.GetValue("IH_" + _level.ToString().ToUpper() + "_FEATHERS", "LEVELSTATES", OnFeatherPointsReceived);
    }

    private void OnFeatherPointsReceived(IHWebserviceManager.KeyStorePair keyStorePair)
    {
        // No stored value means the level was never scored; the popup is shown with no feathers.
        if(keyStorePair.Value == null) {
            gameObject.SetActive(true);
            return;
        }

        int feathers;
        // If parsing fails, feathers is left at 0, so no sprites are built.
        Int32.TryParse(keyStorePair.Value, out feathers);
        Debug.Log("Feathers: " + feathers);

        Texture featherTexture = Resources.Load<Texture>(FeatherTexturePath);
        // When the texture is missing, the method returns before SetActive(true), so the popup
        // stays hidden.
        if(featherTexture == null)
        {
            Debug.LogError("Unable to find texture for feather at path: " + FeatherTexturePath);
            return;
        }

        // A template is set up once, cloned once per feather, and then destroyed. It is never
        // added to the grid, so destroying it after Reposition does not affect the layout.
        GameObject tempGameObject = new GameObject("Feather", new Type[] { typeof(UITexture) });
        UITexture uiTexture = tempGameObject.GetComponent<UITexture>() as UITexture;
        uiTexture.mainTexture = featherTexture;
        uiTexture.SetDimensions(56, 56);
        uiTexture.transform.rotation  = Quaternion.Euler(0f,0f,30f);
        // Depth 101 sets where the feather sprites sort among this popup's widgets.
        uiTexture.depth = 101;

        for (int i = 0; i < feathers; i++)
        {
            GameObject instantiatedFeather = (GameObject)Transform.Instantiate(tempGameObject);

            Feathers.AddChild(instantiatedFeather.transform);

            instantiatedFeather.transform.localScale = Vector3.one;
        }

        Feathers.Reposition();
        Destroy(tempGameObject);

        gameObject.SetActive(true);
    }

   

    public override void Dismiss()
    {
        // The level popup is destroyed as well, so dismissing leaves neither popup behind.
        if (_levelPopup != null)
        {
            Destroy(_levelPopup);
        }
        base.Dismiss();
    }
}
