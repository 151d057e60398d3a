using UnityEngine;

/// <summary>
/// Simple example script that can be used to make the window auto-rotate by a specific amount based on where it is on the screen.
/// </summary>

[AddComponentMenu("NGUI/Examples/Window Auto-Yaw")]
public class WindowAutoYaw : MonoBehaviour
{
	public int updateOrder = 0;

	/// <summary>
	/// Camera used to determine the position on the screen. If not specified, will use the camera that draws this object's layer.
	/// </summary>

	public Camera uiCamera = null;

	/// <summary>
	/// Maximum rotation applied to the window, in degrees. Measured in local space, so also works on full 3D objects.
	/// </summary>

	public float yawAmount = 20f;

	Transform mTrans;

	/// <summary>
	/// Reset rotation on disable so a re-enabled window starts level; relies on OnEnable having
	/// cached mTrans first.
	/// </summary>
	void OnDisable () { mTrans.localRotation = Quaternion.identity; }

	void OnEnable ()
	{
		// Automatically find the camera if none was specified
		if (uiCamera == null)
		{
			uiCamera = NGUITools.FindCameraForLayer(gameObject.layer);
		}

		mTrans = transform;
	}

	void Update ()
	{
		if (uiCamera != null)
		{
			Vector3 pos = uiCamera.WorldToViewportPoint(mTrans.position);
			// Viewport x 0..1 maps to -yawAmount..+yawAmount. With yawAmount 20, x = 0.75 gives
			// (1.5 - 1) * 20 = 10 degrees, and screen centre gives 0.
			mTrans.localRotation = Quaternion.Euler(0f, (pos.x * 2f - 1f) * yawAmount, 0f);
		}
	}
}
