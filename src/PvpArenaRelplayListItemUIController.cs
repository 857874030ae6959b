using System;
using Quaterex.ProjectM.ClientLogicData;
using UnityEngine;

/// <summary>
/// Shared body of the fight record rows (T the row): the opponent's leader icon and name, the
/// fight time and a replay button that reports the row.
/// </summary>
public class ReplayListItemUIControllerBase<T> : UIControllerBase where T : ReplayListItemUIControllerBase<T>
{
    [AutoBind("IconSprite")] public UISprite IconSprite;
    [AutoBind("EnemyNameLabel")] public UILabel EnemyNameLabel;
    [AutoBind("FightTimeLabel")] public UILabel FightTimeLabel;
    [AutoBind("ReplayButton")] public UIButton ReplayButton;

    [HideInInspector]
    public ulong recordInstanceId;

    public event Action<T> eventOnReplayButtonClick;

    private void Awake()
    {
        UIEventListener.Get(ReplayButton.gameObject).onClick += go => { if (eventOnReplayButtonClick != null) eventOnReplayButtonClick((T)this); };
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
        SpriteInfo.SetSprite(IconSprite, icon);
    }
}

/// <summary>
/// One arena fight record.
/// </summary>
public class PvpArenaRelplayListItemUIController : ReplayListItemUIControllerBase<PvpArenaRelplayListItemUIController>
{
}
