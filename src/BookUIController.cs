/*
 * Shows a collection book one page at a time: callers set the tab marker, the count label and the
 * tiles. This controller reuses tile and page-dot objects cloned from hidden templates and hides
 * the ones a page does not need. Button and tab clicks are passed on as events. A press on the
 * background or on any tile resets a horizontal drag total, and drags add to it. On release, a
 * total that reaches PageDragDistance becomes a page-change event.
 */
using System;
using System.Collections.Generic;
using Quaterex.ProjectM.Config;
using UnityEngine;

/// <summary>
/// Collection book: card, kongfu and equipment tabs, one page of tiles at a time, page dots, and a
/// horizontal drag (on the background or a tile) that turns the page.
/// </summary>
public class BookUIController : UIControllerBase
{
    /// <summary>
    /// One tile of a page.
    /// </summary>
    public class BookItemInfo
    {
        public ItemType ItemType;
        public int ItemId;
        public string ItemName;
        public string BookIconPath;
        public bool IsLocked;
    }

    /// <summary>
    /// The page dots: one toggle per page, on for the current page.
    /// </summary>
    public class PagePointGroup : MonoBehaviour
    {
        [AutoBind("Grid")]
        public UIGrid Grid;

        [AutoBind("Grid/PointSource")]
        public UIToggle PointSource;

        private List<UIToggle> _points = new List<UIToggle>();

        /// <summary>
        /// Grows the dot list to pageCount by cloning the hidden PointSource and never shrinks it.
        /// With 5 dots and 3 pages, dots 3 and 4 are hidden; with 7 pages, 2 dots are added. Clones
        /// of the inactive template start inactive, so the loop sets every dot's state.
        /// </summary>
        public void InitPagePointGroup(int pageCount)
        {
            PointSource.gameObject.SetActive(false);
            for (int i = 0; i < Math.Max(pageCount, _points.Count); i++)
            {
                if (i == _points.Count)
                {
                    GameObject go = NGUITools.AddChild(Grid.gameObject, PointSource.gameObject);
                    _points.Add(go.GetComponent<UIToggle>());
                }
                _points[i].gameObject.SetActive(i < pageCount);
            }
            Grid.Reposition();
        }

        public void SetCurrentPage(int pageIndex)
        {
            for (int i = 0; i < _points.Count; i++)
            {
                // A page index outside the dots turns every dot off.
                _points[i].value = i == pageIndex;
            }
        }
    }

    [AutoBind("ReturnButton")]
    public UIButton ReturnButton;

    [AutoBind("MainUIButton")]
    public UIButton MainUIButton;

    [AutoBind("Tabs/CardTab")]
    public UIButton CardTab;

    [AutoBind("Tabs/KongfuTab")]
    public UIButton KongfuTab;

    [AutoBind("Tabs/EquipTab")]
    public UIButton EquipTab;

    [AutoBind("Tabs/CardTab/Selected")]
    public GameObject CardTabSelected;

    [AutoBind("Tabs/KongfuTab/Selected")]
    public GameObject KongfuTabSelected;

    [AutoBind("Tabs/EquipTab/Selected")]
    public GameObject EquipTabSelected;

    [AutoBind("ItemNumLabel")]
    public UILabel ItemNumLabel;

    [AutoBind("Background")]
    public UIWidget Background;

    [AutoBind("ItemGrid")]
    public UIGrid ItemGrid;

    [AutoBind("ItemGrid/BookItemSource")]
    public BookItemUIController ItemSource;

    [AutoBind("PageRoot")]
    public PagePointGroup PageRoot;

    /// <summary>
    /// Horizontal drag, in pixels, that turns the page.
    /// </summary>
    public int PageDragDistance = 100;

    public event Action eventOnCardTabClick;
    public event Action eventOnKongfuTabClick;
    public event Action eventOnEquipTabClick;
    public event Action eventOnMainUIButtonClick;
    public event Action eventOnReturnButtonClick;

    /// <summary>
    /// Pages to move: 1 after a drag to the left, -1 after a drag to the right.
    /// </summary>
    public event Action<int> eventOnBookChangePage;

    private List<BookItemUIController> _items = new List<BookItemUIController>();
    /// <summary>
    /// Horizontal drag in pixels, summed since the last press down; a negative total means a drag
    /// to the left.
    /// </summary>
    private float _dragX;

