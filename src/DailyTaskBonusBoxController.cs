using System;
using UnityEngine;

/// <summary>
/// One bonus chest of the daily tasks: closed, ready to open, or opened, with the number of
/// finished tasks it needs.
/// </summary>
public class DailyTaskBonusBoxController : UIControllerBase
{
    /// <summary>
    /// Sent to the reward box as a byte: 0 closed, 1 ready, 2 opened.
    /// </summary>
    public enum BonusBoxState
    {
        Closed = 0,
        Ready = 1,
        Opened = 2,
    }

    [AutoBind("ClosedSprite")] public UISprite ClosedSprite;
    [AutoBind("ReadySprite")] public UISprite ReadySprite;
    [AutoBind("OpenedSprite")] public UISprite OpenedSprite;
    [AutoBind("AchieveNumLabel")] public UILabel AchieveNumLabel;

    /// <summary>
    /// The chest's place, 0 to 2.
    /// </summary>
    [HideInInspector]
    public int BoxIndex { get; set; }

    public BonusBoxState BoxState { get; private set; }

    public event Action<DailyTaskBonusBoxController> EventOnBonusBoxClick;

    private void Awake()
    {
        UIEventListener.Get(gameObject).onClick += OnClick;
    }

    public void SetBoxState(BonusBoxState state)
    {
        BoxState = state;
        ClosedSprite.gameObject.SetActive(state == BonusBoxState.Closed);
        ReadySprite.gameObject.SetActive(state == BonusBoxState.Ready);
        OpenedSprite.gameObject.SetActive(state == BonusBoxState.Opened);
    }

    public void SetAchieveNum(int achieveNum)
    {
        AchieveNumLabel.text = achieveNum.ToString();
    }

    public override void ClearContext()
    {
        EventOnBonusBoxClick = null;
    }

    private void OnClick(GameObject go)
    {
        if (EventOnBonusBoxClick != null)
        {
            EventOnBonusBoxClick(this);
        }
    }
}
