/*
 * Closes the welcome screen on confirm by switching StateManager.ActiveUI to the map; that
 * assignment is all OnConfirm does.
 */
using Evolution;
using Evolution.IndianHunter;
using Evolution.IndianHunter.GUI;
using Evolution.IndianHunter.Types;
using Evolution.IndianHunter.Web;
using Evolution.IndianHunter.World.Resources;
using UnityEngine;

#pragma warning disable 0168 // variable declared but not used.
#pragma warning disable 0219 // variable assigned but not used.
#pragma warning disable 0414 // private field assigned but not used.

public class WelcomeScreenBehaviour : MonoBehaviour
{
    public void OnConfirm()
    {
        StateManager.ActiveUI = UIState.Map;
    }
}
