using UnityEngine;

/// <summary>
/// Attaching this script to the camera makes it's rect always match the rect of the two specified points.
/// Great for split-screen multiplayer, and for making sure your game looks good on all resolutions.
/// </summary>

[RequireComponent(typeof(Camera))]
[ExecuteInEditMode]
[AddComponentMenu("NGUI/UI/Viewport Camera")]
public class UIViewport : MonoBehaviour {
    public Camera sourceCamera;
    public Transform topLeft;
    public Transform bottomRight;
    public float fullSize = 1.0f;

    Camera mCam;

    void Start() {
        mCam = camera;
        if (sourceCamera == null) sourceCamera = Camera.main;
    }

    void LateUpdate() {
        if (topLeft != null && bottomRight != null) {
            Vector3 tl = sourceCamera.WorldToScreenPoint(topLeft.position);
            Vector3 br = sourceCamera.WorldToScreenPoint(bottomRight.position);
            // Viewport rects are fractions measured from the bottom left, so x comes from the
            // top-left point and y from the lower bottom-right point. For example, tl=(100,500)
            // and br=(500,100) on a 1000x1000 screen give (0.1,0.1,0.4,0.4).
            Rect rect = new Rect(tl.x / Screen.width, br.y / Screen.height,
                (br.x - tl.x) / Screen.width, (tl.y - br.y) / Screen.height);

            // Orthographic size scales with the covered height fraction, so fullSize applies at
            // full screen height.
            float size = fullSize * rect.height;

            // Assigns only on change, to avoid rewriting the camera every frame.
            if (rect != mCam.rect) mCam.rect = rect;
            if (mCam.orthographicSize != size) mCam.orthographicSize = size;
        }
    }
}
