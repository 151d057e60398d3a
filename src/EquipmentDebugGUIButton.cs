/*
 * Switches the active UI to the equipment debug screen when clicked; setting StateManager.ActiveUI
 * is all OnClick does.
 */
using Evolution.IndianHunter;
using UnityEngine;

#pragma warning disable 0168 // variable declared but not used.
#pragma warning disable 0219 // variable assigned but not used.
#pragma warning disable 0414 // private field assigned but not used.

public class EquipmentDebugGUIButton : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }


    void OnClick()
    {
        StateManager.ActiveUI = Evolution.IndianHunter.GUI.UIState.EquipmentDebugGUI;
    }
}
