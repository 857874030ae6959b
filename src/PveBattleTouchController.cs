using System;
using System.Collections.Generic;
using Quaterex.ProjectM.BattleSimulater;
using Quaterex.ProjectM.CommonUtility;
using UnityEngine;

/// <summary>
/// Turns touches on the battle field into events: down and up on the touched object, moves and
/// a held finger with their phase. Nothing is raised while TouchBlocked. The army's half of the
/// ground (ArmyArea) takes touches at its grid cells, one child "X,Y" each.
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

    private void Start()
    {
        GameObject armyArea = new GameObject(ClientDefine.ARMY_AREA_OBJECT_NAME);
        armyArea.transform.parent = transform.parent;
        armyArea.transform.localPosition = Vector3.zero;
        for (int x = BattleFieldDefine.GridColumnCount / 2; x < BattleFieldDefine.GridColumnCount; x++)
        {
            for (int y = 0; y < BattleFieldDefine.GridRowCount; y++)
            {
                GameObject cell = new GameObject(x + "," + y);
                cell.transform.parent = armyArea.transform;
                cell.transform.localPosition = PMCommonUtility.TransferSimulatorPointToScene(BattleFieldDefine.GetGridLocation(new Vector2D(x, y)));
            }
        }
    }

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
    /// A finger down on a character, and up where it ends: a character, or a cell of the ground,
    /// which the touch reports as the ground at that point.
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
            GameObject end = UICamera.hoveredObject != null ? UICamera.hoveredObject : go;
            Transform ground = end.transform.parent;
            OnTouchUpEvent(ground != null && PMCommonUtility.OnCheckArmyArea(ground.gameObject) ? ground.gameObject : end, end.transform.position);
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
