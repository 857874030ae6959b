/*
 * Lists the contents of a gift in a pooled grid of preview cells, with a title and a close button.
 * InitWithList reuses cells kept from earlier calls and spawns new ones from ItemPrefab under
 * ItemRoot only when the list is longer than the pool. It resolves each item's sprite key, name,
 * info text and fragment flag through PlayerContext, then hides any leftover cells and asks the
 * UIGrid to re-layout.
 */
using System;
using System.Collections.Generic;
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.Protocol;
using UnityEngine;

public class GiftPreviewUIController : UIControllerBase
{
    [AutoBind("./BackGroundImage/TitleLabel", AutoBindAttribute.InitState.NotInit, false)]
    public UILabel NameLabel;

    [AutoBind("./CloseButton", AutoBindAttribute.InitState.NotInit, false)]
    public UIButton CloseButton;

    [UnbindDependence]
    [AutoBind("Assets/ArtistAssets/Prefabs/UI/GiftPreviewItemPrefab.prefab", BindRange.InProject)]
    public GameObject ItemPrefab;

    [AutoBind("./ItemContainer/SubContainerCentre/SubContainer_2/ItemContainer", AutoBindAttribute.InitState.NotInit, false)]
    public GameObject ItemRoot;

    public event Action EventOnCloseButtonClik;

    private void Awake()
    {
        UIEventListener.Get(CloseButton.gameObject).onClick += OnCloseButtonClick;
    }

    public void SetName(string strName)
    {
        NameLabel.text = strName;
    }

    public void InitWithList(List<ProDropItemInfo> itemList, Dictionary<string, SpriteInfo> spriteDict)
    {
        for (int i = 0; i < itemList.Count; i++)
        {
            GiftPreviewItemUIController ctrl;
            // The pool only grows: a new child is made from the prefab only when index i has no
            // cell yet.
            if (i >= giftPreviewItemUIControllerList.Count)
            {
                GameObject t = NGUITools.AddChild(this.ItemRoot, this.ItemPrefab);
                ctrl = t.GetComponent<GiftPreviewItemUIController>();
                giftPreviewItemUIControllerList.Add(ctrl);
            }
            else
            {
                ctrl = giftPreviewItemUIControllerList[i];
            }

            string hexColor;
            string sName;
            string itemInfo;
            bool isPuzzle = false;
            // The item type arrives as a raw protocol value and is cast to the config ItemType
            // enum before the lookup.
            PlayerContext.GetDetailFromItemIdAndType((Quaterex.ProjectM.Config.ItemType)itemList[i].Type, itemList[i].Id, out hexColor, out sName, out itemInfo, ref isPuzzle);
            ctrl.gameObject.SetActive(true);
            // The dictionary indexer requires the resolved sprite key to be present in spriteDict.
            // Num is cast to int for display.
            ctrl.UpdateItemInfo(sName, itemInfo, spriteDict[hexColor], (int)itemList[i].Num, isPuzzle);
        }

        // With a pool of 5 and a list of 3, hideCount is 2, so cells 3 and 4 are hidden and kept
        // for reuse.
        int hideCount = giftPreviewItemUIControllerList.Count - itemList.Count;
        if (hideCount > 0)
        {
            for (int i = 0; i < hideCount; i++)
            {
                giftPreviewItemUIControllerList[i + itemList.Count].gameObject.SetActive(false);
            }
        }
        // Setting repositionNow makes the NGUI UIGrid re-arrange its children on its next update,
        // so hidden cells leave no gaps.
        this.ItemRoot.GetComponent<UIGrid>().repositionNow = true;
    }

    public void SetGetItemUIEffect()
    {
        // The whole window collapses at once. The deferred tween then restarts from its beginning,
        // is sampled at time zero and enabled, which grows the window back. A missing TweenScale
        // leaves it at zero scale.
        this.gameObject.transform.localScale = Vector3.zero;
        ExcuteNextUpdate(() =>
        {
            TweenScale tweenScale = this.gameObject.GetComponent<TweenScale>();
            if (tweenScale != null)
            {
                tweenScale.ResetToBeginning();
                tweenScale.Sample(0.0f, false);
                tweenScale.enabled = true;
            }
        }, 9);
    }

    public void OnCloseButtonClick(GameObject go)
    {
        if (EventOnCloseButtonClik != null)
        {
            EventOnCloseButtonClik();
        }
    }

    private List<GiftPreviewItemUIController> giftPreviewItemUIControllerList = new List<GiftPreviewItemUIController>();
}
