/*
 * Writes one field of an opponent into this object's UILabel every frame, chosen by ValueToSet.
 * The opponent comes from an EnemyWindowBehaviour found among its parents, or is a new empty
 * ChallengeUserData when none is found.
 */
using Evolution.Common;
using Evolution.IndianHunter.Web;
using UnityEngine;

public class HighscoreUserInfoBehaviour : MonoBehaviour
{
    /// <summary>
    /// Only Name, FeatherOdds and Equipment change the label in Update; the other values do
    /// nothing.
    /// </summary>
    public enum HighscoreUserInfo
    {
        Name,
        Picture,
        OverallPoints,
        FeatherPoints,
        MiscPoints,
        HuntPoints,
        TrackPoints,
        InfoPoints,
        FeatherOdds,
        This,
        Equipment,
        None
    }

    public HighscoreUserInfo ValueToSet = HighscoreUserInfo.None;

    private IHWebserviceManager.ChallengeUserData user;

    // Use this for initialization
    void Start()
    {
        // Read once in Start; if no window is found, the defaults of a new ChallengeUserData are
        // used.
        if ( transform.GetComponentInParents<EnemyWindowBehaviour>() )
            user = transform.GetComponentInParents<EnemyWindowBehaviour>().user;
        else
            user = new IHWebserviceManager.ChallengeUserData();
    }

    // Update is called once per frame
    void Update()
    {
        switch (ValueToSet)
        {
            case HighscoreUserInfo.Name:
                // Needs a UILabel on this object; GetComponent runs every frame.
                GetComponent<UILabel>().text = user.name;
                break;
            case HighscoreUserInfo.Picture:
                break;
            case HighscoreUserInfo.This:
                break;

            case HighscoreUserInfo.InfoPoints:
                break;
            case HighscoreUserInfo.FeatherPoints:
                break;
            case HighscoreUserInfo.HuntPoints:
                break;
            case HighscoreUserInfo.OverallPoints:

                break;
            case HighscoreUserInfo.TrackPoints:

                break;
            case HighscoreUserInfo.MiscPoints:

                break;
            case HighscoreUserInfo.FeatherOdds:
                GetComponent<UILabel>().text = user.feathers.ToString();
                break;
            case HighscoreUserInfo.Equipment:
                // Equipment also shows the feather count.
                GetComponent<UILabel>().text = user.feathers.ToString();
                break;
            case HighscoreUserInfo.None:
                break;
            default:
                break;
        }
    }
}
