/*
 * Fills the PVP count refresh prompt panel the same way: gold cost as plain text, and the
 * remaining count formatted into the TipsForReleaseRefreshCount_2 template shared with the PVE
 * panel.
 */
using Quaterex.ProjectM.Config;
using Quaterex.ProjectM.LogicData;
using UnityEngine;

public class TipsWindowPvpCountRefreshItemController : UIControllerBase
{
    [AutoBind("GoldNumLabel")]
    public UILabel goldNumLabel;
	// 今天还能刷新次数
    [AutoBind("ReleaseCountLabel")]
    public UILabel releaseCountLabel;

    void Awake()
    {
    }

    public void SetTipsInfoForPvpCountRefresh(int goldCost, int releaseRefreshCount)
    {
        goldNumLabel.text = goldCost.ToString();
        releaseCountLabel.text = string.Format(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("TipsForReleaseRefreshCount_2").Value, releaseRefreshCount.ToString());
    }
}
