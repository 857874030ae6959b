/*
 * Shows a cleared level's fight power and monster level and turns its three button clicks into
 * events. SetLevelInfo stores the level, and the fight and sweep events pass on that stored level.
 * It should therefore be called before either button can be clicked; until then both events pass
 * null.
 */
using System;
using Quaterex.ProjectM.Protocol;
using UnityEngine;

/// <summary>
/// Panel for a cleared JuXianZhuang level: fight it again or sweep it.
/// </summary>
public class JuXianZhuangLevelActionUIController : UIControllerBase
{
    [AutoBind("CloseButton")] public UIButton CloseButton;
    [AutoBind("FightButton")] public UIButton FightButton;
    [AutoBind("SweepButton")] public UIButton SweepButton;
    [AutoBind("FightPowerLabel")] public UILabel FightPowerLabel;
    [AutoBind("MonsterLevelLabel")] public UILabel MonsterLevelLabel;

    public event Action eventOnButtonCloseClick;
    public event Action<ProJuxianzhuangLevelInfo> eventOnButtonFightClick;
    public event Action<ProJuxianzhuangLevelInfo> eventOnButtonSweepClick;

    private ProJuxianzhuangLevelInfo _levelInfo;

    private void Awake()
    {
        UIEventListener.Get(CloseButton.gameObject).onClick += go => { if (eventOnButtonCloseClick != null) eventOnButtonCloseClick(); };
        // The lambdas read _levelInfo when clicked, so a later SetLevelInfo changes what both
        // events carry.
        UIEventListener.Get(FightButton.gameObject).onClick += go => { if (eventOnButtonFightClick != null) eventOnButtonFightClick(_levelInfo); };
        UIEventListener.Get(SweepButton.gameObject).onClick += go => { if (eventOnButtonSweepClick != null) eventOnButtonSweepClick(_levelInfo); };
    }

    public override void ClearContext()
    {
        eventOnButtonCloseClick = null;
        eventOnButtonFightClick = null;
        eventOnButtonSweepClick = null;
    }

    public void SetLevelInfo(ProJuxianzhuangLevelInfo levelInfo)
    {
        _levelInfo = levelInfo;
        // levelInfo must not be null, because its fields are read directly.
        FightPowerLabel.text = levelInfo.FightPower.ToString();
        MonsterLevelLabel.text = levelInfo.MonsterLevel.ToString();
    }
}