    private void Awake()
    {
        UIEventListener.Get(ReturnButton.gameObject).onClick += go => Raise(eventOnReturnButtonClick);
        UIEventListener.Get(MainUIButton.gameObject).onClick += go => Raise(eventOnMainUIButtonClick);
        UIEventListener.Get(CardTab.gameObject).onClick += go => Raise(eventOnCardTabClick);
        UIEventListener.Get(KongfuTab.gameObject).onClick += go => Raise(eventOnKongfuTabClick);
        UIEventListener.Get(EquipTab.gameObject).onClick += go => Raise(eventOnEquipTabClick);
        UIEventListener.Get(Background.gameObject).onPress += OnPress;
        UIEventListener.Get(Background.gameObject).onDrag += OnDrag;
        // ItemSource is only the template for cloned tiles, so it stays hidden.
        // UpdateBookCardItems shows the clones.
        ItemSource.gameObject.SetActive(false);
    }

    private static void Raise(Action action)
    {
        if (action != null)
        {
            action();
        }
    }

    public override void ClearContext()
    {
        eventOnCardTabClick = null;
        eventOnKongfuTabClick = null;
        eventOnEquipTabClick = null;
        eventOnMainUIButtonClick = null;
        eventOnReturnButtonClick = null;
        eventOnBookChangePage = null;
        // Tiles hold handlers too, so they are cleared as well; the tiles themselves are kept for
        // reuse.
        _items.ForEach(item => item.ClearContext());
    }

    public void SetTabSelectedMode(ItemType itemType)
    {
        // For any other item type, none of the three markers shows.
        CardTabSelected.SetActive(itemType == ItemType.Card);
        KongfuTabSelected.SetActive(itemType == ItemType.Kongfu);
        EquipTabSelected.SetActive(itemType == ItemType.Equip);
    }

    public void SetItemNumInfo(int haveCount, int allCount)
    {
        // For example, 12 of 40 collected shows 12/40.
        ItemNumLabel.text = string.Format("{0}/{1}", haveCount, allCount);
    }

    /// <summary>
    /// Shows one tile per entry (tiles are reused) and marks the page's dot. A tile whose icon is
    /// not in spriteDict shows no icon.
    /// </summary>
    public void UpdateBookCardItems(List<BookItemInfo> itemList, int pageIndex, Dictionary<string, SpriteInfo> spriteDict, Action<ItemType, int, bool> onItemClick)
    {
        // Loops to the larger of the entry count and the tile count. New tiles are cloned when a
        // page has more entries, and surplus tiles are hidden rather than destroyed.
        for (int i = 0; i < Math.Max(itemList.Count, _items.Count); i++)
        {
            if (i == _items.Count)
            {
                GameObject go = NGUITools.AddChild(ItemGrid.gameObject, ItemSource.gameObject);
                _items.Add(go.GetComponent<BookItemUIController>());
            }
            BookItemUIController item = _items[i];
            item.gameObject.SetActive(i < itemList.Count);
            if (i >= itemList.Count)
            {
                continue;
            }
            BookItemInfo info = itemList[i];
            SpriteInfo sprite = null;
            // spriteDict is read only for entries with an icon path, and must then be non-null.
            if (!string.IsNullOrEmpty(info.BookIconPath))
            {
                spriteDict.TryGetValue(info.BookIconPath, out sprite);
            }
            item.SetItemInfo(info.ItemType, info.ItemId);
            item.SetIconSprite(sprite);
            item.SetIconName(info.ItemName);
            item.SetLock(info.IsLocked);
            item.RegSpriteClickEvent(onItemClick);
            // Tiles report press and drag to the same handlers as the background, so a swipe that
            // starts on a tile turns the page too.
            item.RegSpritePressEvent(OnPress);
            item.RegSpriteDragEvent(OnDrag);
        }
        ItemGrid.Reposition();
        PageRoot.SetCurrentPage(pageIndex);
    }

    private void OnPress(GameObject go, bool isDown)
    {
        if (isDown)
        {
            // A new press starts the total from zero.
            _dragX = 0f;
        }
        else if (Mathf.Abs(_dragX) >= PageDragDistance)
        {
            // A left drag, with a negative total, moves forward one page. Drags of -40 and -70 sum
            // to -110, which reaches the default 100 and raises 1. A release short of the distance
            // raises nothing, and the total waits for the next press to reset.
            int pageCount = _dragX < 0f ? 1 : -1;
            _dragX = 0f;
            if (eventOnBookChangePage != null)
            {
                eventOnBookChangePage(pageCount);
            }
        }
    }

    private void OnDrag(GameObject go, Vector2 delta)
    {
        _dragX += delta.x;
    }
}
