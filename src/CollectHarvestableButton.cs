/*
 * Turns a click on a spawned harvest button into a collect request: whoever spawns the button
 * passes a HarvestableInfo through InfoToCollect, and OnClick hands it to ResourceManager, plays
 * the optional sound and removes the button's parent object.
 */
using Evolution.IndianHunter.World.Resources;
using UnityEngine;

#pragma warning disable 0168 // variable declared but not used.
#pragma warning disable 0219 // variable assigned but not used.
#pragma warning disable 0414 // private field assigned but not used.

public class CollectHarvestableButton : MonoBehaviour
{
    private HarvestableInfo _infoToCollect;

    public AudioClip audioClip;

    [Range(0, 1)]
    public float volume = 1f;
    [Range(0, 2)]
    public float pitch = 1f;

    public HarvestableInfo InfoToCollect
    {
        set { _infoToCollect = value; }
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnClick()
    {
        // While ResourceManager reports a collection in progress, a click only logs and the button
        // stays in place.
        if (ResourceManager.isCollecting == false)
        {
            Debug.Log("Start trying to collect");
            // Stored as actualInfo so CollectResourceButton can retry the same harvestable later.
            ResourceManager.Instance.actualInfo = _infoToCollect;
            ResourceManager.Instance.TryCollect(_infoToCollect);

            if (audioClip != null)
                NGUITools.PlaySound(audioClip, volume, pitch);

            Destroy(transform.parent.gameObject);
        }
        else
        {
            Debug.Log("Somethings wrong cant harvest");
        }
    }
}
