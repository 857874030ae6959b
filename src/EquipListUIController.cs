/*
 * Controls the equipment list screen on top of the shared sell list base, which owns the groups,
 * the fragment tab mark and Mode. SwitchMode shows one of three bottom bars: tabs for browsing, a
 * sell bar or a decompose bar. SetSelectedCount fills the sell bar's counter. Buttons only raise
 * events, so the owner decides what each one does.
 */
using System;
using UnityEngine;

/// <summary>
/// Equipment list screen. Modes: EquipList, FragmentList and EquipSet show the tab bar; EquipSell the
/// sell bar; EquipDecomposeSelect the decompose bar.
/// </summary>
public class EquipListUIController : SellListUIControllerBase
{
    [AutoBind("MainUIButton")] public UIButton MainUIButton;
    [AutoBind("NormalGroup/EquipLabelButton")] public UIButton EquipLabelButton;
    [AutoBind("NormalGroup/EquipLabelButton/Selected")] public GameObject EquipLabelSelected;
    [AutoBind("NormalGroup/SellButton")] public UIButton SellButton;
    [AutoBind("SellGroup/SelectedCountLabel")] public UILabel SelectedCountLabel;
    [AutoBind("DecomposeGroup/ConfirmButton")] public UIButton EquipDecomposeConfirmButton;

    public event Action EventOnMainUIButtonClick;
    public event Action EventOnSellButtonClick;
    public event Action EventOnEquipLabelButtonClick;
    public event Action EventOnEquipDecomposeConfirmButtonClick;

    protected override void Awake()
    {
        // The base Awake runs first so its own buttons are wired before these.
        base.Awake();
        UIEventListener.Get(MainUIButton.gameObject).onClick += go => Raise(EventOnMainUIButtonClick);
        UIEventListener.Get(EquipLabelButton.gameObject).onClick += go => Raise(EventOnEquipLabelButtonClick);
        UIEventListener.Get(SellButton.gameObject).onClick += go => Raise(EventOnSellButtonClick);
        UIEventListener.Get(EquipDecomposeConfirmButton.gameObject).onClick += go => Raise(EventOnEquipDecomposeConfirmButtonClick);
    }

    public void SwitchMode(string mode)
    {
        Mode = mode;
        // Any mode not named here hides all three bars.
        NormalGroup.SetActive(mode == "EquipList" || mode == "FragmentList" || mode == "EquipSet");
        SellGroup.SetActive(mode == "EquipSell");
        DecomposeGroup.SetActive(mode == "EquipDecomposeSelect");
        // The equipment tab mark is shown in every mode except FragmentList, including sell and
        // decompose modes.
        EquipLabelSelected.SetActive(mode != "FragmentList");
        FragmentLabelSelected.SetActive(mode == "FragmentList");
    }

    public void SetSelectedCount(int count)
    {
        // Shows the number of equipment pieces selected in sell mode.
        SelectedCountLabel.text = count.ToString();
    }

    public override void ClearContext()
    {
        // The base clears its own events first, then this screen's four are dropped.
        base.ClearContext();
        EventOnMainUIButtonClick = null;
        EventOnSellButtonClick = null;
        EventOnEquipLabelButtonClick = null;
        EventOnEquipDecomposeConfirmButtonClick = null;
    }
}
