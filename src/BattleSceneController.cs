/*
 * Keeps the battle field's scene objects as children of this transform, so their local positions
 * are scene coordinates converted from simulator points. It also tracks the fly objects and range
 * marks it creates so they can be destroyed as a group. Touch, highlight, mask and dragging-line
 * calls only record state that other code reads. Effect methods start a coroutine that waits a
 * fixed time and then raises the matching event. ClearContext stops those timers, drops
 * subscribers and tracked objects, and resets the recorded state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Quaterex.ProjectM.BattleSimulater;
using Quaterex.ProjectM.BattleSimulater.FightActorNs;
using Quaterex.ProjectM.CommonUtility;
using Quaterex.ProjectM.Config;
using UnityEngine;

/// <summary>
/// The battle field: it holds the background, characters, fly objects, effects and range marks
/// as children (local position is scene space), and the scene's touch state. Timed scene effects
/// (skill cut-in, start effect, coin burst) report their end through events.
/// </summary>
public class BattleSceneController : UIControllerBase
{
    /// <summary>
    /// The line drawn from a dragged hero to the finger.
    /// </summary>
    public class DraggingLine
    {
        public bool Visible;
        public Vector3 StartPoint;
        public Vector3 EndPoint;
    }

    private const float CutInDuration = 1.25f;
    private const float StartBattleEffectDuration = 2f;
    private const float CoinFlyDuration = 2f;

    [AutoBind("MainCamera")]
    public Camera mainCamera;
    [AutoBind("TouchController")]
    public PveBattleTouchController touchController;

    public DraggingLine draggingLine = new DraggingLine();

    private GameObject mBackground;
    private List<GameObject> mFlyObjects = new List<GameObject>();
    private List<SkillRangeObjectController> mRangeObjects = new List<SkillRangeObjectController>();
    /// <summary>
    /// One flag per grid row, indexed by line. IsEnemyIndicatorShown reads it unchecked, so its
    /// line must lie in 0 to GridRowCount - 1, while ShowEnemyIndicator ignores lines outside that
    /// range.
    /// </summary>
    private bool[] mEnemyIndicators = new bool[BattleFieldDefine.GridRowCount];

    public event Action<GameObject> OnCutInAnimFinishedEvent;
    public event Action OnAllCoinFlyToEndEvent;
    public event Action OnStartBattleEffectEndEvent;

    public Camera MainCamera { get { return mainCamera; } }
    /// <summary>
    /// Null after ClearHighlightGrid or ClearContext, otherwise the last grid passed to
    /// ShowHighlightGrid.
    /// </summary>
    public Vector2D? HighlightGrid { get; private set; }
    public bool SceneMaskShown { get; private set; }
    public bool SkillRangeMaskShown { get; private set; }
    public Vector3 LastTouchPoint { get; private set; }

    public bool IsEnemyIndicatorShown(int line)
    {
        return mEnemyIndicators[line];
    }

    public void SetBattleSceneBackground(GameObject background)
    {
        mBackground = background;
        if (background != null)
        {
            background.transform.parent = transform;
        }
    }

    public void AddCharacterToScene(GameObject charObj, FightActor actor)
    {
        charObj.transform.parent = transform;
        // The name comes from the actor id, so actor 7 gives Character7. Characters are not listed
        // here, so ClearContext leaves them in place.
        charObj.name = string.Format("Character{0}", actor.ActorId);
    }

    public void UpdateSceneObjectPosition(GameObject sceneObject, Vector2D simPosition)
    {
        // The converted point is a local position, so the object must already be a child of this
        // transform.
        sceneObject.transform.localPosition = PMCommonUtility.TransferSimulatorPointToScene(simPosition);
    }

    public void AddFlyObjectToScene(GameObject flyObject, Vector2D simPosition, int direction)
    {
        flyObject.transform.parent = transform;
        // Tracked so ClearFlyObjects can destroy it later. It is parented before being placed so
        // its local position is in scene space.
        mFlyObjects.Add(flyObject);
        UpdateSceneObjectPosition(flyObject, simPosition);
    }

    public void ClearFlyObjects()
    {
        foreach (GameObject flyObject in mFlyObjects)
        {
            // Entries already destroyed elsewhere compare equal to null under Unity's object
            // equality and are skipped.
            if (flyObject != null)
            {
                Destroy(flyObject);
            }
        }
        mFlyObjects.Clear();
    }

    /// <summary>
    /// A field-wide effect, placed over the caster's half.
    /// </summary>
    public void AddSkillEffectToScene(GameObject effect, bool isArmy)
    {
        effect.transform.parent = transform;
        // X is GridSize for the army and -GridSize otherwise, with Y 0, then converted like any
        // other simulator point.
        effect.transform.localPosition = PMCommonUtility.TransferSimulatorPointToScene(new Vector2D(isArmy ? BattleFieldDefine.GridSize : -BattleFieldDefine.GridSize, 0));
    }

    /// <summary>
    /// The cast of a side that gets no cut-in: marked on the character only.
    /// </summary>
    public void AddSkillEffectOnCharacter(GameObject charObj)
    {
        PMCharacterController charCtrl = charObj.GetComponent<PMCharacterController>();
        charCtrl.OnStateEnter(PMCharacterController.ECharacterStateType.eCastMagic);
    }

    /// <summary>
    /// The cut-in lasts delay + CutInDuration of real time whatever the time scale at its start.
    /// </summary>
    public void PlaySkillCutSceneAnimation(GameObject selChar, float delay)
    {
        // WaitForSeconds counts scaled time, so the wait is multiplied by the time scale read now.
        // For example, delay 0.25 at time scale 2 gives (0.25 + 1.25) * 2 = 3 scaled seconds,
        // which is 1.5 real seconds while the scale stays 2. The lambda captures selChar and hands
        // it to the subscribers.
        StartCoroutine(RaiseAfter(() => { if (OnCutInAnimFinishedEvent != null) OnCutInAnimFinishedEvent(selChar); }, (delay + CutInDuration) * Time.timeScale));
    }

    public void PlayPvPStartBattleEffect()
    {
        StartCoroutine(RaiseAfter(() => { if (OnStartBattleEffectEndEvent != null) OnStartBattleEffectEndEvent(); }, StartBattleEffectDuration));
    }

    public void BurstGoldCoins(int count)
    {
        StartCoroutine(RaiseAfter(() => { if (OnAllCoinFlyToEndEvent != null) OnAllCoinFlyToEndEvent(); }, CoinFlyDuration));
    }

    /// <summary>
    /// Shared timer for the scene effects: it waits the given scaled seconds, then calls raise.
    /// StopAllCoroutines in ClearContext cancels any timer still waiting.
    /// </summary>
    private IEnumerator RaiseAfter(Action raise, float seconds)
    {
        yield return new WaitForSeconds(seconds);
        raise();
    }

    public void ShowDraggingLine(bool show, PMCharacterController charCtrl)
    {
        draggingLine.Visible = show;
    }

    public void UpdateDraggingLineStartPoint(Vector3 point)
    {
        draggingLine.StartPoint = point;
    }

    public void UpdateDraggingLineEndPoint(Vector3 point)
    {
        draggingLine.EndPoint = point;
    }

    public void OnSceneTouchMove(Vector3 touchPoint)
    {
        LastTouchPoint = touchPoint;
    }

    public void ShowSceneMaskPlane(bool show)
    {
        SceneMaskShown = show;
    }

    public void ShowSkillRangeMaskPlane(bool show)
    {
        SkillRangeMaskShown = show;
    }

    /// <summary>
    /// A grid cell to highlight; X below 0 means none.
    /// </summary>
    public void ShowHighlightGrid(Vector2D grid)
    {
        HighlightGrid = grid;
    }

    /// <summary>
    /// Clears the highlight of that cell, or any highlight when X is below 0.
    /// </summary>
    public void ClearHighlightGrid(Vector2D grid)
    {
        // Comparing the nullable highlight with the grid is false while nothing is highlighted.
        // Clearing (1,2) removes a highlight on (1,2) but leaves one on (0,0).
        if (grid.X < 0 || HighlightGrid == grid)
        {
            HighlightGrid = null;
        }
    }

    public void ShowEnemyIndicator(int line, bool show)
    {
        if (line >= 0 && line < mEnemyIndicators.Length)
        {
            mEnemyIndicators[line] = show;
        }
    }

    public SkillRangeObjectController AddRoundRangeObject(PMCharacterController charCtrl, int radius, bool toFriend)
    {
        // Width and height are both the diameter, so radius 2 gives a 4 by 4 mark centred on the
        // character's simulator position.
        return AddRangeObject(charCtrl.SimPosition, radius * 2, radius * 2, toFriend);
    }

    /// <summary>
    /// A round range centred on a grid cell.
    /// </summary>
    public SkillRangeObjectController AddRoundRangeObject(Vector2D grid, int radius, bool toFriend)
    {
        return AddRangeObject(BattleFieldDefine.GetGridLocation(grid), radius * 2, radius * 2, toFriend);
    }

    public SkillRangeObjectController AddFullRangeObject(bool toFriend)
    {
        // Centred at the simulator origin, as wide as the field from FieldMinX to FieldMaxX and as
        // tall as all grid rows together.
        return AddRangeObject(new Vector2D(0, 0), BattleFieldDefine.FieldMaxX - BattleFieldDefine.FieldMinX, BattleFieldDefine.GridSize * BattleFieldDefine.GridRowCount, toFriend);
    }

    public SkillRangeObjectController AddRecRangeObject(int param1, int param2, int param3, ActiveSkillTargetType targetType, bool toFriend, PMCharacterController charCtrl)
    {
        return AddRecRange(param1, param2, param3, targetType, toFriend, charCtrl.SimPosition, charCtrl.CurrDirection);
    }

    /// <summary>
    /// A rectangle range for a hero standing on a grid cell.
    /// </summary>
    public SkillRangeObjectController AddRecRangeObject(int param1, int param2, int param3, ActiveSkillTargetType targetType, bool toFriend, Vector2D grid)
    {
        return AddRecRange(param1, param2, param3, targetType, toFriend, BattleFieldDefine.GetGridLocation(grid), BattleFieldDefine.TeamDirections[TeamId.ARMY]);
    }

    /// <summary>
    /// As the simulator reads the rectangles: SelfOffsetRect from param1 to param1 + param2 ahead
    /// of the hero, WorldOffsetRect centred at param1 on its side; param3 high.
    /// </summary>
    private SkillRangeObjectController AddRecRange(int param1, int param2, int param3, ActiveSkillTargetType targetType, bool toFriend, Vector2D origin, int direction)
    {
        // param2 / 2 is integer division. For a SelfOffsetRect with origin X 50, direction 1,
        // param1 100 and param2 200, the centre X is 50 + (100 + 100) * 1 = 250, so width 200
        // spans 150 to 350. Direction -1 moves the centre to -150. A WorldOffsetRect ignores the
        // origin and sits at X param1 * direction, Y 0.
        Vector2D center = targetType == ActiveSkillTargetType.WorldOffsetRect
            ? new Vector2D(param1 * direction, 0)
            : new Vector2D(origin.X + (param1 + param2 / 2) * direction, origin.Y);
        return AddRangeObject(center, param2, param3, toFriend);
    }

    private SkillRangeObjectController AddRangeObject(Vector2D center, int width, int height, bool toFriend)
    {
        // The controller is added with the object, so GetComponent below finds it. The object is
        // parented before placing so its position is in scene space, while Center keeps the
        // simulator point.
        GameObject rangeObj = new GameObject("SkillRange", typeof(MeshRenderer), typeof(SkillRangeObjectController));
        rangeObj.transform.parent = transform;
        UpdateSceneObjectPosition(rangeObj, center);
        SkillRangeObjectController range = rangeObj.GetComponent<SkillRangeObjectController>();
        range.Center = center;
        range.Width = width;
        range.Height = height;
        range.IsFriend = toFriend;
        // Tracked so HideSkillRangeObjects can destroy every mark made since the last hide.
        mRangeObjects.Add(range);
        return range;
    }

    public void HideSkillRangeObjects()
    {
        foreach (SkillRangeObjectController range in mRangeObjects)
        {
            if (range != null)
            {
                Destroy(range.gameObject);
            }
        }
        mRangeObjects.Clear();
        // Hiding the marks also drops the range mask flag set by ShowSkillRangeMaskPlane.
        SkillRangeMaskShown = false;
    }

    public override void ClearContext()
    {
        ClearFlyObjects();
        HideSkillRangeObjects();
        // Coroutines are stopped before the events are emptied, so no pending cut-in, start or
        // coin timer fires afterwards. The background reference is dropped without destroying the
        // object.
        StopAllCoroutines();
        OnCutInAnimFinishedEvent = null;
        OnAllCoinFlyToEndEvent = null;
        OnStartBattleEffectEndEvent = null;
        draggingLine.Visible = false;
        HighlightGrid = null;
        mBackground = null;
        base.ClearContext();
    }
}
