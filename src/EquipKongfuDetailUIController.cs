/*
 * Fills a detail box for equipment or kongfu from either an owned instance or a config entry. Each
 * of the four Init methods goes through SetBase for icon, name, star and button visibility, then
 * through SetProperties for level, HP and attack. Buttons only raise events, so what they do is up
 * to the owner. ResetPosition scrolls back to the top when a new item is shown.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Quaterex.ProjectM.ClientLogicData;
using Quaterex.ProjectM.Config;
using Quaterex.ProjectM.Core;

/// <summary>
/// Detail box of one equipment or kongfu, owned or from config. Of its buttons only those named in
/// the comma-separated button list show.
/// </summary>
public class EquipKongfuDetailUIController : UIControllerBase
{
    [AutoBind("CloseButton")] public UIButton CloseButton;
    [AutoBind("ScrollView")] public UIScrollView ScrollView;
    [AutoBind("ScrollView/IconSprite")] public UISprite IconSprite;
    [AutoBind("ScrollView/NameLabel")] public UILabel NameLabel;
    [AutoBind("ScrollView/StarLabel")] public UILabel StarLabel;
    [AutoBind("ScrollView/LevelLabel")] public UILabel LevelLabel;
    [AutoBind("ScrollView/HPLabel")] public UILabel HPLabel;
    [AutoBind("ScrollView/AttackLabel")] public UILabel AttackLabel;
    [AutoBind("Buttons/EquipButton")] public UIButton EquipButton;
    [AutoBind("Buttons/EquipEnhaceButton")] public UIButton EquipEnhanceButton;
    [AutoBind("Buttons/KongfuEnhanceButton")] public UIButton KongfuEnhanceButton;
    [AutoBind("Buttons/ExchangeButton")] public UIButton ExchangeButton;
    [AutoBind("Buttons/RemoveButton")] public UIButton RemoveButton;

    public event Action EventOnCloseButtonClick;
    public event Action EventOnEquipButtonClick;
    public event Action EventOnEquipEnhanceButtonClick;
    public event Action EventOnExchangeButtonClick;
    public event Action EventOnKongfuEnhanceButtonClick;
    public event Action EventOnRemoveButtonClick;

    private void Awake()
    {
        // Each button is wired once here; ClearContext later drops only the outside subscribers,
        // not these listeners.
        UIEventListener.Get(CloseButton.gameObject).onClick += go => Raise(EventOnCloseButtonClick);
        UIEventListener.Get(EquipButton.gameObject).onClick += go => Raise(EventOnEquipButtonClick);
        UIEventListener.Get(EquipEnhanceButton.gameObject).onClick += go => Raise(EventOnEquipEnhanceButtonClick);
        UIEventListener.Get(KongfuEnhanceButton.gameObject).onClick += go => Raise(EventOnKongfuEnhanceButtonClick);
        UIEventListener.Get(ExchangeButton.gameObject).onClick += go => Raise(EventOnExchangeButtonClick);
        UIEventListener.Get(RemoveButton.gameObject).onClick += go => Raise(EventOnRemoveButtonClick);
    }

    private static void Raise(Action action)
    {
        if (action != null) action();
    }

    public void InitWithEquipInstance(ClientEquipInfo equip, Dictionary<string, SpriteInfo> spriteDict, string buttonNames)
    {
        SetBase(equip.ConfEquipInfo.IconRes, equip.ConfEquipInfo.Name, equip.Star, spriteDict, buttonNames);
        // An owned equipment shows its enhance level and the HP and attack it has now.
        SetProperties(equip.EnhanceLevel.ToString(), equip.GetPropertiesById(PropertiesId.HPAdd), equip.GetPropertiesById(PropertiesId.AttackAdd));
    }

    public void InitWithEquipConf(ConfEquip equip, Dictionary<string, SpriteInfo> spriteDict, string buttonNames)
    {
        SetBase(equip.IconRes, equip.Name, equip.Star, spriteDict, buttonNames);
        // A config entry has no enhance level, so "0" is shown with the config's starting HP and
        // attack.
        SetProperties("0", equip.InitPropertiesHP, equip.InitPropertiesAttack);
    }

    public void InitWithKongfuInstance(ClientKongfuInfo kongfu, Dictionary<string, SpriteInfo> spriteDict, string buttonNames)
    {
        SetBase(kongfu.ConfKongfuInfo.IconRes, kongfu.ConfKongfuInfo.Name, kongfu.Star, spriteDict, buttonNames);
        SetProperties(kongfu.EnhanceLevel.ToString(), kongfu.HPAdd, kongfu.AttackAdd);
    }

    public void InitWithKongfuConf(ConfKongfu kongfu, Dictionary<string, SpriteInfo> spriteDict, string buttonNames)
    {
        SetBase(kongfu.IconRes, kongfu.Name, kongfu.Star, spriteDict, buttonNames);
        // Kongfu from config shows level "0" with zero HP and attack.
        SetProperties("0", 0, 0);
    }

    private void SetBase(string iconRes, string name, int star, Dictionary<string, SpriteInfo> spriteDict, string buttonNames)
    {
        SpriteInfo sprite;
        // A missing icon key leaves the previous sprite in place.
        if (spriteDict.TryGetValue(iconRes, out sprite))
        {
            IconSprite.atlas = sprite.atlas;
            IconSprite.spriteName = sprite.spriteName;
        }
        NameLabel.text = name;
        StarLabel.text = star.ToString();
        // Names are split on commas without trimming, so "EquipButton, RemoveButton" shows
        // EquipButton but not RemoveButton. A null list becomes empty, which gives one empty name
        // and hides every button.
        var names = new List<string>((buttonNames ?? string.Empty).Split(','));
        foreach (var button in new UIButton[] { EquipButton, EquipEnhanceButton, KongfuEnhanceButton, ExchangeButton, RemoveButton })
        {
            // Matching uses the button's GameObject name rather than the field name, so the caller
            // must spell it as the object is named.
            button.gameObject.SetActive(names.Contains(button.name));
        }
    }

    private void SetProperties(string level, int hp, int attack)
    {
        LevelLabel.text = level;
        HPLabel.text = hp.ToString();
        AttackLabel.text = attack.ToString();
    }

    /// <summary>
    /// Scrolls the details back to the top.
    /// </summary>
    public void ResetPosition()
    {
        // Calling this after filling the box stops a long previous entry from leaving the view
        // scrolled down.
        ScrollView.ResetPosition();
    }

    public override void ClearContext()
    {
        EventOnCloseButtonClick = null;
        EventOnEquipButtonClick = null;
        EventOnEquipEnhanceButtonClick = null;
        EventOnExchangeButtonClick = null;
        EventOnKongfuEnhanceButtonClick = null;
        EventOnRemoveButtonClick = null;
    }
}
