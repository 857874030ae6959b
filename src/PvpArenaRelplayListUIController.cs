using System;
using System.Collections.Generic;
using Quaterex.ProjectM.ClientLogicData;
using UnityEngine;

/// <summary>
/// Shared body of the fight record lists (TItem the row), each record with a replay button.
/// </summary>
public class ReplayListUIControllerBase<TItem> : UIControllerBase where TItem : ReplayListItemUIControllerBase<TItem>
{
    [AutoBind("CloseButton")]
    public UIButton CloseButton;

    [AutoBind("ScrollView")]
    public UIScrollView ScrollView;

    [AutoBind("ScrollView/Grid")]
    public UIGrid Grid;

    [AutoBind("ScrollView/Grid/RecordItemSource")]
    public TItem RecordItemSource;

    public event Action eventOnButtonCloseClick;

    /// <summary>
    /// The rows shown, in record order.
    /// </summary>
    [HideInInspector]
    public List<TItem> itemList = new List<TItem>();

    private List<TItem> _itemPool = new List<TItem>();

    private void Awake()
    {
        UIEventListener.Get(CloseButton.gameObject).onClick += go => { if (eventOnButtonCloseClick != null) eventOnButtonCloseClick(); };
        RecordItemSource.gameObject.SetActive(false);
    }

    public override void ClearContext()
    {
        eventOnButtonCloseClick = null;
        _itemPool.ForEach(item => item.ClearContext());
    }

    /// <summary>
    /// One row per record (icons by record id); the rows' earlier replay handlers are dropped.
    /// </summary>
    public void UpdatePVPRecords(List<ClientPVPRecordInfo> recordList, Dictionary<ulong, SpriteInfo> iconDict)
    {
        itemList.Clear();
        for (int i = 0; i < Math.Max(recordList.Count, _itemPool.Count); i++)
        {
            if (i == _itemPool.Count)
            {
                _itemPool.Add(NGUITools.AddChild(Grid.gameObject, RecordItemSource.gameObject).GetComponent<TItem>());
            }
            var item = _itemPool[i];
            item.ClearContext();
            item.gameObject.SetActive(i < recordList.Count);
            if (i < recordList.Count)
            {
                SpriteInfo icon;
                iconDict.TryGetValue(recordList[i].GetPVPRecordInstanceId(), out icon);
                item.SetRecordInfo(recordList[i], icon);
                itemList.Add(item);
            }
        }
        Grid.Reposition();
        ScrollView.ResetPosition();
    }
}

/// <summary>
/// List of arena fight records.
/// </summary>
public class PvpArenaRelplayListUIController : ReplayListUIControllerBase<PvpArenaRelplayListItemUIController>
{
}
