/*
 * Shows one bag item and passes taps on its icon or its use button to listeners, handing over the
 * row itself. Init must run before UpdateWithItem: it stores the sprite lookup and decides once
 * whether this row may show a use button. Each update then fills the icon, name and count, and
 * shows the button only for items that have a use function.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Quaterex.ProjectM.ClientLogicData;
using Quaterex.ProjectM.Config;
using Quaterex.ProjectM.Core;

/// <summary>
/// One row of the item bag: icon, name, count and the use button.
/// </summary>
public class ItemListItemUIController : AnyItemListItemUIControllerBase
{
    [AutoBind("IconSprite")] public UISprite IconSprite;
    [AutoBind("NameLabel")] public UILabel NameLabel;
    [AutoBind("CountLabel")] public UILabel CountLabel;
    [AutoBind("ItemUseButton")] public UIButton ItemUseButton;

    /// <summary>
    /// The shown item's id.
    /// </summary>
    public int ItemId { get; private set; }

    public event Action<ItemListItemUIController> EventOnIconSpriteClick;
    public event Action<ItemListItemUIController> EventOnUseButtonClick;

    private Dictionary<string, SpriteInfo> _spriteDict;
    private bool _useButtonShown;

    private void Awake()
    {
        // Each lambda reads its event field at click time, so handlers added or cleared later
        // still take effect.
        UIEventListener.Get(IconSprite.gameObject).onClick += go => Raise(EventOnIconSpriteClick);
        UIEventListener.Get(ItemUseButton.gameObject).onClick += go => Raise(EventOnUseButtonClick);
    }

    private void Raise(Action<ItemListItemUIController> action)
    {
        if (action != null) action(this);
    }

    public void Init(Dictionary<string, SpriteInfo> spriteDict, string buttonName)
    {
        _spriteDict = spriteDict;
        // The use button can appear only when its object name equals buttonName; with any other
        // name it stays hidden for every item this row later shows.
        _useButtonShown = ItemUseButton.name == buttonName;
    }

    public void UpdateWithItem(ClientItemInfo item)
    {
        ItemId = item.ItemId;
        SpriteInfo sprite;
        // When the dictionary is null or lacks the icon key, the sprite's atlas and name stay as
        // they were.
        if (_spriteDict != null && _spriteDict.TryGetValue(item.confItem.Icon, out sprite))
        {
            IconSprite.atlas = sprite.atlas;
            IconSprite.spriteName = sprite.spriteName;
        }
        NameLabel.text = item.confItem.Name;
        CountLabel.text = item.Count.ToString();
        // Items without a use function (materials) get no use button.
        ItemUseButton.gameObject.SetActive(_useButtonShown && item.confItem.UseFunId != ItemUseFunctionType.None);
    }

    public override void ClearContext()
    {
        base.ClearContext();
        EventOnIconSpriteClick = null;
        EventOnUseButtonClick = null;
    }
}
