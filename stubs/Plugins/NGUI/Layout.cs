// Stand-in for NGUI's layout components: UIGrid (children in fixed cells, row by row), UITable
// (children in columns and rows sized by their widgets) and UIScrollView (ResetPosition puts the
// view back where it started; nothing scrolls here).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
    public enum Arrangement { Horizontal, Vertical }

    public enum Sorting { None, Alphabetic, Horizontal, Vertical, Custom }

    public Arrangement arrangement = Arrangement.Horizontal;
    public float cellWidth = 200f;
    public float cellHeight = 200f;

    /// <summary>Cells per line; 0 puts all children on one line.</summary>
    public int maxPerLine;

    public bool hideInactive = true;

    public Sorting sorting { get; set; }

    /// <summary>The order when sorting is Custom.</summary>
    public Comparison<Transform> onCustomSort { get; set; }

    /// <summary>Set to lay the children out on the next Update.</summary>
    public bool repositionNow { get; set; }

    /// <summary>Puts the transform under the grid and lays the children out.</summary>
    public void AddChild(Transform trans)
    {
        if (trans == null) return;
        trans.parent = transform;
        Reposition();
    }

    void Start()
    {
        Reposition();
    }

    void Update()
    {
        if (repositionNow) Reposition();
    }

    /// <summary>Child i (in the sorting's order) goes to cell (i % maxPerLine, i / maxPerLine): x = column * cellWidth, y = -row * cellHeight.</summary>
    public void Reposition()
    {
        repositionNow = false;
        List<Transform> list = transform.Cast<Transform>().Where(t => !hideInactive || t.gameObject.activeSelf).ToList();
        switch (sorting)
        {
            case Sorting.Alphabetic: list = list.OrderBy(t => t.name, StringComparer.Ordinal).ToList(); break;
            case Sorting.Horizontal: list = list.OrderBy(t => t.localPosition.x).ToList(); break;
            case Sorting.Vertical: list = list.OrderBy(t => -t.localPosition.y).ToList(); break;
            case Sorting.Custom:
                if (onCustomSort != null) list = list.OrderBy(t => t, Comparer<Transform>.Create(onCustomSort)).ToList();
                break;
        }
        int x = 0, y = 0;
        foreach (Transform t in list)
        {
            float z = t.localPosition.z;
            t.localPosition = arrangement == Arrangement.Horizontal
                ? new Vector3(cellWidth * x, -cellHeight * y, z)
                : new Vector3(cellWidth * y, -cellHeight * x, z);
            if (++x >= maxPerLine && maxPerLine > 0)
            {
                x = 0;
                ++y;
            }
        }
    }
}

public class UITable : MonoBehaviour
{
    /// <summary>Children per row; 0 puts all children in one row.</summary>
    public int columns;

    public Vector2 padding = Vector2.zero;

    void Start()
    {
        Reposition();
    }

    /// <summary>
    /// Lays the active children out left to right, then downwards: each column as wide as its
    /// widest child, each row as tall as its tallest, with the padding around each child; the
    /// table's origin is the top left of the first child.
    /// </summary>
    public void Reposition()
    {
        List<Transform> list = transform.Cast<Transform>().Where(t => t.gameObject.activeSelf).ToList();
        if (list.Count == 0) return;
        int cols = columns > 0 ? columns : list.Count;
        int rows = (list.Count + cols - 1) / cols;
        Bounds[] bounds = list.Select(t =>
        {
            Bounds b = NGUIMath.WidgetBounds(t, t);
            return new Bounds(Vector3.Scale(b.center, t.localScale), Vector3.Scale(b.size, t.localScale));
        }).ToArray();
        float[] colWidth = new float[cols];
        float[] rowHeight = new float[rows];
        for (int i = 0; i < list.Count; i++)
        {
            colWidth[i % cols] = Math.Max(colWidth[i % cols], Math.Abs(bounds[i].size.x));
            rowHeight[i / cols] = Math.Max(rowHeight[i / cols], Math.Abs(bounds[i].size.y));
        }
        float yOffset = 0;
        for (int r = 0; r < rows; r++)
        {
            float xOffset = 0;
            for (int c = 0; c < cols; c++)
            {
                int i = r * cols + c;
                if (i >= list.Count) break;
                Bounds b = bounds[i];
                Transform t = list[i];
                float x = xOffset + padding.x + Math.Abs(b.extents.x) - b.center.x;
                float y = -yOffset - padding.y - Math.Abs(b.extents.y) - b.center.y;
                t.localPosition = new Vector3(x, y, t.localPosition.z);
                xOffset += colWidth[c] + padding.x * 2;
            }
            yOffset += rowHeight[r] + padding.y * 2;
        }
    }
}

[RequireComponent(typeof(UIPanel))]
public class UIScrollView : MonoBehaviour
{
    Vector3 mStart;
    bool mStartKnown;

    void Awake()
    {
        mStart = transform.localPosition;
        mStartKnown = true;
    }

    /// <summary>Puts the view back at the start of its content (where it began).</summary>
    public void ResetPosition()
    {
        if (mStartKnown) transform.localPosition = mStart;
    }
}
