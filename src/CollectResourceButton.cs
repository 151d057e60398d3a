/*
 * Retries a collection on click by passing ResourceManager its own actualInfo back to TryCollect;
 * that is the harvestable CollectHarvestableButton last stored, and OnClick is the message NGUI
 * sends to a clicked object.
 */
using Evolution.IndianHunter.World.Resources;
using UnityEngine;

#pragma warning disable 0168 // variable declared but not used.
#pragma warning disable 0219 // variable assigned but not used.
#pragma warning disable 0414 // private field assigned but not used.

public class CollectResourceButton : MonoBehaviour
{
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
        ResourceManager.Instance.TryCollect(ResourceManager.Instance.actualInfo);
    }
}
