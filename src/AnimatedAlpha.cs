using UnityEngine;

/// <summary>
/// Attaching this script to any widget will make it's alpha value controllable via animation.
/// </summary>

[ExecuteInEditMode]
public class AnimatedAlpha : MonoBehaviour
{
	UIWidget mWidget;
	UIPanel mPanel;

	[Range(0f, 1f)]
	public float alpha = 1f;

	void OnEnable ()
	{
		mWidget = GetComponent<UIWidget>();
		mPanel = GetComponent<UIPanel>();
		// Applies alpha at once so the widget does not show its old alpha for a frame.
		LateUpdate();
	}

	void LateUpdate () 
	{
		// Works on a widget, a panel, or both on the same object.
		if (mWidget != null) mWidget.alpha = alpha;
		if (mPanel != null) mPanel.alpha = alpha;
	}
}
