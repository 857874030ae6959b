/*
 * Displays the player's profile panel: name, level, VIP, currencies, experience, and the energy
 * and strength meters with their next-increase and full-refill times. Callers push each value
 * through its setter, which formats it for its label. They also subscribe to six button events,
 * and each click handler raises its event only when something is subscribed. ClearContext drops
 * all those subscribers.
 */
using System;
using UnityEngine;
using Quaterex.ProjectM.Core;

public class PlayerInfoUIController : UIControllerBase
{
    [AutoBind]
    public UIButton CheckButton;
    [AutoBind]
    public UIButton CloseButton;
    [AutoBind]
    public UIButton NameChangeButton;
    [AutoBind]
    public UIButton PrivilegeButton;
    [AutoBind]
    public UIButton AntiAddictionButton;
    [AutoBind]
    public UIButton RealNameButton;

    [AutoBind]
    public UILabel EnergyNextIncTimeLabel;
    [AutoBind]
    public UILabel EnergyValueLabel;
    [AutoBind]
    public UILabel EnergyFullTimeLabel;

    [AutoBind]
    public UISprite CharacterHeadSprite;
    [AutoBind]
    public UILabel GoldValueLabel;
    [AutoBind]
    public UILabel MoneyValueLabel;
    [AutoBind]
    public UILabel EXPValueLabel;
    [AutoBind]
    public UILabel LevelValueLabel;
    [AutoBind]
    public UILabel NameValueLabel;
    [AutoBind]
    public UILabel VipValueLabel;

    [AutoBind]
    public UILabel StrengthNextIncTimeLabel;
    [AutoBind]
    public UILabel StrengthValueLabel;
    [AutoBind]
    public UILabel StrengthFullTimeLabel;

    /// <summary>
    /// CheckButton raises EventOnGalleryButtonClick; the other events follow their button names.
    /// </summary>
    public event Action EventOnGalleryButtonClick;
    public event Action EventOnCloseButtonClick;
    public event Action EventOnNameChangeButtonClick;
    public event Action EventOnPrivilegeButtonClick;
    public event Action EventOnAntiAddictionButtonClick;
    public event Action EventOnRealNameRegisterButtonClick;

    /// <summary>
    /// The anti-addiction and real-name buttons are forced visible before their clicks are wired.
    /// </summary>
    void Awake()
    {
        Debug.Log("PlayerInfoUI Controller");
        UIEventListener.Get(CheckButton.gameObject).onClick += OnCheckButtonClick;
        UIEventListener.Get(CloseButton.gameObject).onClick += OnCloseButtonClick;
        UIEventListener.Get(NameChangeButton.gameObject).onClick  += OnNameChangeButtonClick;
        UIEventListener.Get(PrivilegeButton.gameObject).onClick   += OnPrivilegeButtonClick;
        NGUITools.SetActive(AntiAddictionButton.gameObject, true);
        NGUITools.SetActive(RealNameButton.gameObject, true);
        UIEventListener.Get(AntiAddictionButton.gameObject).onClick   += OnAntiAddictionQueryButtonClick;
        UIEventListener.Get(RealNameButton.gameObject).onClick += OnRealNameRegisterButtonClick;
    }

    public override void ClearContext()
    {
        // Removes every subscriber. The UIEventListener wiring from Awake stays, so later clicks
        // still reach the handlers but find no listeners.
        EventOnGalleryButtonClick = null;
        EventOnCloseButtonClick   = null;
        EventOnNameChangeButtonClick = null;
        EventOnPrivilegeButtonClick = null;
        EventOnAntiAddictionButtonClick = null;
        EventOnRealNameRegisterButtonClick = null;
    }

    public void SetEnergyNextIncTime(DateTime dateTime)
    {
        // Only the time of day is shown, in 24-hour form, so 2:05:09 PM prints as 14:05:09 and the
        // date is dropped.
        EnergyNextIncTimeLabel.text = dateTime.ToString("HH:mm:ss");
    }

    public void SetEnergyFullTimeLabel(DateTime dateTime)
    {
        EnergyFullTimeLabel.text = dateTime.ToString("HH:mm:ss");
    }

    /// <summary>
    /// Shows value/max, e.g. 35/120; nothing is clamped, so a value above the maximum prints as
    /// given.
    /// </summary>
    public void SetEnergyValueLabel(int value, int maxVlue)
    {
        EnergyValueLabel.text = GetMaxCurrStr(value, maxVlue);
    }

    public void SetStrengthNextIncTimeLabel(DateTime dateTime)
    {
        StrengthNextIncTimeLabel.text = dateTime.ToString("HH:mm:ss");
    }

    public void SetStrengthFullTimeLabel(DateTime dateTime)
    {
        StrengthFullTimeLabel.text = dateTime.ToString("HH:mm:ss");
    }

    public void SetStrengthValueLabel(int value, int maxValue)
    {
        StrengthValueLabel.text = GetMaxCurrStr(value, maxValue);
    }

    /// <summary>
    /// Shared by the energy, strength and experience labels.
    /// </summary>
    private String GetMaxCurrStr(int value, int maxValue)
    {
        return String.Format("{0}/{1}", value, maxValue);
    }

    /// <summary>
    /// Both the atlas and the sprite name come from spriteInfo, so the head can come from any
    /// atlas.
    /// </summary>
    public void SetCharacterHead(SpriteInfo spriteInfo)
    {
        CharacterHeadSprite.atlas       = spriteInfo.atlas;
        CharacterHeadSprite.spriteName  = spriteInfo.spriteName;
    }

    public void SetGoldValueLabel(int value)
    {
        // Plain integer text with no digit grouping, e.g. 12500.
        GoldValueLabel.text = value.ToString();
    }

    public void SetMoneyValueLabel(int value)
    {
        MoneyValueLabel.text = value.ToString();
    }

    public void SetEXPValueLabel(int value, int maxValue)
    {
        EXPValueLabel.text = GetMaxCurrStr(value, maxValue);
    }

    public void SetLevelValueLabel(int value)
    {
        LevelValueLabel.text = value.ToString();
    }

    public void SetNameValueLabel(string value)
    {
        NameValueLabel.text = value;
    }

    public void SetVipValueLabel(int value)
    {
        VipValueLabel.text = value.ToString();
    }

    /// <summary>
    /// The check button is exposed as the gallery event.
    /// </summary>
    private void OnCheckButtonClick(GameObject go)
    {
        if (EventOnGalleryButtonClick != null)
        {
            EventOnGalleryButtonClick();
        }
    }

    private void OnCloseButtonClick(GameObject go)
    {
        if (EventOnCloseButtonClick != null)
        {
            EventOnCloseButtonClick();
        }
    }

    private void OnNameChangeButtonClick(GameObject go)
    {
        if (EventOnNameChangeButtonClick != null)
        {
            EventOnNameChangeButtonClick();
        }
    }

    private void OnPrivilegeButtonClick(GameObject go)
    {
        if (EventOnPrivilegeButtonClick != null)
        {
            EventOnPrivilegeButtonClick();
        }
    }

    private void OnAntiAddictionQueryButtonClick(GameObject go)
    {
        if (EventOnAntiAddictionButtonClick != null)
        {
            EventOnAntiAddictionButtonClick();
        }
    }

    private void OnRealNameRegisterButtonClick(GameObject go)
    {
        if (EventOnRealNameRegisterButtonClick != null)
        {
            EventOnRealNameRegisterButtonClick();
        }
    }
}
