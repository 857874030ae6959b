/*
 * Drives the equipment enhance and reform screen for one piece of equipment. InitWithEquip stores
 * the equipment and must come first, because every Update and Set method reads it. SwitchMode
 * picks which group shows. The owner then calls UpdateEnhanceInfo, UpdateReformDownPart,
 * UpdateReformProperty or SetReformResult to fill labels from the equipment's current values.
 * Buttons only raise events, and the Start methods replay tweens after an action.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Quaterex.ProjectM.ClientLogicData;
using Quaterex.ProjectM.Config;
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.LogicData;

/// <summary>
/// Equipment enhance and reform screen. Modes: "Enhance" shows this level against the next,
/// "Reform" the reform values against their caps, "ReformResult" the rolled values to accept or
/// give up.
/// </summary>
public class EquipEnhanceReformUIController : UIControllerBase
{
    /// <summary>
    /// The panel that tells what one enhance gave.
    /// </summary>
    public class EnhanceResultController : UIControllerBase
    {
        [AutoBind("AttackLabel")] public UILabel AttackLabel;
        [AutoBind("HPLabel")] public UILabel HPLabel;
        [AutoBind("LevelLabel")] public UILabel LevelLabel;

        /// <summary>
        /// Makes the panel visible as well as filling it, so calling this is enough to show a
        /// result; Hide undoes only the visibility.
        /// </summary>
        public void SetValue(int attackInc, int hpInc, int levelInc)
        {
            gameObject.SetActive(true);
            // Increases always get a leading plus: 12 shows as "+12", and 0 as "+0".
            AttackLabel.text = "+" + attackInc;
            HPLabel.text = "+" + hpInc;
            LevelLabel.text = "+" + levelInc;
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }

    [AutoBind("MainUIButton")] public UIButton MainUIButton;
    [AutoBind("ReturnButton")] public UIButton ReturnButton;
    [AutoBind("EnhanceTab")] public UIButton EnhanceTab;
    [AutoBind("ReformTab")] public UIButton ReformTab;

    [AutoBind("Equip/IconSprite")] public UISprite IconSprite;
    [AutoBind("Equip/NameLabel")] public UILabel NameLabel;
    [AutoBind("Equip/LevelLabel")] public UILabel LevelLabel;
    [AutoBind("Equip/StarLabel")] public UILabel StarLabel;

    [AutoBind("Enhance")] public GameObject EnhanceGroup;
    [AutoBind("Enhance/CurrHPLabel")] public UILabel CurrHPLabel;
    [AutoBind("Enhance/NextHPLabel")] public UILabel NextHPLabel;
    [AutoBind("Enhance/CurrAttackLabel")] public UILabel CurrAttackLabel;
    [AutoBind("Enhance/NextAttackLabel")] public UILabel NextAttackLabel;
    [AutoBind("Enhance/CostLabel")] public UILabel EnhanceCostLabel;
    [AutoBind("Enhance/MoneyLabel")] public UILabel MoneyLabel;
    [AutoBind("Enhance/EnhanceButton")] public UIButton EnhanceButton;
    [AutoBind("Enhance/AutoEnhanceButton")] public UIButton AutoEnhanceButton;

    [AutoBind("Reform")] public GameObject ReformGroup;
    [AutoBind("Reform/HPLabel")] public UILabel ReformHPLabel;
    [AutoBind("Reform/AttackLabel")] public UILabel ReformAttackLabel;
    [AutoBind("Reform/DamageRecvAddLabel")] public UILabel ReformDamageRecvAddLabel;
    [AutoBind("Reform/DamageAddLabel")] public UILabel ReformDamageAddLabel;
    [AutoBind("Reform/AdvanceReformToggle")] public UIToggle AdvanceReformToggle;
    [AutoBind("Reform/ItemCountLabel")] public UILabel ReformItemCountLabel;
    [AutoBind("Reform/GoldMoneyLabel")] public UILabel GoldMoneyLabel;
    [AutoBind("Reform/Reform1Button")] public UIButton Reform1Button;
    [AutoBind("Reform/Reform5Button")] public UIButton Reform5Button;

    [AutoBind("ReformResult")] public GameObject ReformResultGroup;
    [AutoBind("ReformResult/HPLabel")] public UILabel ResultHPLabel;
    [AutoBind("ReformResult/AttackLabel")] public UILabel ResultAttackLabel;
    [AutoBind("ReformResult/DamageRecvAddLabel")] public UILabel ResultDamageRecvAddLabel;
    [AutoBind("ReformResult/DamageAddLabel")] public UILabel ResultDamageAddLabel;
    [AutoBind("ReformResult/AcceptButton")] public UIButton AcceptButton;
    [AutoBind("ReformResult/GiveUpButton")] public UIButton GiveUpButton;

    [AutoBind("EnhanceResultRoot")] public UIWidget EnhanceResultRoot;
    [AutoBind("EnhanceResultRoot/Normal")] public EnhanceResultController EnhanceResultNormal;
    [AutoBind("EnhanceResultRoot/Critical")] public EnhanceResultController EnhanceResultCritical;
    [AutoBind("EquipEnhanceEffectRoot")] public GameObject EquipEnhanceEffectRoot;
    [AutoBind("Assets/ArtistAssets/Effects/UI/EquipEnhanceEffect.prefab", BindRange.InProject)]
    public GameObject EquipEnhanceEffectPrefab;
    [AutoBind("Assets/ArtistAssets/Effects/UI/EquipReformEffect.prefab", BindRange.InProject)]
    public GameObject EquipEnhanceReformEffectPrefab;

    public event Action EventOnMainUIButtonClick;
    public event Action EventOnReturnButtonClick;
    public event Action EventOnEnhaceTabClick;
    public event Action EventOnAutoEnhaceButtonClick;
    public event Action EventOnEnhaceButtonClick;
    public event Action EventOnReformTabClick;
    public event Action EventOnReform1ButtonClick;
    public event Action EventOnReform5ButtonClick;
    public event Action EventOnAcceptButtonClick;
    public event Action EventOnGiveUpButtonClick;

    /// <summary>
    /// The mode last switched to.
    /// </summary>
    public string Mode { get; private set; }

    /// <summary>
    /// Set by InitWithEquip and read by every label update, so those updates fail until
    /// InitWithEquip has run.
    /// </summary>
    private ClientEquipInfo _equip;

    private void Awake()
    {
        UIEventListener.Get(MainUIButton.gameObject).onClick += go => Raise(EventOnMainUIButtonClick);
        UIEventListener.Get(ReturnButton.gameObject).onClick += go => Raise(EventOnReturnButtonClick);
        UIEventListener.Get(EnhanceTab.gameObject).onClick += go => Raise(EventOnEnhaceTabClick);
        UIEventListener.Get(ReformTab.gameObject).onClick += go => Raise(EventOnReformTabClick);
        UIEventListener.Get(EnhanceButton.gameObject).onClick += go => Raise(EventOnEnhaceButtonClick);
        UIEventListener.Get(AutoEnhanceButton.gameObject).onClick += go => Raise(EventOnAutoEnhaceButtonClick);
        UIEventListener.Get(Reform1Button.gameObject).onClick += go => Raise(EventOnReform1ButtonClick);
        UIEventListener.Get(Reform5Button.gameObject).onClick += go => Raise(EventOnReform5ButtonClick);
        UIEventListener.Get(AcceptButton.gameObject).onClick += go => Raise(EventOnAcceptButtonClick);
        UIEventListener.Get(GiveUpButton.gameObject).onClick += go => Raise(EventOnGiveUpButtonClick);
    }

    /// <summary>
    /// Skips events nobody has subscribed to, since invoking a null delegate would throw.
    /// </summary>
    private static void Raise(Action action)
    {
        if (action != null) action();
    }

    public void InitWithEquip(ClientEquipInfo equip, Dictionary<string, SpriteInfo> spriteDict)
    {
        _equip = equip;
        SpriteInfo sprite;
        // A missing icon key leaves the sprite as it was, so a reused screen can keep the previous
        // equipment's picture.
        if (spriteDict.TryGetValue(equip.ConfEquipInfo.IconRes, out sprite))
        {
            IconSprite.atlas = sprite.atlas;
            IconSprite.spriteName = sprite.spriteName;
        }
        NameLabel.text = equip.ConfEquipInfo.Name;
        StarLabel.text = equip.Star.ToString();
    }

    /// <summary>
    /// Any other string hides all three groups. ReformResult keeps the reform group visible next to
    /// the result group but hides the two reform buttons, so the player has to accept or give up
    /// before reforming again.
    /// </summary>
    public void SwitchMode(string mode)
    {
        Mode = mode;
        EnhanceGroup.SetActive(mode == "Enhance");
        ReformGroup.SetActive(mode == "Reform" || mode == "ReformResult");
        ReformResultGroup.SetActive(mode == "ReformResult");
        Reform1Button.gameObject.SetActive(mode == "Reform");
        Reform5Button.gameObject.SetActive(mode == "Reform");
        // The enhance result panel is hidden on leaving Enhance so it does not stay over the
        // reform view.
        if (mode != "Enhance")
        {
            EnhanceResultRoot.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Shows the level and the HP and attack now and after one more enhance, and its cost.
    /// </summary>
    public void UpdateEnhanceInfo(int gameMoney)
    {
        // Current values come from GetPropertiesById and next-level values from
        // GetPropertiesByIdForNextEnhanceLevel, so each row compares this level with the next.
        LevelLabel.text = _equip.EnhanceLevel.ToString();
        CurrHPLabel.text = _equip.GetPropertiesById(PropertiesId.HPAdd).ToString();
        NextHPLabel.text = _equip.GetPropertiesByIdForNextEnhanceLevel(PropertiesId.HPAdd).ToString();
        CurrAttackLabel.text = _equip.GetPropertiesById(PropertiesId.AttackAdd).ToString();
        NextAttackLabel.text = _equip.GetPropertiesByIdForNextEnhanceLevel(PropertiesId.AttackAdd).ToString();
        EnhanceCostLabel.text = _equip.GetEnhanceCost().ToString();
        MoneyLabel.text = gameMoney.ToString();
    }

    /// <summary>
    /// Shows the reform stones and gold the player has.
    /// </summary>
    public void UpdateReformDownPart(int reformItemCount, int goldMoney)
    {
        // The level label is refreshed here too, so the shared equipment header stays current in
        // reform mode.
        LevelLabel.text = _equip.EnhanceLevel.ToString();
        ReformItemCountLabel.text = reformItemCount.ToString();
        GoldMoneyLabel.text = goldMoney.ToString();
    }

    /// <summary>
    /// Shows each reform value against its cap at this level.
    /// </summary>
    public void UpdateReformProperty()
    {
        SetReformLabel(ReformHPLabel, PropertiesId.HPAdd);
        SetReformLabel(ReformAttackLabel, PropertiesId.AttackAdd);
        SetReformLabel(ReformDamageRecvAddLabel, PropertiesId.DamageRecvAdd);
        SetReformLabel(ReformDamageAddLabel, PropertiesId.DamageAdd);
    }

    private void SetReformLabel(UILabel label, PropertiesId id)
    {
        // Shows the value from reform alone against its cap at this level, for example "30/120".
        label.text = string.Format("{0}/{1}", _equip.GetPropertiesByIdForOnlyReform(id), _equip.GetMaxPropertiesByIdForReform(id));
    }

    /// <summary>
    /// Shows the rolled values beside the current ones.
    /// </summary>
    public void SetReformResult(EquipReformPropertyInfo result)
    {
        // Refreshes the current values first, so both columns are fresh when the player compares
        // them.
        UpdateReformProperty();
        ResultHPLabel.text = result.HP.ToString();
        ResultAttackLabel.text = result.Attack.ToString();
        ResultDamageRecvAddLabel.text = result.DamageRecvAdd.ToString();
        ResultDamageAddLabel.text = result.DamageAdd.ToString();
    }

    public bool IsAdvanceReform()
    {
        // Read by the owner when a reform button is pressed to choose between advanced and normal
        // reform.
        return AdvanceReformToggle.value;
    }

    /// <summary>
    /// Replays the level label's tween after an enhance.
    /// </summary>
    public void StartEnhanceResult(int enhanceLevelInc, int hpInc, int attackInc)
    {
        // Only the level label is animated here; the increase values passed in are not written to
        // any label.
        PlayTweens(LevelLabel.gameObject);
    }

    /// <summary>
    /// Replays the result values' tweens after a reform.
    /// </summary>
    public void StartReformResult()
    {
        PlayTweens(ReformResultGroup);
    }

    /// <summary>
    /// Passing true includes inactive children, so tweens under hidden objects are reset as well.
    /// </summary>
    private static void PlayTweens(GameObject root)
    {
        foreach (var tween in root.GetComponentsInChildren<UITweener>(true))
        {
            // Resetting before playing starts each tween from its beginning, even if an earlier
            // run had not finished.
            tween.ResetToBeginning();
            tween.PlayForward();
        }
    }

    public override void ClearContext()
    {
        // Only the outside subscribers are dropped; the button listeners added in Awake stay and
        // simply find no handler.
        EventOnMainUIButtonClick = null;
        EventOnReturnButtonClick = null;
        EventOnEnhaceTabClick = null;
        EventOnAutoEnhaceButtonClick = null;
        EventOnEnhaceButtonClick = null;
        EventOnReformTabClick = null;
        EventOnReform1ButtonClick = null;
        EventOnReform5ButtonClick = null;
        EventOnAcceptButtonClick = null;
        EventOnGiveUpButtonClick = null;
    }
}
