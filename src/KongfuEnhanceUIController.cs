using System;
using System.Collections.Generic;
using UnityEngine;
using Quaterex.ProjectM.ClientLogicData;
using Quaterex.ProjectM.Config;
using Quaterex.ProjectM.Core;

/// <summary>
/// Kongfu enhance panel: the kongfu, its level and properties now and next, the material slots,
/// the list of kongfu to choose materials from, the cost and the chance of success.
/// It sits on the layer's root beside KongfuReformEnhanceBaseUIController, its widgets under
/// EnhanceRoot.
/// </summary>
public class KongfuEnhanceUIController : UIControllerBase
{
    [AutoBind("EnhanceRoot/MainKongfu/KongfuSprite")] public UISprite MainKongfuSprite;
    [AutoBind("EnhanceRoot/MainKongfu/NameLabel")] public UILabel MainKongfuNameLabel;
    [AutoBind("EnhanceRoot/LevelLabel")] public UILabel LevelLabel;
    [AutoBind("EnhanceRoot/NextLevelLabel")] public UILabel NextLevelLabel;
    [AutoBind("EnhanceRoot/PropertiesLabel")] public UILabel PropertiesLabel;
    [AutoBind("EnhanceRoot/NextPropertiesLabel")] public UILabel NextPropertiesLabel;
    [AutoBind("EnhanceRoot/CostMoneyLabel")] public UILabel CostMoneyLabel;
    [AutoBind("EnhanceRoot/SuccessProbabilityLabel")] public UILabel SuccessProbabilityLabel;
    [AutoBind("EnhanceRoot/CostItems/CostItem0")] public KongfuEnhanceCostItemController CostItem0;
    [AutoBind("EnhanceRoot/CostItems/CostItem1")] public KongfuEnhanceCostItemController CostItem1;
    [AutoBind("EnhanceRoot/CostItems/CostItem2")] public KongfuEnhanceCostItemController CostItem2;
    [AutoBind("EnhanceRoot/CostItems/CostItem3")] public KongfuEnhanceCostItemController CostItem3;
    [AutoBind("EnhanceRoot/CostItems/CostItem4")] public KongfuEnhanceCostItemController CostItem4;
    [AutoBind("EnhanceRoot/SelectionScrollView/Grid")] public UIGrid SelectionGrid;
    [AutoBind("EnhanceRoot/SelectionScrollView/Grid/ItemSource")] public KongfuEnhanceSelectionListItemController SelectionItemSource;

    private KongfuEnhanceCostItemController[] CostItems
    {
        get { return new KongfuEnhanceCostItemController[] { CostItem0, CostItem1, CostItem2, CostItem3, CostItem4 }; }
    }

    private List<KongfuEnhanceSelectionListItemController> _selectionItems = new List<KongfuEnhanceSelectionListItemController>();
    private Action<KongfuEnhanceCostItemController> _onCostItemClick;
    private Action<KongfuEnhanceSelectionListItemController> _onSelectionItemClick;

    private void Awake()
    {
        SelectionItemSource.gameObject.SetActive(false);
        foreach (var item in CostItems)
        {
            item.EventOnKongfuSpriteClick += c => { if (_onCostItemClick != null) _onCostItemClick(c); };
        }
        ClearSelectedCostItem();
    }

    /// <summary>
    /// Sets the handler of material slot clicks, replacing the one set before.
    /// </summary>
    public void RegCostKongfuItemEvent(Action<KongfuEnhanceCostItemController> onClick)
    {
        _onCostItemClick = onClick;
    }

    /// <summary>
    /// Sets the handler of material list clicks, replacing the one set before.
    /// </summary>
    public void RegSelectionKongfuItemEvent(Action<KongfuEnhanceSelectionListItemController> onClick)
    {
        _onSelectionItemClick = onClick;
    }

    public int GetCostKongfuMaxCount()
    {
        return CostItems.Length;
    }

    public void SetMainKongfu(ClientKongfuInfo kongfu, SpriteInfo sprite)
    {
        if (sprite != null)
        {
            MainKongfuSprite.atlas = sprite.atlas;
            MainKongfuSprite.spriteName = sprite.spriteName;
        }
        MainKongfuNameLabel.text = kongfu.ConfKongfuInfo.Name;
    }

    /// <summary>
    /// A null next level means the kongfu is at its top level.
    /// </summary>
    public void SetLevelInfo(int level, int? nextLevel)
    {
        LevelLabel.text = level.ToString();
        NextLevelLabel.text = nextLevel.HasValue ? nextLevel.Value.ToString() : "-";
    }

