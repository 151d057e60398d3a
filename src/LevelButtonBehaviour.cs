/*
 * Drives a level-select button on the map. It hides the button until its unlock rule holds, counts
 * the harvestable items in its level that are ready or still running, and puts a highlight prefab
 * on the newest unlocked story level. Start calls Initialize once, which checks the rule and then
 * starts the TryUpdate coroutine. That loop re-reads ResourceManager, StateManager and PlayerPrefs
 * every two seconds, so later unlocks show up without a reload. Selecting the level opens a popup
 * under the tagged UI root and sends a tutorial action.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Evolution;
using Evolution.Common;
using Evolution.IndianHunter;
using Evolution.IndianHunter.GUI;
using Evolution.IndianHunter.Types;
using Evolution.IndianHunter.World.Resources;

public class LevelButtonBehaviour : MonoBehaviour {
    public LevelID Level;
    public bool unlockedFromStart = false;
    public LevelID RequiresCompletionOfLevel;
    public string RequiresConditionToUnlock;
    public bool UseCondition = false;
    public string HighlightPrefab;
    public GameObject PopupPrefab;
    public GameObject LevelLockedPopupPrefab;
    
    [HideInInspector] 
    public bool IsUnlocked;

    /// <summary>
    /// Cached results of the two unlock checks; both are read again on each coroutine tick.
    /// </summary>
    private bool _requiredLevelComplete;

    public Vector3 HighlightOffset = Vector3.zero;
    public Vector3 HighlightScale = Vector3.one;
    public Vector3 HighlightRotation = Vector3.zero;

    public int HarvestingItemCount = 0;
    public int CollectableItemsCount = 0;

    private GameObject highlight;
    private bool _conditionFullfilled;
	
	/// <summary>
	/// Formatted remaining time of the harvest in this level that finishes soonest, rewritten on
	/// each tick.
	/// </summary>
	public string ShortestHarvestingTimeString = "0h00m00s";

    public bool HasHarvestingItem {
        get { return HarvestingItemCount > 0; }
    }

    public bool HasSomethingToCollect {
        get { return CollectableItemsCount > 0; }
    }

    void Start() {
        Initialize();
    }

    private void Initialize() {
        if(!unlockedFromStart)
        {
            // The succeeded-state key is the level name prefixed with "IH_".
            _requiredLevelComplete = StateManager.LevelSucceededStates["IH_" + RequiresCompletionOfLevel];
			_conditionFullfilled = PlayerPrefs.GetInt(RequiresConditionToUnlock.ToString()) == 1;
            // The button counts as unlocked only when the required level succeeded and either the
            // PlayerPrefs flag is 1 or UseCondition is false. For example, with UseCondition false
            // and the level done, it is unlocked whatever the flag holds. Initialize only hides
            // the button; TryUpdate shows it again later.
            if(!(_requiredLevelComplete && (_conditionFullfilled || !UseCondition)))
            {
                gameObject.collider.enabled = false;
                gameObject.renderer.enabled = false;
            }
        }
        StartCoroutine(TryUpdate());
    }

    IEnumerator TryUpdate() {
        while(true)
        {
            // The wait comes first, so the counts and the highlight keep their defaults for the
            // first two seconds.
            yield return new WaitForSeconds(2f);
  
            List<HarvestableInfo> globals = ResourceManager.Instance.HarvestingItems;
            
            List<HarvestableInfo> resources = globals.FindAll(info => info.Level == Level).ToList();

            List<HarvestableInfo> collectable = resources.FindAll(info => info.ReadyToCollect).ToList();
            CollectableItemsCount = collectable.Count;
            
            List<HarvestableInfo> harvesting = resources.FindAll(info => info.IsHarvesting).ToList();
            HarvestingItemCount = harvesting.Count;
            
            // Starts at int.MaxValue, so when nothing is harvesting, that value is what gets
            // formatted.
            int shortestHString = int.MaxValue;
            foreach (HarvestableInfo info in harvesting) {
                if(shortestHString > ResourceManager.Instance.GetRemainingTime(info)) {
                    shortestHString = ResourceManager.Instance.GetRemainingTime(info);                    
                }
            }
            ShortestHarvestingTimeString = EvoUIHelper.GetEVOTimeStringFromSeconds(shortestHString);    

            _conditionFullfilled = PlayerPrefs.GetInt(RequiresConditionToUnlock.ToString()) == 1;
		
            // Same rule as in Initialize, but this branch also turns the collider and renderer
            // back on once the rule holds.
            if(!unlockedFromStart)
            {
                _requiredLevelComplete = StateManager.LevelSucceededStates[ "IH_" + RequiresCompletionOfLevel];
                if(!(_requiredLevelComplete && (_conditionFullfilled || !UseCondition)))
                {
                    gameObject.renderer.enabled = false;
                    gameObject.collider.enabled = false;
                }
                else{
                    gameObject.collider.enabled = true;
                    gameObject.renderer.enabled = true;
                }
            }
           
			_conditionFullfilled = PlayerPrefs.GetInt(RequiresConditionToUnlock.ToString()) == 1;
			
            // Only the button of the last unlocked story level gets a highlight, and only if its
            // condition is met or unused. Every other case falls through to the destroy below.
            if(Level == StateManager.LevelSucceededStates.GetLastDeblockedStoryLevel())
            {
                if(_conditionFullfilled == true || UseCondition == false)
                {
                    if(highlight == null)
                    {
                        Object prefab =  Resources.Load("Prefabs/" + HighlightPrefab);
                        if(prefab == null)
                        {
                            Debug.Log("Unable to find prefab at path: Prefabs/"  + HighlightPrefab);
                            // A missing prefab skips this tick and is tried again two seconds
                            // later.
                            continue;
                        }
                        highlight = GameObject.Instantiate(prefab) as GameObject;
                        highlight.transform.parent = transform;
                        // The transform is reset first, then the inspector rotation, offset and
                        // scale are applied in local space under the button.
                        highlight.transform.Reset();
                        highlight.transform.localRotation = Quaternion.Euler(HighlightRotation);
                        highlight.transform.localPosition = HighlightOffset;
                        highlight.transform.localScale = HighlightScale;
                    }
                    // Skips the destroy below so the existing highlight is kept.
                    continue;
                }
            }
            if(highlight != null)
            {
                Destroy(highlight);
            }
        }
    }

    private void InstantiatePopup(GameObject prefab) {
        GameObject uiRoot = GameObject.FindGameObjectWithTag("2D-UI-Root");
        GameObject go = NGUITools.AddChild(uiRoot, prefab);
        LevelPopupViewController popup = go.GetComponent<LevelPopupViewController>();
        // The description key follows the pattern "IH_" + level name + "_DescKey".
        popup.Initialize(Level, "IH_" + Level + "_DescKey");
    }
    
    public void OnLevelSelection() {
        InstantiatePopup(PopupPrefab);
        // Tells the TUTORIAL channel that this level was chosen, with its name and an Active
        // state.
        ActionData data = new ActionData(this, Level.ToString(), ActionState.Active, null);
        data.Send("TUTORIAL");
    }
}
