using System;
using System.Collections.Generic;
using UnityEngine;
using Quaterex.ProjectM.Config;
using Quaterex.ProjectM.Core;

/// <summary>
/// Kongfu reform panel: the kongfu, its reform level now and next, the money and the things the
/// next reform needs, and the properties now and after.
/// It sits on the layer's root beside KongfuReformEnhanceBaseUIController, its widgets under
/// ReformRoot.
/// </summary>
public class KongfuReformUIController : UIControllerBase
{
    [AutoBind("ReformRoot/KongfuSprite")] public UISprite KongfuSprite;
    [AutoBind("ReformRoot/NameLabel")] public UILabel NameLabel;
    [AutoBind("ReformRoot/NeedMoneyLabel")] public UILabel NeedMoneyLabel;
    [AutoBind("ReformRoot/ReformLevelLabel")] public UILabel ReformLevelLabel;
    [AutoBind("ReformRoot/NextReformLevelLabel")] public UILabel NextReformLevelLabel;
    [AutoBind("ReformRoot/PropertiesLabel")] public UILabel PropertiesLabel;
    [AutoBind("ReformRoot/NextPropertiesLabel")] public UILabel NextPropertiesLabel;
    [AutoBind("ReformRoot/NeedItems/Grid")] public UIGrid NeedItemGrid;
    [AutoBind("ReformRoot/NeedItems/Grid/ItemSource")] public KongfuReformNeedItemController NeedItemSource;

    private List<KongfuReformNeedItemController> _needItems = new List<KongfuReformNeedItemController>();
    private Action<KongfuReformNeedItemController> _onViewDetailInfoButtonClick;

    private void Awake()
    {
        NeedItemSource.gameObject.SetActive(false);
    }

    /// <summary>
    /// A null next level means the kongfu is at its top reform level.
    /// </summary>
    public void SetBaseReformInfo(string name, SpriteInfo sprite, int needMoney, int reformLevel, int? nextReformLevel)
    {
        NameLabel.text = name;
        if (sprite != null)
        {
            KongfuSprite.atlas = sprite.atlas;
            KongfuSprite.spriteName = sprite.spriteName;
        }
        NeedMoneyLabel.text = needMoney.ToString();
        ReformLevelLabel.text = reformLevel.ToString();
        NextReformLevelLabel.text = nextReformLevel.HasValue ? nextReformLevel.Value.ToString() : "-";
    }

    /// <summary>
    /// Rebuilds the needed things; the three lists are index-aligned: sprite, (needed, owned),
    /// (type, id).
    /// </summary>
    public void SetReformCostInfo(List<SpriteInfo> sprites, List<KeyValuePair<int, int>> needAndOwnCounts, List<KeyValuePair<byte, int>> typeAndIds)
    {
        foreach (var item in _needItems)
        {
            item.ClearContext();
            Destroy(item.gameObject);
        }
        _needItems.Clear();
        for (int i = 0; i < typeAndIds.Count; i++)
        {
            var go = NGUITools.AddChild(NeedItemGrid.gameObject, NeedItemSource.gameObject);
            go.name = string.Format("Item{0:D3}", i);
            go.SetActive(true);
            var item = go.GetComponent<KongfuReformNeedItemController>();
            item.SetNeedItem(sprites[i], needAndOwnCounts[i].Key, needAndOwnCounts[i].Value, typeAndIds[i].Key, typeAndIds[i].Value);
            item.EventOnViewDetailInfoButtonClick += c => { if (_onViewDetailInfoButtonClick != null) _onViewDetailInfoButtonClick(c); };
            _needItems.Add(item);
        }
        NeedItemGrid.repositionNow = true;
    }

    /// <summary>
    /// Sets the handler of the needed things' detail buttons, replacing the one set before.
    /// </summary>
    public void RegViewDetailInfoButtonEvent(Action<KongfuReformNeedItemController> onClick)
    {
        _onViewDetailInfoButtonClick = onClick;
    }

    public void SetReformPropertiesInfo(List<KeyValuePair<ConfPropertiesNameInfo, int>> properties, List<KeyValuePair<ConfPropertiesNameInfo, int>> nextProperties)
    {
        PropertiesLabel.text = KongfuEnhanceUIController.FormatProperties(properties);
        NextPropertiesLabel.text = nextProperties != null ? KongfuEnhanceUIController.FormatProperties(nextProperties) : "-";
    }

    public override void ClearContext()
    {
        _onViewDetailInfoButtonClick = null;
    }
}
