using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Quaterex.ProjectM.ClientLogicData;
using Quaterex.ProjectM.Config;
using Quaterex.ProjectM.Core;

/// <summary>
/// The scrolling list shared by the card, equipment, kongfu, item, mall and shop screens. It clones the row
/// template matching the data's type, a few rows per frame, and forwards the rows' clicks.
/// </summary>
public class AnyItemListPrefabUIController : UIControllerBase
{
    [AutoBind("ScrollView")] public UIScrollView ScrollView;
    [AutoBind("ScrollView/Grid")] public UIGrid Grid;
    [AutoBind("ScrollView/Grid/CardItemSource")] public CardListItemUIController CardItemSource;
    [AutoBind("ScrollView/Grid/CardFragmentItemSource")] public CardFragmentListItemUIController CardFragmentItemSource;
    [AutoBind("ScrollView/Grid/EquipKongfuItemSource")] public EquipKongfuListItemUIController EquipKongfuItemSource;
    [AutoBind("ScrollView/Grid/EquipFragmentItemSource")] public EquipFragmentListItemUIController EquipFragmentItemSource;
    [AutoBind("ScrollView/Grid/ItemItemSource")] public ItemListItemUIController ItemItemSource;
    [AutoBind("ScrollView/Grid/MallItemSource")] public MallListItemUIController MallItemSource;
    [AutoBind("ScrollView/Grid/CardExchangeItemSource")] public CardExchangeListItemUIController CardExchangeItemSource;
    [AutoBind("ScrollView/Grid/ItemExchangeItemSource")] public EquipKongfuItemExchangeListItemUIController ItemExchangeItemSource;

    /// <summary>
    /// Rows created per frame.
    /// </summary>
    public int ItemsPerFrame = 8;

    public event Action<CardListItemUIController> EventOnCardPictureSpriteClick;
    public event Action<CardListItemUIController> EventOnCardJoinBattleTeamButtonClick;
    public event Action<CardListItemUIController> EventOnCardSelectButtonClick;
    public event Action<CardListItemUIController> EventOnCardTrainingButtonClick;
    public event Action<CardFragmentListItemUIController> EventOnCardFragmentPictureSpriteClick;
    public event Action<CardFragmentListItemUIController> EventOnCardFragmentCombineButtonClick;
    public event Action<CardFragmentListItemUIController> EventOnCardFragmentLookForDropButtonClick;
    public event Action<EquipKongfuListItemUIController> EventOnEquipKongfuIconSpriteClick;
    public event Action<EquipKongfuListItemUIController> EventOnEquipKongfuSelectButtonClick;
    public event Action<EquipKongfuListItemUIController> EventOnEquipKongfuSetEquipButtonClick;
    public event Action<EquipKongfuListItemUIController> EventOnEquipEnhanceButtonClick;
    public event Action<EquipKongfuListItemUIController> EventOnKongfuEnhanceButtonClick;
    public event Action<EquipFragmentListItemUIController> EventOnEquipFragmentIconSpriteClick;
    public event Action<EquipFragmentListItemUIController> EventOnEquipFragmentCombineButtonClick;
    public event Action<EquipFragmentListItemUIController> EventOnEquipFragmentLookForDropButtonClick;
    public event Action<ItemListItemUIController> EventOnItemIconSpriteClick;
    public event Action<ItemListItemUIController> EventOnItemUseButtonClick;
    public event Action<MallListItemUIController> EventOnMallItemIconSpriteClick;
    public event Action<MallListItemUIController> EventOnMallItemBuyButtonClick;
    public event Action<CardExchangeListItemUIController> EventOnCardExchangePictureSpriteClick;
    public event Action<CardExchangeListItemUIController> EventOnCardExchangeButtonClick;
    public event Action<EquipKongfuItemExchangeListItemUIController> EventOnEquipKongfuItemExchangeIconSpriteClick;
    public event Action<EquipKongfuItemExchangeListItemUIController> EventOnEquipKongfuItemExchangeButtonClick;

    /// <summary>
    /// The shown data, in row order.
    /// </summary>
    [HideInInspector]
    public List<object> DataItemList = new List<object>();

