using UnityEngine;
using Evolution.IndianHunter.Web;
using Evolution.IndianHunter.Cache;

/// <summary>
/// Click handler with no behaviour yet.
/// </summary>
public class DontAskAgainToMigrateBehaviour : MonoBehaviour 
{
	
    void Start() 
    {
	}

    void OnClick()
    {
    }

}
