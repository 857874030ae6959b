/*
 * Fills a single-sweep result box: the level name goes into its label and one ProFightDropInfo
 * goes to a SweepMsgBoxItemController. The confirm button raises eventOnConfirmButtonClick until
 * ClearContext drops its listener.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.Protocol;

/// <summary>
/// Result box of a single sweep: the level's name, the exp, money and points gained, and the items
/// dropped.
/// </summary>
public class SweepMsg1TimeBoxUIController : UIControllerBase
{
    [AutoBind] public UILabel LevelNameLabel;
    [AutoBind] public SweepMsgBoxItemController SweepItem;
    [AutoBind] public UIButton ConfirmButton;

    public event Action eventOnConfirmButtonClick;

    private void Awake()
    {
        UIEventListener.Get(ConfirmButton.gameObject).onClick += OnConfirmButtonClick;
    }

    public void SetSweepLevelName(string name)
    {
        LevelNameLabel.text = name;
    }

    public void SetDropItemInfo(ProFightDropInfo fightInfo, Dictionary<string, SpriteInfo> spriteDic)
    {
        // Every reward is read from fightInfo, so a null fightInfo throws here. The sweep count is
        // fixed at 0, and spriteDic is passed on unchanged with the drop list.
        SweepItem.SetSweepTimes(0);
        SweepItem.SetSweepRewardExp(fightInfo.PlayerExp);
        SweepItem.SetSweepRewardGameMoney(fightInfo.GameMoney);
        SweepItem.SetSweepRewardLegacy(fightInfo.LegacyPoint);
        SweepItem.SetDropItemInfo(fightInfo.ItemDrop, spriteDic, false);
    }

    public override void ClearContext()
    {
        eventOnConfirmButtonClick = null;
    }

    private void OnConfirmButtonClick(GameObject go)
    {
        if (eventOnConfirmButtonClick != null)
        {
            eventOnConfirmButtonClick();
        }
    }
}
