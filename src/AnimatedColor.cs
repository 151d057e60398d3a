using UnityEngine;

/// <summary>
/// Attaching this script to any widget will make it's color controllable via animation.
/// </summary>

[ExecuteInEditMode]
[RequireComponent(typeof(UIWidget))]
public class AnimatedColor : MonoBehaviour
{
	UIWidget mWidget;
	public Color color = Color.white;

	/// <summary>
	/// Applies the colour at once so the widget does not show its old colour for a frame.
	/// </summary>
	void OnEnable () { mWidget = GetComponent<UIWidget>(); LateUpdate(); }
	/// <summary>
	/// Runs after animation each frame, so the animated colour wins.
	/// </summary>
	void LateUpdate () { mWidget.color = color; }
}
