using System;
using System.Collections.Generic;
using UnityEngine;
using Quaterex.ProjectM.ClientLogicData;
using Quaterex.ProjectM.Core;

/// <summary>
/// One card fragment row: the count against the count needed; the combine button shows once
/// there are enough, the look-for-drop button until then.
/// </summary>
public class CardFragmentListItemUIController : AnyItemListItemUIControllerBase
{
    [AutoBind("PictureSprite")] public UISprite PictureSprite;
    [AutoBind("NameLabel")] public UILabel NameLabel;
    [AutoBind("StarLabel")] public UILabel StarLabel;
    [AutoBind("CountLabel")] public UILabel CountLabel;
    [AutoBind("CountProgressBar")] public UIProgressBar CountProgressBar;
    [AutoBind("CombineButton")] public UIButton CombineButton;
    [AutoBind("LookForDropButton")] public UIButton LookForDropButton;

    /// <summary>
    /// The card id of the shown fragment.
    /// </summary>
    public int CardId { get; private set; }

    public event Action<CardFragmentListItemUIController> EventOnPictureSpriteClick;
    public event Action<CardFragmentListItemUIController> EventOnCombineButtonClick;
    public event Action<CardFragmentListItemUIController> EventOnLookForDropButtonClick;

    private Dictionary<string, SpriteInfo> _spriteDict;

    private void Awake()
    {
        UIEventListener.Get(PictureSprite.gameObject).onClick += go => Raise(EventOnPictureSpriteClick);
        UIEventListener.Get(CombineButton.gameObject).onClick += go => Raise(EventOnCombineButtonClick);
        UIEventListener.Get(LookForDropButton.gameObject).onClick += go => Raise(EventOnLookForDropButtonClick);
    }

    private void Raise(Action<CardFragmentListItemUIController> action)
    {
        if (action != null) action(this);
    }

    public void Init(Dictionary<string, SpriteInfo> spriteDict, string buttonName)
    {
        _spriteDict = spriteDict;
    }

    public void UpdateWithCardFragmentItem(ClientCardFragmentInfo fragment)
    {
        CardId = fragment.CardId;
        SpriteInfo sprite;
        if (_spriteDict != null && _spriteDict.TryGetValue(fragment.confCardPictureInfo.LongPicRes, out sprite))
        {
            PictureSprite.atlas = sprite.atlas;
            PictureSprite.spriteName = sprite.spriteName;
        }
        NameLabel.text = fragment.CardName;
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
        EventOnPictureSpriteClick = null;
        EventOnCombineButtonClick = null;
        EventOnLookForDropButtonClick = null;
    }
}
