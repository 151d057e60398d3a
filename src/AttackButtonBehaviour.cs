/*
 * Button handler that picks the enemy shown in its window as the challenge opponent and announces
 * the choice on the tutorial channel.
 */
using Evolution;
using Evolution.Common;
using Evolution.IndianHunter.World;
using UnityEngine;
using Evolution.IndianHunter.Web;

public class AttackButtonBehaviour : MonoBehaviour
{
	void Start()
	{
	}

    void Update()
    {
        
    }

    /// <summary>
    /// Needs a ChallengeModeBehaviour and an EnemyWindowBehaviour above this button in the
    /// hierarchy. The opponent is stored in the static ChallengeHelper.Opponent before SelectEnemy
    /// receives it.
    /// </summary>
    public void OnClick()
    {
        Debug.Log("Challenging User...");
        ChallengeModeBehaviour behaviour = transform.GetComponentInParents<ChallengeModeBehaviour>();
        ChallengeHelper.Opponent = transform.GetComponentInParent<EnemyWindowBehaviour>().user;
        behaviour.SelectEnemy(ChallengeHelper.Opponent);

        // ActivateTutorialTrigger components whose ActionIdentifier is "OPPONENT_SELECTED" react
        // to this message.
        ActionData data = new ActionData(this, "OPPONENT_SELECTED");
        data.Send("TUTORIAL");
    }
}
