/*
 * Shows the outcome of a replayed fight and turns its three buttons into events. The owner sets
 * the outcome with SetBattleResult and drops its handlers with ClearContext.
 */
using System;
using UnityEngine;

/// <summary>
/// Result of a replayed arena fight: win or loss, and buttons for the foe's team, replay and
/// confirm.
/// </summary>
public class PvpBattleReplayResultUIController : UIControllerBase
{
    [AutoBind("Win")] public GameObject WinRoot;
    [AutoBind("Lose")] public GameObject LoseRoot;
    [AutoBind("ButtonBattleTeam")] public UIButton ButtonBattleTeam;
    [AutoBind("ButtonConfirm")] public UIButton ButtonConfirm;
    [AutoBind("ButtonReplay")] public UIButton ButtonReplay;

    public event Action eventOnButtonBattleTeamClick;
    public event Action eventOnButtonConfirmClick;
    public event Action eventOnButtonReplayClick;

    private void Awake()
    {
        UIEventListener.Get(ButtonBattleTeam.gameObject).onClick += go => { if (eventOnButtonBattleTeamClick != null) eventOnButtonBattleTeamClick(); };
        UIEventListener.Get(ButtonConfirm.gameObject).onClick += go => { if (eventOnButtonConfirmClick != null) eventOnButtonConfirmClick(); };
        UIEventListener.Get(ButtonReplay.gameObject).onClick += go => { if (eventOnButtonReplayClick != null) eventOnButtonReplayClick(); };
    }

    /// <summary>
    /// Exactly one of the two roots is active after each call, so calling it again switches the
    /// view.
    /// </summary>
    public void SetBattleResult(bool isWin)
    {
        WinRoot.SetActive(isWin);
        LoseRoot.SetActive(!isWin);
    }

    /// <summary>
    /// After this, clicks still arrive but reach no one until the owner subscribes again.
    /// </summary>
    public override void ClearContext()
    {
        eventOnButtonBattleTeamClick = null;
        eventOnButtonConfirmClick = null;
        eventOnButtonReplayClick = null;
    }
}
