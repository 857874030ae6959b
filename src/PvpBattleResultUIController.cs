/*
 * Shows an arena fight's result on top of the card-flip result base class and reports which button
 * closed it. Every button, including the four under the loss view, raises the single
 * CloseResultUIEvent with its own EButtonType, so the owner tells the buttons apart by that value.
 * Setup goes through InitBattleResultUI, which hands its arguments to the base's InitResult.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.Protocol;

/// <summary>
/// Result of an arena fight: win or loss, the reward cards, and on a loss the ways to grow
/// stronger.
/// </summary>
public class PvpBattleResultUIController : FlippingCardResultUIControllerBase
{
    /// <summary>
    /// There is one value per button, and Awake ties each value to its button.
    /// </summary>
    public enum EButtonType
    {
        eConfirm,
        eReplay,
        eCheckFormation,
        eRecruit,
        eEnhanceEquip,
        eUpgradeArmy,
        eUpgradeSkill,
    }

    [AutoBind("ConfirmButton")] public UIButton ConfirmButton;
    [AutoBind("ReplayButton")] public UIButton ReplayButton;
    [AutoBind("CheckFormationButton")] public UIButton CheckFormationButton;
    [AutoBind("Lose/RecruitButton")] public UIButton RecruitButton;
    [AutoBind("Lose/EnhanceEquipButton")] public UIButton EnhanceEquipButton;
    [AutoBind("Lose/UpgradeArmyButton")] public UIButton UpgradeArmyButton;
    [AutoBind("Lose/UpgradeSkillButton")] public UIButton UpgradeSkillButton;

    public event Action<EButtonType> CloseResultUIEvent;

    protected override void Awake()
    {
        // The base Awake runs first, so its setup is done before these handlers are added.
        base.Awake();
        UIEventListener.Get(ConfirmButton.gameObject).onClick += go => Close(EButtonType.eConfirm);
        UIEventListener.Get(ReplayButton.gameObject).onClick += go => Close(EButtonType.eReplay);
        UIEventListener.Get(CheckFormationButton.gameObject).onClick += go => Close(EButtonType.eCheckFormation);
        UIEventListener.Get(RecruitButton.gameObject).onClick += go => Close(EButtonType.eRecruit);
        UIEventListener.Get(EnhanceEquipButton.gameObject).onClick += go => Close(EButtonType.eEnhanceEquip);
        UIEventListener.Get(UpgradeArmyButton.gameObject).onClick += go => Close(EButtonType.eUpgradeArmy);
        UIEventListener.Get(UpgradeSkillButton.gameObject).onClick += go => Close(EButtonType.eUpgradeSkill);
    }

    private void Close(EButtonType buttonType)
    {
        // With no subscriber, a click does nothing.
        if (CloseResultUIEvent != null)
        {
            CloseResultUIEvent(buttonType);
        }
    }

    public void InitBattleResultUI(bool isWin, ProPVPFightDropInfo dropInfo, Dictionary<string, SpriteInfo> icons, bool isReplay)
    {
        InitResult(isWin, dropInfo, icons, isReplay);
    }

    public override void ClearContext()
    {
        // Calls the base cleanup before dropping this class's own event.
        base.ClearContext();
        CloseResultUIEvent = null;
    }
}
