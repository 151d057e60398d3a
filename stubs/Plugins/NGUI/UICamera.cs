// Stand-in for NGUI's UICamera, the UI event system. Each frame the first live UICamera reads the
// host's touches (useTouch) and left mouse button (useMouse), finds the object under the point by a
// Physics ray from each UICamera's camera through the widgets' colliders (nearest camera depth
// first; among hits the highest widget depth, then the nearest), and sends it, by name with
// SendMessage: OnPress(true) on the press, OnDrag(delta) while it moves beyond the drag threshold,
// OnPress(false) on the release and OnClick() when the release is over the pressed object and the
// pointer did not travel too far. The pressed object becomes the selected one; the Return key sends
// it OnSubmit().
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class UICamera : MonoBehaviour
{
    const float MouseDragThreshold = 4f;
    const float MouseClickThreshold = 10f;
    const float TouchDragThreshold = 40f;
    const float TouchClickThreshold = 40f;

    class Pointer
    {
        public GameObject pressed;
        public Vector2 pos;
        public Vector2 totalDelta;
        public bool dragStarted;
        public bool clickable;
        public bool down;
    }

    static readonly List<UICamera> _List = new List<UICamera>();
    static readonly Pointer _Mouse = new Pointer();
    static readonly Dictionary<int, Pointer> _Touches = new Dictionary<int, Pointer>();

    public bool useMouse = true;

    public bool useTouch = true;

    /// <summary>The object pressed last (keyboard input goes to it).</summary>
    internal static GameObject selectedObject;

    /// <summary>What the last ray hit, the camera it came from and the point it went through.</summary>
    internal static RaycastHit lastHit;
    internal static Camera currentCamera;
    internal static Vector2 lastTouchPosition;

    internal Camera cachedCamera { get { return GetComponent<Camera>(); } }

    void OnEnable()
    {
        if (!_List.Contains(this)) _List.Add(this);
    }

    void OnDisable()
    {
        _List.Remove(this);
    }

    /// <summary>The live UICameras, highest camera depth first.</summary>
    internal static IEnumerable<UICamera> Live()
    {
        return _List.Where(c => c != null && c.isActiveAndEnabled && c.cachedCamera != null)
            .OrderByDescending(c => c.cachedCamera.depth).ToArray();
    }

    void Update()
    {
        if (Live().FirstOrDefault() != this) return;
        if (useTouch) ProcessTouches();
        if (useMouse) ProcessMouse();
        if (Input.GetKeyDown(KeyCode.Return) && selectedObject != null) Notify(selectedObject, "OnSubmit", null);
    }

    void ProcessTouches()
    {
        foreach (Touch t in Input.touches)
        {
            Pointer p;
            if (!_Touches.TryGetValue(t.fingerId, out p)) _Touches[t.fingerId] = p = new Pointer();
            if (t.phase == TouchPhase.Began) Press(p, t.position);
            else if (t.phase == TouchPhase.Moved) Move(p, t.position, false);
            else if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled)
            {
                Move(p, t.position, false);
                Release(p, t.position);
                _Touches.Remove(t.fingerId);
            }
        }
    }

    void ProcessMouse()
    {
        Vector2 pos = Input.mousePosition;
        if (Input.GetMouseButtonDown(0)) Press(_Mouse, pos);
        else if (_Mouse.down) Move(_Mouse, pos, true);
        if (Input.GetMouseButtonUp(0) && _Mouse.down) Release(_Mouse, pos);
    }

    static void Press(Pointer p, Vector2 pos)
    {
        p.down = true;
        p.pos = pos;
        p.totalDelta = Vector2.zero;
        p.dragStarted = false;
        p.clickable = true;
        p.pressed = Raycast(pos);
        selectedObject = p.pressed;
        Notify(p.pressed, "OnPress", true);
    }

    static void Move(Pointer p, Vector2 pos, bool mouse)
    {
        Vector2 delta = pos - p.pos;
        if (delta.x == 0 && delta.y == 0) return;
        p.pos = pos;
        p.totalDelta += delta;
        lastTouchPosition = pos;
        float distance = p.totalDelta.magnitude;
        if (!p.dragStarted && distance > (mouse ? MouseDragThreshold : TouchDragThreshold)) p.dragStarted = true;
        if (distance > (mouse ? MouseClickThreshold : TouchClickThreshold)) p.clickable = false;
        if (p.dragStarted) Notify(p.pressed, "OnDrag", delta);
    }

    static void Release(Pointer p, Vector2 pos)
    {
        p.down = false;
        GameObject pressed = p.pressed;
        p.pressed = null;
        Notify(pressed, "OnPress", false);
        GameObject over = Raycast(pos);
        if (p.clickable && pressed != null && over == pressed) Notify(pressed, "OnClick", null);
    }

    /// <summary>The object whose collider is under the screen point (pixels from the bottom left), or null.</summary>
    internal static GameObject Raycast(Vector2 screenPos)
    {
        lastTouchPosition = screenPos;
        foreach (UICamera ui in Live())
        {
            Camera cam = ui.cachedCamera;
            Ray ray = cam.ScreenPointToRay(screenPos);
            RaycastHit[] hits = Physics.RaycastAll(ray.origin, ray.direction, cam.farClipPlane, cam.cullingMask);
            if (hits.Length == 0) continue;
            RaycastHit best = hits[0];
            int bestDepth = RaycastDepth(best.collider.gameObject);
            foreach (RaycastHit h in hits)
            {
                int d = RaycastDepth(h.collider.gameObject);
                if (d > bestDepth)
                {
                    best = h;
                    bestDepth = d;
                }
            }
            lastHit = best;
            currentCamera = cam;
            return best.collider.gameObject;
        }
        lastHit = new RaycastHit();
        currentCamera = null;
        return null;
    }

    /// <summary>The object's widget depth, else the lowest depth of the widgets under it.</summary>
    static int RaycastDepth(GameObject go)
    {
        UIWidget w = go.GetComponent<UIWidget>();
        if (w != null) return w.depth;
        UIWidget[] under = go.GetComponentsInChildren<UIWidget>();
        return under.Length == 0 ? 0 : under.Min(x => x.depth);
    }

    /// <summary>Sends the message by name to the object's components, if the object is live.</summary>
    internal static void Notify(GameObject go, string message, object arg)
    {
        if (go == null || !go.activeInHierarchy) return;
        go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
    }
}
