/*
 * Wraps the name input box. SetMode chooses whether the box can be closed and clears the text,
 * SetRandomName fills in a generated name, and each button click is relayed as an event. Confirm
 * passes the typed text as it stands, so any checking is left to the subscriber.
 */
using System;
using UnityEngine;

/// <summary>
/// Name input box. "UserGuide" mode names the player for the first time (no close button);
/// "Normal" mode renames with a rename item.
/// </summary>
public class RenameUIController : UIControllerBase
{
    [AutoBind("NameInput")]
    public UIInput NameInput;

    [AutoBind("ConfirmButton")]
    public UIButton ConfirmButton;

    [AutoBind("CloseButton")]
    public UIButton CloseButton;

    [AutoBind("RandomNameButton")]
    public UIButton RandomNameButton;

    public event Action EventOnCloseButtonClick;
    public event Action<string> EventOnConfirmButtonClick;
    public event Action EventOnRandomReNameButtonClick;

    /// <summary>
    /// Mode until SetMode is called.
    /// </summary>
    private string _mode = "Normal";

    private void Awake()
    {
        UIEventListener.Get(ConfirmButton.gameObject).onClick += OnConfirmButtonClick;
        UIEventListener.Get(CloseButton.gameObject).onClick += OnCloseButtonClick;
        UIEventListener.Get(RandomNameButton.gameObject).onClick += OnRandomNameButtonClick;
    }

    public void SetMode(string mode)
    {
        _mode = mode;
        NameInput.value = string.Empty;
        // Only "UserGuide" hides the close button; any other string shows it.
        CloseButton.gameObject.SetActive(mode != "UserGuide");
    }

    public string GetMode()
    {
        return _mode;
    }

    public void SetRandomName(string name)
    {
        // Overwrites whatever the player has typed.
        NameInput.value = name;
    }

    /// <summary>
    /// Drops the subscribers only; the button listeners attached in Awake stay in place.
    /// </summary>
    public override void ClearContext()
    {
        EventOnCloseButtonClick = null;
        EventOnConfirmButtonClick = null;
        EventOnRandomReNameButtonClick = null;
    }

    private void OnConfirmButtonClick(GameObject go)
    {
        if (EventOnConfirmButtonClick != null)
        {
            EventOnConfirmButtonClick(NameInput.value);
        }
    }

    private void OnCloseButtonClick(GameObject go)
    {
        if (EventOnCloseButtonClick != null)
        {
            EventOnCloseButtonClick();
        }
    }

    private void OnRandomNameButtonClick(GameObject go)
    {
        if (EventOnRandomReNameButtonClick != null)
        {
            EventOnRandomReNameButtonClick();
        }
    }
}
