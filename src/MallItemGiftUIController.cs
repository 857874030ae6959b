/*
 * Forwards clicks on the mall goods screen's home and tab buttons as C# events, marks the selected
 * Item or Gift tab, and shows the gold balance. Awake hooks each button's NGUI click once and
 * sends it through Raise, so listeners added later still receive clicks. ClearContext drops every
 * listener and clears the embedded item list.
 */
using System;
using UnityEngine;

/// <summary>
/// Mall goods screen. Modes "Item" and "Gift" list the items or the gift packs; tabs lead to the
/// other mall pages.
/// </summary>
public class MallItemGiftUIController : UIControllerBase
{
    [AutoBind("MainUIButton")] public UIButton MainUIButton;
    [AutoBind("Tabs/RechargeButton")] public UIButton RechargeButton;
    [AutoBind("Tabs/GachaButton")] public UIButton GachaButton;
    [AutoBind("Tabs/GiftButton")] public UIButton GiftButton;
    [AutoBind("Tabs/GiftButton/Selected")] public GameObject GiftSelected;
    [AutoBind("Tabs/ItemButton")] public UIButton ItemButton;
    [AutoBind("Tabs/ItemButton/Selected")] public GameObject ItemSelected;
    [AutoBind("GoldMoneyLabel")] public UILabel GoldMoneyLabel;
    [AutoBind("AnyItemList")] public AnyItemListPrefabUIController anyItemListPrefabUIController;

    public event Action EventOnMainUIButtonClick;
    public event Action EventOnRechargeButtonClick;
    public event Action EventOnGachaButtonClick;
    public event Action EventOnGiftButtonClick;
    public event Action EventOnItemButtonClick;

    /// <summary>
    /// The mode last switched to.
    /// </summary>
    public string Mode { get; private set; }

    private void Awake()
    {
        // Each lambda reads its event field when the click happens, so handlers added or removed
        // after Awake take effect; with none attached a click does nothing.
        UIEventListener.Get(MainUIButton.gameObject).onClick += go => Raise(EventOnMainUIButtonClick);
        UIEventListener.Get(RechargeButton.gameObject).onClick += go => Raise(EventOnRechargeButtonClick);
        UIEventListener.Get(GachaButton.gameObject).onClick += go => Raise(EventOnGachaButtonClick);
        UIEventListener.Get(GiftButton.gameObject).onClick += go => Raise(EventOnGiftButtonClick);
        UIEventListener.Get(ItemButton.gameObject).onClick += go => Raise(EventOnItemButtonClick);
    }

    private static void Raise(Action action)
    {
        // The null check covers the case where no handler is subscribed, as after ClearContext.
        if (action != null) action();
    }

    public void SwitchMode(string mode)
    {
        Mode = mode;
        // The comparison is exact and case-sensitive: any other string, e.g. "item" or "Recharge",
        // hides both selection marks while Mode still records it.
        ItemSelected.SetActive(mode == "Item");
        GiftSelected.SetActive(mode == "Gift");
    }

    public void SetGoldMoney(int goldMoney)
    {
        GoldMoneyLabel.text = goldMoney.ToString();
    }

    public override void ClearContext()
    {
        // The nested list is cleared first, then the five events; the click lambdas from Awake
        // stay attached but raise nothing until new handlers are added.
        anyItemListPrefabUIController.ClearContext();
        EventOnMainUIButtonClick = null;
        EventOnRechargeButtonClick = null;
        EventOnGachaButtonClick = null;
        EventOnGiftButtonClick = null;
        EventOnItemButtonClick = null;
    }
}
