using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.Protocol;

/// <summary>
/// Common part of the PVP battle result screens: the win or loss pattern and, on a win, the
/// face-down reward cards. The card the player picks shows the first reward, the others the rest.
/// </summary>
public class FlippingCardResultUIControllerBase : UIControllerBase
{
    [AutoBind("Win")] public GameObject WinRoot;
    [AutoBind("Lose")] public GameObject LoseRoot;
    [AutoBind("Win/FlippingCards/Card0")] public FlippingCardController FlippingCard0;
    [AutoBind("Win/FlippingCards/Card1")] public FlippingCardController FlippingCard1;
    [AutoBind("Win/FlippingCards/Card2")] public FlippingCardController FlippingCard2;

    /// <summary>
    /// Seconds the win pattern plays before the cards can be flipped.
    /// </summary>
    public float WinPatternTime = 1f;

    /// <summary>
    /// Raised with the index of the card the player touches first.
    /// </summary>
    public event Action<int> EventFlippingCardOnClick;

    public event Action OnWinPatternTweenFinishedEvent;

    /// <summary>
    /// Raised once, when the next card touched has turned over; then cleared.
    /// </summary>
    public event Action OnNextFlippingCardRotateFinished;

    /// <summary>
    /// The reward cards, by index.
    /// </summary>
    public List<FlippingCardController> FlippingCards = new List<FlippingCardController>();

    private List<ProDropItemInfo> _drops = new List<ProDropItemInfo>();
    private Dictionary<string, SpriteInfo> _icons;
    private bool _picked;

    protected virtual void Awake()
    {
        FlippingCards.AddRange(new FlippingCardController[] { FlippingCard0, FlippingCard1, FlippingCard2 });
        for (int i = 0; i < FlippingCards.Count; i++)
        {
            FlippingCards[i].Index = i;
            UIEventListener.Get(FlippingCards[i].gameObject).onClick += OnFlippingCardClick;
        }
    }

    /// <summary>
    /// Shows the win or loss; on a win the cards are dealt face down from the drop's rewards. A
    /// replay shows the cards already turned.
    /// </summary>
    protected void InitResult(bool isWin, ProPVPFightDropInfo dropInfo, Dictionary<string, SpriteInfo> icons, bool isReplay)
    {
        gameObject.SetActive(true);
        WinRoot.SetActive(isWin);
        LoseRoot.SetActive(!isWin);
        _icons = icons;
        _picked = isReplay;
        _drops.Clear();
        if (dropInfo != null)
        {
            _drops.AddRange(dropInfo.RandomDrop);
        }
        foreach (var card in FlippingCards)
        {
            card.gameObject.SetActive(isWin && !isReplay && card.Index < _drops.Count);
            if (card.gameObject.activeSelf)
            {
                SetCardReward(card, card.Index);
            }
        }
        if (isWin)
        {
            StopAllCoroutines();
            StartCoroutine(PlayWinPattern());
        }
    }

    private IEnumerator PlayWinPattern()
    {
        yield return new WaitForSeconds(WinPatternTime);
        if (OnWinPatternTweenFinishedEvent != null)
        {
            OnWinPatternTweenFinishedEvent();
        }
    }

    private void SetCardReward(FlippingCardController card, int dropIndex)
    {
        var drop = _drops[dropIndex];
        string iconPath, name;
        bool isFragment = false;
        SpriteInfo icon = null;
        if (PlayerContext.GetDetailFromDropItemInfo(drop, out iconPath, out name, ref isFragment) && iconPath != null && _icons != null)
        {
            _icons.TryGetValue(iconPath, out icon);
        }
        card.SetReward(icon, name, drop.Num);
    }

    /// <summary>
    /// Flips the touched card to the first reward and the others to the rest, as if the player had
    /// touched it.
    /// </summary>
    public void OnFlippingCardTouched(GameObject cardObject)
    {
        var touched = cardObject.GetComponent<FlippingCardController>();
        if (touched == null || touched.IsFlipped)
        {
            return;
        }
        if (!_picked)
        {
            _picked = true;
            if (EventFlippingCardOnClick != null)
            {
                EventFlippingCardOnClick(touched.Index);
            }
        }
        int nextDrop = 1;
        SetCardReward(touched, 0);
        touched.Flip(OnTouchedCardRotateFinished);
        foreach (var card in FlippingCards)
        {
            if (card != touched && card.gameObject.activeSelf && nextDrop < _drops.Count)
            {
                SetCardReward(card, nextDrop++);
                card.Flip(null);
            }
        }
    }

    private void OnFlippingCardClick(GameObject go)
    {
        OnFlippingCardTouched(go);
    }

    private void OnTouchedCardRotateFinished()
    {
        var action = OnNextFlippingCardRotateFinished;
        OnNextFlippingCardRotateFinished = null;
        if (action != null)
        {
            action();
        }
    }

    public void Hide()
    {
        StopAllCoroutines();
        gameObject.SetActive(false);
    }

    public override void ClearContext()
    {
        EventFlippingCardOnClick = null;
        OnWinPatternTweenFinishedEvent = null;
        OnNextFlippingCardRotateFinished = null;
    }
}
