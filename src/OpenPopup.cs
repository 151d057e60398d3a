/*
 * On an NGUI click, adds a popup prefab under parent, or under the object tagged 2D-UI-Root when
 * parent is unset.
 */
using UnityEngine;
using Evolution.IndianHunter.Types;
using Evolution.Common;

public class OpenPopup : MonoBehaviour {

    public enum AnchorPosition { Top,Center,Bottom,Left,Right};

    public GameObject parent;
    public GameObject myPrefab;        
    public LevelID  levelToOpen;
    public AnchorPosition Orientation = AnchorPosition.Center;
    
    void OnClick ()
    {
        if(parent == null){
            GameObject uiRoot = GameObject.FindGameObjectWithTag("2D-UI-Root");
            parent = uiRoot;
        }
        GameObject go = NGUITools.AddChild(parent,myPrefab);

        // If the popup holds a ButtonLoadSceneBehaviour, its Scene is set to levelToOpen;
        // otherwise the popup opens unchanged.
        ButtonLoadSceneBehaviour loadBehaviour = go.GetComponentInChildren<ButtonLoadSceneBehaviour>();
        if(loadBehaviour != null) loadBehaviour.Scene = levelToOpen;
    }
}
