using Evolution;
using UnityEngine;

/// <summary>
/// Shared helpers that find interface roots by tag or name and attach new elements to them.
/// </summary>
public static class EvoUIHelper 
{
	private static GameObject UIInGame;

	public static GameObject AddPopup (GameObject prefab)
	{

		var popup = NGUITools.AddChild(GameObject.FindGameObjectWithTag ("PopupPanel"), prefab);
		return popup;
	}

	public static void AnchorToRoot(this UIRect rect, GameObject go)
	{
		// FindGameObjectWithTag returns null when no object has the tag, so reading transform
		// throws before the null check runs.
		var rootTransform = GameObject.FindGameObjectWithTag("2D-UI-Root").transform;

		if (rootTransform == null)
			return;

		// Anchors go, not rect; rect is only the extension receiver.
		var aRect = go.GetComponent<UIRect>();

		if (aRect == null)
		{
			Debug.LogError("This GameObject does not have a UIRect component");
			return;
		}

		aRect.SetAnchor(rootTransform);

		aRect.ResetAndUpdateAnchors();
	}

    public static void AnchorToRoot(this GameObject go)
    {
        var rootTransform = GameObject.FindGameObjectWithTag("2D-UI-Root").transform;

        if (rootTransform == null)
            return;

        var aRect = go.GetComponent<UIRect>();

        if (aRect == null)
        {
            Debug.LogError("This GameObject does not have a UIRect component");
            return;
        }

        aRect.SetAnchor(rootTransform);

        aRect.ResetAndUpdateAnchors();
    }

	public static Transform GetUIRoot()
	{
		var rootTransform = GameObject.FindGameObjectWithTag("2D-UI-Root").transform;
		return rootTransform;
	}

    public static T AddToInGameUI<T> (this GameObject go) where T : Component
    {
		// The in-game root is looked up by name once and cached; after that object is destroyed,
		// the next call searches again.
		if(UIInGame == null)
		{
			UIInGame = GameObject.Find("UI_Ingame");
		}
		
		T t = NGUITools.AddChild<T>(UIInGame);

		return t;
    }
	
	public static GameObject AddToInGameUI (this GameObject go)
	{
		if(UIInGame == null)
		{
			UIInGame = GameObject.Find("UI_Ingame");
		}
														   
		// Creates an empty child; the prefab-like go argument is not used.
		GameObject tt = NGUITools.AddChild(UIInGame);

		return tt;
	}
	
	public static string GetEVOTimeStringFromSeconds( this int seconds )
	{
		return EvoApplication.GetTimeStringFromSeconds(seconds);
	}
	
	public static void AddToRoot (this GameObject go)
	{
		var rootTransform = GameObject.FindGameObjectWithTag("2D-UI-Root");
		if (rootTransform == null)
			return;

		// Adds an empty child to the root, not go itself.
		NGUITools.AddChild(rootTransform);
	}

    /// <summary>
    /// Places a widget over a world object as seen by another camera, and hides it when the object
    /// is off screen.
    /// </summary>
    public static void PositionOver(this UIWidget widget, Transform target, Camera widgetCam, Camera targetCam)
    {
        // convert world position to viewport position
        Vector3 viewportPosition = targetCam.WorldToViewportPoint(target.position);

        // only show the widget while the target is in front of the camera and inside the viewport
        bool isVisible = viewportPosition.z > 0f
                         && viewportPosition.x > 0f && viewportPosition.x < 1f
                         && viewportPosition.y > 0f && viewportPosition.y < 1f;
        widget.gameObject.SetActive(isVisible);

        // convert the viewport target position to widget camera space
        Vector3 projectedPosition = widgetCam.ViewportToWorldPoint(viewportPosition);
        // Flattens z so the widget sits on the interface plane regardless of the target's depth.
        projectedPosition.z = 0.0f;

        // update the placed widget's position
        widget.transform.position = projectedPosition;
    }

    /// <summary>
    /// Same as the Transform overload, for a fixed world point.
    /// </summary>
    public static void PositionOver(this UIWidget widget, Vector3 position, Camera widgetCam, Camera targetCam)
    {
        // convert world position to viewport position
        Vector3 viewportPosition = targetCam.WorldToViewportPoint(position);

        // only show the widget while the position is in front of the camera and inside the viewport
        bool isVisible = viewportPosition.z > 0f
                         && viewportPosition.x > 0f && viewportPosition.x < 1f
                         && viewportPosition.y > 0f && viewportPosition.y < 1f;
        widget.gameObject.SetActive(isVisible);

        // convert the viewport position to widget camera space
        Vector3 projectedPosition = widgetCam.ViewportToWorldPoint(viewportPosition);
        projectedPosition.z = 0.0f;

        // update the placed widget's position
        widget.transform.position = projectedPosition;
    }

}
