using System;
using UnityEngine;

/// <summary>
/// Equipment list screen. Modes: EquipList, FragmentList and EquipSet show the tab bar; EquipSell the
/// sell bar; EquipDecomposeSelect the decompose bar.
/// </summary>
public class EquipListUIController : UIControllerBase
{
    [AutoBind("MainUIButton")] public UIButton MainUIButton;
    [AutoBind("ReturnButton")] public UIButton ReturnButton;
    [AutoBind("AnyItemList")] public AnyItemListPrefabUIController anyItemListPrefabUIController;

    [AutoBind("NormalGroup")] public GameObject NormalGroup;
    [AutoBind("NormalGroup/EquipLabelButton")] public UIButton EquipLabelButton;
    [AutoBind("NormalGroup/EquipLabelButton/Selected")] public GameObject EquipLabelSelected;
    [AutoBind("NormalGroup/FragmentLabelButton")] public UIButton FragmentLabelButton;
    [AutoBind("NormalGroup/FragmentLabelButton/Selected")] public GameObject FragmentLabelSelected;
    [AutoBind("NormalGroup/SortButton")] public UIButton SortButton;
    [AutoBind("NormalGroup/AutoEnhanceButton")] public UIButton AutoEnhanceButton;
    [AutoBind("NormalGroup/SellButton")] public UIButton SellButton;

    [AutoBind("SellGroup")] public GameObject SellGroup;
    [AutoBind("SellGroup/SelectAllButton")] public UIButton SelectAllButton;
    [AutoBind("SellGroup/SellCommitButton")] public UIButton SellCommitButton;
    [AutoBind("SellGroup/SelectedCountLabel")] public UILabel SelectedCountLabel;
    [AutoBind("SellGroup/CurrMoneyLabel")] public UILabel CurrMoneyLabel;
    [AutoBind("SellGroup/TotalSellMoneyLabel")] public UILabel TotalSellMoneyLabel;

    [AutoBind("DecomposeGroup")] public GameObject DecomposeGroup;
    [AutoBind("DecomposeGroup/CardDecomposeTab")] public UIButton CardDecomposeTab;
    [AutoBind("DecomposeGroup/EquipDecomposeTab")] public UIButton EquipDecomposeTab;
    [AutoBind("DecomposeGroup/KongfuDecomposeTab")] public UIButton KongfuDecomposeTab;
    [AutoBind("DecomposeGroup/SelectCountLabel")] public UILabel DecomposeSelectCountLabel;
    [AutoBind("DecomposeGroup/ConfirmButton")] public UIButton EquipDecomposeConfirmButton;

    public event Action EventOnMainUIButtonClick;
    public event Action EventOnReturnButtonClick;
    public event Action EventOnSortButtonClick;
    public event Action EventOnAutoEnhanceButtonClick;
    public event Action EventOnSellButtonClick;
    public event Action EventOnFragmentLabelButtonClick;
    public event Action EventOnEquipLabelButtonClick;
    public event Action EventOnSelectAllButtonClick;
    public event Action EventOnSellCommitButtonClick;
    public event Action EventOnEquipDecomposeConfirmButtonClick;
    public event Action EventOnCardDecomposeTabClick;
    public event Action EventOnEquipDecomposeTabClick;
    public event Action EventOnKongfuDecomposeTabClick;

    /// <summary>
    /// The mode last switched to.
    /// </summary>
    public string Mode { get; private set; }

    private void Awake()
    {
        UIEventListener.Get(MainUIButton.gameObject).onClick += go => Raise(EventOnMainUIButtonClick);
        UIEventListener.Get(ReturnButton.gameObject).onClick += go => Raise(EventOnReturnButtonClick);
        UIEventListener.Get(EquipLabelButton.gameObject).onClick += go => Raise(EventOnEquipLabelButtonClick);
        UIEventListener.Get(FragmentLabelButton.gameObject).onClick += go => Raise(EventOnFragmentLabelButtonClick);
        UIEventListener.Get(SortButton.gameObject).onClick += go => Raise(EventOnSortButtonClick);
        UIEventListener.Get(AutoEnhanceButton.gameObject).onClick += go => Raise(EventOnAutoEnhanceButtonClick);
        UIEventListener.Get(SellButton.gameObject).onClick += go => Raise(EventOnSellButtonClick);
        UIEventListener.Get(SelectAllButton.gameObject).onClick += go => Raise(EventOnSelectAllButtonClick);
        UIEventListener.Get(SellCommitButton.gameObject).onClick += go => Raise(EventOnSellCommitButtonClick);
        UIEventListener.Get(CardDecomposeTab.gameObject).onClick += go => Raise(EventOnCardDecomposeTabClick);
        UIEventListener.Get(EquipDecomposeTab.gameObject).onClick += go => Raise(EventOnEquipDecomposeTabClick);
        UIEventListener.Get(KongfuDecomposeTab.gameObject).onClick += go => Raise(EventOnKongfuDecomposeTabClick);
        UIEventListener.Get(EquipDecomposeConfirmButton.gameObject).onClick += go => Raise(EventOnEquipDecomposeConfirmButtonClick);
    }

    private static void Raise(Action action)
    {
        if (action != null) action();
    }

    public void SwitchMode(string mode)
    {
        Mode = mode;
        NormalGroup.SetActive(mode == "EquipList" || mode == "FragmentList" || mode == "EquipSet");
        SellGroup.SetActive(mode == "EquipSell");
        DecomposeGroup.SetActive(mode == "EquipDecomposeSelect");
        EquipLabelSelected.SetActive(mode != "FragmentList");
        FragmentLabelSelected.SetActive(mode == "FragmentList");
    }

    public void SetSelectedCount(int count)
    {
        SelectedCountLabel.text = count.ToString();
    }

    public void SetCurrMoney(int money)
    {
        CurrMoneyLabel.text = money.ToString();
    }

    public void SetTotalSellMoney(int money)
    {
        TotalSellMoneyLabel.text = money.ToString();
    }

    public void SetDecomposeSelectCount(int count)
    {
        DecomposeSelectCountLabel.text = count.ToString();
    }

    public override void ClearContext()
    {
        anyItemListPrefabUIController.ClearContext();
        EventOnMainUIButtonClick = null;
        EventOnReturnButtonClick = null;
        EventOnSortButtonClick = null;
        EventOnAutoEnhanceButtonClick = null;
        EventOnSellButtonClick = null;
        EventOnFragmentLabelButtonClick = null;
        EventOnEquipLabelButtonClick = null;
        EventOnSelectAllButtonClick = null;
        EventOnSellCommitButtonClick = null;
        EventOnEquipDecomposeConfirmButtonClick = null;
        EventOnCardDecomposeTabClick = null;
        EventOnEquipDecomposeTabClick = null;
        EventOnKongfuDecomposeTabClick = null;
    }
}
