using System;
using Quaterex.ProjectM.Config;
using UnityEngine;

/// <summary>
/// One level reward of the escort-agency profit: title, detail, gold, and a get button that
/// reports the item; a taken reward shows its taken mark instead.
/// </summary>
public class GameActivityBiaoJuProfitItemController : UIControllerBase
{
    [AutoBind("Background")] public UIWidget Background;
    [AutoBind("TitleLabel")] public UILabel TitleLabel;
    [AutoBind("DetailLabel")] public UILabel DetailLabel;
    [AutoBind("GoldMoneyLabel")] public UILabel GoldMoneyLabel;
    [AutoBind("GetItemButton")] public UIButton GetItemButton;
    [AutoBind("GotMark")] public GameObject GotMark;

    [HideInInspector]
    public ConfPlayerLevelProfit ProfitData;

    [HideInInspector]
    public bool isGotReward;

    private Action<GameActivityBiaoJuProfitItemController> _onGetItemButtonClick;

    private void Awake()
    {
        UIEventListener.Get(GetItemButton.gameObject).onClick += go => { if (_onGetItemButtonClick != null) _onGetItemButtonClick(this); };
    }

    public override void ClearContext()
    {
        _onGetItemButtonClick = null;
    }

    public int GetItemWidth()
    {
        return Background.width;
    }

    public void SetProfitConfigInfo(ConfPlayerLevelProfit profit)
    {
        ProfitData = profit;
    }

    public void SetTitleInfo(string title)
    {
        TitleLabel.text = title;
    }

    public void SetDetailInfo(string detail)
    {
        DetailLabel.text = detail;
    }

    public void SetGoldMoneyNum(long num)
    {
        GoldMoneyLabel.text = num.ToString();
    }

    /// <summary>
    /// state: 0 level too low, 1 taken, 2 can be taken.
    /// </summary>
    public void SetRewardGetState(int state)
    {
        isGotReward = state == 1;
        GetItemButton.gameObject.SetActive(!isGotReward);
        GotMark.SetActive(isGotReward);
    }

    /// <summary>
    /// Replaces the get button's handler.
    /// </summary>
    public void SetGetItemButtonClickAction(Action<GameActivityBiaoJuProfitItemController> action)
    {
        _onGetItemButtonClick = action;
    }
}
