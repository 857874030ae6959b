using System;
using Quaterex.ProjectM.Protocol;
using UnityEngine;

/// <summary>
/// One reward slot of a sign-in day: icon, count and fragment mark; a click reports the slot.
/// </summary>
public class SignInItemInfoUIController : UIControllerBase
{
    [AutoBind("IconSprite")]
    public UISprite IconSprite;

    [AutoBind("NameLabel")]
    public UILabel NameLabel;

    [AutoBind("NumLabel")]
    public UILabel NumLabel;

    [AutoBind("FragmentSprite")]
    public GameObject FragmentSprite;

    /// <summary>
    /// The reward shown, handed back to the item detail on click.
    /// </summary>
    [HideInInspector]
    public ProDropItemInfo ItemInfo;

    public event Action<SignInItemInfoUIController> EventOnItemButtonClick;

    private void Awake()
    {
        UIEventListener.Get(gameObject).onClick += go => { if (EventOnItemButtonClick != null) EventOnItemButtonClick(this); };
    }

    public override void ClearContext()
    {
        EventOnItemButtonClick = null;
    }

    /// <summary>
    /// A null sprite clears the icon.
    /// </summary>
    public void UpdateItemInfo(int day, string description, SpriteInfo sprite, int num, ProDropItemInfo itemInfo, bool isFragment)
    {
        ItemInfo = itemInfo;
        SpriteInfo.SetSprite(IconSprite, sprite);
        NameLabel.text = description;
        NumLabel.text = num.ToString();
        FragmentSprite.SetActive(isFragment);
    }
}
