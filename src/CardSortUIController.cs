using System;
using UnityEngine;
using Quaterex.ProjectM.Config;

/// <summary>
/// Sort choice panel of the card and equipment lists. Each option is a toggle named as its
/// <see cref="SortType"/>; mode "Card" or "Equip" shows the options of that list.
/// </summary>
public class CardSortUIController : UIControllerBase
{
    [AutoBind("ButtonClose")] public UIButton ButtonClose;
    [AutoBind("Options/Default")] public UIToggle DefaultToggle;
    [AutoBind("Options/Level")] public UIToggle LevelToggle;
    [AutoBind("Options/Star")] public UIToggle StarToggle;
    [AutoBind("Options/Hp")] public UIToggle HpToggle;
    [AutoBind("Options/Attack")] public UIToggle AttackToggle;
    [AutoBind("Options/Profession")] public UIToggle ProfessionToggle;
    [AutoBind("Options/Type")] public UIToggle TypeToggle;

    public event Action eventOnButtonCloseClick;

    /// <summary>
    /// The sort type chosen.
    /// </summary>
    [HideInInspector]
    public SortType currSortType;

    private UIToggle[] Toggles
    {
        get { return new UIToggle[] { DefaultToggle, LevelToggle, StarToggle, HpToggle, AttackToggle, ProfessionToggle, TypeToggle }; }
    }

    private void Awake()
    {
        UIEventListener.Get(ButtonClose.gameObject).onClick += OnButtonCloseClick;
        foreach (var toggle in Toggles)
        {
            UIEventListener.Get(toggle.gameObject).onClick += OnOptionClick;
        }
    }

    public void SwitchMode(string mode)
    {
        bool isCard = mode == "Card";
        HpToggle.gameObject.SetActive(isCard);
        AttackToggle.gameObject.SetActive(isCard);
        ProfessionToggle.gameObject.SetActive(isCard);
        TypeToggle.gameObject.SetActive(!isCard);
    }

    public void SetCurrentSortType(SortType sortType)
    {
        currSortType = sortType;
        foreach (var toggle in Toggles)
        {
            toggle.value = toggle.name == sortType.ToString();
        }
    }

    private void OnOptionClick(GameObject go)
    {
        SetCurrentSortType((SortType)Enum.Parse(typeof(SortType), go.name));
    }

    /// <summary>
    /// Drops the close subscribers; the task subscribes again on each open.
    /// </summary>
    public override void ClearContext()
    {
        eventOnButtonCloseClick = null;
    }

    private void OnButtonCloseClick(GameObject go)
    {
        if (eventOnButtonCloseClick != null)
        {
            eventOnButtonCloseClick();
        }
    }
}
