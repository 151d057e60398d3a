/*
 * Places a tutorial highlight prefab on this button, either at once when playerPrefKey is 1 or
 * when actionName starts on the channel. The highlight is removed when that action reports Done,
 * when the button is clicked, or when this object is destroyed. A click also writes 0 to the
 * preference, so the highlight is not shown at the next Awake.
 */
using UnityEngine;
using Evolution;
using Evolution.IndianHunter.Character.Player;
using Evolution.Common;

public class HighlightButtonTrigger : MonoBehaviour 
{
    private GameObject highlight;
	public string channel = "TUTORIAL";
	public string actionName = "UNLOCK_XYZ_BUTTON";
	public string playerPrefKey = "IH_HIGHLIGHT_XYZ_BUTTON";

	public string prefabName = "Tutorial_ButtonHighlight";
	public ButtonSize buttonSize = ButtonSize.Medium;
	public Vector2 dimensions = Vector2.zero;
	public Vector2 offset = Vector2.zero;
	
	public enum ButtonSize { Small, Medium, Large, Custom }
	
	void Awake () 
	{
		int prefKey = PlayerPrefs.GetInt(playerPrefKey, 0);
		if (prefKey == 1)
		{
			HighlightButton();
		}

		EvoApplication.ActionChannels[channel].Add(OnActionDataReceived);
	}

	void OnActionDataReceived(ActionData data)
	{
		// Events for other actions on the same channel are ignored.
		if (data.Name != actionName)
			return;

		if (data.State == ActionState.Started)
		{
			HighlightButton();
		}

		if (data.State == ActionState.Done)
		{
			// when we're done and highlight exist, destroy it
			if (highlight != null)
			{
				Destroy(highlight);
			}
		}
	}
	
	void HighlightButton()
	{
		// Only one highlight exists at a time; repeated Started events do nothing.
		if (highlight != null)
			return;

		// Looked up under Prefabs/UI in Resources; a missing prefab is logged and nothing is
		// shown.
		GameObject prefab = (GameObject)Resources.Load("Prefabs/UI/" + prefabName);
		
		if (prefab == null)
		{
			Debug.Log("Could not find prefab for Prefabs/UI/" + prefabName);
			return;
		}
		
		prefab.transform.Reset();
		highlight = NGUITools.AddChild(gameObject, prefab);
		UIWidget widget = (UIWidget)highlight.GetComponent(typeof(UIWidget));
		// Without a UIWidget, the highlight keeps the prefab's size and position.
		if (widget == null)
			return;
		
		// Small forces 130 by 130 and Custom truncates dimensions to ints (130.9 becomes 130);
		// Medium and Large keep the prefab's size.
		switch (buttonSize)
		{
		case ButtonSize.Small: widget.SetDimensions(130, 130); break;
		case ButtonSize.Medium: break;
		case ButtonSize.Large: break;
		case ButtonSize.Custom: widget.SetDimensions((int)dimensions.x, (int)dimensions.y); break;
		}
		// offset is a Vector2, so z becomes 0.
		widget.transform.localPosition = offset;
	}
	
	void OnDestroy()
	{
		EvoApplication.ActionChannels[channel].Remove(OnActionDataReceived);
		
		if (highlight != null)
		{
			Destroy(highlight);
		}
	}
	
	void OnClick()
	{
		// Clicks clear the preference only while a highlight is showing.
		if (highlight == null)
			return;
		
		// the prefs key should be 0, since we don't wish to highlight the buttons anymore
		PlayerPrefKey.SetKey(playerPrefKey, "0", null);
		Destroy(highlight);
	}
	
}
