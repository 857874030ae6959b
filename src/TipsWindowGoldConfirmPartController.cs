/*
 * Builds a one- or two-row confirmation sentence from loose pieces. Template widgets bound from
 * the prefab are cloned under their own parent, and each clone gets string-table text, a number or
 * the gold icon. Each public SetTipsInfoFor method destroys the previous call's clones via
 * ClearWidgetGroup, fills widgetGroup_1 and widgetGroup_2 in reading order, writes the
 * remaining-count line directly into tipsInfo_3, then has AlignTipsInfpParts place the clones side
 * by side. Templates are active only while being cloned, so afterwards only the clones show.
 */
using System;
using System.Collections.Generic;
using Quaterex.ProjectM.Config;
using Quaterex.ProjectM.LogicData;
using UnityEngine;

public class TipsWindowGoldConfirmPartController : UIControllerBase
{
    //零散的UI元素，直接和.prefab中的同名元素绑定
    [AutoBind("TipsInfo1")]
    public UILabel tipsInfo_1;
    [AutoBind("TipsInfo2")]
    public UILabel tipsInfo_2;
    [AutoBind("TipsInfo3")]
    public UILabel tipsInfo_3;
    [AutoBind("GoldSprite")]
    public UISprite goldSprite;
    [AutoBind("ContainerWidget")]
    public UIWidget containWidget;

    /// <summary>
    /// Clones forming the first row, in left-to-right order; AlignTipsInfpParts centres this row as
    /// a whole.
    /// </summary>
    private List<UIWidget> widgetGroup_1 = new List<UIWidget>();
    /// <summary>
    /// Clones forming the second row; they start at the first row's left edge instead of being
    /// centred, and stay empty for the supply prompts.
    /// </summary>
    private List<UIWidget> widgetGroup_2 = new List<UIWidget>();

    void Awake()
    {
    }

    /// <summary>
    /// Row one reads text, gold cost, gold icon; row two holds one text piece. The order of the Add
    /// calls below is the on-screen order.
    /// </summary>
    public void SetTipsInfoForPveLevelsRefresh(int goldCost, int releaseRefreshCount)
    {
        // Instantiate copies the source's active state, so the templates are switched on first to
        // make the clones come out active.
        tipsInfo_1.gameObject.SetActive(true);
        tipsInfo_2.gameObject.SetActive(true);
        goldSprite.gameObject.SetActive(true);
        // Runs before cloning so the lists hold only this call's clones; a second call replaces
        // the sentence rather than appending to it.
        ClearWidgetGroup();

        var copy_tipsInfo_1 = CopyTipsInfoLabel(tipsInfo_1);
        var copy_tipsInfo_1InGold = CopyTipsInfoLabel(tipsInfo_1);
        var copy_goldSprite = CopyTipsInfoSprite(goldSprite);
        var copy_tipsInfo_2 = CopyTipsInfoLabel(tipsInfo_2);

        copy_tipsInfo_1.text = LogicDataHelper.ConfigDataLoader.GetStringTableInfo("TipsForFightInfoRefresh_1").Value;
        copy_tipsInfo_1InGold.text = goldCost.ToString();
		copy_goldSprite.gameObject.SetActive(true);
        copy_tipsInfo_2.text = LogicDataHelper.ConfigDataLoader.GetStringTableInfo("TipsForFightInfoRefresh_2").Value;

        widgetGroup_1.Add(copy_tipsInfo_1);
        widgetGroup_1.Add(copy_tipsInfo_1InGold);
        widgetGroup_1.Add(copy_goldSprite);
        widgetGroup_2.Add(copy_tipsInfo_2);

        // The remaining-count line goes into the tipsInfo_3 template itself, not a clone, and
        // takes no part in alignment.
        SetReleaseRefreshCount(releaseRefreshCount);
        AlignTipsInfpParts();
        
        // Hiding the templates leaves only the clones visible; their transforms stay readable
        // while inactive, which AlignTipsInfpParts relies on for row y positions.
        tipsInfo_1.gameObject.SetActive(false);
        tipsInfo_2.gameObject.SetActive(false);
        goldSprite.gameObject.SetActive(false);
    }

