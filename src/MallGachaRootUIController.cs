using System;
using UnityEngine;
using Quaterex.ProjectM.Config;

/// <summary>
/// One gacha tier's panel in the mall: free draws left, the time to the next free draw, the gold
/// price and, for the top tier, the draw items held.
/// </summary>
public class MallGachaRootUIController : UIControllerBase
{
    [AutoBind("GachaButton")] public UIButton GachaButton;
    [AutoBind("FreeCountLabel")] public UILabel FreeCountLabel;
    [AutoBind("GachaTimeLabel")] public UILabel GachaTimeLabel;
    [AutoBind("NeedGoldLabel")] public UILabel NeedGoldLabel;
    [AutoBind("ItemCountLabel")] public UILabel ItemCountLabel;

    public void SetCommonGachaUI(int countLeft, DateTime nextFreeTime, ConfGachaInfo gachaInfo)
    {
        SetFreeCount(countLeft, gachaInfo);
        NeedGoldLabel.gameObject.SetActive(false);
        ItemCountLabel.gameObject.SetActive(false);
    }

    public void SetRareGachaUI(int countLeft, DateTime nextFreeTime, ConfGachaInfo gachaInfo)
    {
        SetFreeCount(countLeft, gachaInfo);
        SetNeedGold(countLeft, gachaInfo);
        ItemCountLabel.gameObject.SetActive(false);
    }

    public void SetSuperRareGachaUI(int countLeft, DateTime nextFreeTime, ConfGachaInfo gachaInfo, uint itemCount)
    {
        SetFreeCount(countLeft, gachaInfo);
        SetNeedGold(countLeft, gachaInfo);
        ItemCountLabel.gameObject.SetActive(true);
        ItemCountLabel.text = itemCount.ToString();
    }

    private void SetFreeCount(int countLeft, ConfGachaInfo gachaInfo)
    {
        FreeCountLabel.text = string.Format("{0}/{1}", countLeft, gachaInfo.FreeDrawMax);
        GachaTimeLabel.gameObject.SetActive(countLeft < gachaInfo.FreeDrawMax);
    }

    /// <summary>
    /// The price shows only when no free draw is left.
    /// </summary>
    private void SetNeedGold(int countLeft, ConfGachaInfo gachaInfo)
    {
        NeedGoldLabel.gameObject.SetActive(countLeft <= 0);
        NeedGoldLabel.text = gachaInfo.NeedGold.ToString();
    }

    /// <summary>
    /// Shows the time left to the next free draw, as text.
    /// </summary>
    public void SetGachaTime(string time)
    {
        GachaTimeLabel.text = time;
    }
}
