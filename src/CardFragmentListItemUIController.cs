using System;
using System.Collections.Generic;
using UnityEngine;
using Quaterex.ProjectM.ClientLogicData;
using Quaterex.ProjectM.Core;

/// <summary>
/// Shared body of the fragment rows (T the row): the count against the count needed; the combine
/// button shows once there are enough, the look-for-drop button until then.
/// </summary>
public abstract class FragmentListItemUIControllerBase<T> : AnyItemListItemUIControllerBase where T : FragmentListItemUIControllerBase<T>
{
    [AutoBind("NameLabel")] public UILabel NameLabel;
    [AutoBind("StarLabel")] public UILabel StarLabel;
    [AutoBind("CountLabel")] public UILabel CountLabel;
    [AutoBind("CountProgressBar")] public UIProgressBar CountProgressBar;
    [AutoBind("CombineButton")] public UIButton CombineButton;
    [AutoBind("LookForDropButton")] public UIButton LookForDropButton;

    public event Action<T> EventOnCombineButtonClick;
    public event Action<T> EventOnLookForDropButtonClick;

    private Dictionary<string, SpriteInfo> _spriteDict;

    /// <summary>
    /// The sprite that shows the fragment; a click on it calls OnPictureClick.
    /// </summary>
    protected abstract UISprite Picture { get; }

    protected abstract void OnPictureClick();

    private void Awake()
    {
        UIEventListener.Get(Picture.gameObject).onClick += go => OnPictureClick();
        UIEventListener.Get(CombineButton.gameObject).onClick += go => Raise(EventOnCombineButtonClick);
        UIEventListener.Get(LookForDropButton.gameObject).onClick += go => Raise(EventOnLookForDropButtonClick);
    }

    protected void Raise(Action<T> action)
    {
        if (action != null) action((T)this);
    }

    public void Init(Dictionary<string, SpriteInfo> spriteDict, string buttonName)
    {
        _spriteDict = spriteDict;
    }

    /// <summary>
    /// Shows the fragment: its picture (by sprite key), name, star and counts.
    /// </summary>
    protected void Show(string spriteKey, string name, int star, uint currCount, int combineCount)
    {
        SpriteInfo info;
        if (_spriteDict != null && _spriteDict.TryGetValue(spriteKey, out info))
        {
            Picture.atlas = info.atlas;
            Picture.spriteName = info.spriteName;
        }
        NameLabel.text = name;
        StarLabel.text = star.ToString();
        CountLabel.text = string.Format("{0}/{1}", currCount, combineCount);
        CountProgressBar.value = combineCount > 0 ? Mathf.Clamp01((float)currCount / combineCount) : 0f;
        bool canCombine = currCount >= combineCount;
        CombineButton.gameObject.SetActive(canCombine);
        LookForDropButton.gameObject.SetActive(!canCombine);
    }

    public override void ClearContext()
    {
        base.ClearContext();
        EventOnCombineButtonClick = null;
        EventOnLookForDropButtonClick = null;
    }
}

/// <summary>
/// One card fragment row.
/// </summary>
public class CardFragmentListItemUIController : FragmentListItemUIControllerBase<CardFragmentListItemUIController>
{
    [AutoBind("PictureSprite")] public UISprite PictureSprite;

    /// <summary>
    /// The card id of the shown fragment.
    /// </summary>
    public int CardId { get; private set; }

    public event Action<CardFragmentListItemUIController> EventOnPictureSpriteClick;

    protected override UISprite Picture { get { return PictureSprite; } }

    protected override void OnPictureClick()
    {
        Raise(EventOnPictureSpriteClick);
    }

    public void UpdateWithCardFragmentItem(ClientCardFragmentInfo fragment)
    {
        CardId = fragment.CardId;
        Show(fragment.confCardPictureInfo.LongPicRes, fragment.CardName, fragment.Star, fragment.CurrCount, fragment.CombineCount);
    }

    public override void ClearContext()
    {
        base.ClearContext();
        EventOnPictureSpriteClick = null;
    }
}