    /// <summary>
    /// Everything goes on one row of six pieces: text, cost, gold icon, text, supply amount, text;
    /// widgetGroup_2 stays empty.
    /// </summary>
    public void SetTipsInfoForStrenghSupply(int goldCost, int supplyValue, int releaseSupplyCount)
    {
        tipsInfo_1.gameObject.SetActive(true);
        tipsInfo_2.gameObject.SetActive(true);
        goldSprite.gameObject.SetActive(true);
        ClearWidgetGroup();

        var copy_tipsInfo_1 = CopyTipsInfoLabel(tipsInfo_1);
        var copy_tipsInfo_1_g = CopyTipsInfoLabel(tipsInfo_1);
        var copy_goldSprite = CopyTipsInfoSprite(goldSprite);
        var copy_tipsInfo_1_2 = CopyTipsInfoLabel(tipsInfo_1);
        var copy_tipsInfo_1_supply = CopyTipsInfoLabel(tipsInfo_1);
        var copy_tipsInfo_1_3 = CopyTipsInfoLabel(tipsInfo_1);

        copy_tipsInfo_1.text = LogicDataHelper.ConfigDataLoader.GetStringTableInfo("TipsForStrenghEnergyRefresh_1").Value;
        copy_tipsInfo_1_g.text = goldCost.ToString();
		copy_goldSprite.gameObject.SetActive(true);
        copy_tipsInfo_1_2.text = LogicDataHelper.ConfigDataLoader.GetStringTableInfo("TipsForStrenghEnergyRefresh_2").Value;
        copy_tipsInfo_1_supply.text = supplyValue.ToString();
        copy_tipsInfo_1_3.text = LogicDataHelper.ConfigDataLoader.GetStringTableInfo("TipsForStrenghEnergyRefresh_3").Value;

        widgetGroup_1.Add(copy_tipsInfo_1);
        widgetGroup_1.Add(copy_tipsInfo_1_g);
        widgetGroup_1.Add(copy_goldSprite);
        widgetGroup_1.Add(copy_tipsInfo_1_2);
        widgetGroup_1.Add(copy_tipsInfo_1_supply);
        widgetGroup_1.Add(copy_tipsInfo_1_3);

        SetReleaseSupplyCount(releaseSupplyCount);
        AlignTipsInfpParts();

        tipsInfo_1.gameObject.SetActive(false);
        tipsInfo_2.gameObject.SetActive(false);
        goldSprite.gameObject.SetActive(false);
    }

    /// <summary>
    /// Same layout as SetTipsInfoForStrenghSupply; only the closing text differs, using key
    /// TipsForStrenghEnergyRefresh_4 instead of _3.
    /// </summary>
    public void SetTipsInfoForEnergySupply(int goldCost, int supplyValue, int releaseSupplyCount)
    {
        tipsInfo_1.gameObject.SetActive(true);
        tipsInfo_2.gameObject.SetActive(true);
        goldSprite.gameObject.SetActive(true);
        ClearWidgetGroup();

        var copy_tipsInfo_1 = CopyTipsInfoLabel(tipsInfo_1);
        var copy_tipsInfo_1_g = CopyTipsInfoLabel(tipsInfo_1);
        var copy_goldSprite = CopyTipsInfoSprite(goldSprite);
        var copy_tipsInfo_1_2 = CopyTipsInfoLabel(tipsInfo_1);
        var copy_tipsInfo_1_supply = CopyTipsInfoLabel(tipsInfo_1);
        var copy_tipsInfo_1_3 = CopyTipsInfoLabel(tipsInfo_1);

        copy_tipsInfo_1.text = LogicDataHelper.ConfigDataLoader.GetStringTableInfo("TipsForStrenghEnergyRefresh_1").Value;
        copy_tipsInfo_1_g.text = goldCost.ToString();
		copy_goldSprite.gameObject.SetActive(true);
        copy_tipsInfo_1_2.text = LogicDataHelper.ConfigDataLoader.GetStringTableInfo("TipsForStrenghEnergyRefresh_2").Value;
        copy_tipsInfo_1_supply.text = supplyValue.ToString();
        copy_tipsInfo_1_3.text = LogicDataHelper.ConfigDataLoader.GetStringTableInfo("TipsForStrenghEnergyRefresh_4").Value;

        widgetGroup_1.Add(copy_tipsInfo_1);
        widgetGroup_1.Add(copy_tipsInfo_1_g);
        widgetGroup_1.Add(copy_goldSprite);
        widgetGroup_1.Add(copy_tipsInfo_1_2);
        widgetGroup_1.Add(copy_tipsInfo_1_supply);
        widgetGroup_1.Add(copy_tipsInfo_1_3);

        SetReleaseSupplyCount(releaseSupplyCount);
        AlignTipsInfpParts();

        tipsInfo_1.gameObject.SetActive(false);
        tipsInfo_2.gameObject.SetActive(false);
        goldSprite.gameObject.SetActive(false);
    }

