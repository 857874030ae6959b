/*
 * Sets up the win or the lose panel from one fight's drop info. A win starts a coroutine that
 * waits WinPatternTime, raises OnWinPatternTweenFinishedEvent, counts the exp and money labels up
 * from 0 over LabelShiftingTime, then raises OnLabelShiftingFinishedEvent. Drops appear only when
 * ShowDropItems is called, which clones a hidden template once per dropped item into the grid.
 * Every button raises CloseResultUIEvent with its own type and does nothing else.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.Protocol;

/// <summary>
/// Result of a PVE fight. A win plays the win pattern, counts up the exp and money gained and
/// then, when told, shows the drops; a loss offers ways to grow stronger.
/// </summary>
public class PveBattleResultUIController : UIControllerBase
{
    public enum EButtonType
    {
        eConfirm,
        eEnhanceEquip,
        eRecruit,
        eUpgradeArmy,
        eUpgradeSkill,
    }

    [AutoBind("Win")] public GameObject WinRoot;
    [AutoBind("Win/StarLabel")] public UILabel StarLabel;
    [AutoBind("Win/ExpLabel")] public UILabel ExpLabel;
    [AutoBind("Win/GameMoneyLabel")] public UILabel GameMoneyLabel;
    [AutoBind("Win/DropItems/Grid")] public UIGrid DropItemGrid;
    [AutoBind("Win/DropItems/Grid/ItemSource")] public GetItemUIItemController DropItemSource;
    [AutoBind("Lose")] public GameObject LoseRoot;
    [AutoBind("Lose/EnhanceEquipButton")] public UIButton EnhanceEquipButton;
    [AutoBind("Lose/RecruitButton")] public UIButton RecruitButton;
    [AutoBind("Lose/UpgradeArmyButton")] public UIButton UpgradeArmyButton;
    [AutoBind("Lose/UpgradeSkillButton")] public UIButton UpgradeSkillButton;
    [AutoBind("ConfirmButton")] public UIButton ConfirmButton;

    /// <summary>
    /// Seconds the win pattern plays, and then the labels count up.
    /// </summary>
    public float WinPatternTime = 1f;
    public float LabelShiftingTime = 1f;

    /// <summary>
    /// Drop icons by atlas path, as given by PlayerContext.GetDetailFromDropItemInfo.
    /// </summary>
    [HideInInspector]
    public Dictionary<string, SpriteInfo> dropItemsSpriteInfo = new Dictionary<string, SpriteInfo>();

    public event Action<EButtonType> CloseResultUIEvent;
    public event Action OnWinPatternTweenFinishedEvent;
    public event Action OnLabelShiftingFinishedEvent;

    private ProFightDropInfo _dropInfo;
    private List<GameObject> _dropItems = new List<GameObject>();

    private void Awake()
    {
        // The template stays hidden so that only the clones made in ShowDropItems show in the
        // grid.
        DropItemSource.gameObject.SetActive(false);
        // Awake runs once per instance, so each handler is added once even though += is used.
        UIEventListener.Get(ConfirmButton.gameObject).onClick += go => Close(EButtonType.eConfirm);
        UIEventListener.Get(EnhanceEquipButton.gameObject).onClick += go => Close(EButtonType.eEnhanceEquip);
        UIEventListener.Get(RecruitButton.gameObject).onClick += go => Close(EButtonType.eRecruit);
        UIEventListener.Get(UpgradeArmyButton.gameObject).onClick += go => Close(EButtonType.eUpgradeArmy);
        UIEventListener.Get(UpgradeSkillButton.gameObject).onClick += go => Close(EButtonType.eUpgradeSkill);
    }

    private void Close(EButtonType buttonType)
    {
        if (CloseResultUIEvent != null)
        {
            CloseResultUIEvent(buttonType);
        }
    }

    /// <summary>
    /// <paramref name="starNum"/> is null for fights that give no stars.
    /// </summary>
    public void InitBattleResultUI(bool isWin, ProFightDropInfo dropInfo, uint? starNum)
    {
        _dropInfo = dropInfo;
        WinRoot.SetActive(isWin);
        LoseRoot.SetActive(!isWin);
        // A null starNum hides the star label and leaves its text empty.
        StarLabel.gameObject.SetActive(starNum.HasValue);
        StarLabel.text = starNum.HasValue ? starNum.Value.ToString() : string.Empty;
        ExpLabel.text = "0";
        GameMoneyLabel.text = "0";
        // Clearing old drops and stopping any running count-up lets InitBattleResultUI be called
        // again for a new result without a previous coroutine overwriting the labels.
        ClearDropItems();
        StopAllCoroutines();
        if (isWin)
        {
            StartCoroutine(PlayWin());
        }
    }

    private IEnumerator PlayWin()
    {
        yield return new WaitForSeconds(WinPatternTime);
        if (OnWinPatternTweenFinishedEvent != null)
        {
            OnWinPatternTweenFinishedEvent();
        }
        // With no drop info both totals count as zero, so the labels stay at "0".
        int exp = _dropInfo != null ? _dropInfo.PlayerExp : 0;
        int money = _dropInfo != null ? _dropInfo.GameMoney : 0;
        for (float t = 0; t < LabelShiftingTime; t += Time.deltaTime)
        {
            // The value is truncated toward zero: with exp 300 and LabelShiftingTime 1, at t = 0.5
            // the label reads 150, and it never reaches 300 inside the loop.
            ExpLabel.text = ((int)(exp * t / LabelShiftingTime)).ToString();
            GameMoneyLabel.text = ((int)(money * t / LabelShiftingTime)).ToString();
            yield return null;
        }
        // The loop stops up to one frame short of the end, so the exact totals are written here.
        ExpLabel.text = exp.ToString();
        GameMoneyLabel.text = money.ToString();
        if (OnLabelShiftingFinishedEvent != null)
        {
            OnLabelShiftingFinishedEvent();
        }
    }

    /// <summary>
    /// Shows the items dropped.
    /// </summary>
    public void ShowDropItems()
    {
        ClearDropItems();
        if (_dropInfo == null)
        {
            return;
        }
        // One clone is made per entry of ItemDrop, in list order; an empty list leaves the grid
        // empty.
        foreach (var drop in _dropInfo.ItemDrop)
        {
            var go = NGUITools.AddChild(DropItemGrid.gameObject, DropItemSource.gameObject);
            go.SetActive(true);
            go.GetComponent<GetItemUIItemController>().SetDropItem(drop, dropItemsSpriteInfo);
            _dropItems.Add(go);
        }
        // The grid lays out its new children on its next update, not at once.
        DropItemGrid.repositionNow = true;
    }

    private void ClearDropItems()
    {
        foreach (var go in _dropItems)
        {
            // Destroy takes effect at the end of the frame, while the list is cleared at once, so
            // the same object is never destroyed twice.
            Destroy(go);
        }
        _dropItems.Clear();
    }

    public override void ClearContext()
    {
        StopAllCoroutines();
        ClearDropItems();
        CloseResultUIEvent = null;
        OnWinPatternTweenFinishedEvent = null;
        OnLabelShiftingFinishedEvent = null;
    }
}
