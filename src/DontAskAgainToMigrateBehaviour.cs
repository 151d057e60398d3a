/*
 * Click handler component whose Start and OnClick are both empty.
 */
using UnityEngine;
using Evolution.IndianHunter.Web;

public class DontAskAgainToMigrateBehaviour : MonoBehaviour 
{
	
    void Start() 
    {
	}

    void OnClick()
    {
    }

}
