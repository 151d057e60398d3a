/*
 * Binds a popup list to Unity's quality levels. Awake builds a lookup from labels such as
 * IH_QUALITY_LOW to the QualitySetting enum, preselects the item for the saved level and
 * subscribes to changes, and OnDestroy unsubscribes. A selection maps Low, Medium and High to the
 * levels named Fastest, Simple and Fantastic, applies that level and stores its index in
 * PlayerPrefs. On loading, the six standard level names are folded back into those three tiers.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SelectGraphicsQuality : MonoBehaviour {

    public UIPopupList popupList;    

    private Dictionary<string, QualitySetting> _qualitySettings = new Dictionary<string, QualitySetting>();

    void Awake()
    {
        // Creates a mapping of unity quality settings enum
        foreach (QualitySetting qualitySetting in Enum.GetValues(typeof(QualitySetting)))
        {
            // Keys are the upper-cased enum names with a prefix, for example Medium becomes
            // IH_QUALITY_MEDIUM; popup values must equal these keys to be found.
            _qualitySettings.Add("IH_QUALITY_" + qualitySetting.ToString().ToUpper(), qualitySetting);
        }

        var currentQualitySetting = GetSavedQualityValue();

        // Uses the enum's integer value as the popup item index, so item order must follow the
        // enum's declaration order.
        popupList.value = (popupList.items[(int)currentQualitySetting]); // Default

        EventDelegate.Add(popupList.onChange, OnSelectionChange);
    }

    public void OnSelectionChange()
    {
        string currentSettingsValue = popupList.value;

        try
        {
            // Try parse the selected quality setting
            QualitySetting value;
            _qualitySettings.TryGetValue(currentSettingsValue, out value);
            int newIndex = -1;

            var indexes = new List<string>(QualitySettings.names); // Get the current index of the quality setting

            switch (value)
            {
                case QualitySetting.Low:
                    newIndex = indexes.IndexOf("Fastest");
                    break;
                case QualitySetting.Medium:
                    newIndex = indexes.IndexOf("Simple");
                    break;
                case QualitySetting.High:
                    newIndex = indexes.IndexOf("Fantastic");
                    break;
                default:
                    Debug.Log("Unable to find key");
                    return;
            }

            // A level name that is missing from the project's quality list leaves the current
            // level unchanged and saves nothing.
            if(newIndex == -1)
                return;

            QualitySettings.SetQualityLevel(newIndex); // Set the quality setting of the unity instance
            PlayerPrefs.SetInt("UnityGraphicsQuality", newIndex); // Save the quality setting (so no loss of data when the player quits the game)
            PlayerPrefs.Save();      
        }
        catch(Exception ex)
        {
            Debug.Log("An error occured: " + ex);
            return;
        }
    }

    private QualitySetting GetSavedQualityValue()
    {
        // Falls back to index 3 when nothing is saved; the index goes straight into
        // QualitySettings.names, so it must be within that array's range.
        var currentSetting = PlayerPrefs.GetInt("UnityGraphicsQuality", 3);
        var name = QualitySettings.names[currentSetting];

        switch(name)
        {
            case "Fastest":
                return QualitySetting.Low;
            case "Fast":
                return QualitySetting.Low;
            case "Simple":
                return QualitySetting.Medium;
            case "Good":
                return QualitySetting.Medium;
            case "Beautiful":
                return QualitySetting.High;
            case "Fantastic":
                return QualitySetting.High;
            default:
                return QualitySetting.Low;
        }
    }

    private void OnDestroy()
    {
        EventDelegate.Remove(popupList.onChange, OnSelectionChange);
    }
}
