/*
 * Builds shop rows that share one display routine. The generic base wires clicks in Awake, raises
 * its events typed as the concrete row, and fills the labels from a ClientShopItemInfo. Each
 * subclass supplies the picture sprite and what a click on it raises. Init must run before
 * UpdateWithShopItem for the picture to change, since the sprite lookup goes through the
 * dictionary Init stores.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Quaterex.ProjectM.ClientLogicData;
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.LogicData;

/// <summary>
/// Shared body of the shop rows (T the row): the goods' picture and name, the price, the
/// exchanges left today and the exchange button.
/// </summary>
public abstract class ExchangeListItemUIControllerBase<T> : AnyItemListItemUIControllerBase where T : ExchangeListItemUIControllerBase<T>
{
    [AutoBind("NameLabel")] public UILabel NameLabel;
    [AutoBind("CurrencyPriceLabel")] public UILabel CurrencyPriceLabel;
    [AutoBind("GoldMoneyPriceLabel")] public UILabel GoldMoneyPriceLabel;
    [AutoBind("ExchangeCountLabel")] public UILabel ExchangeCountLabel;
    [AutoBind("SelloutTag")] public GameObject SelloutTag;
    [AutoBind("ExchangeButton")] public UIButton ExchangeButton;

    /// <summary>
    /// The goods shown.
    /// </summary>
    public ClientShopItemInfo ShopItemInfo { get; private set; }

    public event Action<T> EventOnExchangeButtonClick;

    private Dictionary<string, SpriteInfo> _spriteDict;

    /// <summary>
    /// The sprite that shows the goods; a click on it calls OnPictureClick.
    /// </summary>
    protected abstract UISprite Picture { get; }

    protected abstract void OnPictureClick();

    private void Awake()
    {
        // Picture is read here in Awake, so an override must already return its bound sprite by
        // then.
        UIEventListener.Get(Picture.gameObject).onClick += go => OnPictureClick();
        UIEventListener.Get(ExchangeButton.gameObject).onClick += go => Raise(EventOnExchangeButtonClick);
    }

    protected void Raise(Action<T> action)
    {
        // The cast holds because T is constrained to this base type and each subclass names itself
        // as T.
        if (action != null) action((T)this);
    }

    public void Init(Dictionary<string, SpriteInfo> spriteDict, string buttonName)
    {
        _spriteDict = spriteDict;
    }

    public void UpdateWithShopItem(ClientShopItemInfo item)
    {
        ShopItemInfo = item;
        string icon, name;
        bool isFragment = false;
        PlayerContext.GetDetailFromItemIdAndType(item.ItemType, item.ItemId, out icon, out name, ref isFragment);
        SpriteInfo sprite;
        // A null icon, a missing dictionary or an unknown key leaves the sprite as it was,
        // including one from a previous item.
        if (icon != null && _spriteDict != null && _spriteDict.TryGetValue(icon, out sprite))
        {
            Picture.atlas = sprite.atlas;
            Picture.spriteName = sprite.spriteName;
        }
        // Fragments get the string-table entry keyed Fragment appended to the name.
        NameLabel.text = isFragment ? name + LogicDataHelper.ConfigDataLoader.GetStringTableInfo("Fragment", string.Empty).Value : name;
        CurrencyPriceLabel.text = item.CurrencyPrice.ToString();
        // The gold price is hidden at zero, but its text is still written.
        GoldMoneyPriceLabel.gameObject.SetActive(item.GoldMoneyPrice > 0);
        GoldMoneyPriceLabel.text = item.GoldMoneyPrice.ToString();
        // A daily maximum of zero hides the count; otherwise, for a maximum of 5 with 2 exchanges
        // made, the label reads 3/5.
        ExchangeCountLabel.gameObject.SetActive(item.TodayExchangeMax != 0);
        ExchangeCountLabel.text = string.Format("{0}/{1}", item.TodayExchangeMax - item.TodayExchangeCount, item.TodayExchangeMax);
        SelloutTag.SetActive(item.IsSellout);
    }

    public override void ClearContext()
    {
        base.ClearContext();
        EventOnExchangeButtonClick = null;
    }
}

/// <summary>
/// One shop row selling a card or card fragment: its picture and name, the price and the
/// exchanges left today.
/// </summary>
public class CardExchangeListItemUIController : ExchangeListItemUIControllerBase<CardExchangeListItemUIController>
{
    [AutoBind("PictureSprite")] public UISprite PictureSprite;

    public event Action<CardExchangeListItemUIController> EventOnPictureSpriteClick;

    protected override UISprite Picture { get { return PictureSprite; } }

    protected override void OnPictureClick()
    {
        // Picture clicks reach subscribers through the base's Raise, typed as this row.
        Raise(EventOnPictureSpriteClick);
    }

    public override void ClearContext()
    {
        base.ClearContext();
        EventOnPictureSpriteClick = null;
    }
}
