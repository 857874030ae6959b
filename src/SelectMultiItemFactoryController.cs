using UnityEngine;

/// <summary>
/// Holds one choose-how-many box per kind of operation and hands out the one asked for.
/// </summary>
public class SelectMultiItemFactoryController : UIControllerBase
{
    public enum OperationType
    {
        BuyItem = 0,
        UseItem,
        CardSoulExchangeItem,
        PvpCreditExchangeItem,
    }

    [AutoBind("BuyItem")] public SelectMultiItemUIController BuyItemUI;
    [AutoBind("UseItem")] public SelectMultiItemUIController UseItemUI;
    [AutoBind("CardSoulExchangeItem")] public SelectMultiItemUIController CardSoulExchangeItemUI;
    [AutoBind("PvpCreditExchangeItem")] public SelectMultiItemUIController PvpCreditExchangeItemUI;

    /// <summary>
    /// The kind of the box last handed out.
    /// </summary>
    public OperationType CurrType { get; private set; }

    /// <summary>
    /// Shows the box of that kind, hides the others, and hands it out with its old subscribers
    /// dropped.
    /// </summary>
    public SelectMultiItemUIController GetSelectUIControllerByType(OperationType type)
    {
        CurrType = type;
        var boxes = new SelectMultiItemUIController[] { BuyItemUI, UseItemUI, CardSoulExchangeItemUI, PvpCreditExchangeItemUI };
        for (int i = 0; i < boxes.Length; i++)
        {
            boxes[i].gameObject.SetActive(i == (int)type);
        }
        var box = boxes[(int)type];
        box.ClearContext();
        return box;
    }

    public override void ClearContext()
    {
        BuyItemUI.ClearContext();
        UseItemUI.ClearContext();
        CardSoulExchangeItemUI.ClearContext();
        PvpCreditExchangeItemUI.ClearContext();
    }
}
