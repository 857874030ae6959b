/*
 * Fills one mall list row from a ClientMallItemInfo and turns icon and buy clicks into events that
 * pass the row itself, so a listener can read MallItemInfo back from it. Init must run before
 * UpdateWithMallItem for the icon to be set from the sprite dictionary; otherwise the icon keeps
 * whatever sprite it already had.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Quaterex.ProjectM.ClientLogicData;
using Quaterex.ProjectM.Core;

/// <summary>
/// One mall row: the goods, their price in gold and how many may still be bought.
/// </summary>
public class MallListItemUIController : AnyItemListItemUIControllerBase
{
    [AutoBind("IconSprite")] public UISprite IconSprite;
    [AutoBind("NameLabel")] public UILabel NameLabel;
    [AutoBind("CountLabel")] public UILabel CountLabel;
    [AutoBind("PriceLabel")] public UILabel PriceLabel;
    [AutoBind("BuyCountLabel")] public UILabel BuyCountLabel;
    [AutoBind("BuyButton")] public UIButton BuyButton;

    /// <summary>
    /// The goods shown.
    /// </summary>
    public ClientMallItemInfo MallItemInfo { get; private set; }

    public event Action<MallListItemUIController> EventOnIconSpriteClick;
    public event Action<MallListItemUIController> EventOnBuyButtonClick;

    private Dictionary<string, SpriteInfo> _spriteDict;

    private void Awake()
    {
        UIEventListener.Get(IconSprite.gameObject).onClick += go => { if (EventOnIconSpriteClick != null) EventOnIconSpriteClick(this); };
        UIEventListener.Get(BuyButton.gameObject).onClick += go => { if (EventOnBuyButtonClick != null) EventOnBuyButtonClick(this); };
    }

    public void Init(Dictionary<string, SpriteInfo> spriteDict, string buttonName)
    {
        // Keeps the caller's dictionary by reference, so later changes to it are seen by following
        // updates.
        _spriteDict = spriteDict;
    }

    /// <summary>
    /// The buy limit shown is the lifetime one when set, else the daily one; none when neither.
    /// </summary>
    public void UpdateWithMallItem(ClientMallItemInfo item)
    {
        MallItemInfo = item;
        SpriteInfo sprite;
        // A missing IconRes key, or no Init, leaves the previous sprite in place; a null IconRes
        // makes TryGetValue throw.
        if (_spriteDict != null && _spriteDict.TryGetValue(item.IconRes, out sprite))
        {
            IconSprite.atlas = sprite.atlas;
            IconSprite.spriteName = sprite.spriteName;
        }
        NameLabel.text = item.Name;
        CountLabel.text = item.ItemCount.ToString();
        PriceLabel.text = item.CurrentGoldPrice.ToString();
        if (item.TotalBuyCountMax != 0)
        {
            // The remaining count is the maximum minus the number bought, e.g. max 5 with 2 bought
            // shows "3/5"; a nonzero lifetime limit wins even when a daily limit is also set.
            BuyCountLabel.text = string.Format("{0}/{1}", item.TotalBuyCountMax - item.TotalBuyCount, item.TotalBuyCountMax);
        }
        else if (item.TodayBuyCountMax != 0)
        {
            BuyCountLabel.text = string.Format("{0}/{1}", item.TodayBuyCountMax - item.TodayBuyCount, item.TodayBuyCountMax);
        }
        else
        {
            BuyCountLabel.text = string.Empty;
        }
    }

    public override void ClearContext()
    {
        // Base cleanup runs first, then this row's two events are dropped; MallItemInfo and the
        // sprite dictionary are kept.
        base.ClearContext();
        EventOnIconSpriteClick = null;
        EventOnBuyButtonClick = null;
    }
}
