/*
 * Shows the logged-in player's name, feather count and rank portrait once the web service returns
 * user data. It also unlocks avatar items earned by rank and feathers. Awake requests the data and
 * hides the object. The callback fills the view and grants unlocks, and only then shows it. A
 * static flag set in OnDestroy makes a late callback return early.
 */
using Evolution.IndianHunter.Web;
using UnityEngine;
using Evolution.IndianHunter;
using Evolution.IndianHunter.Types;

public class PlayerInfoViewController : MonoBehaviour
{
    #region Class Members

    public UILabel Name;
    public UILabel Feathers;
    public UITexture PlayerImage;

    [HideInInspector]
    public string RankNameKey = string.Empty;
    public string ClanNameKey = string.Empty;
    /// <summary>
    /// Static, so every instance shares it; Awake clears it again for each new view.
    /// </summary>
    private static bool _destroyed = false;

    #endregion

    #region Methods 
    #region Unity Methods
    private void Awake()
    {
        IHWebserviceManager.Instance.GetUserData(OnUserDataReceived);
        // Stays hidden until OnUserDataReceived has filled every field.
        gameObject.SetActive(false);
        _destroyed = false;
    }



    /// <summary>
    /// Joins the clan's enum name and a class suffix, so a Chief yields "UI/Ranking/" + clan +
    /// "_chief"; an unlisted class leaves the suffix empty.
    /// </summary>
    private string GetImagePath(Clan clan, RankingClass rankingClass)
    {
        string clanPath = "UI/Ranking/" + clan + "_";
        string classPath = string.Empty;
        switch(rankingClass)
        {
            case RankingClass.Gatherer: classPath = "gatherer"; break;
            case RankingClass.Scout: classPath = "scout"; break;
            case RankingClass.Hunter: classPath = "hunter"; break;
            case RankingClass.Warrior: classPath = "warrior"; break;
            case RankingClass.MedicineMan: classPath = "medicine_man"; break;
            case RankingClass.Chief: classPath = "chief"; break;
        }

        return clanPath + classPath;
    }

    void OnDestroy()
    {
        _destroyed = true;
    }

    #endregion

    #region Delgate Handlers

    private void OnUserDataReceived(IHWebserviceManager.LoginData loginData)
    {
        if(_destroyed)
        { return; }

        try
        {
            Name.text = loginData.Name;
            Clan clan = (Clan)loginData.ClanId;
            int feathers;
            // A non-numeric string leaves feathers at 0, so rank and unlocks are computed for zero
            // while the label shows the raw string.
            int.TryParse(loginData.Feathers, out feathers);
            RankingClass rankingClass = IHWebserviceManager.Instance.GetRankingClassFromFeathers(feathers);

            CheckUnlockConditions(rankingClass, feathers);

            Feathers.text = loginData.Feathers;
            PlayerImage.mainTexture = (Texture) Resources.Load(GetImagePath(clan, rankingClass));
            // MedicineMan, for example, gives "IH_RANK_MEDICINEMAN".
            RankNameKey = string.Format("IH_RANK_{0}", rankingClass.ToString().ToUpper());
            ClanNameKey = "IH_" + clan.ToString().ToUpper();
            gameObject.SetActive(true);
        }
        catch(System.Exception)
        {
            // Any failure while filling the view hides it rather than showing partial data.
            if(gameObject != null)
            {
                gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Runs on every data callback, so items already granted are added again; Gatherer matches no
    /// case and gets no headdress.
    /// </summary>
    private void CheckUnlockConditions(RankingClass rank, int feathers)
    {
        switch(rank)
        {
            case RankingClass.Hunter:
                IHWebserviceManager.Instance.Inventory.AddUnlockedItem("avatar_a_headdress_all_01_01");
                break;
            case RankingClass.Warrior:
                IHWebserviceManager.Instance.Inventory.AddUnlockedItem("avatar_a_headdress_all_08_01");
                break;
            case RankingClass.MedicineMan:
                IHWebserviceManager.Instance.Inventory.AddUnlockedItem("avatar_a_headdress_all_09_01");
                break;
            case RankingClass.Chief:
                IHWebserviceManager.Instance.Inventory.AddUnlockedItem("avatar_a_headdress_all_05_01");
                break;
            case RankingClass.Scout:
                IHWebserviceManager.Instance.Inventory.AddUnlockedItem("avatar_a_headdress_all_11_01");
                break;
        }

        // Thresholds are strict and cumulative: 1100 feathers unlocks only this shield, 2500
        // unlocks all four items.
        if(feathers > 1050)
        {
            IHWebserviceManager.Instance.Inventory.AddUnlockedItem("avatar_a_shield_all_04_01");
        }

        if (feathers > 1150)
        {
            IHWebserviceManager.Instance.Inventory.AddUnlockedItem("avatar_a_shoulder_all_02_01");
        }

        if (feathers > 2100)
        {
            IHWebserviceManager.Instance.Inventory.AddUnlockedItem("avatar_a_shield_all_07_01");
        }

        if (feathers > 2400)
        {
            IHWebserviceManager.Instance.Inventory.AddUnlockedItem("avatar_a_warshirt_all_09_01");
        }
    }
    #endregion
    #endregion
}
