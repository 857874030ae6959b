/*
 * Fills the strength supplement prompt panel: gold cost and supply amount are written as plain
 * numbers. Unlike the refresh panels, the remaining supply count is formatted into the
 * TipsForReleaseRefreshCount_1 template.
 */
using Quaterex.ProjectM.Config;
using Quaterex.ProjectM.LogicData;
using UnityEngine;

public class TipsWindowStrengthSupplementItemController : UIControllerBase
{
    [AutoBind("GoldNumLabel")]
    public UILabel goldNumLabel;
	// 今天还能刷新次数
    [AutoBind("ReleaseCountLabel")]
    public UILabel releaseCountLabel;
	// 体力回复数目
    [AutoBind("StrengthValueLabel")]
    public UILabel strengthValueLabel;

    void Awake()
    {
    }

    public void SetTipsInfoForStrengthSupply(int goldCost, int supplyValue, int releaseSupplyCount)
    {
        goldNumLabel.text = goldCost.ToString();
        strengthValueLabel.text = supplyValue.ToString();
        releaseCountLabel.text = string.Format(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("TipsForReleaseRefreshCount_1").Value, releaseSupplyCount.ToString());
    }
}
