using System;
using UnityEngine;

/// <summary>
/// Player level-up popup: the level before and after and, when this level opens a function, its
/// name with a button to go to the main scene. Confirm closes it.
/// </summary>
public class ExpressLevelUpUIController : UIControllerBase
{
    [AutoBind("Root")] public GameObject Root;
    [AutoBind("Root/OldLevelLabel")] public UILabel OldLevelLabel;
    [AutoBind("Root/NewLevelLabel")] public UILabel NewLevelLabel;
    [AutoBind("Root/NewSystem")] public GameObject NewSystemRoot;
    [AutoBind("Root/NewSystem/FunctionNameLabel")] public UILabel FunctionNameLabel;
    [AutoBind("Root/NewSystem/MainSceneButton")] public UIButton MainSceneButton;
    [AutoBind("Root/ConfirmButton")] public UIButton ConfirmButton;

    public event Action EventOnMainSceneButtonClick;
    public event Action EventOnConfirmButtonClick;

    private void Awake()
    {
        UIEventListener.Get(MainSceneButton.gameObject).onClick += OnMainSceneButtonClick;
        UIEventListener.Get(ConfirmButton.gameObject).onClick += OnConfirmButtonClick;
        NewSystemRoot.SetActive(false);
    }

    public void ShowExpressLevelUpUI(int oldLevel, int newLevel)
    {
        Root.SetActive(true);
        OldLevelLabel.text = oldLevel.ToString();
        NewLevelLabel.text = newLevel.ToString();
        NewSystemRoot.SetActive(false);
        ConfirmButton.gameObject.SetActive(true);
    }

    /// <summary>
    /// With <paramref name="hasNewSystem"/> the function opened at this level is named and only
    /// the main-scene button leads on.
    /// </summary>
    public void ShowNewSystemOpenUI(int level, string functionName, bool hasNewSystem)
    {
        NewSystemRoot.SetActive(hasNewSystem);
        FunctionNameLabel.text = functionName;
        ConfirmButton.gameObject.SetActive(!hasNewSystem);
    }

    public override void ClearContext()
    {
        EventOnMainSceneButtonClick = null;
        EventOnConfirmButtonClick = null;
    }

    private void OnMainSceneButtonClick(GameObject go)
    {
        if (EventOnMainSceneButtonClick != null)
        {
            EventOnMainSceneButtonClick();
        }
    }

    private void OnConfirmButtonClick(GameObject go)
    {
        Root.SetActive(false);
        if (EventOnConfirmButtonClick != null)
        {
            EventOnConfirmButtonClick();
        }
    }
}
