/*
 * Builds the PVE event list screen from a fixed set of five tile controllers. A caller first calls
 * ReloadItems to hide every tile and clear the selection. Next it calls one Add method per tile,
 * which shows, locks and tags that tile and appends it to subControllerList. Finally
 * FinishAddAction lays the shown tiles out left to right in that order. Selection moves a single
 * lazily created arrow effect between tiles, and the main and enter buttons are only forwarded as
 * events.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.Config;

public class PVEEventUIController : UIControllerBase
{
    [HideInInspector]
    public event Action eventOnMainUIButtonClick;

    [HideInInspector]
    public event Action eventOnEnterButtonClick;

    [AutoBind("EnterButton")]           public UIButton enterButton;
    [AutoBind("MainUIButton")]          public UIButton mainUIButton;
    [AutoBind("PVEEventDescribeLabel")]
    public UILabel describeLabel;
    [AutoBind("ChuangWangBaoZang_Group")]
    public PVEEventItemController chuangWangBaoZangController;
    [AutoBind("JieBiao_Group")]
    public PVEEventItemController jieBiaoController;
    [AutoBind("JuXianZhuang_Group")]
    public PVEEventJuXianZhuangItemController normalJuXianZhuangController;
    [AutoBind("JuXianZhuangSpecial1_Group")]
    public PVEEventJuXianZhuangItemController specialJuXianZhuangController;
    [AutoBind("MoJiaoRuQin_Group")]
    public PVEEventItemController moJiaoRuQinController;
    [AutoBind("EventListScrollView")]
    public UIScrollView eventListScrollView;

    /// <summary>
    /// The tile currently marked selected, or null after ReloadItems.
    /// </summary>
    [HideInInspector]
    public PVEEventItemController currentSelectedItem;

    [UnbindDependence]
    [AutoBind("Assets/ArtistAssets/Prefabs/UI/Effect/PropertyArrowsEffectUIPrefab.prefab", BindRange.InProject)]
    public GameObject ArrowEffectPrefab;

    private GameObject arrowEffect;
    /// <summary>
    /// Instantiated from ArrowEffectPrefab on first access and reused afterwards; every selection
    /// moves this one object.
    /// </summary>
    private GameObject ArrowEffect
    {
        get
        {
            if (arrowEffect == null)
            {
                arrowEffect = Instantiate(ArrowEffectPrefab) as GameObject;
            }
            return arrowEffect;
        }
    }

    /// <summary>
    /// Layout inputs for FinishAddAction: the first tile's centre and the gap between tile edges,
    /// in local units.
    /// </summary>
    public int initItemPosX;
    public int initItemPosY;
    public int distance;

    /// <summary>
    /// Shown tiles in the order their Add methods were called, which is also their left-to-right
    /// layout order.
    /// </summary>
    [HideInInspector]
    public List<PVEEventItemController> subControllerList = new List<PVEEventItemController>();

    void Awake()
    {
        UIEventListener.Get(mainUIButton.gameObject).onClick += OnMainUIButtonClick;
        UIEventListener.Get(enterButton.gameObject).onClick  += OnEnterButtonClick;
    }

    /// <summary>
    /// Also clears each tile's click listeners.
    /// </summary>
    public override void ClearContext()
    {
        eventOnEnterButtonClick  = null;
        eventOnMainUIButtonClick = null;
        chuangWangBaoZangController.ClearContext();
        jieBiaoController.ClearContext();
        normalJuXianZhuangController.ClearContext();
        specialJuXianZhuangController.ClearContext();
        moJiaoRuQinController.ClearContext();
    }
        

    private void ActiveNewEventTag(Transform transform, bool isActive)
    {
        // Looks for a direct child named NewEventTag; tiles without one are left alone.
        Transform tagtransform = transform.Find("NewEventTag");
        if (tagtransform != null)
        {
            tagtransform.gameObject.SetActive(isActive);
        }
    }

    public void ReloadItems()
    {
        // Only the list and visibility are reset; lock state, event type and labels stay until the
        // next Add call overwrites them.
        subControllerList.Clear();

        if (currentSelectedItem != null)
        {
            currentSelectedItem.SetSelectedState(false);
            currentSelectedItem = null;
        }

        SetDescribeInfo( string.Empty );

        chuangWangBaoZangController.gameObject.SetActive(false);
        jieBiaoController.gameObject.SetActive(false);
        normalJuXianZhuangController.gameObject.SetActive(false);
        specialJuXianZhuangController.gameObject.SetActive(false);
        moJiaoRuQinController.gameObject.SetActive(false);
    }



    public void AddChuanWangBaoZangItem(bool isLocked)
    {
        this.chuangWangBaoZangController.gameObject.SetActive(true);
        this.chuangWangBaoZangController.PVEEventType = UIFunctionType.ActiveInstance;
        this.chuangWangBaoZangController.SetItemLockState(isLocked);
        // The new-event tag follows the player context flag for this event.
        this.ActiveNewEventTag(this.chuangWangBaoZangController.transform, GameClient.instance.playerContext.HasNewTag_ChuangWangBaoZang());

        // Calling the same Add method twice appends the tile twice, and FinishAddAction then
        // positions it twice, keeping the later position.
        subControllerList.Add(this.chuangWangBaoZangController);
    }

    public void AddJieBiaoItem(bool isLocked)
    {
        jieBiaoController.gameObject.SetActive(true);
        jieBiaoController.PVEEventType = UIFunctionType.KongfuRob;
        jieBiaoController.SetItemLockState(isLocked);
        this.ActiveNewEventTag(jieBiaoController.transform, GameClient.instance.playerContext.HasNewTag_JieBiao());

        subControllerList.Add(jieBiaoController);
    }

    /// <summary>
    /// remainTime is optional; when it is null the label keeps whatever text it had.
    /// </summary>
    public void AddJuXianZhuangItem(bool isLocked, string remainTime = null)
    {
        normalJuXianZhuangController.gameObject.SetActive(true);
        normalJuXianZhuangController.PVEEventType = UIFunctionType.JuxianzhuangTask;
        normalJuXianZhuangController.SetItemLockState(isLocked);
        normalJuXianZhuangController.IsSpecial = false;
        if (remainTime != null)
        {
            normalJuXianZhuangController.SetRemainTime(remainTime);
        }
        this.ActiveNewEventTag(normalJuXianZhuangController.transform, GameClient.instance.playerContext.HasNewTag_JuXianZhuang());

        subControllerList.Add(normalJuXianZhuangController);
    }

    public void AddJuXianZhuangSpecialItem(bool isLocked, string remainTime)
    {
        specialJuXianZhuangController.gameObject.SetActive(true);
        specialJuXianZhuangController.PVEEventType = UIFunctionType.JuxianzhuangTask;
        specialJuXianZhuangController.SetItemLockState(isLocked);
        specialJuXianZhuangController.IsSpecial = true;
        if (remainTime != null)
        {
            specialJuXianZhuangController.SetRemainTime(remainTime);
        }
        // Uses the same new-tag flag as the normal tile.
        this.ActiveNewEventTag(specialJuXianZhuangController.transform, GameClient.instance.playerContext.HasNewTag_JuXianZhuang());

        subControllerList.Add(specialJuXianZhuangController);
    }

    public void AddMoJiaoRuQinItem(bool isLocked)
    {
        moJiaoRuQinController.gameObject.SetActive(true);
        moJiaoRuQinController.PVEEventType = UIFunctionType.MoJiaoRuQinTask;
        moJiaoRuQinController.SetItemLockState(isLocked);
        this.ActiveNewEventTag(moJiaoRuQinController.transform, GameClient.instance.playerContext.HasNewTag_MoJiaoRuQin());

        subControllerList.Add(moJiaoRuQinController);
    }

    public void FinishAddAction()
    {
        // Tiles are packed by width with integer halving. With initItemPosX 0, distance 20 and
        // widths 100 and 60, the first centre is at 0 and currentPos becomes 50; the second centre
        // lands at 100 and currentPos becomes 130. An odd width such as 101 counts as 50 per half.
        int currentPos = initItemPosX;
        for (int i = 0; i < subControllerList.Count; ++i)
        {
            if (i == 0)
            {
                subControllerList[i].gameObject.transform.localPosition = new Vector3 { x = currentPos, y = initItemPosY };
                currentPos += (subControllerList[i].GetItemWidth()/2);
            }
            else
            {
                currentPos += (distance + subControllerList[i].GetItemWidth()/2);
                subControllerList[i].gameObject.transform.localPosition = new Vector3 { x = currentPos, y = initItemPosY };
                currentPos += (subControllerList[i].GetItemWidth()/2);
            }
            subControllerList[i].gameObject.transform.localScale = Vector3.one;
        }

        // Resets the scroll view after its content has moved.
        eventListScrollView.ResetPosition();
    }

    /// <summary>
    /// Deselects the previous tile, then selects this one and moves the arrow under it; item must
    /// not be null.
    /// </summary>
    public void SetCurrentSelectedItem(PVEEventItemController item)
    {
        if (currentSelectedItem != null)
        {
            currentSelectedItem.SetSelectedState(false);
        }
        item.SetSelectedState(true);
        currentSelectedItem = item;
        SetArrowEffect(item);
    }

    public void SetDescribeInfo(string info)
    {
        describeLabel.text = info;
    }

    public void DoEventOnEventItemClick(PVEEventItemController item, Action onClick)
    {
        // Plays the tile's scale tween and runs onClick when it finishes; currentSelectedItem is
        // not changed.
        item.StartItemSelectEffect(onClick);
    }

    private void SetArrowEffect(PVEEventItemController item)
    {
        // The arrow is hidden before the move, and SetArrowGameObject shows it again after
        // retargeting its tween.
        ArrowEffect.SetActive(false);
        item.SetArrowGameObject(ArrowEffect);
    }

    private void OnMainUIButtonClick(GameObject go)
    {
        if ( eventOnMainUIButtonClick != null )
        {
            eventOnMainUIButtonClick();
        }
    }

    private void OnEnterButtonClick(GameObject go)
    {
        if ( eventOnEnterButtonClick != null )
        {
            eventOnEnterButtonClick();
        }
    }
}
