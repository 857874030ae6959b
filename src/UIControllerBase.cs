using System;
using System.Collections.Generic;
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
            foreach (var p in execNextUpdateList)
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
}
