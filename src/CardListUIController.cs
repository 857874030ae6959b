/*
 * Screen controllers for lists that can be sold or decomposed, built as a chain of three classes.
 * DecomposeListUIControllerBase holds the return button, the item list and the decompose bar.
 * SellListUIControllerBase adds the sort, auto-enhance and fragment buttons on the normal bar,
 * plus the sell bar. CardListUIController adds the card-only buttons and the mode switch. Each
 * level's Awake calls its base first and then routes its own clicks into parameterless events
 * through the shared Raise helper. ClearContext chains the same way, so the base clears the list
 * and its events before each subclass nulls its own.
 */
using System;
using UnityEngine;

/// <summary>
/// Shared body of the card, equipment and kongfu list screens: the return button, the list, the
/// normal bar and the decompose bar with its tabs and count.
/// </summary>
public class DecomposeListUIControllerBase : UIControllerBase
{
    [AutoBind("ReturnButton")] public UIButton ReturnButton;
    [AutoBind("AnyItemList")] public AnyItemListPrefabUIController anyItemListPrefabUIController;

    [AutoBind("NormalGroup")] public GameObject NormalGroup;

    [AutoBind("DecomposeGroup")] public GameObject DecomposeGroup;
    [AutoBind("DecomposeGroup/CardDecomposeTab")] public UIButton CardDecomposeTab;
    [AutoBind("DecomposeGroup/EquipDecomposeTab")] public UIButton EquipDecomposeTab;
    [AutoBind("DecomposeGroup/KongfuDecomposeTab")] public UIButton KongfuDecomposeTab;
    [AutoBind("DecomposeGroup/SelectCountLabel")] public UILabel DecomposeSelectCountLabel;

    public event Action EventOnReturnButtonClick;
    public event Action EventOnCardDecomposeTabClick;
    public event Action EventOnEquipDecomposeTabClick;
    public event Action EventOnKongfuDecomposeTabClick;

    /// <summary>
    /// The mode last switched to.
    /// </summary>
    public string Mode { get; protected set; }

    /// <summary>
    /// This method is virtual so each derived screen can add its own bindings. An override must
    /// call base.Awake, or the return and decompose tab clicks are never wired.
    /// </summary>
    protected virtual void Awake()
    {
        // The lambdas read the event field at click time, so subscribing after Awake works, and
        // Raise skips an event with no subscriber.
        UIEventListener.Get(ReturnButton.gameObject).onClick += go => Raise(EventOnReturnButtonClick);
        UIEventListener.Get(CardDecomposeTab.gameObject).onClick += go => Raise(EventOnCardDecomposeTabClick);
        UIEventListener.Get(EquipDecomposeTab.gameObject).onClick += go => Raise(EventOnEquipDecomposeTabClick);
        UIEventListener.Get(KongfuDecomposeTab.gameObject).onClick += go => Raise(EventOnKongfuDecomposeTabClick);
    }

    /// <summary>
    /// This helper is static and protected so the subclasses' Awake lambdas can reuse it for their
    /// own events.
    /// </summary>
    protected static void Raise(Action action)
    {
        if (action != null) action();
    }

    public void SetDecomposeSelectCount(int count)
    {
        DecomposeSelectCountLabel.text = count.ToString();
    }

    public override void ClearContext()
    {
        // Clears the shared item list first, then the return and tab subscribers. Derived
        // overrides call this before clearing their own events.
        anyItemListPrefabUIController.ClearContext();
        EventOnReturnButtonClick = null;
        EventOnCardDecomposeTabClick = null;
        EventOnEquipDecomposeTabClick = null;
        EventOnKongfuDecomposeTabClick = null;
    }
}

/// <summary>
/// Shared body of the card and equipment list screens: the fragment tab, sort and auto enhance on
/// the normal bar, and the sell bar.
/// </summary>
public class SellListUIControllerBase : DecomposeListUIControllerBase
{
    /// <summary>
    /// CardListUIController.SwitchMode turns this Selected mark on only in FragmentList mode.
    /// </summary>
    [AutoBind("NormalGroup/FragmentLabelButton")] public UIButton FragmentLabelButton;
    [AutoBind("NormalGroup/FragmentLabelButton/Selected")] public GameObject FragmentLabelSelected;
    [AutoBind("NormalGroup/SortButton")] public UIButton SortButton;
    [AutoBind("NormalGroup/AutoEnhanceButton")] public UIButton AutoEnhanceButton;

    [AutoBind("SellGroup")] public GameObject SellGroup;
    [AutoBind("SellGroup/SelectAllButton")] public UIButton SelectAllButton;
    [AutoBind("SellGroup/SellCommitButton")] public UIButton SellCommitButton;
    [AutoBind("SellGroup/CurrMoneyLabel")] public UILabel CurrMoneyLabel;
    [AutoBind("SellGroup/TotalSellMoneyLabel")] public UILabel TotalSellMoneyLabel;

