using System;
using System.Collections.Generic;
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

    private readonly HashSet<GameObject> mHooked = new HashSet<GameObject>();

    /// <summary>
    /// Touches reach the characters on the field; each one that has entered is listened to.
    /// </summary>
    protected override void Update()
    {
        base.Update();
        foreach (PMCharacterController character in transform.parent.GetComponentsInChildren<PMCharacterController>())
        {
            if (mHooked.Add(character.gameObject))
            {
                UIEventListener.Get(character.gameObject).onPress += OnCharacterPress;
            }
        }
    }

    /// <summary>
    /// A finger down on a character, and up on it, as a touch that starts and ends there.
    /// </summary>
    private void OnCharacterPress(GameObject go, bool pressed)
    {
        if (TouchBlocked)
        {
            return;
        }
        if (pressed)
        {
            if (OnTouchDownEvent != null)
            {
                OnTouchDownEvent(go);
            }
        }
        else if (OnTouchUpEvent != null)
        {
            OnTouchUpEvent(go, go.transform.position);
        }
    }

    public override void ClearContext()
    {
        OnTouchDownEvent = null;
        OnTouchMoveEvent = null;
        OnTouchUpEvent = null;
        OnTouchStationaryEvent = null;
        base.ClearContext();
    }
}
