// Stand-in for NGUI's drawn things: UIRect (anchoring to another rectangle), UIWidget (a centred
// rectangle of width x height local units with colour, alpha and depth; a BoxCollider on its object
// is kept the widget's size), UITexture, UISprite/UISlicedSprite, UILabel (holds its text) and
// UIPanel (alpha). Nothing is drawn; the values are kept for the game and the host to read.
using System;
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    Transform mAnchor;

    /// <summary>Anchors all four sides to the target: the next ResetAndUpdateAnchors makes this rectangle cover it.</summary>
    public void SetAnchor(Transform t)
    {
        mAnchor = t;
    }

    /// <summary>
    /// Moves (and for a widget, resizes) this rectangle onto its anchor target: the target's widget
    /// rectangle, or for a target without one, the screen as the camera drawing the target's layer
    /// sees it at the target's depth.
    /// </summary>
    public void ResetAndUpdateAnchors()
    {
        if (mAnchor == null) return;
        Vector3 bl, tr;
        TargetCorners(mAnchor, out bl, out tr);
        Transform parent = transform.parent;
        Vector3 a = parent != null ? parent.InverseTransformPoint(bl) : bl;
        Vector3 b = parent != null ? parent.InverseTransformPoint(tr) : tr;
        Vector3 c = (a + b) * 0.5f;
        transform.localPosition = new Vector3(c.x, c.y, transform.localPosition.z);
        Vector3 s = transform.localScale;
        OnAnchor(s.x == 0 ? 0 : Math.Abs((b.x - a.x) / s.x), s.y == 0 ? 0 : Math.Abs((b.y - a.y) / s.y));
    }

    /// <summary>The anchored size, in this rectangle's own units.</summary>
    internal virtual void OnAnchor(float width, float height) { }

    static void TargetCorners(Transform t, out Vector3 bl, out Vector3 tr)
    {
        UIWidget w = t.GetComponent<UIWidget>();
        if (w != null)
        {
            Vector3[] corners = w.worldCorners;
            bl = corners[0];
            tr = corners[2];
            return;
        }
        Camera cam = NGUITools.FindCameraForLayer(t.gameObject.layer);
        float depth = cam == null ? 0 : cam.transform.InverseTransformPoint(t.position).z;
        if (cam != null && depth > 0)
        {
            bl = cam.ScreenToWorldPoint(new Vector3(0, 0, depth));
            tr = cam.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, depth));
            return;
        }
        bl = t.TransformPoint(new Vector3(-Screen.width * 0.5f, -Screen.height * 0.5f, 0));
        tr = t.TransformPoint(new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0));
    }
}

public class UIWidget : UIRect
{
    int mWidth = 100;
    int mHeight = 100;
    Color mColor = Color.white;
    int mDepth;

    public Color color
    {
        get { return mColor; }
        set { mColor = value; }
    }

    public float alpha
    {
        get { return mColor.a; }
        set { mColor.a = value; }
    }

    public int depth
    {
        get { return mDepth; }
        set { mDepth = value; }
    }

    public int width { get { return mWidth; } }

    public int height { get { return mHeight; } }

    /// <summary>Sets the size; a BoxCollider on this object takes the new size.</summary>
    public void SetDimensions(int w, int h)
    {
        mWidth = Math.Max(w, 0);
        mHeight = Math.Max(h, 0);
        BoxCollider box = GetComponent<BoxCollider>();
        if (box != null)
        {
            box.center = localBounds.center;
            box.size = new Vector3(mWidth, mHeight, 0f);
        }
    }

    internal override void OnAnchor(float w, float h)
    {
        SetDimensions((int)Math.Round(w), (int)Math.Round(h));
    }

    /// <summary>The rectangle in the object's own space, centred on its origin.</summary>
    internal Bounds localBounds { get { return new Bounds(Vector3.zero, new Vector3(mWidth, mHeight, 0)); } }

    /// <summary>Bottom left, top left, top right, bottom right, in world space.</summary>
    internal Vector3[] worldCorners
    {
        get
        {
            float x = mWidth * 0.5f, y = mHeight * 0.5f;
            Transform t = transform;
            return new[]
            {
                t.TransformPoint(new Vector3(-x, -y, 0)), t.TransformPoint(new Vector3(-x, y, 0)),
                t.TransformPoint(new Vector3(x, y, 0)), t.TransformPoint(new Vector3(x, -y, 0))
            };
        }
    }
}

public class UITexture : UIWidget
{
    public Texture mainTexture { get; set; }
}

public class UISprite : UIWidget
{
    public enum Type { Simple, Sliced, Tiled, Filled }

    public string spriteName { get; set; }

    public virtual Type type { get { return Type.Simple; } }
}

/// <summary>NGUI 2's sliced sprite, kept as a sprite that reports the Sliced type.</summary>
public class UISlicedSprite : UISprite
{
    public override Type type { get { return Type.Sliced; } }
}

public class UILabel : UIWidget
{
    public string text { get; set; } = "";
}

public class UIPanel : UIRect
{
    float mAlpha = 1f;

    /// <summary>Panels of a higher depth lie over lower ones.</summary>
    public int depth;

    public float alpha
    {
        get { return mAlpha; }
        set { mAlpha = Mathf.Clamp01(value); }
    }
}
