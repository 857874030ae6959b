/*
 * Serializable Unity data for opening effects: each OneOpen pairs a dialog prefab mount with a
 * duration and a delay, and OneOpenList groups such entries under one parent transform. The tween
 * effect references live in private fields, which Unity does not serialize, so they are filled
 * only at runtime through the properties.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class OneOpen
{
    /// <summary>
    /// dialog预置体挂点
    /// </summary>
    public GameObject OpGameObject;
    /// <summary>
    /// 持续时间
    /// </summary>
    public float DurationTime;
    /// <summary>
    /// 延时时间
    /// </summary>
    public float DelayTime;
    private PlayTweenEffect mPlayTweenEffect;

    public OneOpen() { }

    public PlayTweenEffect PlayTweenEffect
    {
        get
        {
            return mPlayTweenEffect;
        }

        set
        {
            mPlayTweenEffect = value;
        }
    }
}


[System.Serializable]
public class OneOpenList
{
    public Transform OpenParent;
    public List<OneOpen> OpenList = new List<OneOpen>();

    private List<PlayTweenEffect> mOpenTweenEffect = new List<PlayTweenEffect>();

    public OneOpenList()
    {
    }

    public List<PlayTweenEffect> OpenTweenEffect
    {
        get
        {
            return mOpenTweenEffect;
        }

        set
        {
            mOpenTweenEffect = value;
        }
    }
}
