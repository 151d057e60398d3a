using UnityEngine;

public static class NGUIExtensions
{
	/// <summary>
	/// Set both of these values to true to enable mouse and touch input events.
	/// </summary>
	
	public static void ReceiveMouseTouchEvents(this UICamera camera, bool value)
	{
		camera.useMouse = value;
		camera.useTouch = value;
	}

}
