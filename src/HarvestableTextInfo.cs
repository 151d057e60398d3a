/*
 * Publishes one chosen field of a harvestable's info as a string every frame, taken either from
 * the resource manager's currently selected info (UseActualInfo) or from the Harvestable found up
 * the parent chain. Start picks the source: without UseActualInfo it caches the parent
 * Harvestable's info, and with it it builds text keys from the selected info's animal and resource
 * types. Update switches on outPut, stores the result in Text, refreshes TimeString with the
 * remaining time, and, when UseLegacy is set, writes the text into a UILabel on the same object.
 * Output values that a branch does not handle leave the text empty.
 */
using UnityEngine;
using Evolution.IndianHunter.World.Resources;
using Evolution;
using Evolution.Common;
using System;

public class HarvestableTextInfo : MonoBehaviour
{
    public string Text = string.Empty;
    public string TimeString = "1234";
    public bool UseActualInfo = true;
    public bool UseLegacy = true;
    public string AnimalTypeKey = string.Empty;
    public string HarvestableTypeKey = string.Empty;

    public HarvestableInfoOutPut outPut;

    HarvestableInfo info;

    void Start()
    {
        
        
        if(!UseActualInfo)
        {
            // The info is looked up only here in Start, so the component must already sit under a
            // Harvestable when it starts.
            info = this.transform.GetComponentInParents<Harvestable>().Info;
        }
        else
        {
            // For example, an animal type printing as Deer gives IH_ANIMALTYPE_DEER. Both keys are
            // built only once, so later changes to the selected info do not update them.
            AnimalTypeKey = "IH_ANIMALTYPE_" + ResourceManager.Instance.actualInfo.AnimalType.ToString().ToUpper();
            HarvestableTypeKey = "IH_RESOURCE_" + ResourceManager.Instance.actualInfo.HType.ToString().ToUpper();
        }
    }

    void Update()
    {
        // Starting from an empty string means an unmatched outPut or a missing source shows as
        // empty text.
        string text = string.Empty;
        if(UseActualInfo)
        {
            if(ResourceManager.Instance != null)
            {
                switch (outPut)
                {
                    case HarvestableInfoOutPut.Level:
                        text = ResourceManager.Instance.actualInfo.Level.ToString();
                        break;
                    case HarvestableInfoOutPut.Stage:
                        text = ResourceManager.Instance.actualInfo.Stage.ToString();
                        break;
                    case HarvestableInfoOutPut.HarvestingTime:
                        // In this branch the harvesting time is formatted as a time string, while
                        // the parent-info branch prints the raw number.
                        text = EvoApplication.GetTimeStringFromSeconds(ResourceManager.Instance.actualInfo.HarvestingTime);
                        break;
                    case HarvestableInfoOutPut.Amount:
                        text = ResourceManager.Instance.actualInfo.Amount.ToString();
                        break;
                    case HarvestableInfoOutPut.ReadyToCollect:
                        text = ResourceManager.Instance.actualInfo.ReadyToCollect.ToString();
                        break;
                    case HarvestableInfoOutPut.IsHarvesting:
                        text = ResourceManager.Instance.actualInfo.IsHarvesting.ToString();
                        break;
                    case HarvestableInfoOutPut.StartTime:
                        text = ResourceManager.Instance.actualInfo.StartTime.ToString();
                        break;
                    case HarvestableInfoOutPut.remainingTime:
                        // The remaining time is computed by the resource manager from the selected
                        // info and then formatted.
                        text = EvoApplication.GetTimeStringFromSeconds(ResourceManager.Instance.GetRemainingTime(ResourceManager.Instance.actualInfo));
                        break;
                }


            }
            
            // TimeString is refreshed whatever outPut is, so the remaining time can be read
            // alongside any chosen field.
            TimeString = EvoApplication.GetTimeStringFromSeconds(ResourceManager.Instance.GetRemainingTime(ResourceManager.Instance.actualInfo));
            
            Text = text;
        }
        else
        {
            if(info != null)
            {
                switch (outPut)
                {
                    case HarvestableInfoOutPut.Level:
                        text = info.Level.ToString();
                        break;
                    case HarvestableInfoOutPut.Resource:
                        text = info.Resource.ToString();
                        break;
                    case HarvestableInfoOutPut.Stage:
                        text = info.Stage.ToString();
                        break;
                    case HarvestableInfoOutPut.AnimalType:
                        text = info.AnimalType.ToString();
                        break;
                    case HarvestableInfoOutPut.HarvestingTime:
                        text = info.HarvestingTime.ToString();
                        break;
                    case HarvestableInfoOutPut.Amount:
                        text = info.Amount.ToString();
                        break;
                    case HarvestableInfoOutPut.ReadyToCollect:
                        text = info.ReadyToCollect.ToString();
                        break;
                    case HarvestableInfoOutPut.IsHarvesting:
                        text = info.IsHarvesting.ToString();
                        break;
                    case HarvestableInfoOutPut.StartTime:
                        text = info.StartTime.ToString();
                        break;
                    case HarvestableInfoOutPut.remainingTime:
                        // Unlike the selected-info branch, this prints the remaining seconds as a
                        // plain number, not a formatted time.
                        text = ResourceManager.Instance.GetRemainingTime(info).ToString();
                        break;
                }
            }

            // TimeString here follows the info cached in Start, not the manager's selected info.
            TimeString = EvoApplication.GetTimeStringFromSeconds(ResourceManager.Instance.GetRemainingTime(info));
        }

        Text = text;

        if(UseLegacy)
        {
            // Needs a UILabel on the same GameObject, and it is fetched again on every frame.
            this.GetComponent<UILabel>().text = text;
        }
        
    }
}
