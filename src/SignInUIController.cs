/*
 * Builds the sign-in panel from seven day controllers and a grand-prize area with two alternative
 * panels, card and item. Each day gets its Day number only when the day list is first read, and
 * that day's claim button then reports the number. ClearContext walks the same list, so calling it
 * also numbers the days. The close button raises EventOnCloseButtonClik until ClearContext drops
 * that listener and every day's.
 */
using System;
using System.Collections.Generic;
using Quaterex.ProjectM.ClientLogicData;
using UnityEngine;

/// <summary>
/// Seven-day sign-in calendar with a grand-prize panel in "Card" or "Item" mode.
/// </summary>
public class SignInUIController : UIControllerBase
{
    [AutoBind("CloseButton")]
    public UIButton CloseButton;

    [AutoBind("Days/Day1")] public SignInItemUIController Day1;
    [AutoBind("Days/Day2")] public SignInItemUIController Day2;
    [AutoBind("Days/Day3")] public SignInItemUIController Day3;
    [AutoBind("Days/Day4")] public SignInItemUIController Day4;
    [AutoBind("Days/Day5")] public SignInItemUIController Day5;
    [AutoBind("Days/Day6")] public SignInItemUIController Day6;
    [AutoBind("Days/Day7")] public SignInItemUIController Day7;

    [AutoBind("SuperGift/Card")]
    public GameObject SuperGiftCardRoot;

    [AutoBind("SuperGift/Card/PictureSprite")]
    public UISprite SuperGiftCardSprite;

    [AutoBind("SuperGift/Card/NameLabel")]
    public UILabel SuperGiftCardNameLabel;

    [AutoBind("SuperGift/Card/DescLabel")]
    public UILabel SuperGiftCardDescLabel;

    [AutoBind("SuperGift/Item")]
    public GameObject SuperGiftItemRoot;

    [AutoBind("SuperGift/Item/IconSprite")]
    public UISprite SuperGiftItemSprite;

    [AutoBind("SuperGift/Item/NameLabel")]
    public UILabel SuperGiftItemNameLabel;

    [AutoBind("SuperGift/Item/DescLabel")]
    public UILabel SuperGiftItemDescLabel;

    public event Action EventOnCloseButtonClik;

    private List<SignInItemUIController> _dayList;

    /// <summary>
    /// The seven days in order, each numbered from 1.
    /// </summary>
    public List<SignInItemUIController> SignInItemUIControllerList
    {
        get
        {
            // The list is built once and then cached. Its order fixes the numbers: index 0 (Day1)
            // gets Day 1 and index 6 (Day7) gets Day 7.
            if (_dayList == null)
            {
                _dayList = new List<SignInItemUIController> { Day1, Day2, Day3, Day4, Day5, Day6, Day7 };
                for (int i = 0; i < _dayList.Count; i++)
                {
                    _dayList[i].Day = i + 1;
                }
            }
            return _dayList;
        }
    }

    private void Awake()
    {
        // The event is read at click time, so listeners added after Awake still get the click.
        UIEventListener.Get(CloseButton.gameObject).onClick += go => { if (EventOnCloseButtonClik != null) EventOnCloseButtonClik(); };
    }

    public override void ClearContext()
    {
        EventOnCloseButtonClik = null;
        // Each day in turn clears its own claim listener and its three reward slots' listeners.
        SignInItemUIControllerList.ForEach(day => day.ClearContext());
    }

    /// <summary>
    /// Shows the grand-prize panel named mode ("Card" or "Item").
    /// </summary>
    public void UpdateMode(string mode)
    {
        // The two GameObjects are named "Card" and "Item" by their bind paths, so any other mode
        // hides both panels.
        SuperGiftCardRoot.SetActive(mode == SuperGiftCardRoot.name);
        SuperGiftItemRoot.SetActive(mode == SuperGiftItemRoot.name);
    }

    /// <summary>
    /// Fills only the card panel, which UpdateMode("Card") must show. A null cardInfo or
    /// ConfCardInfo throws on the field reads.
    /// </summary>
    public void UpdateSupperGift(ClientCardInfo cardInfo, SpriteInfo picture)
    {
        SuperGiftCardNameLabel.text = cardInfo.CardName;
        SuperGiftCardDescLabel.text = cardInfo.ConfCardInfo.CharacterDesc;
        SpriteInfo.SetSprite(SuperGiftCardSprite, picture);
    }

    /// <summary>
    /// Fills only the item panel, shown by UpdateMode("Item").
    /// </summary>
    public void UpdateSupperGift(string itemName, string itemDesc, SpriteInfo icon)
    {
        SuperGiftItemNameLabel.text = itemName;
        SuperGiftItemDescLabel.text = itemDesc;
        SpriteInfo.SetSprite(SuperGiftItemSprite, icon);
    }
}