    /// <summary>
    /// Rows, parallel to DataItemList: row i shows DataItemList[i]. This list can be shorter while
    /// CreateItems is still running, and data past its end has no row yet.
    /// </summary>
    private List<AnyItemListItemUIControllerBase> _itemList = new List<AnyItemListItemUIControllerBase>();
    /// <summary>
    /// Keys, as GetKey gives them, of marked rows. They are kept apart from the rows so marks also
    /// reach rows created later. InitWithList empties the set, so marks must be set after the list
    /// is filled.
    /// </summary>
    private HashSet<ulong> _selectedIds = new HashSet<ulong>();
    private Dictionary<string, SpriteInfo> _spriteDict;
    private string _buttonName;

    /// <summary>
    /// The templates sit inside the grid, and hiding them keeps them out of the list. Clone turns
    /// each copy on.
    /// </summary>
    private void Awake()
    {
        foreach (var source in new Component[] { CardItemSource, CardFragmentItemSource, EquipKongfuItemSource, EquipFragmentItemSource, ItemItemSource, MallItemSource, CardExchangeItemSource, ItemExchangeItemSource })
        {
            source.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Rebuilds the rows from the items of <paramref name="list"/> that pass <paramref name="filter"/>;
    /// only the button named <paramref name="buttonName"/> shows on each row.
    /// </summary>
    public void InitWithList<T>(List<T> list, Dictionary<string, SpriteInfo> spriteDict, string buttonName = null, bool keepPos = false, Func<T, bool> filter = null)
    {
        // This must come first: a running CreateItems would otherwise go on adding rows for the
        // new data next to the new run's own rows.
        StopAllCoroutines();
        ClearItems();
        // Kept because rows are made over later frames, after this call has returned.
        _spriteDict = spriteDict;
        _buttonName = buttonName;
        foreach (var data in list)
        {
            if (filter == null || filter(data))
            {
                DataItemList.Add(data);
            }
        }
        if (!keepPos)
        {
            ScrollView.ResetPosition();
        }
        StartCoroutine(CreateItems());
    }

    private IEnumerator CreateItems()
    {
        // Starts after the rows already made, so a run only adds what is missing. With
        // ItemsPerFrame 8 and 20 entries, rows 0-7 come on the first frame, 8-15 on the next and
        // 16-19 on the third.
        for (int i = _itemList.Count; i < DataItemList.Count; i++)
        {
            var item = CreateItem(DataItemList[i]);
            item.Index = i;
            // Rows are named by position, so each can be told apart (and the grid keeps their order).
            item.gameObject.name = string.Format("Item{0:D3}", i);
            _itemList.Add(item);
            // ItemsPerFrame must be at least 1, since zero throws at the modulo. The grid is laid
            // out after each batch, so rows show while the rest are being made.
            if ((i + 1) % ItemsPerFrame == 0)
            {
                Grid.repositionNow = true;
                yield return null;
            }
        }
        // Lays out the last, partial batch. This also runs when the list is empty.
        Grid.repositionNow = true;
    }

    /// <summary>
    /// Picks the row template by the data's type. Order matters: card shop goods must be caught
    /// before other shop goods, and any type not matched here gets the item row.
    /// </summary>
    private AnyItemListItemUIControllerBase CreateItem(object data)
    {
        if (data is ClientCardInfo)
        {
            var item = Clone(CardItemSource);
            // Each handler reads this list's event when the click comes, so subscribers added or
            // cleared after the row was made still apply.
            item.EventOnPictureSpriteClick += c => { if (EventOnCardPictureSpriteClick != null) EventOnCardPictureSpriteClick(c); };
            item.EventOnJoinBattleTeamButtonClick += c => { if (EventOnCardJoinBattleTeamButtonClick != null) EventOnCardJoinBattleTeamButtonClick(c); };
            item.EventOnSelectButtonClick += c => { if (EventOnCardSelectButtonClick != null) EventOnCardSelectButtonClick(c); };
            item.EventOnTrainingButtonClick += c => { if (EventOnCardTrainingButtonClick != null) EventOnCardTrainingButtonClick(c); };
            // Init comes before SetItemData because on a card row Init clears the selection mark,
            // and SetItemData then sets the real one.
            item.Init(_spriteDict, _buttonName);
            SetItemData(item, data);
            return item;
        }
        if (data is ClientCardFragmentInfo)
        {
            var item = Clone(CardFragmentItemSource);
            item.EventOnPictureSpriteClick += c => { if (EventOnCardFragmentPictureSpriteClick != null) EventOnCardFragmentPictureSpriteClick(c); };
            item.EventOnCombineButtonClick += c => { if (EventOnCardFragmentCombineButtonClick != null) EventOnCardFragmentCombineButtonClick(c); };
            item.EventOnLookForDropButtonClick += c => { if (EventOnCardFragmentLookForDropButtonClick != null) EventOnCardFragmentLookForDropButtonClick(c); };
            item.Init(_spriteDict, _buttonName);
            SetItemData(item, data);
            return item;
        }
        // Equipment and kongfu share one row template.
        if (data is ClientEquipInfo || data is ClientKongfuInfo)
        {
            var item = Clone(EquipKongfuItemSource);
            item.EventOnIconSpriteClick += c => { if (EventOnEquipKongfuIconSpriteClick != null) EventOnEquipKongfuIconSpriteClick(c); };
            item.EventOnSelectButtonClick += c => { if (EventOnEquipKongfuSelectButtonClick != null) EventOnEquipKongfuSelectButtonClick(c); };
            item.EventOnSetEquipButtonClick += c => { if (EventOnEquipKongfuSetEquipButtonClick != null) EventOnEquipKongfuSetEquipButtonClick(c); };
            item.EventOnEquipEnhanceButtonClick += c => { if (EventOnEquipEnhanceButtonClick != null) EventOnEquipEnhanceButtonClick(c); };
            item.EventOnKongfuEnhanceButtonClick += c => { if (EventOnKongfuEnhanceButtonClick != null) EventOnKongfuEnhanceButtonClick(c); };
            item.Init(_spriteDict, _buttonName);
            SetItemData(item, data);
            return item;
        }
        if (data is ClientEquipFragmentInfo)
        {
            var item = Clone(EquipFragmentItemSource);
            item.EventOnIconSpriteClick += c => { if (EventOnEquipFragmentIconSpriteClick != null) EventOnEquipFragmentIconSpriteClick(c); };
            item.EventOnCombineButtonClick += c => { if (EventOnEquipFragmentCombineButtonClick != null) EventOnEquipFragmentCombineButtonClick(c); };
            item.EventOnLookForDropButtonClick += c => { if (EventOnEquipFragmentLookForDropButtonClick != null) EventOnEquipFragmentLookForDropButtonClick(c); };
            item.Init(_spriteDict, _buttonName);
            SetItemData(item, data);
            return item;
        }
        if (data is ClientMallItemInfo)
        {
            var item = Clone(MallItemSource);
            item.EventOnIconSpriteClick += c => { if (EventOnMallItemIconSpriteClick != null) EventOnMallItemIconSpriteClick(c); };
            item.EventOnBuyButtonClick += c => { if (EventOnMallItemBuyButtonClick != null) EventOnMallItemBuyButtonClick(c); };
            item.Init(_spriteDict, _buttonName);
            SetItemData(item, data);
            return item;
        }
        // Must stay before the ClientShopItemInfo test below, which card shop goods would also
        // pass.
        if (IsCardShopItem(data))
        {
            var item = Clone(CardExchangeItemSource);
            item.EventOnPictureSpriteClick += c => { if (EventOnCardExchangePictureSpriteClick != null) EventOnCardExchangePictureSpriteClick(c); };
            item.EventOnExchangeButtonClick += c => { if (EventOnCardExchangeButtonClick != null) EventOnCardExchangeButtonClick(c); };
            item.Init(_spriteDict, _buttonName);
            SetItemData(item, data);
            return item;
        }
        if (data is ClientShopItemInfo)
        {
            var item = Clone(ItemExchangeItemSource);
            item.EventOnIconSpriteClick += c => { if (EventOnEquipKongfuItemExchangeIconSpriteClick != null) EventOnEquipKongfuItemExchangeIconSpriteClick(c); };
            item.EventOnExchangeButtonClick += c => { if (EventOnEquipKongfuItemExchangeButtonClick != null) EventOnEquipKongfuItemExchangeButtonClick(c); };
            item.Init(_spriteDict, _buttonName);
            SetItemData(item, data);
            return item;
        }
        // Fallback for ClientItemInfo and any other type; SetItemData fills it only for
        // ClientItemInfo.
        var itemRow = Clone(ItemItemSource);
        itemRow.EventOnIconSpriteClick += c => { if (EventOnItemIconSpriteClick != null) EventOnItemIconSpriteClick(c); };
        itemRow.EventOnUseButtonClick += c => { if (EventOnItemUseButtonClick != null) EventOnItemUseButtonClick(c); };
        itemRow.Init(_spriteDict, _buttonName);
        SetItemData(itemRow, data);
        return itemRow;
    }

    /// <summary>
    /// The templates are inactive, so the copy starts inactive too. Turning it on runs its Awake,
    /// which hooks up its click listeners, before Init is called.
    /// </summary>
    private T Clone<T>(T source) where T : Component
    {
        var go = NGUITools.AddChild(Grid.gameObject, source.gameObject);
        go.SetActive(true);
        return go.GetComponent<T>();
    }

    /// <summary>
    /// Shows <paramref name="data"/> on the row, with the row's selection mark.
    /// </summary>
    private void SetItemData(AnyItemListItemUIControllerBase item, object data)
    {
        // Only card, equipment and kongfu rows show the mark; other types ignore it.
        bool isSelected = _selectedIds.Contains(GetKey(data));
        if (data is ClientCardInfo)
        {
            ((CardListItemUIController)item).UpdateWithCardInstanceItem((ClientCardInfo)data);
            ((CardListItemUIController)item).SetSelected(isSelected);
        }
        else if (data is ClientEquipInfo)
        {
            ((EquipKongfuListItemUIController)item).UpdateWithEquipInstanceItem((ClientEquipInfo)data);
            ((EquipKongfuListItemUIController)item).SetSelected(isSelected);
        }
        else if (data is ClientKongfuInfo)
        {
            ((EquipKongfuListItemUIController)item).UpdateWithKongfuInstanceItem((ClientKongfuInfo)data);
            ((EquipKongfuListItemUIController)item).SetSelected(isSelected);
        }
        else if (data is ClientCardFragmentInfo)
        {
            ((CardFragmentListItemUIController)item).UpdateWithCardFragmentItem((ClientCardFragmentInfo)data);
        }
        else if (data is ClientEquipFragmentInfo)
        {
            ((EquipFragmentListItemUIController)item).UpdateWithEquipFragmentItem((ClientEquipFragmentInfo)data);
        }
        else if (data is ClientItemInfo)
        {
            ((ItemListItemUIController)item).UpdateWithItem((ClientItemInfo)data);
        }
        else if (data is ClientMallItemInfo)
        {
            ((MallListItemUIController)item).UpdateWithMallItem((ClientMallItemInfo)data);
        }
        else if (IsCardShopItem(data))
        {
            ((CardExchangeListItemUIController)item).UpdateWithShopItem((ClientShopItemInfo)data);
        }
        else if (data is ClientShopItemInfo)
        {
            ((EquipKongfuItemExchangeListItemUIController)item).UpdateWithShopItem((ClientShopItemInfo)data);
        }
    }

    /// <summary>
    /// Shop goods that are cards or card fragments get the card row; other goods the item row.
    /// </summary>
    private static bool IsCardShopItem(object data)
    {
        var shopItem = data as ClientShopItemInfo;
        return shopItem != null && (shopItem.ItemType == ItemType.Card || shopItem.ItemType == ItemType.CardFragment);
    }

    /// <summary>
    /// The id a row is known by: an instance id, or the config id for fragments and items.
    /// </summary>
    private static ulong GetKey(object data)
    {
        if (data is ClientCardInfo) return ((ClientCardInfo)data).CardInstanceId;
        if (data is ClientEquipInfo) return ((ClientEquipInfo)data).InstanceId;
        if (data is ClientKongfuInfo) return ((ClientKongfuInfo)data).InstanceId;
        // Fragments, items and mall goods are keyed by config id, so two entries with the same id
        // share one key.
        if (data is ClientCardFragmentInfo) return (ulong)((ClientCardFragmentInfo)data).CardId;
        if (data is ClientEquipFragmentInfo) return (ulong)((ClientEquipFragmentInfo)data).EquipId;
        if (data is ClientItemInfo) return (ulong)((ClientItemInfo)data).ItemId;
        if (data is ClientMallItemInfo) return (ulong)((ClientMallItemInfo)data).MallItemID;
        // The shop id goes in the high 32 bits and Index in the low 32. ShopItemId 5 with Index 3
        // gives 5 * 2^32 + 3 = 21474836483.
        if (data is ClientShopItemInfo) return ((ulong)((ClientShopItemInfo)data).ShopItemId << 32) | (uint)((ClientShopItemInfo)data).Index;
        // Every unmatched type gets key 0, so they all match one another.
        return 0;
    }

    /// <summary>
    /// Refreshes the rows in place from <paramref name="list"/>, matched by id; rows whose data is
    /// gone are removed. The row order stays.
    /// </summary>
    public void UpdateListItemData<T>(List<T> list)
    {
        // If list holds two entries with one key, the later one wins.
        var byKey = new Dictionary<ulong, object>();
        foreach (var data in list)
        {
            byKey[GetKey(data)] = data;
        }
        // Walks backwards so RemoveAt never shifts entries still to be visited. Entries of list
        // that are not already shown are never added.
        for (int i = DataItemList.Count - 1; i >= 0; i--)
        {
            object data;
            if (byKey.TryGetValue(GetKey(DataItemList[i]), out data))
            {
                DataItemList[i] = data;
                // The row may not exist yet while CreateItems runs. The new data is then shown
                // when that row gets made.
                if (i < _itemList.Count)
                {
                    SetItemData(_itemList[i], data);
                }
            }
            else
            {
                DataItemList.RemoveAt(i);
                if (i < _itemList.Count)
                {
                    DestroyItem(_itemList[i]);
                    _itemList.RemoveAt(i);
                }
            }
        }
        // Keeps each row's Index equal to its position after removals. Row names are left as they
        // were.
        for (int i = 0; i < _itemList.Count; i++)
        {
            _itemList[i].Index = i;
        }
        Grid.repositionNow = true;
    }

    /// <summary>
    /// Marks or unmarks the row of that id, also for rows not yet created.
    /// </summary>
    public void SetSelected<T>(ulong instanceId, bool isSelected)
    {
        // T plays no part.
        SetSelected(instanceId, isSelected);
    }

    public void SetSelected(ulong instanceId, bool isSelected)
    {
        if (isSelected)
        {
            // Adding a key twice, or removing one that is absent, changes nothing.
            _selectedIds.Add(instanceId);
        }
        else
        {
            _selectedIds.Remove(instanceId);
        }
        // Only rows that exist are refreshed; later rows read the mark from _selectedIds when they
        // are made. Every row with that key is refreshed, not just the first.
        for (int i = 0; i < _itemList.Count; i++)
        {
            if (GetKey(DataItemList[i]) == instanceId)
            {
                SetItemData(_itemList[i], DataItemList[i]);
            }
        }
    }

    private void DestroyItem(AnyItemListItemUIControllerBase item)
    {
        var go = item.gameObject;
        // Handlers are dropped first. Destroy is deferred until after the current Update loop, and
        // the row could still raise a click until then.
        item.ClearContext();
        Destroy(go);
    }

    private void ClearItems()
    {
        foreach (var item in _itemList)
        {
            DestroyItem(item);
        }
        _itemList.Clear();
        DataItemList.Clear();
        // Selection marks go with the rows.
        _selectedIds.Clear();
    }

    public override void ClearContext()
    {
        // Stops row creation first, so no row is made after the clear.
        StopAllCoroutines();
        ClearItems();
        // Subscribers are dropped here; the rows' forwarding handlers already went with the rows.
        EventOnCardPictureSpriteClick = null;
        EventOnCardJoinBattleTeamButtonClick = null;
        EventOnCardSelectButtonClick = null;
        EventOnCardTrainingButtonClick = null;
        EventOnCardFragmentPictureSpriteClick = null;
        EventOnCardFragmentCombineButtonClick = null;
        EventOnCardFragmentLookForDropButtonClick = null;
        EventOnEquipKongfuIconSpriteClick = null;
        EventOnEquipKongfuSelectButtonClick = null;
        EventOnEquipKongfuSetEquipButtonClick = null;
        EventOnEquipEnhanceButtonClick = null;
        EventOnKongfuEnhanceButtonClick = null;
        EventOnEquipFragmentIconSpriteClick = null;
        EventOnEquipFragmentCombineButtonClick = null;
        EventOnEquipFragmentLookForDropButtonClick = null;
        EventOnItemIconSpriteClick = null;
        EventOnItemUseButtonClick = null;
        EventOnMallItemIconSpriteClick = null;
        EventOnMallItemBuyButtonClick = null;
        EventOnCardExchangePictureSpriteClick = null;
        EventOnCardExchangeButtonClick = null;
        EventOnEquipKongfuItemExchangeIconSpriteClick = null;
        EventOnEquipKongfuItemExchangeButtonClick = null;
    }
}
