/*
 * On click, finds the ok popup window by name and deactivates it.
 */
using UnityEngine;
using Evolution;

public class Close_Window : MonoBehaviour 
{
    void OnClick()
    {
        GameObject okWindow = GameObject.Find("ok_popupwindow");
        NGUITools.SetActive(okWindow, false);
    }


}
