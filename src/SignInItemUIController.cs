using System;
using UnityEngine;

/// <summary>
/// One day of the sign-in calendar. Its "Day" layout shows up to three reward slots, its "Day7"
/// layout one large card picture; the claim button reports the day.
/// </summary>
public class SignInItemUIController : UIControllerBase
{
    [AutoBind("Day")]
    public GameObject DayRoot;

    [AutoBind("Day7")]
    public GameObject Day7Root;

    [AutoBind("Day/ItemSprite1")]
    public SignInItemInfoUIController ItemSprite1;

    [AutoBind("Day/ItemSprite2")]
    public SignInItemInfoUIController ItemSprite2;

    [AutoBind("Day/ItemSprite3")]
    public SignInItemInfoUIController ItemSprite3;

    [AutoBind("Day7/CardSprite")]
    public UISprite CardSprite;

    [AutoBind("Day7/CardNameLabel")]
    public UILabel CardNameLabel;

    [AutoBind("GetButton")]
    public UIButton GetButton;

    [AutoBind("SignedSprite")]
    public GameObject SignedSprite;

    /// <summary>
    /// Day number (1 to 7), set by the calendar.
    /// </summary>
    [HideInInspector]
    public int Day;

    public event Action<int> EventOnGetButtonClick;

    public SignInItemInfoUIController[] ItemSpriteList
    {
        get { return new SignInItemInfoUIController[] { ItemSprite1, ItemSprite2, ItemSprite3 }; }
    }

    private void Awake()
    {
        UIEventListener.Get(GetButton.gameObject).onClick += go => { if (EventOnGetButtonClick != null) EventOnGetButtonClick(Day); };
    }

    public override void ClearContext()
    {
        EventOnGetButtonClick = null;
        foreach (var item in ItemSpriteList)
        {
            item.ClearContext();
        }
    }

    /// <summary>
    /// Shows the layout named mode ("Day" or "Day7") and hides the other.
    /// </summary>
    public void SwitchMode(string mode)
    {
        DayRoot.SetActive(mode == DayRoot.name);
        Day7Root.SetActive(mode == Day7Root.name);
    }

    public void SetCardInfo(string cardName, SpriteInfo picture)
    {
        CardNameLabel.text = cardName;
        SpriteInfo.SetSprite(CardSprite, picture);
    }

    /// <summary>
    /// getEnable shows the claim button; a day already passed without it shows the signed mark.
    /// </summary>
    public void ActiveGet(bool getEnable, bool isTodayAfter)
    {
        GetButton.gameObject.SetActive(getEnable);
        GetButton.isEnabled = getEnable;
        SignedSprite.SetActive(isTodayAfter && !getEnable);
    }
}
