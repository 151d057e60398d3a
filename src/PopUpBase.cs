using System;
using UnityEngine;

/// <summary>
/// Base of the NGUI popups. On Start the popup's own panel is drawn above every other panel; the
/// confirm button calls Confirm, which runs OnConfirmAction; Dismiss closes the popup.
/// </summary>
public class PopUpBase : MonoBehaviour
{
	/// <summary>
	/// Set by the opener, e.g. ShieldCellViewController's purchase. Confirm only runs it; the
	/// action itself decides whether the popup closes.
	/// </summary>
	public Action OnConfirmAction;

	protected virtual void Start()
	{
		SetDepth();
	}

	/// <summary>
	/// Bound to the popup's confirm button. Does nothing when no action has been set.
	/// </summary>
	public void Confirm()
	{
		Action action = OnConfirmAction;
		if (action != null)
		{
			action();
		}
	}

	/// <summary>
	/// Closes the popup: the object is destroyed at the end of the frame.
	/// </summary>
	public virtual void Dismiss()
	{
		Destroy(gameObject);
	}

	/// <summary>
	/// Puts the UIPanel on this object one depth above the highest other panel, so the popup draws
	/// over the screen that opened it. A popup without its own panel keeps the depth it has.
	/// </summary>
	public virtual void SetDepth()
	{
		UIPanel panel = GetComponent<UIPanel>();
		if (panel == null)
		{
			return;
		}

		int highest = int.MinValue;
		foreach (UnityEngine.Object o in FindObjectsOfType(typeof(UIPanel)))
		{
			UIPanel other = (UIPanel)o;
			if (other != panel && other.depth > highest)
			{
				highest = other.depth;
			}
		}

		// With no other panel the popup keeps its depth.
		if (highest != int.MinValue && panel.depth <= highest)
		{
			panel.depth = highest + 1;
		}
	}

	/// <summary>
	/// Drops the confirm action, so the opener's closure is not kept alive by a destroyed popup.
	/// </summary>
	protected virtual void OnDestroy()
	{
		OnConfirmAction = null;
	}
}
