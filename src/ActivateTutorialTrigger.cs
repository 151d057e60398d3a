/*
 * Shows a tutorial popup when a matching action arrives on the "TUTORIAL" action channel. Awake
 * subscribes the handler and finds the sibling TutorialPopupManager. Each incoming action is
 * filtered, its tag becomes the popup text, and the prefab is loaded from Resources and passed to
 * the manager. OnDestroy removes the subscription again. AttackButtonBehaviour is one sender on
 * this channel, with the name "OPPONENT_SELECTED".
 */
using Evolution;
using UnityEngine;

public class ActivateTutorialTrigger : MonoBehaviour
{
    public string ActionIdentifier;

    public string TutorialPrefab = "Tutorial_Popup";

    private GameObject _popup;
    private TutorialPopupManager _popupManager;

    /// <summary>
    /// An empty ActionIdentifier leaves the component idle, with no subscription and no manager
    /// lookup. Without a TutorialPopupManager on the same GameObject, the component destroys
    /// itself, and OnDestroy then removes the handler it just added.
    /// </summary>
    private void Awake()
    {
        if (string.IsNullOrEmpty(ActionIdentifier))
        {
            return;
        }

        EvoApplication.ActionChannels["TUTORIAL"].Add(OnActionDataReceived);

        _popupManager = GetComponent<TutorialPopupManager>();

        if (_popupManager == null)
        {
            Debug.LogError("Unable to find TutorialPopupManager component. Check if it exists.");
            Destroy(this);
        }
    }

    /// <summary>
    /// Ignores actions whose name differs from ActionIdentifier, a null prefab name, tutorials
    /// turned off in StateManager, or an existing _popup.
    /// </summary>
    private void OnActionDataReceived(ActionData obj)
    {
        if (obj.Name != ActionIdentifier || TutorialPrefab == null || !Evolution.IndianHunter.StateManager.TutorialsEnabled || _popup != null) return;

        // A tag that is not a string, or is null or empty, becomes string.Empty, so the manager
        // never receives null text.
        var content = obj.Tag as string;

        if (string.IsNullOrEmpty(content))
        {
            content = string.Empty;
        }

        // With the default name the path becomes "Prefabs/UI/Tutorials/Tutorial_Popup". The prefab
        // is loaded again on every matching action.
        GameObject prefab = (GameObject) Resources.Load("Prefabs/UI/Tutorials/" + TutorialPrefab);

        if (prefab == null)
        {
            Debug.LogError("ACTIVATETUTORIALTRIGGER: Could not find the prefab at the given path");
            return;
        }

        _popupManager.AddPopup(content, prefab);
    }

    private void OnDestroy()
    {
        EvoApplication.ActionChannels["TUTORIAL"].Remove(OnActionDataReceived);

        if (_popup != null) Destroy(_popup);
    }
}
