/*
 * Shows one equipment or kongfu instance row in a reusable list. Init stores the sprite lookup and
 * picks the single action button and must run before the Update methods, which fill icon, name,
 * level, star and the equipped tag through SetInfo. InstanceId identifies the row to event
 * handlers. Each click raises an event that carries this row, and ClearContext drops those
 * handlers before the row is reused.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Quaterex.ProjectM.ClientLogicData;
using Quaterex.ProjectM.Core;

/// <summary>
/// One equipment or kongfu row. Of its buttons only the one named at Init shows.
/// </summary>
public class EquipKongfuListItemUIController : AnyItemListItemUIControllerBase
{
    [AutoBind("IconSprite")] public UISprite IconSprite;
    [AutoBind("NameLabel")] public UILabel NameLabel;
    [AutoBind("LevelLabel")] public UILabel LevelLabel;
    [AutoBind("StarLabel")] public UILabel StarLabel;
    [AutoBind("EquipedTag")] public GameObject EquipedTag;
    [AutoBind("SelectedTag")] public GameObject SelectedTag;
    [AutoBind("EquipEnhanceButton")] public UIButton EquipEnhanceButton;
    [AutoBind("KongfuEnhanceButton")] public UIButton KongfuEnhanceButton;
    [AutoBind("EquipButton")] public UIButton EquipButton;
    [AutoBind("SelectButton")] public UIButton SelectButton;

    /// <summary>
    /// The shown equipment's or kongfu's instance id.
    /// </summary>
    public ulong InstanceId { get; private set; }

    public event Action<EquipKongfuListItemUIController> EventOnIconSpriteClick;
    public event Action<EquipKongfuListItemUIController> EventOnSelectButtonClick;
    public event Action<EquipKongfuListItemUIController> EventOnSetEquipButtonClick;
    public event Action<EquipKongfuListItemUIController> EventOnEquipEnhanceButtonClick;
    public event Action<EquipKongfuListItemUIController> EventOnKongfuEnhanceButtonClick;

    /// <summary>
    /// Shared sprite lookup from Init; null until Init runs, in which case icons are left
    /// unchanged.
    /// </summary>
    private Dictionary<string, SpriteInfo> _spriteDict;

    private void Awake()
    {
        UIEventListener.Get(IconSprite.gameObject).onClick += go => Raise(EventOnIconSpriteClick);
        UIEventListener.Get(SelectButton.gameObject).onClick += go => Raise(EventOnSelectButtonClick);
        UIEventListener.Get(EquipButton.gameObject).onClick += go => Raise(EventOnSetEquipButtonClick);
        UIEventListener.Get(EquipEnhanceButton.gameObject).onClick += go => Raise(EventOnEquipEnhanceButtonClick);
        UIEventListener.Get(KongfuEnhanceButton.gameObject).onClick += go => Raise(EventOnKongfuEnhanceButtonClick);
    }

    /// <summary>
    /// Passes the row itself, so one handler can read InstanceId to find the clicked item.
    /// </summary>
    private void Raise(Action<EquipKongfuListItemUIController> action)
    {
        if (action != null) action(this);
    }

    public void Init(Dictionary<string, SpriteInfo> spriteDict, string buttonName)
    {
        _spriteDict = spriteDict;
        // Exactly the button whose GameObject name equals buttonName shows; a name matching none
        // hides all four.
        foreach (var button in new UIButton[] { EquipEnhanceButton, KongfuEnhanceButton, EquipButton, SelectButton })
        {
            button.gameObject.SetActive(button.name == buttonName);
        }
        // Init also clears the selection mark, so a reused row does not start out selected.
        SetSelected(false);
    }

    public void UpdateWithEquipInstanceItem(ClientEquipInfo equip)
    {
        // The id is stored before the labels are filled, so handlers always see the item that is
        // shown.
        InstanceId = equip.InstanceId;
        SetInfo(equip.ConfEquipInfo.IconRes, equip.ConfEquipInfo.Name, equip.EnhanceLevel, equip.Star, equip.IsEquiped());
    }

    public void UpdateWithKongfuInstanceItem(ClientKongfuInfo kongfu)
    {
        InstanceId = kongfu.InstanceId;
        SetInfo(kongfu.ConfKongfuInfo.IconRes, kongfu.ConfKongfuInfo.Name, kongfu.EnhanceLevel, kongfu.Star, kongfu.IsEquiped());
    }

    private void SetInfo(string iconRes, string name, uint level, int star, bool isEquiped)
    {
        SpriteInfo sprite;
        // The null check lets a row filled before Init keep its old icon instead of throwing.
        if (_spriteDict != null && _spriteDict.TryGetValue(iconRes, out sprite))
        {
            IconSprite.atlas = sprite.atlas;
            IconSprite.spriteName = sprite.spriteName;
        }
        NameLabel.text = name;
        LevelLabel.text = level.ToString();
        StarLabel.text = star.ToString();
        // The equipped tag reflects IsEquiped at fill time and changes only when the row is
        // updated again.
        EquipedTag.SetActive(isEquiped);
    }

    public void SetSelected(bool isSelected)
    {
        SelectedTag.SetActive(isSelected);
    }

    public override void ClearContext()
    {
        base.ClearContext();
        EventOnIconSpriteClick = null;
        EventOnSelectButtonClick = null;
        EventOnSetEquipButtonClick = null;
        EventOnEquipEnhanceButtonClick = null;
        EventOnKongfuEnhanceButtonClick = null;
    }
}
