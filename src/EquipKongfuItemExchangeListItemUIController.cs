using System;
using System.Collections.Generic;
using UnityEngine;
using Quaterex.ProjectM.ClientLogicData;
using Quaterex.ProjectM.Core;

/// <summary>
/// One shop row selling equipment, kongfu or an item: its icon and name, the price and the
/// exchanges left today.
/// </summary>
public class EquipKongfuItemExchangeListItemUIController : AnyItemListItemUIControllerBase
{
    [AutoBind("IconSprite")] public UISprite IconSprite;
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

    public event Action<EquipKongfuItemExchangeListItemUIController> EventOnIconSpriteClick;
    public event Action<EquipKongfuItemExchangeListItemUIController> EventOnExchangeButtonClick;

    private Dictionary<string, SpriteInfo> _spriteDict;

    private void Awake()
    {
        UIEventListener.Get(IconSprite.gameObject).onClick += go => { if (EventOnIconSpriteClick != null) EventOnIconSpriteClick(this); };
        UIEventListener.Get(ExchangeButton.gameObject).onClick += go => { if (EventOnExchangeButtonClick != null) EventOnExchangeButtonClick(this); };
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
        if (icon != null && _spriteDict != null && _spriteDict.TryGetValue(icon, out sprite))
        {
            IconSprite.atlas = sprite.atlas;
            IconSprite.spriteName = sprite.spriteName;
        }
        NameLabel.text = name;
        CurrencyPriceLabel.text = item.CurrencyPrice.ToString();
        GoldMoneyPriceLabel.gameObject.SetActive(item.GoldMoneyPrice > 0);
        GoldMoneyPriceLabel.text = item.GoldMoneyPrice.ToString();
        ExchangeCountLabel.gameObject.SetActive(item.TodayExchangeMax != 0);
        ExchangeCountLabel.text = string.Format("{0}/{1}", item.TodayExchangeMax - item.TodayExchangeCount, item.TodayExchangeMax);
        SelloutTag.SetActive(item.IsSellout);
    }

    public override void ClearContext()
    {
        base.ClearContext();
        EventOnIconSpriteClick = null;
        EventOnExchangeButtonClick = null;
    }
}
