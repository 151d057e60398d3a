/*
 * Fills one opponent window's labels and portrait from user when the window starts.
 */
using Evolution.IndianHunter.Web;
using UnityEngine;

public class EnemyWindowBehaviour : MonoBehaviour 
{

    /// <summary>
    /// Must be set before Start runs; ChallengeModeBehaviour assigns it right after creating the
    /// window.
    /// </summary>
    public IHWebserviceManager.ChallengeUserData user;

    public UILabel FeatherOds;
    public UILabel PlayerName;
    public UILabel OverAllPoints;
    public UITexture Portrait;

	// Use this for initialization
	void Start () {
        FeatherOds.text = user.feathers.ToString();
        PlayerName.text = user.name;
	    // The points label shows the opponent's rank.
	    OverAllPoints.text = user.rank.ToString();
	    Debug.Log("UI/Ranking/" + user.clan + "_portrait");
        // The portrait is loaded from Resources by clan name; when nothing loads, mainTexture is
        // set to null.
        Portrait.mainTexture = Resources.Load("UI/Ranking/" + user.clan + "_portrait") as Texture;
	}	
}
