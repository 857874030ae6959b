using System;
using UnityEngine;

/// <summary>
/// Card list screen. Modes: CardList, FragmentList and ChangeCard show the tab bar; CardSell the
/// sell bar; CardDecomposeSelect and CardRebornSelect the decompose bar.
/// </summary>
public class CardListUIController : UIControllerBase
{
    [AutoBind("MainSceneButton")] public UIButton MainSceneButton;
    [AutoBind("ReturnButton")] public UIButton ReturnButton;
    [AutoBind("AnyItemList")] public AnyItemListPrefabUIController anyItemListPrefabUIController;

    [AutoBind("NormalGroup")] public GameObject NormalGroup;
    [AutoBind("NormalGroup/CardLabelButton")] public UIButton CardLabelButton;
    [AutoBind("NormalGroup/CardLabelButton/Selected")] public GameObject CardLabelSelected;
    [AutoBind("NormalGroup/FragmentLabelButton")] public UIButton FragmentLabelButton;
    [AutoBind("NormalGroup/FragmentLabelButton/Selected")] public GameObject FragmentLabelSelected;
    [AutoBind("NormalGroup/SortButton")] public UIButton SortButton;
    [AutoBind("NormalGroup/AutoEnhanceButton")] public UIButton AutoEnhanceButton;
    [AutoBind("NormalGroup/SoldButton")] public UIButton SoldButton;

    [AutoBind("SellGroup")] public GameObject SellGroup;
    [AutoBind("SellGroup/SelectAllButton")] public UIButton SelectAllButton;
    [AutoBind("SellGroup/SellCommitButton")] public UIButton SellCommitButton;
    [AutoBind("SellGroup/SelectedCountLabel")] public UILabel SellSelectedCountLabel;
    [AutoBind("SellGroup/CurrMoneyLabel")] public UILabel CurrMoneyLabel;
    [AutoBind("SellGroup/TotalSellMoneyLabel")] public UILabel TotalSellMoneyLabel;

    [AutoBind("DecomposeGroup")] public GameObject DecomposeGroup;
    [AutoBind("DecomposeGroup/CardDecomposeTab")] public UIButton CardDecomposeTab;
    [AutoBind("DecomposeGroup/EquipDecomposeTab")] public UIButton EquipDecomposeTab;
    [AutoBind("DecomposeGroup/KongfuDecomposeTab")] public UIButton KongfuDecomposeTab;
    [AutoBind("DecomposeGroup/SelectCountLabel")] public UILabel DecomposeSelectCountLabel;
    [AutoBind("DecomposeGroup/ConfirmButton")] public UIButton CardDecomposeConfirmButton;

    public event Action EventOnMainSceneButtonClick;
    public event Action EventOnReturnButtonClick;
    public event Action EventOnSortButtonClick;
    public event Action EventOnAutoEnhanceButtonClick;
    public event Action EventOnSoldButtonClick;
    public event Action EventOnFragmentLabelButtonClick;
    public event Action EventOnCardLabelButtonClick;
    public event Action EventOnSelectAllButtonClick;
    public event Action EventOnSellCommitButtonClick;
    public event Action EventOnCardDecomposeConfirmButtonClick;
    public event Action EventOnCardDecomposeTabClick;
    public event Action EventOnEquipDecomposeTabClick;
    public event Action EventOnKongfuDecomposeTabClick;

    /// <summary>
    /// The mode last switched to.
    /// </summary>
    public string Mode { get; private set; }

    private void Awake()
    {
        UIEventListener.Get(MainSceneButton.gameObject).onClick += go => Raise(EventOnMainSceneButtonClick);
        UIEventListener.Get(ReturnButton.gameObject).onClick += go => Raise(EventOnReturnButtonClick);
        UIEventListener.Get(CardLabelButton.gameObject).onClick += go => Raise(EventOnCardLabelButtonClick);
        UIEventListener.Get(FragmentLabelButton.gameObject).onClick += go => Raise(EventOnFragmentLabelButtonClick);
        UIEventListener.Get(SortButton.gameObject).onClick += go => Raise(EventOnSortButtonClick);
        UIEventListener.Get(AutoEnhanceButton.gameObject).onClick += go => Raise(EventOnAutoEnhanceButtonClick);
        UIEventListener.Get(SoldButton.gameObject).onClick += go => Raise(EventOnSoldButtonClick);
        UIEventListener.Get(SelectAllButton.gameObject).onClick += go => Raise(EventOnSelectAllButtonClick);
        UIEventListener.Get(SellCommitButton.gameObject).onClick += go => Raise(EventOnSellCommitButtonClick);
        UIEventListener.Get(CardDecomposeTab.gameObject).onClick += go => Raise(EventOnCardDecomposeTabClick);
        UIEventListener.Get(EquipDecomposeTab.gameObject).onClick += go => Raise(EventOnEquipDecomposeTabClick);
        UIEventListener.Get(KongfuDecomposeTab.gameObject).onClick += go => Raise(EventOnKongfuDecomposeTabClick);
        UIEventListener.Get(CardDecomposeConfirmButton.gameObject).onClick += go => Raise(EventOnCardDecomposeConfirmButtonClick);
    }

    private static void Raise(Action action)
    {
        if (action != null) action();
    }

    public void SwitchMode(string mode)
    {
        Mode = mode;
        NormalGroup.SetActive(mode == "CardList" || mode == "FragmentList" || mode == "ChangeCard");
        SellGroup.SetActive(mode == "CardSell");
        DecomposeGroup.SetActive(mode == "CardDecomposeSelect" || mode == "CardRebornSelect");
        CardLabelSelected.SetActive(mode != "FragmentList");
        FragmentLabelSelected.SetActive(mode == "FragmentList");
    }

    public void SetSellSelectedCount(int count)
    {
        SellSelectedCountLabel.text = count.ToString();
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
        EventOnMainSceneButtonClick = null;
        EventOnReturnButtonClick = null;
        EventOnSortButtonClick = null;
        EventOnAutoEnhanceButtonClick = null;
        EventOnSoldButtonClick = null;
        EventOnFragmentLabelButtonClick = null;
        EventOnCardLabelButtonClick = null;
        EventOnSelectAllButtonClick = null;
        EventOnSellCommitButtonClick = null;
        EventOnCardDecomposeConfirmButtonClick = null;
        EventOnCardDecomposeTabClick = null;
        EventOnEquipDecomposeTabClick = null;
        EventOnKongfuDecomposeTabClick = null;
    }
}
