using UnityEngine;

/// <summary>
/// Attaching this script to a UIPopupList will pre-populate it with the list of known languages,
/// as well as switch the active language when the selection changes.
/// </summary>

#pragma warning disable 0168 // variable declared but not used.
#pragma warning disable 0219 // variable assigned but not used.
#pragma warning disable 0414 // private field assigned but not used.

[AddComponentMenu("NGUI/Interaction/Language Selection")]
[RequireComponent(typeof(UIPopupList))]
public class LanguageSelection : MonoBehaviour
{
    UIPopupList mList;

    void Start()
    {
        mList = GetComponent<UIPopupList>();

        // With no known languages the list keeps its authored items.
        if (Localization.knownLanguages != null)
        {
            mList.items.Clear();

            for (int i = 0, imax = Localization.knownLanguages.Length; i < imax; ++i)
                mList.items.Add(Localization.knownLanguages[i]);

            // Set after filling so the current language shows as selected.
            mList.value = Localization.language;
        }

        // Added after the value is set, so the initial selection does not trigger OnChange.
        EventDelegate.Add(mList.onChange, OnChange);
    }

    void OnChange()
    {
        // Reads the list that raised the event, which is mList when only this delegate is
        // registered.
        Localization.language = UIPopupList.current.value;
    }
}
