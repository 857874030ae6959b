using System;
using System.Collections.Generic;
using UnityEngine;
using Quaterex.ProjectM.ClientLogicData;
using Quaterex.ProjectM.Core;

/// <summary>
/// One equipment fragment row: the count against the count needed; the combine button shows
/// once there are enough, the look-for-drop button until then.
/// </summary>
public class EquipFragmentListItemUIController : AnyItemListItemUIControllerBase
{
    [AutoBind("IconSprite")] public UISprite IconSprite;
    [AutoBind("NameLabel")] public UILabel NameLabel;
    [AutoBind("StarLabel")] public UILabel StarLabel;
    [AutoBind("CountLabel")] public UILabel CountLabel;
    [AutoBind("CountProgressBar")] public UIProgressBar CountProgressBar;
    [AutoBind("CombineButton")] public UIButton CombineButton;
    [AutoBind("LookForDropButton")] public UIButton LookForDropButton;

    /// <summary>
    /// The equipment id of the shown fragment.
    /// </summary>
    public int EquipId { get; private set; }

    public event Action<EquipFragmentListItemUIController> EventOnIconSpriteClick;
    public event Action<EquipFragmentListItemUIController> EventOnCombineButtonClick;
    public event Action<EquipFragmentListItemUIController> EventOnLookForDropButtonClick;

    private Dictionary<string, SpriteInfo> _spriteDict;

    private void Awake()
    {
        UIEventListener.Get(IconSprite.gameObject).onClick += go => Raise(EventOnIconSpriteClick);
        UIEventListener.Get(CombineButton.gameObject).onClick += go => Raise(EventOnCombineButtonClick);
        UIEventListener.Get(LookForDropButton.gameObject).onClick += go => Raise(EventOnLookForDropButtonClick);
    }

    private void Raise(Action<EquipFragmentListItemUIController> action)
    {
        if (action != null) action(this);
    }

    public void Init(Dictionary<string, SpriteInfo> spriteDict, string buttonName)
    {
        _spriteDict = spriteDict;
    }

    public void UpdateWithEquipFragmentItem(ClientEquipFragmentInfo fragment)
    {
        EquipId = fragment.EquipId;
        SpriteInfo sprite;
        if (_spriteDict != null && _spriteDict.TryGetValue(fragment.ConfEquipInfo.IconRes, out sprite))
        {
            IconSprite.atlas = sprite.atlas;
            IconSprite.spriteName = sprite.spriteName;
        }
        NameLabel.text = fragment.ConfEquipInfo.Name;
        StarLabel.text = fragment.Star.ToString();
        CountLabel.text = string.Format("{0}/{1}", fragment.CurrCount, fragment.CombineCount);
        CountProgressBar.value = fragment.CombineCount > 0 ? Mathf.Clamp01((float)fragment.CurrCount / fragment.CombineCount) : 0f;
        bool canCombine = fragment.CurrCount >= fragment.CombineCount;
        CombineButton.gameObject.SetActive(canCombine);
        LookForDropButton.gameObject.SetActive(!canCombine);
    }

    public override void ClearContext()
    {
        base.ClearContext();
        EventOnIconSpriteClick = null;
        EventOnCombineButtonClick = null;
        EventOnLookForDropButtonClick = null;
    }
}
