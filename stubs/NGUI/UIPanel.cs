// Stand-in for the NGUI widget kit's containers: UIRoot, UIPanel, UIScrollView,
// UIDragScrollView, UICenterOnChild and UIGrid. Layout is real, nothing is drawn.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>The root of the UI: virtual screen height.</summary>
public class UIRoot : MonoBehaviour
{
    public enum Scaling { PixelPerfect, FixedSize, FixedSizeOnMobiles }

    public Scaling scalingStyle = Scaling.PixelPerfect;
    public int manualHeight = 720;
}

/// <summary>A clipped area; the clip region is the screen's size, moved by clipOffset.</summary>
public class UIPanel : MonoBehaviour
{
    public Vector2 clipOffset { get; set; }
    public float width { get { return Screen.width; } }
    public float height { get { return Screen.height; } }

    /// <summary>Clip region corners in world space: bottom-left, top-left, top-right, bottom-right.</summary>
    public Vector3[] worldCorners
    {
        get
        {
            float x0 = clipOffset.x - width / 2f, x1 = clipOffset.x + width / 2f;
            float y0 = clipOffset.y - height / 2f, y1 = clipOffset.y + height / 2f;
            return new Vector3[] {
                transform.TransformPoint(new Vector3(x0, y0, 0f)), transform.TransformPoint(new Vector3(x0, y1, 0f)),
                transform.TransformPoint(new Vector3(x1, y1, 0f)), transform.TransformPoint(new Vector3(x1, y0, 0f)) };
        }
    }
}

/// <summary>
/// Scrolls its panel over the widgets below it: moving the content moves the panel's transform
/// and shifts the clip region back, as a drag does.
/// </summary>
public class UIScrollView : MonoBehaviour
{
    /// <summary>Moves the content by the offset (panel space).</summary>
    public void MoveRelative(Vector3 relative)
    {
        transform.localPosition += relative;
        UIPanel panel = GetComponent<UIPanel>();
        if (panel != null) panel.clipOffset -= new Vector2(relative.x, relative.y);
    }

    /// <summary>Scrolls to the start: content's top-left corner at the view's top-left.</summary>
    public void ResetPosition()
    {
        SetDragAmount(0f, 0f, false);
    }

    /// <summary>Scrolls, on each axis where the content is larger than the view, to a place between start (0) and end (1).</summary>
    public void SetDragAmount(float x, float y, bool updateScrollbars)
    {
        Vector2 cMin, cMax, vMin, vMax;
        if (!GetRects(out cMin, out cMax, out vMin, out vMax)) return;
        float ox = (cMax.x - cMin.x) - (vMax.x - vMin.x), oy = (cMax.y - cMin.y) - (vMax.y - vMin.y);
        float sx = ox > 0f ? cMin.x + x * ox - vMin.x : 0f;
        float sy = oy > 0f ? cMax.y - y * oy - vMax.y : 0f;
        MoveRelative(new Vector3(-sx, -sy, 0f));
    }

    /// <summary>Moves the content back so that the view stays inside it; true if it moved.</summary>
    public bool RestrictWithinBounds(bool instant)
    {
        Vector2 cMin, cMax, vMin, vMax;
        if (!GetRects(out cMin, out cMax, out vMin, out vMax)) return false;
        float sx = Constrain(vMin.x, vMax.x, cMin.x, cMax.x), sy = Constrain(vMin.y, vMax.y, cMin.y, cMax.y);
        if (sx == 0f && sy == 0f) return false;
        MoveRelative(new Vector3(-sx, -sy, 0f));
        return true;
    }

    // View shift on one axis that brings the view back inside a larger content.
    static float Constrain(float vMin, float vMax, float cMin, float cMax)
    {
        if (cMax - cMin <= vMax - vMin) return 0f;
        if (vMin < cMin) return cMin - vMin;
        if (vMax > cMax) return cMax - vMax;
        return 0f;
    }

    // Content bounds (active widgets below) and the view (clip region), in this object's space.
    bool GetRects(out Vector2 cMin, out Vector2 cMax, out Vector2 vMin, out Vector2 vMax)
    {
        cMin = new Vector2(float.MaxValue, float.MaxValue);
        cMax = new Vector2(float.MinValue, float.MinValue);
        UIPanel panel = GetComponent<UIPanel>();
        Vector2 c = panel != null ? panel.clipOffset : Vector2.zero;
        Vector2 half = panel != null ? new Vector2(panel.width / 2f, panel.height / 2f) : Vector2.zero;
        vMin = c - half;
        vMax = c + half;
        UIWidget[] widgets = GetComponentsInChildren<UIWidget>();
        foreach (UIWidget w in widgets)
        {
            Vector3 p = transform.InverseTransformPoint(w.transform.position);
            cMin = new Vector2(Mathf.Min(cMin.x, p.x - w.width / 2f), Mathf.Min(cMin.y, p.y - w.height / 2f));
            cMax = new Vector2(Mathf.Max(cMax.x, p.x + w.width / 2f), Mathf.Max(cMax.y, p.y + w.height / 2f));
        }
        return widgets.Length > 0;
    }
}

/// <summary>Lets drags on its object scroll a scroll view; allOperationDisabled blocks them.</summary>
public class UIDragScrollView : MonoBehaviour
{
    public bool allOperationDisabled;
}

/// <summary>Centres a scroll view on the child nearest its middle after a drag.</summary>
public class UICenterOnChild : MonoBehaviour
{
    public GameObject centeredObject;
    public EventDelegate.Callback onFinished;
}

/// <summary>Lays its children out in cells, in child order (or by name when sorted).</summary>
public class UIGrid : MonoBehaviour
{
    public enum Arrangement { Horizontal, Vertical }

    public Arrangement arrangement = Arrangement.Horizontal;
    public int maxPerLine;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public bool sorted;
    public bool hideInactive = true;
    public bool repositionNow;

    void Start() { Reposition(); }

    void Update()
    {
        if (!repositionNow) return;
        repositionNow = false;
        Reposition();
    }

    /// <summary>Puts child i at cell i: x by cellWidth, y down by cellHeight, maxPerLine per line.</summary>
    public void Reposition()
    {
        List<Transform> list = new List<Transform>();
        for (int i = 0; i < transform.childCount; ++i)
        {
            Transform t = transform.GetChild(i);
            if (!hideInactive || t.gameObject.activeSelf) list.Add(t);
        }
        if (sorted) list = list.OrderBy(t => t.name, System.StringComparer.Ordinal).ToList();
        for (int i = 0; i < list.Count; ++i)
        {
            int a = maxPerLine > 0 ? i % maxPerLine : i, b = maxPerLine > 0 ? i / maxPerLine : 0;
            if (arrangement == Arrangement.Vertical) { int s = a; a = b; b = s; }
            list[i].localPosition = new Vector3(cellWidth * a, -cellHeight * b, list[i].localPosition.z);
        }
    }
}
