/*
 * Runs a paged intro sequence: each entry of TotalOpenList is a page whose objects are revealed
 * one after another by PlayTweenEffect components, each started on a staggered delay. Start shows
 * the first page and begins it after 0.1 seconds. Each NextButton click advances currentIndex
 * through PlayAnimationNext until the list is used up, then raises EventOnEndButtonClick.
 * ShowNextButton skips the current page's staggered reveal and brings the next button up at once.
 * On the last page the End object is tweened in, and the end event fires by itself two seconds
 * after the reveal finishes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Quaterex.ProjectM.Core;
using System.Linq;
using Quaterex.ProjectM.Config;
using Quaterex.ProjectM.CommonUtility;

public class OpeningUIController : UIControllerBase
{
    /// <summary>
    /// Raised when the sequence ends, either by a click past the last page or by the timed
    /// coroutine started on the last page.
    /// </summary>
    public event Action EventOnEndButtonClick;

    [AutoBind]
    public UIButton NextButton;
    [AutoBind]
    public UIButton ShowNextButton;
    [AutoBind]
    public GameObject End;

    /// <summary>
    /// Pages in display order; currentIndex indexes into this list.
    /// </summary>
    public List<OneOpenList> TotalOpenList = new List<OneOpenList>();

    private OneOpenList CurrentOpenList;
    private int TotalCount;
    /// <summary>
    /// Index of the next page PlayAnimationNext will play. After a page starts it is one past that
    /// page, so it equals TotalOpenList.Count once the last page has begun.
    /// </summary>
    private int currentIndex;

    /// <summary>
    /// Running start offset in seconds while the current page's tweens are scheduled; afterwards it
    /// is the time at which the whole page has finished.
    /// </summary>
    private float TotalDealyTime;
    /// <summary>
    /// Makes Init's tween setup run only on its first call.
    /// </summary>
    private bool AddPlayTweenEffectOnce = true;
    /// <summary>
    /// Lets CurrentToFinished act once per page; PlayAnimationNext sets it back to true.
    /// </summary>
    private bool showNextButtonClickOnce = true;

    /// <summary>
    /// Unity runs this as a coroutine: the first page is shown at once and its tweens are scheduled
    /// 0.1 seconds later.
    /// </summary>
    private IEnumerator Start()
    {
        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }

        ShowCurrentOpen();

        yield return new WaitForSeconds(0.1f);

        PlayAnimationNext();
    }

    public List<OneOpenList> GetTotalOpenList()
    {
        return TotalOpenList;
    }

    public void Init()
    {
        // Rebuilds each page's OpenTweenEffect list from its OpenList and adds a PlayTweenEffect
        // to any object that lacks one; later calls only refresh TotalCount.
        TotalCount = TotalOpenList.Count;
        if (AddPlayTweenEffectOnce)
        {
            AddPlayTweenEffectOnce = false;

            foreach (var item in TotalOpenList)
            {
                item.OpenTweenEffect.Clear();

                foreach (var opentemp in item.OpenList)
                {
                    if (opentemp.PlayTweenEffect == null && opentemp.OpGameObject != null)
                    {
                        opentemp.PlayTweenEffect =
                                opentemp.OpGameObject.AddComponent<PlayTweenEffect>();
                    }

                    item.OpenTweenEffect.Add(opentemp.PlayTweenEffect);
                }
            }
        }
    }

    private void PlayAnimationNext()
    {
        // Each item starts after the summed durations and delays of the items before it. With
        // items (duration 1, delay 0.5) and (duration 2, delay 0), the first starts at 0 and the
        // second at 1.5, and the total reaches 3.5, when the next button appears.
        TotalDealyTime = 0;
        ShowCurrentOpen();

        //currentIndex 是物体下标

        if (currentIndex < TotalOpenList.Count)
        {
            OneOpenList oneOpencell = TotalOpenList[currentIndex] as OneOpenList;
            CurrentOpenList = oneOpencell;
            if (currentIndex < TotalOpenList.Count)
            {
                foreach (var temp in oneOpencell.OpenList)
                {
                    // Objects without a tween get one here too, so a page still plays when Init
                    // was not called.
                    if (temp.PlayTweenEffect == null && temp.OpGameObject != null)
                    {
                        temp.PlayTweenEffect =
                                temp.OpGameObject.AddComponent<PlayTweenEffect>();
                        oneOpencell.OpenTweenEffect.Add(temp.PlayTweenEffect);
                    }

                    StartCoroutine(DelayPlayTween(TotalDealyTime, temp.PlayTweenEffect));
                    TotalDealyTime += temp.DurationTime;
                    TotalDealyTime += temp.DelayTime;
                }

                // Last page: End is tweened in when the reveal ends, and the end event fires two
                // seconds after that, 5.5 seconds in the example above.
                if (currentIndex == TotalOpenList.Count - 1)
                {
                    NextButton.gameObject.SetActive(false);

                    End.gameObject.SetActive(true);
                    PlayTweenEffect mEndTween = End.GetComponent<PlayTweenEffect>();
                    StartCoroutine(DelayPlayTween(TotalDealyTime, mEndTween));

                    StartCoroutine(DelayLoadFight(TotalDealyTime + 2f));
                }

                //如果当前页面未结束，则不显示 "下一个" 按钮
                StartCoroutine(DelayShowNextButton(TotalDealyTime));
                showNextButtonClickOnce = true;
            }
            currentIndex++;
        }
    }

    public void CurrentToFinished()
    {
        if (!showNextButtonClickOnce)
        {
            return;
        }

        showNextButtonClickOnce = false;
        // Cancels every pending coroutine of this controller: the delayed tween starts, the
        // pending next button and, on the last page, DelayLoadFight. The page's tweens are then
        // resumed at once.
        StopAllCoroutines();
        // Only reached before any page has been played; in that case the page at currentIndex is
        // used.
        if (CurrentOpenList == null)
        {
            CurrentOpenList = TotalOpenList[currentIndex];
        }

        OneOpenList oneOpen = CurrentOpenList as OneOpenList;

        foreach (var temp in oneOpen.OpenList)
        {
            if (temp.PlayTweenEffect != null)
            {
                temp.PlayTweenEffect.Resume();
            }
        }
    }

    public void ShowNextButtonNow()
    {
        // Shows the button without waiting for the page's reveal; this path is not gated by
        // showNextButtonClickOnce.
        StartCoroutine(DelayShowNextButton(0));
    }

    IEnumerator DelayPlayTween(float time, PlayTweenEffect playTweenEffect)
    {
        if (playTweenEffect == null)
        {
            yield break;
        }
        // Null effects are skipped. Reset puts the tween back to its start, so the object waits in
        // its initial state during the delay.
        playTweenEffect.Reset();
        yield return new WaitForSeconds(time);
        playTweenEffect.Resume();
    }

    IEnumerator DelayLoadFight(float time)
    {
        yield return new WaitForSeconds(time);

        if (EventOnEndButtonClick != null)
        {
            EventOnEndButtonClick();
        }
    }

    IEnumerator DelayShowNextButton(float delayTime)
    {
        yield return new WaitForSeconds(delayTime);

        NextButton.gameObject.SetActive(true);

        PlayTweenEffect mTween = NextButton.GetComponent<PlayTweenEffect>();
        mTween.Resume();
    }

    void ShowCurrentOpen()
    {
        // Past the end nothing changes, so the last page stays visible.
        if (currentIndex >= TotalOpenList.Count)
        {
            return;
        }
        // Hides every page's parent, then shows only the current one.
        foreach (var item in TotalOpenList)
        {
            if (item.OpenParent != null)
            {
                item.OpenParent.gameObject.SetActive(false);
            }
        }

        if (TotalOpenList[currentIndex].OpenParent != null)
        {
            TotalOpenList[currentIndex].OpenParent.gameObject.SetActive(true);
        }
    }

    public void OnNextButtonClick(GameObject go)
    {
        // Once the last page has started, currentIndex is past it, so this branch ends the
        // sequence; otherwise the next page plays.
        if (TotalOpenList.Count <= currentIndex)
        {
            StopAllCoroutines();
            if (EventOnEndButtonClick != null)
            {
                EventOnEndButtonClick();
            }
        }
        else
        {
            PlayAnimationNext();
        }
        // Plays the background music with this id on every click, in either branch.
        PlaySound();

        // The button stays hidden until the next page's reveal finishes and DelayShowNextButton
        // shows it again.
        NextButton.gameObject.SetActive(false);
    }

    public void OnShowNextButtonClick(GameObject go)
    {
        CurrentToFinished();
        ShowNextButtonNow();
    }

    private void Awake()
    {
        // Clicks reach the handlers through NGUI's UIEventListener, wired once here.
        UIEventListener.Get(NextButton.gameObject).onClick     += OnNextButtonClick;
        UIEventListener.Get(ShowNextButton.gameObject).onClick += OnShowNextButtonClick;
    }

    public void PlaySound()
    {
        PMCommonUtility.PlayBackgroundMusicWithID("PVEBattleReadyBG");
    }
}
