/*
 * Displays resource amounts through a list of ResourceView widgets, with a static cache of counts
 * that outlives each panel so a new panel can reconcile it with ResourceManager. Counts arrive
 * through ResourcesLoaded, or straight away in Start if already loaded; ResourceCountChanged
 * events then update the views by difference and then the cache. Visibility depends on a stored
 * unlock flag, a TUTORIAL action that unlocks the panel, and MISC view events, with the main menu
 * showing it only in regions.
 */
using System.Collections.Generic;
using System.Linq;
using Evolution;
using Evolution.IndianHunter;
using Evolution.IndianHunter.GUI;
using Evolution.IndianHunter.Types;
using Evolution.IndianHunter.World.Resources;
using UnityEngine;

public class ResourcePanelViewController : MonoBehaviour
{
    /// <summary>
    /// Shared by all panels and kept after one is destroyed; null until counts are first read.
    /// </summary>
    public static Dictionary<ResourceType, int> _resources;
    public List<ResourceView> view;
    private bool _locked;

    private void Start()
    {
        Debug.Log("StartingResourcePanel");
        EvoApplication.ActionChannels["MISC"].Add(OnViewDidAppear);
        ResourceManager.Instance.ResourceCountChanged += OnValueChanged;
        ResourceManager.Instance.ResourcesLoaded += OnResourcesLoaded;
        System.Console.WriteLine("Invalidating Resource Manager");
        // A first panel copies counts only if they are already loaded and otherwise waits for
        // ResourcesLoaded; a later panel reconciles the cached counts before calling Invalidate.
        if(_resources == null)
        {
            if(ResourceManager.Instance.AreResourcesLoaded)
            {
                _resources = ResourceManager.Instance.Resources;
                InitView();
                CheckResourceCount();
            }
        }
        else
        {
            CheckResourceCount();
            ResourceManager.Instance.Invalidate();
        }

        // In developer view the panel skips locking and keeps its current visibility.
        if(StateManager.DeveloperViewEnabled) return;
        
        if(PlayerPrefs.GetInt("IH_RESOURCE_PANEL_UNLOCKED", 0) == 1)
        {
            gameObject.SetActive(true);
        }
        else
        {
            // A locked panel stays hidden until the TUTORIAL channel sends ENABLE_RESOURCE_PANEL.
            gameObject.SetActive(false);
            _locked = true;
            EvoApplication.ActionChannels["TUTORIAL"].Add(OnActionDataReceived);
        }
        
        if(gameObject.activeSelf)
        {
            DoRegionOrMainMenuCheck();
        }
    }

    private void OnViewDidAppear(ActionData data)
    {
        //filter out UIState views but not StateController
        if (!(data.Sender is StateContainer)) return;
        Debug.Log("Data name: " + data.Name);
        if (data.Name == UIState.MainMenu.ToString())
        {
            DoRegionOrMainMenuCheck();
        }
        else
        {
            // Already visible or still locked panels skip the recount, so only a panel becoming
            // visible catches up on missed changes.
            if(gameObject.activeSelf || _locked) return;
            gameObject.SetActive(true);
            CheckResourceCount();
        }
    }

    private void OnResourcesLoaded()
    {
        _resources = ResourceManager.Instance.Resources;
        InitView();
    }

    private void OnActionDataReceived(ActionData data)
    {
        if (data.Name == "ENABLE_RESOURCE_PANEL")
        {
            _locked = false;
            gameObject.SetActive(true);
        }
    }

    private void OnEnable()
    {
        Debug.Log("Resource panel enabled");
    }

    private void OnDestroy()
    {
        EvoApplication.ActionChannels["TUTORIAL"].Remove(OnActionDataReceived);
        EvoApplication.ActionChannels["MISC"].Remove(OnViewDidAppear);
        ResourceManager.Instance.ResourceCountChanged -= OnValueChanged;
        ResourceManager.Instance.ResourcesLoaded -= OnResourcesLoaded;
    }

    private void OnValueChanged(ResourceType type, int prevAmount, int newAmount)
    {
        // The view gets the old cached value and the difference before the cache moves; for prev 3
        // and new 7 the view receives 3 and 4, and then the cache becomes 7.
        int changeAmount = newAmount - prevAmount;
        UpdateView(type, changeAmount);
        UpdateLocalCopy(type, changeAmount);

        Debug.Log("<color=green>ResourcePanelViewController::OnValueChanged(): " +
                  "Resource " + type +
                  " has changed its value from " + prevAmount + " to " + newAmount + "</color>");
    }

    private void InitView()
    {
        foreach (var rV in view)
        {
            if (rV == null) continue;

            if (rV.type == ResourceType.HARVESTABLE_ITEMS)
            {
                // Harvestable items are shown against ResourceManager's maximum, other types with
                // -1.
                rV.UpdateViewInstantly(_resources[rV.type], ResourceManager.Instance.MaxHarvestableItems);
            }
            else
            {
                rV.UpdateViewInstantly(_resources[rV.type], -1);
            }
        }
    }

    /// <summary>
    /// Compares the local stored copy
    /// of the resource list to the "real"
    /// one in the resource manager
    /// </summary>
    private void CheckResourceCount()
    {
        if(_resources == null) return;

        // Iterates a copy of the pairs because OnValueChanged writes into _resources during the
        // loop. Equal counts are redrawn at once; a cached 10 against a manager count of 12 goes
        // through OnValueChanged(type, 10, 12) as a change of 2.
        foreach (var resourcePair in _resources.ToList())
        {
            if (resourcePair.Value == ResourceManager.Instance.Resources[resourcePair.Key])
            {
                UpdateViewInstantly(resourcePair.Key, _resources[resourcePair.Key]);
                continue;
            }

            int newAmount = ResourceManager.Instance.Resources[resourcePair.Key];
            OnValueChanged(resourcePair.Key, resourcePair.Value, newAmount);
        }
    }

    private void UpdateLocalCopy(ResourceType resource, int amount)
    {
        // Types missing from the cache are ignored.
        if (_resources.ContainsKey(resource))
            _resources[resource] += amount;
    }

    private void UpdateView(ResourceType resource, int amount)
    {
        if (view == null) return;
        // Only the first view of a type is updated; with none, nothing happens.
        var rView = view.FirstOrDefault(x => x.type == resource);

        if (rView == null) return;

        if (rView.type == ResourceType.HARVESTABLE_ITEMS)
        {
            rView.UpdateView(_resources[resource], amount, ResourceManager.Instance.MaxHarvestableItems);
        }
        else
        {
            rView.UpdateView(_resources[resource], amount, -1);
        }
    }

    private void UpdateViewInstantly(ResourceType resource, int amount)
    {
        if (view == null) return;
        
        var rView = view.FirstOrDefault(x => x.type == resource);
        
        if (rView == null) return;

        // Harvestable items are not redrawn here, so their display keeps its last value.
        if (rView.type != ResourceType.HARVESTABLE_ITEMS)
        {
            rView.UpdateViewInstantly(amount, -1);
        }
    }

    private void DoRegionOrMainMenuCheck()
    {
        // Acts only while the main menu is active and the panel is unlocked; then the panel is
        // shown only when REFACTOR_LEGACY_TODO.IsRegion() returns true.
        if (StateManager.ActiveUI != UIState.MainMenu || _locked) return;
        gameObject.SetActive(REFACTOR_LEGACY_TODO.IsRegion());
    }
}
