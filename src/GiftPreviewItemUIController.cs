/*
 * Displays one entry of a gift preview: icon, count, name, an extra info text on the icon, and a
 * fragment marker.
 */
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.Protocol;
using UnityEngine;

public class GiftPreviewItemUIController : UIControllerBase
{
    [AutoBind("./Background/BackGround/BackgourdFrame/QualityLevelClon/IconSprite", AutoBindAttribute.InitState.NotInit, false)]
    public UISprite ItemSprite;

    [AutoBind("./Background/NumberLabel/NumberValueLabel", AutoBindAttribute.InitState.NotInit, false)]
    public UILabel ItemNumberValueLabel;

    [AutoBind("./Background/NameValueLabel", AutoBindAttribute.InitState.NotInit, false)]
    public UILabel NameValueLabel;

    [AutoBind("./Background/BackGround/BackgourdFrame/QualityLevelClon/IconNumberSprite/IconNumberBackImage/IconNumberLabel", AutoBindAttribute.InitState.NotInit, false)]
    public UILabel ItemInfoLabel;

    [AutoBind("./Background/Puzzel", AutoBindAttribute.InitState.NotInit, false)]
    public UISprite Puzzle;

    /// <summary>
    /// spriteInfo is dereferenced without a check, so callers must pass a resolved sprite. isPuzzle
    /// defaults to false, which hides the fragment marker.
    /// </summary>
    public void UpdateItemInfo(string itemName, string itemInfo, SpriteInfo spriteInfo, int num, bool isPuzzle = false)
    {
        ItemSprite.atlas = spriteInfo.atlas;
        ItemSprite.spriteName = spriteInfo.spriteName;
        ItemNumberValueLabel.text = num.ToString();
        ItemInfoLabel.text = itemInfo;
        NameValueLabel.text = itemName;
        this.Puzzle.gameObject.SetActive(isPuzzle);
    }

    /// <summary>
    /// Changes only the name label and leaves the icon, count and info text as they are.
    /// </summary>
    public void SetItemName(string name)
    {
        NameValueLabel.text = name;
    }
}
