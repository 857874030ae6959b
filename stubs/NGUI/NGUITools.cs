// Stand-in for the NGUI widget kit's NGUITools helpers that the UI code calls.
using UnityEngine;

/// <summary>Object helpers: activation, children, destruction, drawing order.</summary>
public static class NGUITools
{
    /// <summary>Instantiates the prefab under the parent with a zero local position and unit scale.</summary>
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = Object.Instantiate(prefab) as GameObject;
        if (go != null && parent != null)
        {
            Transform t = go.transform;
            t.parent = parent.transform;
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.identity;
            t.localScale = Vector3.one;
        }
        return go;
    }

    public static void SetActive(GameObject go, bool state) { SetActive(go, state, true); }

    /// <summary>
    /// Activates or deactivates the object. In compatibility mode, activating an object whose
    /// children are all inactive activates them too (and theirs, in turn).
    /// </summary>
    public static void SetActive(GameObject go, bool state, bool compatibilityMode)
    {
        if (go == null) return;
        go.SetActive(state);
        if (!state || !compatibilityMode) return;
        Transform t = go.transform;
        for (int i = 0; i < t.childCount; ++i)
            if (t.GetChild(i).gameObject.activeSelf) return;
        for (int i = 0; i < t.childCount; ++i)
            SetActive(t.GetChild(i).gameObject, true, true);
    }

    public static void Destroy(Object obj)
    {
        if (obj != null) Object.Destroy(obj);
    }

    /// <summary>Raises the depths of the object's widgets above every other widget under root.</summary>
    public static void BringForwardInRoot(GameObject go, GameObject root)
    {
        UIWidget[] mine = go.GetComponentsInChildren<UIWidget>(true);
        if (mine.Length == 0) return;
        int max = int.MinValue, min = int.MaxValue;
        foreach (UIWidget w in root.GetComponentsInChildren<UIWidget>(true))
            if (System.Array.IndexOf(mine, w) < 0) max = Mathf.Max(max, w.depth);
        if (max == int.MinValue) return;
        foreach (UIWidget w in mine) min = Mathf.Min(min, w.depth);
        if (min > max) return;
        foreach (UIWidget w in mine) w.depth += max - min + 1;
    }
}
