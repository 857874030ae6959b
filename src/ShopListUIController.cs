/*
 * Drives the exchange shop screen. SwitchMode shows one currency panel, the setters write the
 * credit, soul, refresh time and refresh counts, and each button click is relayed as an event. The
 * item list sits outside both mode roots, so it stays shown in either mode, and ClearContext
 * clears it along with this controller's events.
 */
using System;
using UnityEngine;

/// <summary>
/// Exchange shop screen. Mode "PvpCreditShop" sells for arena credit, "CardSoulShop" for card
/// soul, with free refreshes and refresh items.
/// </summary>
public class ShopListUIController : UIControllerBase
{
    [AutoBind("MainUIButton")] public UIButton MainUIButton;
    /// <summary>
    /// Bound outside both mode roots, so SwitchMode never hides it.
    /// </summary>
    [AutoBind("AnyItemList")] public AnyItemListPrefabUIController anyItemListPrefabUIController;
    [AutoBind("PvpCreditShop")] public GameObject PvpCreditShopRoot;
    [AutoBind("PvpCreditShop/PvpCreditLabel")] public UILabel PvpCreditLabel;
    [AutoBind("PvpCreditShop/PvpArenaButton")] public UIButton PvpArenaButton;
    [AutoBind("PvpCreditShop/PvpRankButton")] public UIButton PvpRankButton;
    [AutoBind("CardSoulShop")] public GameObject CardSoulShopRoot;
    [AutoBind("CardSoulShop/CardSoulLabel")] public UILabel CardSoulLabel;
    [AutoBind("CardSoulShop/FreeRefreshTimeLabel")] public UILabel FreeRefreshTimeLabel;
    [AutoBind("CardSoulShop/FreeRefreshCountLabel")] public UILabel FreeRefreshCountLabel;
    [AutoBind("CardSoulShop/RefreshItemCountLabel")] public UILabel RefreshItemCountLabel;
    [AutoBind("CardSoulShop/RefreshButton")] public UIButton CardSoulShopRefreshButton;
    [AutoBind("CardSoulShop/CardDecomposeButton")] public UIButton CardDecomposeButton;
    [AutoBind("CardSoulShop/CardRebirthButton")] public UIButton CardRebirthButton;

    public event Action EventOnMainUIButtonClick;
    public event Action EventOnPvpArenaButtonClick;
    public event Action EventOnPvpRankButtonClick;
    public event Action EventOnCardDecomposeButtonClick;
    public event Action EventOnCardRebirthButtonClick;
    public event Action EventOnCardSoulShopRefreshButtonClick;

    /// <summary>
    /// The mode last switched to.
    /// </summary>
    public string Mode { get; private set; }

    private void Awake()
    {
        // Raise reads each event when the click happens, so subscribers added after Awake are
        // reached.
        UIEventListener.Get(MainUIButton.gameObject).onClick += go => Raise(EventOnMainUIButtonClick);
        UIEventListener.Get(PvpArenaButton.gameObject).onClick += go => Raise(EventOnPvpArenaButtonClick);
        UIEventListener.Get(PvpRankButton.gameObject).onClick += go => Raise(EventOnPvpRankButtonClick);
        UIEventListener.Get(CardDecomposeButton.gameObject).onClick += go => Raise(EventOnCardDecomposeButtonClick);
        UIEventListener.Get(CardRebirthButton.gameObject).onClick += go => Raise(EventOnCardRebirthButtonClick);
        UIEventListener.Get(CardSoulShopRefreshButton.gameObject).onClick += go => Raise(EventOnCardSoulShopRefreshButtonClick);
    }

    private static void Raise(Action action)
    {
        if (action != null) action();
    }

    /// <summary>
    /// Any string other than the two modes hides both panels.
    /// </summary>
    public void SwitchMode(string mode)
    {
        Mode = mode;
        PvpCreditShopRoot.SetActive(mode == "PvpCreditShop");
        CardSoulShopRoot.SetActive(mode == "CardSoulShop");
    }

    public void SetPvpCredit(int pvpCredit)
    {
        PvpCreditLabel.text = pvpCredit.ToString();
    }

    public void SetCardSoul(int cardSoul)
    {
        CardSoulLabel.text = cardSoul.ToString();
    }

    /// <summary>
    /// Shows when the next free refresh comes.
    /// </summary>
    public void SetCardSoulShopFreeRefreshTime(DateTime nextFreeRefreshTime)
    {
        // Uses the 24-hour clock and leaves out the date. For example, 2:05:09 PM shows
        // "14:05:09", with no time zone conversion.
        FreeRefreshTimeLabel.text = nextFreeRefreshTime.ToString("HH:mm:ss");
    }

    public void SetCardSoulShopRefreshCount(int freeRefreshCount, int refreshItemCount)
    {
        // The two counts are shown side by side, and how they are used is left to the subscriber.
        FreeRefreshCountLabel.text = freeRefreshCount.ToString();
        RefreshItemCountLabel.text = refreshItemCount.ToString();
    }

    public override void ClearContext()
    {
        // The item list is cleared first, so its own subscribers go together with this screen's.
        anyItemListPrefabUIController.ClearContext();
        EventOnMainUIButtonClick = null;
        EventOnPvpArenaButtonClick = null;
        EventOnPvpRankButtonClick = null;
        EventOnCardDecomposeButtonClick = null;
        EventOnCardRebirthButtonClick = null;
        EventOnCardSoulShopRefreshButtonClick = null;
    }
}
