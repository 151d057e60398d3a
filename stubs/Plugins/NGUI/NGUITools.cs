// Stand-in for NGUI's NGUITools (static helpers): adding children and widget colliders, finding the
// camera that draws a layer, playing a UI sound, NGUI's inclusive random range and its SetActive.
// NGUIMath here holds the widget-bounds sums the colliders, tables and anchors use.
using System;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

public static class NGUITools
{
    /// <summary>A copy of the prefab under the parent, at the parent's origin, on the parent's layer.</summary>
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        if (ReferenceEquals(prefab, null)) throw new ArgumentException("The thing you want to instantiate is null.");
        GameObject go = Object.Instantiate(prefab) as GameObject;
        if (go != null && parent != null) Attach(parent, go);
        return go;
    }

    /// <summary>An empty object under the parent.</summary>
    public static GameObject AddChild(GameObject parent)
    {
        GameObject go = new GameObject();
        if (parent != null) Attach(parent, go);
        return go;
    }

    /// <summary>An empty object under the parent with a T, named after T without its "UI" prefix.</summary>
    public static T AddChild<T>(GameObject parent) where T : Component
    {
        GameObject go = AddChild(parent);
        string name = typeof(T).Name;
        go.name = name.StartsWith("UI", StringComparison.Ordinal) ? name.Substring(2) : name;
        return go.AddComponent<T>();
    }

    static void Attach(GameObject parent, GameObject go)
    {
        Transform t = go.transform;
        t.parent = parent.transform;
        t.localPosition = Vector3.zero;
        t.localRotation = Quaternion.identity;
        t.localScale = Vector3.one;
        go.layer = parent.layer;
    }

    /// <summary>
    /// A trigger BoxCollider as big as the object's own widget (else the widgets under it), flat in z,
    /// so that UICamera's ray finds the object. An existing BoxCollider is resized.
    /// </summary>
    public static BoxCollider AddWidgetCollider(GameObject go)
    {
        if (go == null) return null;
        Collider col = go.GetComponent<Collider>();
        BoxCollider box = col as BoxCollider;
        if (box == null)
        {
            if (col != null) Object.Destroy(col);
            box = go.AddComponent<BoxCollider>();
            box.isTrigger = true;
        }
        UIWidget own = go.GetComponent<UIWidget>();
        Bounds b = own != null ? own.localBounds : NGUIMath.WidgetBounds(go.transform, go.transform);
        box.center = b.center;
        box.size = new Vector3(b.size.x, b.size.y, 0f);
        return box;
    }

    /// <summary>The camera that draws the layer: a UICamera's first, then the main camera, then any.</summary>
    public static Camera FindCameraForLayer(int layer)
    {
        int mask = 1 << layer;
        foreach (UICamera ui in UICamera.Live())
        {
            Camera c = ui.cachedCamera;
            if (c != null && (c.cullingMask & mask) != 0) return c;
        }
        Camera main = Camera.main;
        if (main != null && (main.cullingMask & mask) != 0) return main;
        foreach (Camera c in Object.FindObjectsOfType(typeof(Camera)).Cast<Camera>())
        {
            if (c.isActiveAndEnabled && (c.cullingMask & mask) != 0) return c;
        }
        return null;
    }

    public static AudioSource PlaySound(AudioClip clip)
    {
        return PlaySound(clip, 1f, 1f);
    }

    /// <summary>Plays the clip once on the audio listener's object (a source is added there if needed).</summary>
    public static AudioSource PlaySound(AudioClip clip, float volume, float pitch)
    {
        if (clip == null || volume <= 0.01f) return null;
        AudioListener listener = Object.FindObjectsOfType(typeof(AudioListener)).Cast<AudioListener>().FirstOrDefault();
        if (listener == null)
        {
            Camera cam = Camera.main ?? Object.FindObjectsOfType(typeof(Camera)).Cast<Camera>().FirstOrDefault();
            if (cam == null) return null;
            listener = cam.gameObject.AddComponent<AudioListener>();
        }
        AudioSource source = listener.GetComponent<AudioSource>() ?? listener.gameObject.AddComponent<AudioSource>();
        source.pitch = pitch;
        source.PlayOneShot(clip, volume);
        return source;
    }

    /// <summary>A whole number from min to max, both included.</summary>
    public static int RandomRange(int min, int max)
    {
        if (min == max) return min;
        return UnityEngine.Random.Range(min, max + 1);
    }

    /// <summary>
    /// Activates or deactivates the object. Activating an object whose children are all inactive
    /// activates them too (the Unity 3 way of nesting NGUI keeps).
    /// </summary>
    public static void SetActive(GameObject go, bool state)
    {
        if (go == null) return;
        if (state) Activate(go.transform);
        else go.SetActive(false);
    }

    static void Activate(Transform t)
    {
        t.gameObject.SetActive(true);
        for (int i = 0; i < t.childCount; i++)
        {
            if (t.GetChild(i).gameObject.activeSelf) return;
        }
        for (int i = 0; i < t.childCount; i++) Activate(t.GetChild(i));
    }
}

/// <summary>Widget rectangles measured in another object's space.</summary>
internal static class NGUIMath
{
    /// <summary>The box around the active widgets under content, in relativeTo's local space (empty at the origin if none).</summary>
    internal static Bounds WidgetBounds(Transform relativeTo, Transform content)
    {
        UIWidget[] widgets = content.GetComponentsInChildren<UIWidget>();
        bool any = false;
        Vector3 min = Vector3.zero, max = Vector3.zero;
        foreach (UIWidget w in widgets)
        {
            if (!w.enabled) continue;
            foreach (Vector3 world in w.worldCorners)
            {
                Vector3 p = relativeTo.InverseTransformPoint(world);
                if (!any)
                {
                    min = max = p;
                    any = true;
                    continue;
                }
                min = new Vector3(Math.Min(min.x, p.x), Math.Min(min.y, p.y), Math.Min(min.z, p.z));
                max = new Vector3(Math.Max(max.x, p.x), Math.Max(max.y, p.y), Math.Max(max.z, p.z));
            }
        }
        return new Bounds((min + max) * 0.5f, max - min);
    }
}
