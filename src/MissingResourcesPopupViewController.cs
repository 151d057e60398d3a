/*
 * Shows which required resources the player lacks and whether the shortfall can be paid with
 * beaver skins. Assigning Resources asks ResourceManager for the missing amounts, broadcasts them
 * to the grid widgets under this object and sets the beaver-skin flags. The pay button then
 * invokes the PayWithBeaverskinAction subscribers and destroys the popup.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Evolution.IndianHunter.Types;
using Evolution.IndianHunter.World.Resources;

public class MissingResourcesPopupViewController : MonoBehaviour
{
    #region members
    /// <summary>
    /// missing resources dictionary with resource type and number
    /// </summary>
    private Dictionary<ResourceType, int> m_MissingResources;

    public bool PayWithBeaverskins = false;
    public bool NotEnoughBeaverskins = false;
    public int MissingBeaverSkins = 0;
    private Action _payWithBeaverskinAction = null;

    public event Action PayWithBeaverskinAction
    {
        add { _payWithBeaverskinAction += value; }
        remove { _payWithBeaverskinAction -= value; }
    }

    /// <summary>
    /// sets the resource dictionary
    /// </summary>
    public Dictionary<ResourceType, int> Resources
    {
        set
        {
            m_MissingResources = ResourceManager.Instance.GetMissingResources(value);

            //populate all resource widgets
            BroadcastMessage("PopulateResourceGrid", m_MissingResources);

            // The beaver-skin price comes from the full required set, not only the missing part;
            // the setter gives the two flags opposite values, with NotEnoughBeaverskins set when
            // ResourceManager still reports a beaver-skin shortfall for that price.
            var missingBeaverskins = ResourceManager.Instance.GetMissingBeaverSkins(value);
            MissingBeaverSkins = (int)missingBeaverskins;
            if (ResourceManager.Instance.GetMissingResource(ResourceType.BeaverSkin, (int)missingBeaverskins) > 0)
            {
                NotEnoughBeaverskins = true;
                PayWithBeaverskins = false; 
            }
            else
            {
                NotEnoughBeaverskins = false;
                PayWithBeaverskins = true;
            }
        }
    }
    #endregion

    public void PayWithBeaverSkinsButtonClick()
    {
        try
        {
            if (_payWithBeaverskinAction != null)
            {
                _payWithBeaverskinAction();
            }
        }
        catch (System.Exception e)
        {
            // A failing subscriber is only logged, and the popup is destroyed either way.
            Debug.LogWarning("An Exception occured: " + e);
        }

        Destroy(gameObject);
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
