using System;
using UnityEngine;
using Quaterex.ProjectM.Core;

/// <summary>
/// One card slot of the battle team strip: the card's icon, an empty slot or a locked slot.
/// Clicks report the slot's index.
/// </summary>
public class BattleTeamUICardIconController : UIControllerBase
{
    [AutoBind] public UISprite CardSprite;
    [AutoBind] public UISprite EmptyCardSprite;
    [AutoBind] public UISprite LockSprite;
    [AutoBind] public GameObject SelectedSprite;

    [HideInInspector]
    public int Index { get; private set; }

    public event Action<int> EventOnCardSpriteClick;
    public event Action<int> EventOnEmptyCardSpriteClick;

    private void Awake()
    {
        UIEventListener.Get(CardSprite.gameObject).onClick += OnCardSpriteClick;
        UIEventListener.Get(EmptyCardSprite.gameObject).onClick += OnEmptyCardSpriteClick;
    }

    public void SetIndex(int index)
    {
        Index = index;
    }

    public void SetLock()
    {
        LockSprite.gameObject.SetActive(true);
        CardSprite.gameObject.SetActive(false);
        EmptyCardSprite.gameObject.SetActive(false);
    }

    /// <summary>
    /// Shows the card's icon; a null sprite shows the empty slot.
    /// </summary>
    public void SetCardSprite(SpriteInfo sprite)
    {
        LockSprite.gameObject.SetActive(false);
        CardSprite.gameObject.SetActive(sprite != null);
        EmptyCardSprite.gameObject.SetActive(sprite == null);
        if (sprite != null)
        {
            CardSprite.atlas = sprite.atlas;
            CardSprite.spriteName = sprite.spriteName;
        }
    }

    /// <summary>
    /// Shows or hides the selection mark; <paramref name="needSelectEffect"/> replays the mark's
    /// scale tween when selecting.
    /// </summary>
    public void SetSelectedState(bool isSelected, bool needSelectEffect = true)
    {
        SelectedSprite.SetActive(isSelected);
        var tween = SelectedSprite.GetComponent<TweenScale>();
        if (isSelected && needSelectEffect && tween != null)
        {
            tween.ResetToBeginning();
            tween.PlayForward();
        }
    }

    public override void ClearContext()
    {
        EventOnCardSpriteClick = null;
        EventOnEmptyCardSpriteClick = null;
    }

    private void OnCardSpriteClick(GameObject go)
    {
        if (EventOnCardSpriteClick != null)
        {
            EventOnCardSpriteClick(Index);
        }
    }

    private void OnEmptyCardSpriteClick(GameObject go)
    {
        if (EventOnEmptyCardSpriteClick != null)
        {
            EventOnEmptyCardSpriteClick(Index);
        }
    }
}
