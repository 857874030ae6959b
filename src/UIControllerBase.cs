using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// UI控制器基类
/// </summary>
public class UIControllerBase : MonoBehaviour
{
    /// <summary>
    /// This count is advanced by this component's own Update, so it counts only the frames in which
    /// the component is enabled.
    /// </summary>
    ulong currFrameCount;
    static private Action<Action> asr;
    private Dictionary<ulong, List<Action>> execNextUpdateList = new Dictionary<ulong, List<Action>>();

    /// <summary>
    /// unity Update
    /// </summary>
    protected virtual void Update()
    {
        currFrameCount++;
        if (execNextUpdateList.Count != 0)
        {
            foreach (var p in new List<KeyValuePair<ulong, List<Action>>>(execNextUpdateList))
            {
                // Actions for a frame run only when the counter matches that frame's key exactly;
                // with execFrameCount = 0 the key is already past and the actions never run.
                if (p.Key == currFrameCount && p.Value.Count != 0)
                {
                    p.Value.ForEach((action) =>
                    {
                        action();
                    });
                }
            }
            // A frame's batch is removed only after the loop finishes, because removing entries
            // while enumerating the dictionary would throw.
            execNextUpdateList.Remove(currFrameCount);
        }
    }

    /// <summary>
    /// 清除上下文。当移除Dialog时，这个神奇的方法会被回调一次，子类可以重写此方法以处理相似的事件。
    /// </summary>
    public virtual void ClearContext()
    {

    }

    /// <summary>
    /// 再进入Update多少帧再执行
    /// </summary>
    /// <param name="action"></param>
    /// <param name="execFrameCount"></param>
    protected void ExcuteNextUpdate(Action action, ulong execFrameCount = 1)
    {
        List<Action> actionList;
        // Actions scheduled for the same target frame share one list and run in the order they
        // were added.
        if (execNextUpdateList.TryGetValue(currFrameCount + execFrameCount, out actionList))
        {
            actionList.Add(action);
        }
        else
        {
            actionList = new List<Action>();
            execNextUpdateList.Add(currFrameCount + execFrameCount, actionList);
            actionList.Add(action);
        }
    }

    /// <summary>
    /// (批量)失效界面上滚动条的所有操作
    /// </summary>
    public virtual void DisableAllScrollView()
    {
        // Passing true also gathers inactive children, so scroll views that are hidden at this
        // moment are affected too.
        var gos = this.gameObject.GetComponentsInChildren<UIDragScrollView>(true);
        foreach (var go in gos)
        {
            go.allOperationDisabled = true;
        }
    }

    /// <summary>
    /// (批量)启用界面上滚动条的所有操作
    /// </summary>
    public virtual void EnableAllScrollView()
    {
        var gos = this.gameObject.GetComponentsInChildren<UIDragScrollView>(true);
        foreach (var go in gos)
        {
            go.allOperationDisabled = false;
        }
    }

    /// <summary>
    /// Binds the [AutoBind] fields; the engine calls it when the prefab is imported.
    /// </summary>
    protected virtual void OnValidate()
    {
        BindFields(this);
    }

    /// <summary>
    /// Binds target's [AutoBind] fields (see AutoBindAttribute), then follows each bound component
    /// (or component of a bound object) that is not a controller (controllers bind in their own
    /// OnValidate) and whose field is not [UnbindDependence]. An object that is missing or lacks
    /// the field's component leaves the field null, logged unless not required.
    /// </summary>
    static void BindFields(MonoBehaviour target)
    {
        for (Type type = target.GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
        {
            foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                AutoBindAttribute attr = (AutoBindAttribute)Attribute.GetCustomAttribute(field, typeof(AutoBindAttribute));
                if (attr == null)
                {
                    continue;
                }
                string path = attr.path ?? field.Name;
                if (path.StartsWith("./"))
                {
                    path = path.Substring(2);
                }
                GameObject go = null;
                if (attr.bindRange == BindRange.InProject)
                {
                    go = Quaterex.ProjectM.Core.ResourceManager.instance.LoadAsset(path) as GameObject;
                }
                else
                {
                    Transform found = target.transform.Find(path);
                    if (found == null && attr.bindRange == BindRange.InSamePrefab)
                    {
                        found = FindInPrefab(target.transform, path);
                    }
                    if (found != null)
                    {
                        go = found.gameObject;
                    }
                }
                object value = null;
                if (go != null)
                {
                    value = field.FieldType == typeof(GameObject) ? go : (object)go.GetComponent(field.FieldType);
                }
                if (value == null)
                {
                    if (attr.required)
                    {
                        Debug.LogError(string.Format("{0}.{1}: nothing to bind at {2}", type.Name, field.Name, path));
                    }
                    field.SetValue(target, null);
                    continue;
                }
                field.SetValue(target, value);
                if (attr.bindRange != BindRange.InProject && attr.initState != AutoBindAttribute.InitState.NotInit)
                {
                    go.SetActive(attr.initState == AutoBindAttribute.InitState.Active);
                }
                if (field.IsDefined(typeof(UnbindDependenceAttribute), false))
                {
                    continue;
                }
                // A bound object (e.g. a row template) has its components followed the same way.
                foreach (MonoBehaviour m in value is GameObject ? go.GetComponents<MonoBehaviour>() : new[] { value as MonoBehaviour })
                {
                    if (m != null && !(m is UIControllerBase))
                    {
                        BindFields(m);
                    }
                }
            }
        }
    }

    /// <summary>
    /// The first object at path below any object of the prefab that holds from.
    /// </summary>
    static Transform FindInPrefab(Transform from, string path)
    {
        Transform root = from;
        while (root.parent != null)
        {
            root = root.parent;
        }
        foreach (Transform node in root.GetComponentsInChildren<Transform>(true))
        {
            Transform found = node.Find(path);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }
}
