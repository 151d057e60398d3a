/*
 * Tutorial highlight for map buttons, instantiated from Prefabs in Resources and placed with
 * serialized local position, rotation and scale. It is shown when the preference is 1 on Awake or
 * when actionName starts, and removed on Done or destroy. When the preference is not 1, and when
 * Done arrives with no tracked instance, child objects matching the prefab's clone name are
 * deleted, so copies this component does not track are removed too. In developer view Awake
 * returns early, so no highlight appears and no action handler is attached.
 */
using UnityEngine;
using Evolution;
using Evolution.Common;
using Evolution.IndianHunter;
using Evolution.IndianHunter.Types;

public class HighlightMapButtonTrigger : MonoBehaviour
{
    #region public members

    public string channel = "TUTORIAL";
    public string actionName = "UNLOCK_XYZ_BUTTON";
    public string playerPrefKey = "IH_HIGHLIGHT_XYZ_BUTTON";

    public string prefabName = string.Empty;
    // transforming the easy way!
    public Vector3 _hightlightPosition;
    public Vector3 _highlightRotation;
    public Vector3 _highlightScale;

    #endregion

    #region private members

    private GameObject _highlightInstance;

    #endregion

    /// <summary>
    /// Init
    /// </summary>
    private void Awake()
    {
        // Developer view skips both the highlight and the action subscription.
        if (StateManager.DeveloperViewEnabled)
            return;

        int prefKey = PlayerPrefs.GetInt(playerPrefKey, 0);
        if (prefKey == 1)
        {
            HighlightButton();
        }
        else
        {
            // With the preference off, any leftover clone under this transform is removed.
            FindAndDestroyHighlight();
        }
        EvoApplication.ActionChannels[channel].Add(OnActionDataReceived);
    }

    /// <summary>
    /// Triggered when a action gets fired, accepts channel and state
    /// </summary>
    /// <param name="data">ActionData fired</param>
    private void OnActionDataReceived(ActionData data)
    {
        if (data.Name != actionName)
            return;

        if (data.State == ActionState.Started)
        {
            HighlightButton();
        }

        if (data.State == ActionState.Done)
        {
            if (_highlightInstance != null)
            {
                Destroy(_highlightInstance);
            }
            else
            {
                // With no tracked instance, clones found by name are removed instead.
                FindAndDestroyHighlight();
            }
        }
    }

    /// <summary>
    /// Highlight affected Button
    /// </summary>
    private void HighlightButton()
    {
        if (_highlightInstance != null)
            return;

        var resource = Resources.Load("Prefabs/" + prefabName);
        if (resource == null)
        {
            Debug.Log("HIGHLIGHTMAPBUTTONTRIGGER: Unable to find the prefab: " + prefabName);
            return;
        }
        // The instance is parented and its local transform reset before the serialized values are
        // applied, so those values are relative to this button.
        _highlightInstance = (GameObject) Instantiate(resource);
        _highlightInstance.transform.parent = transform;
        _highlightInstance.transform.ResetLocalValues();

        _highlightInstance.transform.localPosition = _hightlightPosition;
        _highlightInstance.transform.localScale = _highlightScale;
        _highlightInstance.transform.localRotation = Quaternion.Euler(_highlightRotation);
    }

    /// <summary>
    /// On destroy Cleanup
    /// </summary>
    private void OnDestroy()
    {
        EvoApplication.ActionChannels[channel].Remove(OnActionDataReceived);

        if (_highlightInstance != null)
        {
            Destroy(_highlightInstance);
        }
    }

    /// <summary>
    /// Find Highlight
    /// </summary>
    private void FindAndDestroyHighlight()
    {
        // Unity names instantiated copies with a (Clone) suffix, so a prefab named Arrow matches a
        // child named Arrow(Clone).
        string prefabInstanceName = prefabName + "(Clone)";
        for (int i = 0; i < transform.childCount; i++)
        {
            GameObject child = transform.GetChild(i).gameObject;
            if (child.name == prefabInstanceName)
            {
                // Destroy is deferred to the end of the frame, so childCount and the child indices
                // stay stable during this loop.
                Destroy(child);
            }
        }
    }
}
