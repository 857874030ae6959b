using System;
using System.Collections.Generic;
using UnityEngine;
using Quaterex.ProjectM.ClientLogicData;
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.Tasks;

/// <summary>
/// Chapter map of the PVE instances: one item per chapter, the chosen chapter's drops, an arrow and
/// a "new" sign on chapters, and buttons to enter the chosen chapter or go back.
/// </summary>
public class PveInstanceUIController : UIControllerBase
{
    [AutoBind("MainSceneButton")] public UIButton MainSceneButton;
    [AutoBind("EnterChapterButton")] public UIButton EnterChapterButton;
    [AutoBind("ScrollView")] public UIScrollView ScrollView;
    [AutoBind("ScrollBar")] public UIScrollBar ScrollBar;
    [AutoBind("ScrollView/Grid")] public UIGrid Grid;
    [AutoBind("ScrollView/Grid/ItemSource")] public PveInstanceItemUIController ItemSource;
    /// <summary>
    /// The item template's scale tween, which an item plays when chosen or clicked.
    /// </summary>
    [AutoBind("ScrollView/Grid/ItemSource")] public TweenScale ItemSourceTween;
    [AutoBind("Arrow")] public TweenPosition Arrow;
    [AutoBind("NewSign")] public GameObject NewSign;
    [AutoBind("DropItems/Grid")] public UIGrid DropItemGrid;
    [AutoBind("DropItems/Grid/ItemSource")] public UISprite DropItemSource;
    [AutoBind("DropItems/Grid/ItemSource/NameLabel")] public UILabel DropItemNameLabel;

    public event Action eventOnEnterChapterButtonClick;
    public event Action eventOnMainSceneButtonClick;

    private List<PveInstanceItemUIController> _items = new List<PveInstanceItemUIController>();
    private List<GameObject> _dropItems = new List<GameObject>();

    private void Awake()
    {
        // The item's clickable chapter widgets, which the art lists on the item template.
        if (ItemSource.ChapterButtons.Length == 0)
        {
            ItemSource.ChapterButtons = new UIWidget[] { ItemSource.ChapterSprite, ItemSource.ChapterSpriteLock };
        }
        ItemSource.gameObject.SetActive(false);
        DropItemSource.gameObject.SetActive(false);
        Arrow.gameObject.SetActive(false);
        NewSign.SetActive(false);
        UIEventListener.Get(EnterChapterButton.gameObject).onClick += go => { if (eventOnEnterChapterButtonClick != null) eventOnEnterChapterButtonClick(); };
        UIEventListener.Get(MainSceneButton.gameObject).onClick += go => { if (eventOnMainSceneButtonClick != null) eventOnMainSceneButtonClick(); };
    }

    /// <summary>
    /// Rebuilds the chapter items; a click on one reports its index to <paramref name="onItemClick"/>.
    /// </summary>
    public void UpdatePveInstanceInfo(List<ClientPveInstanceInfo> instances, Action<int> onItemClick)
    {
        Arrow.transform.parent = transform;
        NewSign.transform.parent = transform;
        foreach (var item in _items)
        {
            item.ClearContext();
            Destroy(item.gameObject);
        }
        _items.Clear();
        for (int i = 0; i < instances.Count; i++)
        {
            var go = NGUITools.AddChild(Grid.gameObject, ItemSource.gameObject);
            go.SetActive(true);
            var item = go.GetComponent<PveInstanceItemUIController>();
            item.SetItemIndex(i);
            item.SetPveInstanceInfo(instances[i]);
            item.SetInstanceSpriteClickEvent(onItemClick);
            _items.Add(item);
        }
        Grid.repositionNow = true;
    }

    /// <summary>
    /// Puts the "new" sign on the chapter of that index; an index out of range hides it.
    /// </summary>
    public void SetNewSignEffect(int index)
    {
        if (index < 0 || index >= _items.Count)
        {
            NewSign.SetActive(false);
            return;
        }
        _items[index].SetNewSignEffect(NewSign);
    }

    public void SetSelectedInstanceItem(int index, bool isSelected)
    {
        if (index >= 0 && index < _items.Count)
        {
            _items[index].SetItemSelectedState(isSelected);
        }
    }

    /// <summary>
    /// Shows the chosen chapter's drops, each with its icon and name.
    /// </summary>
    public void SetDropItemInfo(List<PveInstanceTask.PveInstanceDropItemInfo> dropItems, Dictionary<string, SpriteInfo> spriteDict)
    {
        foreach (var go in _dropItems)
        {
            Destroy(go);
        }
        _dropItems.Clear();
        foreach (var drop in dropItems)
        {
            var go = NGUITools.AddChild(DropItemGrid.gameObject, DropItemSource.gameObject);
            go.SetActive(true);
            var sprite = go.GetComponent<UISprite>();
            SpriteInfo icon;
            if (!string.IsNullOrEmpty(drop.ItemIconPath) && spriteDict.TryGetValue(drop.ItemIconPath, out icon))
            {
                sprite.atlas = icon.atlas;
                sprite.spriteName = icon.spriteName;
            }
            go.GetComponentInChildren<UILabel>().text = drop.ItemName;
            _dropItems.Add(go);
        }
        DropItemGrid.repositionNow = true;
    }

    /// <summary>
    /// Scrolls to the chapter of that index and points the arrow at it; with
    /// <paramref name="moveScrollView"/> false only the arrow moves.
    /// </summary>
    public void StartScrollViewEffect(int index, bool moveScrollView)
    {
        if (index < 0 || index >= _items.Count)
        {
            return;
        }
        if (moveScrollView)
        {
            ScrollBar.value = _items[index].ScrollBarPosValue;
        }
        _items[index].SetArrowGameObject(Arrow.gameObject);
    }

    public void StopScrollViewEffect()
    {
        Arrow.gameObject.SetActive(false);
    }

    /// <summary>
    /// Plays the clicked effect on the chapter of that index; <paramref name="onFinished"/> runs
    /// when it ends.
    /// </summary>
    public void DoEventOnInstanceItemClick(int index, Action onFinished)
    {
        _items[index].StartItemClickedEffect(onFinished);
    }

    public override void ClearContext()
    {
        eventOnEnterChapterButtonClick = null;
        eventOnMainSceneButtonClick = null;
    }
}
