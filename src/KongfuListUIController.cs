using System;
using UnityEngine;

/// <summary>
/// Kongfu list screen. Modes: KongfuList and KongfuSet show the normal bar; KongfuDecomposeSelect
/// the decompose bar.
/// </summary>
public class KongfuListUIController : UIControllerBase
{
    [AutoBind("MainUIButton")] public UIButton MainUIButton;
    [AutoBind("ReturnButton")] public UIButton ReturnButton;
    [AutoBind("AnyItemList")] public AnyItemListPrefabUIController anyItemListPrefabUIController;

    [AutoBind("NormalGroup")] public GameObject NormalGroup;
    [AutoBind("NormalGroup/KongfuRobButton")] public UIButton KongfuRobButton;

    [AutoBind("DecomposeGroup")] public GameObject DecomposeGroup;
    [AutoBind("DecomposeGroup/CardDecomposeTab")] public UIButton CardDecomposeTab;
    [AutoBind("DecomposeGroup/EquipDecomposeTab")] public UIButton EquipDecomposeTab;
    [AutoBind("DecomposeGroup/KongfuDecomposeTab")] public UIButton KongfuDecomposeTab;
    [AutoBind("DecomposeGroup/SelectCountLabel")] public UILabel DecomposeSelectCountLabel;
    [AutoBind("DecomposeGroup/ConfirmButton")] public UIButton KongfuDecomposeConfirmButton;

    public event Action EventOnMainUIButtonClick;
    public event Action EventOnReturnButtonClick;
    public event Action EventOnKongfuRobButtonClick;
    public event Action EventOnKongfuDecomposeConfirmButtonClick;
    public event Action EventOnCardDecomposeTabClick;
    public event Action EventOnEquipDecomposeTabClick;
    public event Action EventOnKongfuDecomposeTabClick;

    /// <summary>
    /// The mode last switched to.
    /// </summary>
    public string Mode { get; private set; }

    private void Awake()
    {
        UIEventListener.Get(MainUIButton.gameObject).onClick += go => Raise(EventOnMainUIButtonClick);
        UIEventListener.Get(ReturnButton.gameObject).onClick += go => Raise(EventOnReturnButtonClick);
        UIEventListener.Get(KongfuRobButton.gameObject).onClick += go => Raise(EventOnKongfuRobButtonClick);
        UIEventListener.Get(CardDecomposeTab.gameObject).onClick += go => Raise(EventOnCardDecomposeTabClick);
        UIEventListener.Get(EquipDecomposeTab.gameObject).onClick += go => Raise(EventOnEquipDecomposeTabClick);
        UIEventListener.Get(KongfuDecomposeTab.gameObject).onClick += go => Raise(EventOnKongfuDecomposeTabClick);
        UIEventListener.Get(KongfuDecomposeConfirmButton.gameObject).onClick += go => Raise(EventOnKongfuDecomposeConfirmButtonClick);
    }

    private static void Raise(Action action)
    {
        if (action != null) action();
    }

    public void SwitchMode(string mode)
    {
        Mode = mode;
        NormalGroup.SetActive(mode == "KongfuList" || mode == "KongfuSet");
        DecomposeGroup.SetActive(mode == "KongfuDecomposeSelect");
    }

    public void SetDecomposeSelectCount(int count)
    {
        DecomposeSelectCountLabel.text = count.ToString();
    }

    public override void ClearContext()
    {
        anyItemListPrefabUIController.ClearContext();
        EventOnMainUIButtonClick = null;
        EventOnReturnButtonClick = null;
        EventOnKongfuRobButtonClick = null;
        EventOnKongfuDecomposeConfirmButtonClick = null;
        EventOnCardDecomposeTabClick = null;
        EventOnEquipDecomposeTabClick = null;
        EventOnKongfuDecomposeTabClick = null;
    }
}