    public void SetPropertiesInfo(List<KeyValuePair<ConfPropertiesNameInfo, int>> properties, List<KeyValuePair<ConfPropertiesNameInfo, int>> nextProperties)
    {
        PropertiesLabel.text = FormatProperties(properties);
        NextPropertiesLabel.text = nextProperties != null ? FormatProperties(nextProperties) : "-";
    }

    /// <summary>
    /// One line per property: its name and value, a percentage for percent-type properties
    /// (stored in ten-thousandths).
    /// </summary>
    public static string FormatProperties(List<KeyValuePair<ConfPropertiesNameInfo, int>> properties)
    {
        var lines = new List<string>();
        if (properties != null)
        {
            foreach (var pair in properties)
            {
                lines.Add(pair.Key.PropertiesType == 0
                    ? string.Format("{0} +{1}", pair.Key.PropertiesName, pair.Value)
                    : string.Format("{0} +{1:F1}%", pair.Key.PropertiesName, pair.Value / 100f));
            }
        }
        return string.Join("\n", lines.ToArray());
    }

    public void SetCostMoney(int money)
    {
        CostMoneyLabel.text = money.ToString();
    }

    /// <summary>
    /// The chance in percent, 0 to 100.
    /// </summary>
    public void SetSuccessProbability(double probability)
    {
        SuccessProbabilityLabel.text = string.Format("{0:F1}%", probability);
    }

    /// <summary>
    /// Rebuilds the material list; sprites are index-aligned with the kongfu.
    /// </summary>
    public void UpdateSelectionKongfuList(List<ClientKongfuInfo> kongfuList, List<SpriteInfo> sprites)
    {
        foreach (var item in _selectionItems)
        {
            item.ClearContext();
            Destroy(item.gameObject);
        }
        _selectionItems.Clear();
        for (int i = 0; i < kongfuList.Count; i++)
        {
            var go = NGUITools.AddChild(SelectionGrid.gameObject, SelectionItemSource.gameObject);
            go.name = string.Format("Item{0:D3}", i);
            go.SetActive(true);
            var item = go.GetComponent<KongfuEnhanceSelectionListItemController>();
            item.SetKongfu(kongfuList[i], i < sprites.Count ? sprites[i] : null);
            item.EventOnClick += c => { if (_onSelectionItemClick != null) _onSelectionItemClick(c); };
            item.SetSelected(FindCostItem(kongfuList[i]) != null);
            _selectionItems.Add(item);
        }
        SelectionGrid.repositionNow = true;
    }

    /// <summary>
    /// Puts the kongfu into the first empty slot and marks it in the list.
    /// </summary>
    public void SetSelectedCostItem(ClientKongfuInfo kongfu, SpriteInfo sprite)
    {
        var slot = FindCostItem(null);
        if (slot != null)
        {
            slot.SetKongfu(kongfu, sprite);
        }
        SetListItemSelected(kongfu, true);
    }

    public void UnsetSelectedCostItem(ClientKongfuInfo kongfu)
    {
        var slot = FindCostItem(kongfu);
        if (slot != null)
        {
            slot.SetKongfu(null, null);
        }
        SetListItemSelected(kongfu, false);
    }

    public void ClearSelectedCostItem()
    {
        foreach (var slot in CostItems)
        {
            slot.SetKongfu(null, null);
        }
        foreach (var item in _selectionItems)
        {
            item.SetSelected(false);
        }
    }

    /// <summary>
    /// Picks up to <paramref name="count"/> unchosen kongfu from the list, in list order, and
    /// puts them into the slots.
    /// </summary>
    public List<ClientKongfuInfo> AutoSelectCostItem(int count)
    {
        var picked = new List<ClientKongfuInfo>();
        foreach (var item in _selectionItems)
        {
            if (picked.Count >= count)
            {
                break;
            }
            if (!item.isSelected)
            {
                SetSelectedCostItem(item.kongfuInfo, item.kongfuSpriteInfo);
                picked.Add(item.kongfuInfo);
            }
        }
        return picked;
    }

    private KongfuEnhanceCostItemController FindCostItem(ClientKongfuInfo kongfu)
    {
        foreach (var slot in CostItems)
        {
            if (slot.KongfuInfo == kongfu)
            {
                return slot;
            }
        }
        return null;
    }

    private void SetListItemSelected(ClientKongfuInfo kongfu, bool selected)
    {
        foreach (var item in _selectionItems)
        {
            if (item.kongfuInfo == kongfu)
            {
                item.SetSelected(selected);
            }
        }
    }

    public override void ClearContext()
    {
        _onCostItemClick = null;
        _onSelectionItemClick = null;
    }
}
