using System;
using Quaterex.ProjectM.Config;
using Quaterex.ProjectM.LogicData;
using UnityEngine;

/// <summary>
/// Dialog buying protection from robbery, paid with one item or with gold.
/// </summary>
public class KongfuRobAvoidBattleMsgBoxUIController : UIControllerBase
{
    [AutoBind("CancelButton")] public UIButton CancelButton;
    [AutoBind("ConfirmButton")] public UIButton ConfirmButton;
    [AutoBind("CostByItem")] public GameObject CostByItemRoot;
    [AutoBind("CostByItem/ItemNumLabel")] public UILabel ItemNumLabel;
    [AutoBind("CostByGold")] public GameObject CostByGoldRoot;
    [AutoBind("CostByGold/GoldCostLabel")] public UILabel GoldCostLabel;
    [AutoBind("CostByGold/GoldNumLabel")] public UILabel GoldNumLabel;

    public event Action eventOnCancelButtonClick;
    public event Action eventOnConfirmButtonClick;

    private void Awake()
    {
        UIEventListener.Get(CancelButton.gameObject).onClick += go => { if (eventOnCancelButtonClick != null) eventOnCancelButtonClick(); };
        UIEventListener.Get(ConfirmButton.gameObject).onClick += go => { if (eventOnConfirmButtonClick != null) eventOnConfirmButtonClick(); };
    }

    public override void ClearContext()
    {
        eventOnCancelButtonClick = null;
        eventOnConfirmButtonClick = null;
    }

    /// <summary>
    /// Item mode: shows how many of the item the player has.
    /// </summary>
    public void SetMsgBoxInfoByItem(int itemNum)
    {
        CostByItemRoot.SetActive(true);
        CostByGoldRoot.SetActive(false);
        ItemNumLabel.text = itemNum.ToString();
    }

    /// <summary>
    /// Gold mode: shows the configured price and the player's gold.
    /// </summary>
    public void SetMsgBoxInfoByGold(int goldNum)
    {
        CostByItemRoot.SetActive(false);
        CostByGoldRoot.SetActive(true);
        GoldCostLabel.text = LogicDataHelper.ConfigDataLoader.GetConfigableConst(ConfigableConstId.KongfuRobAvoidFightGoldCost).Value.ToString();
        GoldNumLabel.text = goldNum.ToString();
    }
}
