using System;
using Quaterex.ProjectM.ClientLogicData;
using UnityEngine;

/// <summary>
/// One kongfu rob fight record: the opponent's leader icon and name, the fight time and a replay
/// button that reports the item.
/// </summary>
public class KongfuRobDlgReplayListItemController : UIControllerBase
{
    [AutoBind("IconSprite")] public UISprite IconSprite;
    [AutoBind("EnemyNameLabel")] public UILabel EnemyNameLabel;
    [AutoBind("FightTimeLabel")] public UILabel FightTimeLabel;
    [AutoBind("ReplayButton")] public UIButton ReplayButton;

    [HideInInspector]
    public ulong recordInstanceId;

    public event Action<KongfuRobDlgReplayListItemController> eventOnReplayButtonClick;

    private void Awake()
    {
        UIEventListener.Get(ReplayButton.gameObject).onClick += go => { if (eventOnReplayButtonClick != null) eventOnReplayButtonClick(this); };
    }

    public override void ClearContext()
    {
        eventOnReplayButtonClick = null;
    }

    /// <summary>
    /// The fight time is in ticks; a null icon shows none.
    /// </summary>
    public void SetRecordInfo(ClientPVPRecordInfo record, SpriteInfo icon)
    {
        recordInstanceId = record.GetPVPRecordInstanceId();
        EnemyNameLabel.text = record.GetPVPRecordEnemyName();
        FightTimeLabel.text = new DateTime(record.GetFightTime()).ToString("yyyy-MM-dd HH:mm");
        IconSprite.atlas = icon != null ? icon.atlas : null;
        if (icon != null)
        {
            IconSprite.spriteName = icon.spriteName;
        }
    }
}
