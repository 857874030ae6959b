/*
 * Fills the energy supply tip with the gold cost and the amount restored. The release count is
 * formatted into the localized text found under the key TipsForReleaseRefreshCount_1, filling its
 * first format slot.
 */
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.LogicData;
using UnityEngine;

public class TipsWindowEnergySupplementItemController : UIControllerBase
{
    #region Auto Generated
    [AutoBind("GoldNumLabel")]
    public UILabel goldNumLabel;
    [AutoBind("ReleaseCountLabel")]
    public UILabel releaseCountLabel;
    [AutoBind("StrengthValueLabel")]
    public UILabel strengthValueLabel;
    #endregion
    void Awake()
    {
    }
    
    public void SetTipsInfoForEnergySupply(int goldCost,int supplyValue,int releaseSupplyCount)
    {
        goldNumLabel.text = goldCost.ToString();
        strengthValueLabel.text = supplyValue.ToString();
        releaseCountLabel.text = string.Format(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("TipsForReleaseRefreshCount_1",string.Empty).Value, releaseSupplyCount.ToString());
    }
}
