/*
 * Relays the settings screen's two button clicks as events, which ClearContext empties.
 */
using System;
using UnityEngine;

/// <summary>
/// Settings screen: a return button and a return-to-login button.
/// </summary>
public class SettingsUIController : UIControllerBase
{
    [AutoBind("ReturnButton")]
    public UIButton ReturnButton;

    [AutoBind("ReturnToLoginButton")]
    public UIButton ReturnToLoginButton;

    public event Action EventOnReturnButtonClick;
    public event Action EventOnReturnToLoginButtonClick;

    private void Awake()
    {
        // The events are read when the click happens, so later subscribers are reached.
        UIEventListener.Get(ReturnButton.gameObject).onClick += go => { if (EventOnReturnButtonClick != null) EventOnReturnButtonClick(); };
        UIEventListener.Get(ReturnToLoginButton.gameObject).onClick += go => { if (EventOnReturnToLoginButtonClick != null) EventOnReturnToLoginButtonClick(); };
    }

    public override void ClearContext()
    {
        EventOnReturnButtonClick = null;
        EventOnReturnToLoginButtonClick = null;
    }
}
