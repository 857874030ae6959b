/*
 * Lays out one result row per sweep and reveals the rows one at a time while scrolling.
 * SetDropItemInfo destroys earlier rows and clones a template per fight, one template with drop
 * slots and one without. It stacks the clones downward, hides them, places the finish effect below
 * the last row, resets the finish tweens and hands the coroutine start to ExcuteNextUpdate. The
 * coroutine blocks input, shows each row, scrolls once the stacked height passes the panel height
 * and waits on each row's drop tweens. It ends with the finish effect, whose scale tween handler
 * restores input and the confirm button.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Quaterex.ProjectM.Core;
using UnityEngine;
using Quaterex.ProjectM.CommonUtility;
using Quaterex.ProjectM.LogicData;
using Quaterex.ProjectM.Protocol;

public class SweepMsgTimesBoxUIController : UIControllerBase
{
	#region Events
    [HideInInspector]
    public event Action eventOnConfirmButtonClick;
	#endregion

    #region Auto Generated
    [AutoBind]
    public UIButton ConfirmButton;
    [AutoBind]
    public GameObject UnvalidConfirmButton;
    [AutoBind]
    public UILabel LevelNameLabel;
    [AutoBind]
    public SweepMsgBoxItemController ItemRootForExistDropItem;
    [AutoBind]
    public SweepMsgBoxItemController ItemRootForNoDropItem;
    [AutoBind]
    public UIScrollView ScrollView;
    [AutoBind("ScrollView")]
    public UIPanel ScrollViewPanel;
    [AutoBind]
    public GameObject SweepFinishedEffect;
    [AutoBind]
    public GameObject SweepOverSprite01;
    [AutoBind]
    public UISprite SweepOverSprite02;
    
    #endregion

    /// <summary>
    /// Clones made by the last SetDropItemInfo call; they are destroyed at the start of the next
    /// call.
    /// </summary>
    [HideInInspector]
    public List<SweepMsgBoxItemController> sweepBoxItemList = new List<SweepMsgBoxItemController>();
    /// <summary>
    /// Gap in pixels between stacked rows, used both for placement and for the scroll distance
    /// tally.
    /// </summary>
    public int distanceBetweenItems;
    /// <summary>
    /// Largest scroll per step, with steps 0.01 seconds apart; it must be positive, or the scroll
    /// loops never bring the remainder to zero.
    /// </summary>
    public int scrollSpeed;
    /// <summary>
    /// Wait after a row appears before its drop tweens start.
    /// </summary>
    public float delay1;
    /// <summary>
    /// Wait after a row's drop tweens finish before the next row appears.
    /// </summary>
    public float delay2;
    
    void Awake()
    {
        UIEventListener.Get(ConfirmButton.gameObject).onClick += OnConfirmButtonClick;
    }
   
    public override void ClearContext()
    {
        // Drops all subscribers so a reused controller does not call handlers from an earlier
        // context.
        eventOnConfirmButtonClick = null;
    }
    
    public void SetSweepLevelName(string name)
    {
        LevelNameLabel.text = name;
    }
    
    public void SetSweepFinishedEffectVisible(bool isVisible)
    {
        SweepFinishedEffect.SetActive(isVisible);
    }

    public void SetDropItemInfo(List<ProFightDropInfo> fightInfoList, Dictionary<string, SpriteInfo> spriteDic)
    {
        //clear resource
        foreach (SweepMsgBoxItemController item in sweepBoxItemList)
        {
            GameObject.Destroy(item.gameObject);
        }
        sweepBoxItemList.Clear();
        // Templates are turned on so the clones made from them start active; they are turned off
        // again once all rows exist.
        ItemRootForExistDropItem.gameObject.SetActive(true);
        ItemRootForNoDropItem.gameObject.SetActive(true);

        //add item
        SweepMsgBoxItemController lastItem = null;
        for (int i = 0; i < fightInfoList.Count; i++)
        {
            List<ProDropItemInfo> fightDropItemInfoList = fightInfoList[i].ItemDrop;
            SweepMsgBoxItemController original = fightInfoList[i].ItemDrop.Count == 0 ? ItemRootForNoDropItem : ItemRootForExistDropItem;
            // Each row sits below the previous one by half of each height plus the gap. Example:
            // previous row 100 high, this template 60, gap 10 gives -(50 + 30 + 10) = -90. The
            // first row takes the template's own position.
            float distance = lastItem == null ? 0 : -(lastItem.GetItemHeight()/2f+original.GetItemHeight()/2f+distanceBetweenItems);
            GameObject sweepItem = (GameObject)GameObject.Instantiate(original.gameObject);
            // Clones become siblings of the template, inside the same scroll content.
            sweepItem.transform.parent = original.transform.parent;
            sweepItem.transform.localScale = Vector3.one;
            Vector3 localPos = lastItem == null ? original.transform.localPosition : lastItem.transform.localPosition;
            sweepItem.transform.localPosition = localPos + new Vector3(0, distance, 0);

            SweepMsgBoxItemController item = sweepItem.GetComponent<SweepMsgBoxItemController>();
            // The index is zero-based here; SetSweepTimes turns it into the one-based count.
            item.SetSweepTimes(i);
            item.SetSweepRewardLegacy(fightInfoList[i].LegacyPoint);
            item.SetSweepRewardGameMoney(fightInfoList[i].GameMoney);
            item.SetSweepRewardExp(fightInfoList[i].PlayerExp);
            lastItem = item;

            if (fightDropItemInfoList.Count!=0)
            {
                // Drop slots start at zero scale so the coroutine can grow them later.
                item.SetDropItemInfo(fightDropItemInfoList, spriteDic, true);
            }
            sweepBoxItemList.Add(item);
        }
        ItemRootForExistDropItem.gameObject.SetActive(false);
        ItemRootForNoDropItem.gameObject.SetActive(false);

        //change position
        foreach (SweepMsgBoxItemController sweepItem in sweepBoxItemList)
        {
            // Every row starts transparent; the coroutine reveals them one by one.
            sweepItem.SetVisible(false);
        }
        float sweepEffectHeight = SweepFinishedEffect.GetComponent<UIWidget>().height;
        // The finish effect goes below the last row by the same half-height-plus-gap rule.
        float distanceOfEffect = -(lastItem.GetItemHeight()/2f+sweepEffectHeight/2f+distanceBetweenItems);
        SweepFinishedEffect.transform.parent = lastItem.transform.parent;
        SweepFinishedEffect.transform.localScale = Vector3.one;
        SweepFinishedEffect.transform.localPosition = lastItem.transform.localPosition + new Vector3(0, distanceOfEffect, 0);

        // Sprites go back to their tween start values and the tweens are disabled, so a repeated
        // run starts from the same look.
        SweepOverSprite01.transform.localScale = SweepOverSprite01.GetComponent<TweenScale>().from;
        SweepOverSprite02.alpha = SweepOverSprite02.gameObject.GetComponent<TweenAlpha>().from;
        SweepOverSprite02.gameObject.GetComponent<TweenAlpha>().enabled = false;
        SweepOverSprite02.gameObject.GetComponent<TweenRotation>().enabled = false;
        SetSweepFinishedEffectVisible(false);
        ExcuteNextUpdate(()=>
        {
             ScrollView.ResetPosition();
             StartCoroutine(StartSweepBoxItemEffect());
        }, 1);
    }

    private IEnumerator StartSweepBoxItemEffect()
    {   
        //不能再點擊
        UICamera camera = this.gameObject.transform.parent.parent.gameObject.GetComponent<UICamera>();
        camera.useMouse = false;
        camera.useTouch = false;
        UnvalidConfirmButton.SetActive(true);
        ConfirmButton.gameObject.SetActive(false);
        
        float currTotalDistance = 0;
        float previousTotalDistance = 0;
        float scrollViewPanelHeight = ScrollViewPanel.height;
        for (int i = 0; i < sweepBoxItemList.Count; i++)
        {
            SweepMsgBoxItemController item = sweepBoxItemList[i];
            //設置文字區域可見
            item.SetVisible(true);
            //設置position
            int itemHeight = item.GetItemHeight();
            // Running height of all rows shown so far, with the gaps between rows included.
            currTotalDistance += (i == 0) ? itemHeight : (itemHeight + distanceBetweenItems);
            if (currTotalDistance > scrollViewPanelHeight)
            {
                // The first overflow scrolls by the amount past the panel height; later ones
                // scroll by the growth since the last scroll. Example: panel 300, rows 100, gap 10
                // give totals 100, 210 and 320, so the third row scrolls 20 plus one and the
                // fourth 430 - 320 = 110 plus one.
                float remainMovement = previousTotalDistance == 0 ? currTotalDistance - scrollViewPanelHeight: currTotalDistance - previousTotalDistance;
                remainMovement++;
                while (remainMovement != 0)
                {
                    // The final step equals the remainder, so remainMovement reaches exactly zero
                    // and the loop ends.
                    float finalMovement = remainMovement <= scrollSpeed ? remainMovement : scrollSpeed;
                    ScrollView.MoveRelative(new Vector3(0, finalMovement, 0));
                    remainMovement -= finalMovement;
                    yield return new WaitForSeconds(0.01f);
                }
                previousTotalDistance = currTotalDistance;
            }
            
            //戰鬥效果
            if (sweepBoxItemList.Count > 1)
            {
                // A row's own scale tween and sound play only when there are several rows.
                TweenScale itemEffect = item.gameObject.GetComponent<TweenScale>();
                itemEffect.ResetToBeginning();
                itemEffect.enabled = true;
                PMCommonUtility.PlaySoundWithID("SwepOnce");
            }
            yield return new WaitForSeconds(delay1);
            //掉落物品(包括播放音效效果)
            item.StartDropItemEffect();
            //等待此瞬間撥放完成
            while (!item.AllTweensFinished)
            {
                // Polls every 0.01 seconds until the row's last drop tween handler sets the flag.
                yield return new WaitForSeconds(0.01f);
            }
            //延遲
            yield return new WaitForSeconds(delay2);
        }
        
        //設置scrollview position
        int effectHeight = SweepFinishedEffect.GetComponent<UIWidget>().height;
        // The finish effect is tallied like one more row and scrolled into view by the same rule.
        currTotalDistance += (effectHeight + distanceBetweenItems);
        if (currTotalDistance > scrollViewPanelHeight)
        {
            float remainMovement = previousTotalDistance == 0 ? currTotalDistance - scrollViewPanelHeight: currTotalDistance - previousTotalDistance;
            remainMovement++;
            while (remainMovement != 0)
            {
                float finalMovement = remainMovement <= scrollSpeed ? remainMovement : scrollSpeed;
                ScrollView.MoveRelative(new Vector3(0, finalMovement, 0));
                remainMovement -= finalMovement;
                yield return new WaitForSeconds(0.01f);
            }
        }
        //可視化結束後的資訊和播放效果
        SetSweepFinishedEffectVisible(true);
        TweenScale sweepFinishedTweenScale = SweepOverSprite01.GetComponent<TweenScale>();
        TweenAlpha sweepFinishedTweenAlpha = SweepOverSprite02.gameObject.GetComponent<TweenAlpha>();
        TweenRotation sweepFinishedTweenRotation = SweepOverSprite02.gameObject.GetComponent<TweenRotation>();
        // SetOnFinished, unlike the AddOnFinished used for the row slots, replaces earlier
        // handlers, so repeated runs do not stack them. Input and the confirm button come back
        // only when this scale tween ends, and then the alpha and rotation tweens start.
        sweepFinishedTweenScale.SetOnFinished(
            ()=>
            {   
                //效果撥放完成後，讓UI能重新被點擊
                camera.useMouse = true;
                camera.useTouch = true;
                UnvalidConfirmButton.SetActive(false);
                ConfirmButton.gameObject.SetActive(true);
                //繼續播放第二波shinning
                sweepFinishedTweenAlpha.ResetToBeginning();
                sweepFinishedTweenAlpha.enabled = true;
                sweepFinishedTweenRotation.ResetToBeginning();
                sweepFinishedTweenRotation.enabled = true;
            }
        );
        // The alpha tween gets an empty handler, which replaces any handler it had before.
        sweepFinishedTweenAlpha.SetOnFinished(
            ()=>
            {
            }
        );
        sweepFinishedTweenScale.ResetToBeginning();
        sweepFinishedTweenScale.enabled = true;
    }
    /// <summary>
    /// Stops the reveal early. Input on the UI camera is switched back on, since the callback that
    /// re-enables it never runs.
    /// </summary>
    public void StopScrollViewMoveProcess()
    {
        this.StopAllCoroutines();
        UICamera camera = this.gameObject.transform.parent.parent.gameObject.GetComponent<UICamera>();
        if (camera != null)
        {
            camera.useMouse = true;
            camera.useTouch = true;
        }
    }
	
	
	#region MonoBehaviour event handler
    void OnConfirmButtonClick(GameObject go)
    {
        // Forwards the click only when a handler is subscribed.
        if (eventOnConfirmButtonClick != null)
        {
            eventOnConfirmButtonClick();
        }
    }
    #endregion

}
