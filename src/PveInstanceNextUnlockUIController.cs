using System;
using UnityEngine;

/// <summary>
/// Tells that the next chapter is open, with buttons to go on to it or to stay here.
/// </summary>
public class PveInstanceNextUnlockUIController : UIControllerBase
{
    [AutoBind("ContinueButton")] public UIButton ContinueButton;
    [AutoBind("StayHereButton")] public UIButton StayHereButton;

    public event Action eventOnContinueButtonClick;
    public event Action eventOnStayHereButtonClick;

    private void Awake()
    {
        UIEventListener.Get(ContinueButton.gameObject).onClick += go => { if (eventOnContinueButtonClick != null) eventOnContinueButtonClick(); };
        UIEventListener.Get(StayHereButton.gameObject).onClick += go => { if (eventOnStayHereButtonClick != null) eventOnStayHereButtonClick(); };
    }

    public override void ClearContext()
    {
        eventOnContinueButtonClick = null;
        eventOnStayHereButtonClick = null;
    }
}