    /// <summary>
    /// Same layout as SetTipsInfoForPveLevelsRefresh; only the second-row text differs, using
    /// TipsForFightInfoRefresh_3 instead of _2.
    /// </summary>
    public void SetTipsInfoForPvpCountRefresh(int goldCost, int releaseRefreshCount)
    {
        tipsInfo_1.gameObject.SetActive(true);
        tipsInfo_2.gameObject.SetActive(true);
        goldSprite.gameObject.SetActive(true);
        ClearWidgetGroup();

        var copy_tipsInfo_1 = CopyTipsInfoLabel(tipsInfo_1);
        var copy_tipsInfo_1InGold = CopyTipsInfoLabel(tipsInfo_1);
        var copy_goldSprite = CopyTipsInfoSprite(goldSprite);
        var copy_tipsInfo_2 = CopyTipsInfoLabel(tipsInfo_2);

        copy_tipsInfo_1.text = LogicDataHelper.ConfigDataLoader.GetStringTableInfo("TipsForFightInfoRefresh_1").Value;
        copy_tipsInfo_1InGold.text = goldCost.ToString();
		copy_goldSprite.gameObject.SetActive(true);
        copy_tipsInfo_2.text = LogicDataHelper.ConfigDataLoader.GetStringTableInfo("TipsForFightInfoRefresh_3").Value;

        widgetGroup_1.Add(copy_tipsInfo_1);
        widgetGroup_1.Add(copy_tipsInfo_1InGold);
        widgetGroup_1.Add(copy_goldSprite);
        widgetGroup_2.Add(copy_tipsInfo_2);

        SetReleaseRefreshCount(releaseRefreshCount);
        AlignTipsInfpParts();

        tipsInfo_1.gameObject.SetActive(false);
        tipsInfo_2.gameObject.SetActive(false);
        goldSprite.gameObject.SetActive(false);
    }

    /// <summary>
    /// Destroys the previous fill's clones and empties both lists; the templates are never in the
    /// lists, so they survive.
    /// </summary>
    private void ClearWidgetGroup()
    {
        foreach (var widget in widgetGroup_1)
        {
            UnityEngine.Object.Destroy(widget.gameObject);
        }
        foreach (var widget in widgetGroup_2)
        {
            UnityEngine.Object.Destroy(widget.gameObject);
        }

        widgetGroup_1.Clear();
        widgetGroup_2.Clear();
    }

    /// <summary>
    /// Clones a label template under the same parent at the same local position, so the copy keeps
    /// its font and row height; the caller sets the text.
    /// </summary>
    private UILabel CopyTipsInfoLabel(UILabel label)
    {
        GameObject newObj = Instantiate(label.gameObject) as GameObject;
        newObj.transform.parent = label.gameObject.transform.parent;
        newObj.transform.localPosition = label.gameObject.transform.localPosition;
        // Assigning transform.parent keeps the world transform, which can alter the local scale,
        // so scale is forced back to one.
        newObj.transform.localScale = UnityEngine.Vector3.one;
        return newObj.GetComponent<UILabel>();
    }

    private UISprite CopyTipsInfoSprite(UISprite sprite)
    {
        GameObject newObj = Instantiate(sprite.gameObject) as GameObject;
        newObj.transform.parent = sprite.gameObject.transform.parent;
        newObj.transform.localPosition = sprite.gameObject.transform.localPosition;
        newObj.transform.localScale = UnityEngine.Vector3.one;
        return newObj.GetComponent<UISprite>();
    }

    /// <summary>
    /// Formats the count into the TipsForReleaseRefreshCount_2 template; the supply prompts use the
    /// _1 template instead.
    /// </summary>
    private void SetReleaseRefreshCount(int releaseRefreshCount)
    {
        tipsInfo_3.text = string.Format(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("TipsForReleaseRefreshCount_2").Value, releaseRefreshCount.ToString());
    }

    private void SetReleaseSupplyCount(int releaseSupplyCount)
    {
        tipsInfo_3.text = string.Format(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("TipsForReleaseRefreshCount_1").Value, releaseSupplyCount.ToString());
    }

    /// <summary>
    /// The layout is handed to ExcuteNextUpdate as a closure that reads widgetGroup_1 and
    /// widgetGroup_2 when it runs, not when it is queued, so it lays out whatever the lists hold at
    /// that moment. An empty row one gives a total width of 0.
    /// </summary>
    private void AlignTipsInfpParts()
    {
        ExcuteNextUpdate(() => {
            int totalWidth = 0;
            foreach (var widget in widgetGroup_1)
            {
                totalWidth += widget.width;
            }

            // Example: widths 60, 40, 20 give totalWidth 120 and startPosX -60. Each centre is the
            // running left edge plus half the width: -30, 20, 50, so the row spans -60 to 60.
            // Integer division makes an odd total of 121 start at -60.
            int startPosX = -totalWidth / 2;
            int backUpX = startPosX;

            foreach (var widget in widgetGroup_1)
            {
                widget.gameObject.transform.localPosition = new Vector3(startPosX + widget.width / 2, tipsInfo_1.gameObject.transform.localPosition.y, 0);
                startPosX += widget.width;
            }

            // Row two restarts from row one's left edge, so it sits left-aligned under row one,
            // with y taken from tipsInfo_2.
            startPosX = backUpX;
            foreach (var widget in widgetGroup_2)
            {
                widget.gameObject.transform.localPosition = new Vector3(startPosX + widget.width / 2, tipsInfo_2.gameObject.transform.localPosition.y, 0);
                startPosX += widget.width;
            }
        });
    }
}
