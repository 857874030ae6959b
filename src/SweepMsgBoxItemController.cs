/*
 * Shows one sweep's result row: reward numbers, a one-based sweep count and up to four drop slots.
 * SetDropItemInfo fills and activates one slot per drop, optionally at zero scale.
 * StartDropItemEffect later plays the active slots' scale tweens one after another and raises
 * AllTweensFinished when the last one ends. The owning window polls that flag to know when the
 * row's reveal is done. SpriteList gathers the bound slots lazily, so both steps see the same slot
 * order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.CommonUtility;
using Quaterex.ProjectM.LogicData;
using Quaterex.ProjectM.Protocol;

public class SweepMsgBoxItemController : UIControllerBase
{
    #region Auto Generated
    [AutoBind]
    public UILabel EXPValueLabel;
    [AutoBind]
    public UILabel GameEventsPointValueLabel;
    [AutoBind]
    public UILabel GameMoneyValueLabel;
    [AutoBind]
    public UILabel SweepTimesLabel;
    [AutoBind]
    public UILabel NoDropItemLabel;
    [AutoBind]
    public GetItemUIItemController Item1;
    [AutoBind]
    public GetItemUIItemController Item2;
    [AutoBind]
    public GetItemUIItemController Item3;
    [AutoBind]
    public GetItemUIItemController Item4;
    [AutoBind("Item1")]
    public TweenScale TweenItem1;
    [AutoBind("Item2")]
    public TweenScale TweenItem2;
    [AutoBind("Item3")]
    public TweenScale TweenItem3;
    [AutoBind("Item4")]
    public TweenScale TweenItem4;
	
    #endregion

    /// <summary>
    /// Set by StartDropItemEffect once the last drop tween finishes, or at once when there are no
    /// slots; nothing in this class sets it back to false.
    /// </summary>
    [HideInInspector]
    public bool AllTweensFinished=false;
    private List<GetItemUIItemController> _spriteList = new List<GetItemUIItemController>();

    void Awake()
    {
    }

    public void SetSweepRewardExp(int num)
    {
        EXPValueLabel.text = num.ToString();
    }

    public void SetSweepRewardLegacy(int num)
    {
        GameEventsPointValueLabel.text = num.ToString();
    }

    public void SetSweepRewardGameMoney(int num)
    {
        GameMoneyValueLabel.text = num.ToString();
    }

    public void SetSweepTimes(int num)
    {
        // Callers pass a zero-based index; the increment makes index 0 read as the first sweep, so
        // the key becomes Number_1.
        num++;
        SweepTimesLabel.text = LogicDataHelper.ConfigDataLoader.GetStringTableInfo("Number_"+num.ToString(), num.ToString()).Value;
    }

    public void SetVisible(bool isVisible)
    {
        // Hides by widget alpha only; the object stays active and keeps its place in the stacked
        // layout.
        GetComponent<UIWidget>().alpha = isVisible ? 1 : 0;
    }

    public int GetItemHeight()
    {
        return this.GetComponent<UIWidget>().height;
    }

    public void SetDropItemInfo(List<ProDropItemInfo> dropItemList, Dictionary<string, SpriteInfo> spriteDic, bool needHideItem)
    {
        // Drops beyond the slot count are not shown. Example: four slots and two drops give num 2,
        // so slots 0 and 1 are filled and slots 2 and 3 are deactivated.
        int num = Math.Min(SpriteList.Count, dropItemList.Count);
        for (int i = 0; i < SpriteList.Count; i++)
        {
            if (i < num)
            {
                SpriteList[i].gameObject.SetActive(true);
                // With needHideItem the slot starts at zero scale, so it stays invisible until its
                // scale tween in StartDropItemEffect grows it.
                SpriteList[i].transform.localScale = needHideItem ? Vector3.zero : Vector3.one;
				SpriteList[i].SetDropItem(dropItemList[i], spriteDic);
            }
            else
            {
                SpriteList[i].gameObject.SetActive(false);
            }
        }
    }

    public void StartDropItemEffect()
    {
        // No bound slots means nothing to animate, so the row is reported finished straight away.
        if (SpriteList.Count == 0)
        {
            AllTweensFinished = true;
            return;
        }
        // Only active slots take part, in slot order; each tween's finish handler starts the next
        // one, so they play in sequence.
        List<TweenScale> itemTweens = GetValidItemTweens();
        for (int i = 0; i < itemTweens.Count; i++)
        {
            TweenScale curr = itemTweens[i];
            // The last tween's handler clears every tween's onFinished list, because AddOnFinished
            // appends and a later run would otherwise also fire these handlers; then it raises
            // AllTweensFinished.
            if (i == itemTweens.Count-1)
            {
                curr.AddOnFinished(
                    ()=>
                    {
                        PMCommonUtility.PlaySoundWithID("SwepGetItem");
                        foreach(TweenScale t in itemTweens)
                            t.onFinished.Clear();
                        AllTweensFinished = true;
                    }
                );
                // With a single active slot the last tween is also the first, so it must be
                // started here because no earlier handler will start it.
                if (i == 0)
                {
                    curr.enabled = true;
                    curr.ResetToBeginning();
                }
                continue;
            }
            
            // Only the first tween is started directly; every later one waits for its
            // predecessor's handler.
            if (i == 0)
            {
                TweenScale nextTween = itemTweens[i+1];
                curr.AddOnFinished(
                    ()=>
                    {
                        PMCommonUtility.PlaySoundWithID("SwepGetItem");
                        nextTween.enabled = true;
                        nextTween.ResetToBeginning();
                    }
                );
                curr.enabled = true;
                curr.ResetToBeginning();
            }
            else
            {
                // nextTween is a new local on each iteration, so each closure captures its own
                // successor.
                TweenScale nextTween = itemTweens[i+1];
                curr.AddOnFinished(
                    ()=>
                    {
                        PMCommonUtility.PlaySoundWithID("SwepGetItem");
                        nextTween.enabled = true;
                        nextTween.ResetToBeginning();
                    }
                );
            }
        }
    }

    private List<TweenScale> GetValidItemTweens()
    {
        List<TweenScale> res = new List<TweenScale>();
        // Uses activeSelf as set by SetDropItemInfo, so only filled slots are returned, in order
        // Item1 to Item4.
        if (Item1.gameObject.activeSelf)
        {
            res.Add(TweenItem1);
        }
        if (Item2.gameObject.activeSelf)
        {
            res.Add(TweenItem2);
        }
        if (Item3.gameObject.activeSelf)
        {
            res.Add(TweenItem3);
        }
        if (Item4.gameObject.activeSelf)
        {
            res.Add(TweenItem4);
        }
        return res;
    }
   
    private List<GetItemUIItemController> SpriteList
    {
        get
        {
            // Filled only while empty; null slots are skipped, so with all four null the check
            // repeats on every access.
            if (_spriteList.Count == 0)
            {
                if (Item1!=null)
                {
                    _spriteList.Add(Item1);
                }
                if (Item2!=null)
                {
                    _spriteList.Add(Item2);
                }
                if (Item3!=null)
                {
                    _spriteList.Add(Item3);
                }
                if (Item4!=null)
                {
                    _spriteList.Add(Item4);
                }
            }
            return _spriteList;
        }
    }
    


}
