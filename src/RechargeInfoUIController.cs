/*
 * Shows one recharge choice from its config row. A click on its button raises
 * EventOnRechargeButtonClick with this controller, so the listener reads ConfRechargeInfo to know
 * which choice was picked. SetRechargeInfo fills the labels and the first-recharge tag;
 * UpdateFirstRechargeTag only asks the player context again, which refreshes the tag without
 * touching the labels.
 */
using System;
using UnityEngine;
using Quaterex.ProjectM.Config;
using Quaterex.ProjectM.Core;

/// <summary>
/// One recharge choice: the gold it gives for its price, marked when it would be a first recharge.
/// </summary>
public class RechargeInfoUIController : UIControllerBase
{
    [AutoBind("GoldNumLabel")] public UILabel GoldNumLabel;
    [AutoBind("RMBCostLabel")] public UILabel RMBCostLabel;
    [AutoBind("FirstRechargeTag")] public GameObject FirstRechargeTag;
    [AutoBind("RechargeButton")] public UIButton RechargeButton;

    /// <summary>
    /// The recharge choice shown.
    /// </summary>
    public ConfMallRecharge ConfRechargeInfo { get; private set; }

    public event Action<RechargeInfoUIController> EventOnRechargeButtonClick;

    private void Awake()
    {
        UIEventListener.Get(RechargeButton.gameObject).onClick += go => { if (EventOnRechargeButtonClick != null) EventOnRechargeButtonClick(this); };
    }

    public void SetRechargeInfo(ConfMallRecharge info)
    {
        ConfRechargeInfo = info;
        GoldNumLabel.text = info.RechargeGoldNum.ToString();
        RMBCostLabel.text = info.RMBCostNum.ToString();
        UpdateFirstRechargeTag();
    }

    /// <summary>
    /// Reads ConfRechargeInfo, so SetRechargeInfo must have run first.
    /// </summary>
    public void UpdateFirstRechargeTag()
    {
        FirstRechargeTag.SetActive(GameClient.instance.playerContext.IsRechargeInfoFirstRecharge(ConfRechargeInfo));
    }

    public override void ClearContext()
    {
        EventOnRechargeButtonClick = null;
    }
}