    public event Action EventOnSortButtonClick;
    public event Action EventOnAutoEnhanceButtonClick;
    public event Action EventOnFragmentLabelButtonClick;
    public event Action EventOnSelectAllButtonClick;
    public event Action EventOnSellCommitButtonClick;

    protected override void Awake()
    {
        // base.Awake wires the return and decompose tab clicks first; without this call they stay
        // unwired on card and equipment screens.
        base.Awake();
        UIEventListener.Get(FragmentLabelButton.gameObject).onClick += go => Raise(EventOnFragmentLabelButtonClick);
        UIEventListener.Get(SortButton.gameObject).onClick += go => Raise(EventOnSortButtonClick);
        UIEventListener.Get(AutoEnhanceButton.gameObject).onClick += go => Raise(EventOnAutoEnhanceButtonClick);
        UIEventListener.Get(SelectAllButton.gameObject).onClick += go => Raise(EventOnSelectAllButtonClick);
        UIEventListener.Get(SellCommitButton.gameObject).onClick += go => Raise(EventOnSellCommitButtonClick);
    }

    public void SetCurrMoney(int money)
    {
        CurrMoneyLabel.text = money.ToString();
    }

    public void SetTotalSellMoney(int money)
    {
        TotalSellMoneyLabel.text = money.ToString();
    }

    public override void ClearContext()
    {
        // The base clears the item list and its four events before this level's five are nulled.
        base.ClearContext();
        EventOnSortButtonClick = null;
        EventOnAutoEnhanceButtonClick = null;
        EventOnFragmentLabelButtonClick = null;
        EventOnSelectAllButtonClick = null;
        EventOnSellCommitButtonClick = null;
    }
}

/// <summary>
/// Card list screen. Modes: CardList, FragmentList and ChangeCard show the tab bar; CardSell the
/// sell bar; CardDecomposeSelect and CardRebornSelect the decompose bar.
/// </summary>
public class CardListUIController : SellListUIControllerBase
{
    [AutoBind("MainSceneButton")] public UIButton MainSceneButton;
    [AutoBind("NormalGroup/CardLabelButton")] public UIButton CardLabelButton;
    [AutoBind("NormalGroup/CardLabelButton/Selected")] public GameObject CardLabelSelected;
    [AutoBind("NormalGroup/SoldButton")] public UIButton SoldButton;
    /// <summary>
    /// This sell-bar count is separate from DecomposeSelectCountLabel, which belongs to the
    /// decompose bar, so each bar keeps its own number.
    /// </summary>
    [AutoBind("SellGroup/SelectedCountLabel")] public UILabel SellSelectedCountLabel;
    [AutoBind("DecomposeGroup/ConfirmButton")] public UIButton CardDecomposeConfirmButton;

    public event Action EventOnMainSceneButtonClick;
    public event Action EventOnSoldButtonClick;
    public event Action EventOnCardLabelButtonClick;
    public event Action EventOnCardDecomposeConfirmButtonClick;

    protected override void Awake()
    {
        base.Awake();
        UIEventListener.Get(MainSceneButton.gameObject).onClick += go => Raise(EventOnMainSceneButtonClick);
        UIEventListener.Get(CardLabelButton.gameObject).onClick += go => Raise(EventOnCardLabelButtonClick);
        UIEventListener.Get(SoldButton.gameObject).onClick += go => Raise(EventOnSoldButtonClick);
        UIEventListener.Get(CardDecomposeConfirmButton.gameObject).onClick += go => Raise(EventOnCardDecomposeConfirmButtonClick);
    }

    public void SwitchMode(string mode)
    {
        // Mode is stored even when it matches none of the names below; in that case all three bars
        // hide.
        Mode = mode;
        // The three tests are disjoint, so at most one bar shows. For example, "CardSell" turns
        // NormalGroup and DecomposeGroup off and SellGroup on.
        NormalGroup.SetActive(mode == "CardList" || mode == "FragmentList" || mode == "ChangeCard");
        SellGroup.SetActive(mode == "CardSell");
        DecomposeGroup.SetActive(mode == "CardDecomposeSelect" || mode == "CardRebornSelect");
        // The two tab marks are complements: every mode except FragmentList, including the sell
        // and decompose modes, marks the card tab.
        CardLabelSelected.SetActive(mode != "FragmentList");
        FragmentLabelSelected.SetActive(mode == "FragmentList");
    }

    public void SetSellSelectedCount(int count)
    {
        SellSelectedCountLabel.text = count.ToString();
    }

    public override void ClearContext()
    {
        // The base levels clear the list and their nine events first, then this level nulls its
        // four.
        base.ClearContext();
        EventOnMainSceneButtonClick = null;
        EventOnSoldButtonClick = null;
        EventOnCardLabelButtonClick = null;
        EventOnCardDecomposeConfirmButtonClick = null;
    }
}
