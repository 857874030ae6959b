/*
 * Shows the widgets of a choose-how-many box and relays its clicks. It keeps no count of its own:
 * a step click only raises EventOnUpdateBuyNumButtonClick, and the subscriber must work out the
 * new count and write it back through SetNumberValueLabel and the other setters. Cancel and
 * confirm are relayed without any values.
 */
using System;
using UnityEngine;

/// <summary>
/// Box to choose how many to buy, use or exchange: the count with buttons to step it, the times
/// left, the total cost and a tip.
/// </summary>
public class SelectMultiItemUIController : UIControllerBase
{
    [AutoBind("NumberValueLabel")] public UILabel NumberValueLabel;
    [AutoBind("ReleaseTimesValueLabel")] public UILabel ReleaseTimesValueLabel;
    [AutoBind("TotalCostGoldValueLabel")] public UILabel TotalCostGoldValueLabel;
    [AutoBind("TipsLabel")] public UILabel TipsLabel;
    [AutoBind("MinusButton")] public UIButton MinusButton;
    [AutoBind("PlusButton")] public UIButton PlusButton;
    [AutoBind("Minus10Button")] public UIButton Minus10Button;
    [AutoBind("Plus10Button")] public UIButton Plus10Button;
    [AutoBind("CancelButton")] public UIButton CancelButton;
    [AutoBind("ConfirmButton")] public UIButton ConfirmButton;

    public event Action EventOnCancelButtonClick;
    public event Action EventOnConfirmButtonClick;

    /// <summary>
    /// Raised with the step asked for: -10, -1, 1 or 10.
    /// </summary>
    public event Action<int> EventOnUpdateBuyNumButtonClick;

    private void Awake()
    {
        // Each button passes a fixed step; clamping the count is left to the subscriber.
        UIEventListener.Get(MinusButton.gameObject).onClick += go => Step(-1);
        UIEventListener.Get(PlusButton.gameObject).onClick += go => Step(1);
        UIEventListener.Get(Minus10Button.gameObject).onClick += go => Step(-10);
        UIEventListener.Get(Plus10Button.gameObject).onClick += go => Step(10);
        UIEventListener.Get(CancelButton.gameObject).onClick += go => { if (EventOnCancelButtonClick != null) EventOnCancelButtonClick(); };
        UIEventListener.Get(ConfirmButton.gameObject).onClick += go => { if (EventOnConfirmButtonClick != null) EventOnConfirmButtonClick(); };
    }

    /// <summary>
    /// Clicks with no subscriber do nothing, and the shown number stays as it was.
    /// </summary>
    private void Step(int num)
    {
        if (EventOnUpdateBuyNumButtonClick != null)
        {
            EventOnUpdateBuyNumButtonClick(num);
        }
    }

    public void SetTipsLabelInfo(string tips)
    {
        TipsLabel.text = tips;
    }

    public void SetNumberValueLabel(int num)
    {
        NumberValueLabel.text = num.ToString();
    }

    public void SetReleaseTimesValueLabel(int num, int maxNum)
    {
        // For example, 3 and 5 shows "3/5".
        ReleaseTimesValueLabel.text = string.Format("{0}/{1}", num, maxNum);
    }

    public void SetTotalCostGoldValueLabel(int cost)
    {
        TotalCostGoldValueLabel.text = cost.ToString();
    }

    /// <summary>
    /// The button listeners attached in Awake stay, so the box works again as soon as there are new
    /// subscribers.
    /// </summary>
    public override void ClearContext()
    {
        EventOnCancelButtonClick = null;
        EventOnConfirmButtonClick = null;
        EventOnUpdateBuyNumButtonClick = null;
    }
}
