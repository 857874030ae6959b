using System;
using Quaterex.ProjectM.Config;
using UnityEngine;

/// <summary>
/// One stage of a treasure event: its name, a lock with the player level needed, and a selected
/// mark; a click reports the stage.
/// </summary>
public class ChuangWangBaoZangLevelItemController : UIControllerBase
{
    [AutoBind("NameLabel")]
    public UILabel NameLabel;

    [AutoBind("Lock")]
    public GameObject Lock;

    [AutoBind("Lock/NeedLevelLabel")]
    public UILabel NeedLevelLabel;

    [AutoBind("Selected")]
    public GameObject Selected;

    [HideInInspector]
    public ConfPveLevelInfo LevelInfo;

    [HideInInspector]
    public bool IsLocked;

    /// <summary>
    /// Player level that unlocks the stage.
    /// </summary>
    [HideInInspector]
    public int NeedBjLevel;

    public event Action<ChuangWangBaoZangLevelItemController> eventOnItemClick;

    private void Awake()
    {
        UIEventListener.Get(gameObject).onClick += go => { if (eventOnItemClick != null) eventOnItemClick(this); };
    }

    public override void ClearContext()
    {
        eventOnItemClick = null;
    }

    public void SetLevelInfo(ConfPveLevelInfo levelInfo, bool isLocked, int needBjLevel)
    {
        LevelInfo = levelInfo;
        IsLocked = isLocked;
        NeedBjLevel = needBjLevel;
        NameLabel.text = levelInfo.Name;
        Lock.SetActive(isLocked);
        NeedLevelLabel.text = needBjLevel.ToString();
    }

    public void SetSelectedState(bool selected)
    {
        Selected.SetActive(selected);
    }
}
