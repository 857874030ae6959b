/*
 * Shows the result of a kongfu rob fight on top of the card-flipping result base.
 * InitBattleResultUI first lets the base fill in the win or loss and the reward cards, then shows
 * or hides the robbed fragment's icon and name. Each of the four buttons only reports its kind
 * through CloseResultUIEvent, and the listener decides what follows. ClearContext detaches that
 * listener after the base has cleared its own context.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.Protocol;

/// <summary>
/// Result of a kongfu rob fight: win or loss, the fragment robbed and the reward cards.
/// </summary>
public class KongfuRobBattleResultUIController : FlippingCardResultUIControllerBase
{
    /// <summary>
    /// Tells the close listener which of the four buttons ended the result screen.
    /// </summary>
    public enum EButtonType
    {
        eCheckFormation,
        eConfirm,
        eReplay,
        eFightAgain,
    }

    [AutoBind("Fragment")] public GameObject FragmentRoot;
    [AutoBind("Fragment/IconSprite")] public UISprite FragmentIconSprite;
    [AutoBind("Fragment/NameLabel")] public UILabel FragmentNameLabel;
    [AutoBind("CheckFormationButton")] public UIButton CheckFormationButton;
    [AutoBind("ConfirmButton")] public UIButton ConfirmButton;
    [AutoBind("ReplayButton")] public UIButton ReplayButton;
    [AutoBind("FightAgainButton")] public UIButton FightAgainButton;

    public event Action<EButtonType> CloseResultUIEvent;

    /// <summary>
    /// The base Awake runs first, so its own setup is finished before these buttons are wired.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        UIEventListener.Get(CheckFormationButton.gameObject).onClick += go => Close(EButtonType.eCheckFormation);
        UIEventListener.Get(ConfirmButton.gameObject).onClick += go => Close(EButtonType.eConfirm);
        UIEventListener.Get(ReplayButton.gameObject).onClick += go => Close(EButtonType.eReplay);
        UIEventListener.Get(FightAgainButton.gameObject).onClick += go => Close(EButtonType.eFightAgain);
    }

    /// <summary>
    /// Raises nothing when no listener is attached, so a click then has no effect.
    /// </summary>
    private void Close(EButtonType buttonType)
    {
        if (CloseResultUIEvent != null)
        {
            CloseResultUIEvent(buttonType);
        }
    }

    /// <summary>
    /// <paramref name="fragmentInfo"/> is the fragment robbed; none when null or its Num is 0.
    /// </summary>
    public void InitBattleResultUI(bool isWin, ProPVPFightDropInfo dropInfo, ProDropItemInfo fragmentInfo, Dictionary<string, SpriteInfo> icons, bool isReplay)
    {
        InitResult(isWin, dropInfo, icons, isReplay);
        string iconPath = null, name = null;
        bool isFragment = false;
        // The && stops early, so the drop-detail lookup runs only for a non-null fragment with a
        // positive Num. A false result from the lookup also hides the fragment.
        bool hasFragment = fragmentInfo != null && fragmentInfo.Num > 0 && PlayerContext.GetDetailFromDropItemInfo(fragmentInfo, out iconPath, out name, ref isFragment);
        FragmentRoot.SetActive(hasFragment);
        if (hasFragment)
        {
            FragmentNameLabel.text = name;
            SpriteInfo icon;
            // With no path, no matching entry or a null sprite, the icon keeps whatever sprite it
            // had before.
            if (iconPath != null && icons.TryGetValue(iconPath, out icon) && icon != null)
            {
                FragmentIconSprite.atlas = icon.atlas;
                FragmentIconSprite.spriteName = icon.spriteName;
            }
        }
    }

    public override void ClearContext()
    {
        base.ClearContext();
        CloseResultUIEvent = null;
    }
}
