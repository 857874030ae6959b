using System;
using UnityEngine;

/// <summary>
/// Turns touches on the battle field into events: down and up on the touched object, moves and
/// a held finger with their phase. Nothing is raised while TouchBlocked.
/// </summary>
public class PveBattleTouchController : UIControllerBase
{
    public enum TouchMotionType
    {
        Started,
        Updated,
        Ended,
    }

    public event Action<GameObject> OnTouchDownEvent;
    public event Action<TouchMotionType, GameObject, Vector3> OnTouchMoveEvent;
    public event Action<GameObject, Vector3> OnTouchUpEvent;
    public event Action<TouchMotionType, Vector3> OnTouchStationaryEvent;

    public bool TouchBlocked { get; set; }

    public override void ClearContext()
    {
        OnTouchDownEvent = null;
        OnTouchMoveEvent = null;
        OnTouchUpEvent = null;
        OnTouchStationaryEvent = null;
        base.ClearContext();
    }
}
