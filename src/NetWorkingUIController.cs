/*
 * Toggles the two layers of a waiting overlay, a spinner and a return-to-login box, and forwards
 * the box's button click as an event. Callers choose which layer shows; HideAll turns both off.
 */
using System;
using UnityEngine;

/// <summary>
/// Spinner layer shown while a request waits for its answer.
/// </summary>
public class NetWorkingUIController : UIControllerBase
{
    [AutoBind("NetWorkingMsg")]
    public GameObject NetWorkingMsg;

    [AutoBind("ReturnToLogin")]
    public GameObject ReturnToLogin;

    [AutoBind("ReturnToLogin/ReturnToLoginButton")]
    public UIButton ReturnToLoginButton;

    public event Action EventOnReturnToLoginButtonClick;

    private void Awake()
    {
        // Added once in Awake; the handler reads the event at click time, so clicks after
        // ClearContext are ignored.
        UIEventListener.Get(ReturnToLoginButton.gameObject).onClick += OnReturnToLoginButtonClick;
    }

    public void HideAll()
    {
        NetWorkingMsg.SetActive(false);
        ReturnToLogin.SetActive(false);
    }

    public void ShowNetWorkingMsg()
    {
        // Leaves the return-to-login box as it is; call HideAll first to show the spinner alone.
        NetWorkingMsg.SetActive(true);
    }

    /// <summary>
    /// Replaces the spinner with the return-to-login box.
    /// </summary>
    public void ShowReturnToLogin()
    {
        NetWorkingMsg.SetActive(false);
        ReturnToLogin.SetActive(true);
    }

    public override void ClearContext()
    {
        EventOnReturnToLoginButtonClick = null;
    }

    private void OnReturnToLoginButtonClick(GameObject go)
    {
        if (EventOnReturnToLoginButtonClick != null)
        {
            EventOnReturnToLoginButtonClick();
        }
    }
}
