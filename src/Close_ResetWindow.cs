/*
 * On click, finds the reset popup window by its scene name and deactivates it.
 */
using UnityEngine;
using Evolution;

public class Close_ResetWindow : MonoBehaviour 
{
    void OnClick()
    {
        GameObject resetWindow = GameObject.Find("reset_popupwindow");
        NGUITools.SetActive(resetWindow, false);

    }
}
