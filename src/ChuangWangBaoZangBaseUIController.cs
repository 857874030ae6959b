/*
 * Drives the treasure event screen. Button clicks become parameterless events, while the stage
 * list and the drop list are pools of clones of hidden template items under their grids.
 * SetPveLevels and SetDropItems grow each pool on demand, reuse existing clones, hide any clones
 * beyond the new count, and then re-lay out the grid. The stage click handler is kept so that
 * clones made later get it too, which lets RegPveLevelItemClickEvent run either before or after
 * SetPveLevels. GetDefaultSelectedLevel picks from what was last shown, and ClearDynamicState
 * hides the pools without destroying them.
 */
using System;
using System.Collections.Generic;
using Quaterex.ProjectM.Config;
using UnityEngine;

/// <summary>
/// Treasure event screen: gold and experience event tabs, the stages of the selected event, and
/// the drops, description and fights left of the selected stage.
/// </summary>
public class ChuangWangBaoZangBaseUIController : UIControllerBase
{
    [AutoBind("ReturnButton")] public UIButton ReturnButton;
    [AutoBind("MainUIButton")] public UIButton MainUIButton;
    [AutoBind("PlayButton")] public UIButton PlayButton;
    [AutoBind("Tabs/PveMoneyTab")] public UIButton PveMoneyTab;
    [AutoBind("Tabs/PveEventTab")] public UIButton PveEventTab;
    [AutoBind("Tabs/PveMoneyTab/Selected")] public GameObject PveMoneyTabSelected;
    [AutoBind("Tabs/PveEventTab/Selected")] public GameObject PveEventTabSelected;

    [AutoBind("Levels/Grid")]
    public UIGrid LevelGrid;

    [AutoBind("Levels/Grid/LevelItemSource")]
    public ChuangWangBaoZangLevelItemController LevelItemSource;

    [AutoBind("Detail/DropGrid")]
    public UIGrid DropGrid;

    [AutoBind("Detail/DropGrid/DropItemSource")]
    public PveInstanceLevelsBonusItemController DropItemSource;

    [AutoBind("Detail/DescLabel")]
    public UILabel LevelDescLabel;

    [AutoBind("Detail/RemainChallengeCountLabel")]
    public UILabel RemainChallengeCountLabel;

    public event Action eventOnReturnButtonClick;
    public event Action eventOnMainUIButtonClick;
    public event Action eventOnPlayButtonClick;
    public event Action eventOnPveMoneyTabClick;
    public event Action eventOnPveEventTabClick;

    /// <summary>
    /// Stage clones are kept in grid order, and index i shows levelList[i]. The pool never shrinks;
    /// extra clones are hidden instead.
    /// </summary>
    private List<ChuangWangBaoZangLevelItemController> _levelItems = new List<ChuangWangBaoZangLevelItemController>();
    private List<PveInstanceLevelsBonusItemController> _dropItems = new List<PveInstanceLevelsBonusItemController>();
    /// <summary>
    /// The handler is remembered so that stage clones created after registration also receive it.
    /// </summary>
    private Action<ChuangWangBaoZangLevelItemController> _onLevelItemClick;

    private void Awake()
    {
        UIEventListener.Get(ReturnButton.gameObject).onClick += go => Raise(eventOnReturnButtonClick);
        UIEventListener.Get(MainUIButton.gameObject).onClick += go => Raise(eventOnMainUIButtonClick);
        UIEventListener.Get(PlayButton.gameObject).onClick += go => Raise(eventOnPlayButtonClick);
        UIEventListener.Get(PveMoneyTab.gameObject).onClick += go => Raise(eventOnPveMoneyTabClick);
        UIEventListener.Get(PveEventTab.gameObject).onClick += go => Raise(eventOnPveEventTabClick);
        // The templates are hidden so that only their clones show; clones copy this inactive state
        // until SetPveLevels or SetDropItems turns them on.
        LevelItemSource.gameObject.SetActive(false);
        DropItemSource.gameObject.SetActive(false);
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
        eventOnReturnButtonClick = null;
        eventOnMainUIButtonClick = null;
        eventOnPlayButtonClick = null;
        eventOnPveMoneyTabClick = null;
        eventOnPveEventTabClick = null;
        _onLevelItemClick = null;
        // The stage items' subscriptions are cleared as well, but the items themselves stay in
        // _levelItems for reuse.
        _levelItems.ForEach(item => item.ClearContext());
    }

    /// <summary>
    /// The handler of every stage click, now and for stages shown later.
    /// </summary>
    public void RegPveLevelItemClickEvent(Action<ChuangWangBaoZangLevelItemController> onClick)
    {
        _onLevelItemClick = onClick;
        foreach (var item in _levelItems)
        {
            // The item's ClearContext nulls its click event first, so repeated registrations
            // replace the handler instead of stacking copies on the same item.
            item.ClearContext();
            item.eventOnItemClick += onClick;
        }
    }

    /// <summary>
    /// Shows one stage per entry of the three parallel lists, none selected.
    /// </summary>
    public void SetPveLevels(List<ConfPveLevelInfo> levelList, List<bool> isLockedList, List<int> unlockLevelList)
    {
        // Loops to the larger of the two counts so it both fills new entries and hides leftover
        // clones. For example, 3 stages over a pool of 5 update items 0 to 2 and hide items 3 and
        // 4, while 5 stages over a pool of 3 clone two more.
        for (int i = 0; i < Math.Max(levelList.Count, _levelItems.Count); i++)
        {
            // The pool grows by one only when i reaches its end, so index i always exists after
            // this block.
            if (i == _levelItems.Count)
            {
                var item = NGUITools.AddChild(LevelGrid.gameObject, LevelItemSource.gameObject).GetComponent<ChuangWangBaoZangLevelItemController>();
                // Names the clone by its index, zero-padded to three digits; for example, index 7
                // becomes "Item007".
                item.gameObject.name = string.Format("Item{0:D3}", i);
                // Adds the stored handler; if none has been registered yet, nothing is added.
                item.eventOnItemClick += _onLevelItemClick;
                _levelItems.Add(item);
            }
            _levelItems[i].gameObject.SetActive(i < levelList.Count);
            if (i < levelList.Count)
            {
                // The three lists are read at the same index, so isLockedList and unlockLevelList
                // must be at least as long as levelList.
                _levelItems[i].SetLevelInfo(levelList[i], isLockedList[i], unlockLevelList[i]);
                _levelItems[i].SetSelectedState(false);
            }
        }
        // Lays out the grid again after clones were added or toggled.
        LevelGrid.Reposition();
    }

    /// <summary>
    /// The last unlocked stage shown, or null.
    /// </summary>
    public ChuangWangBaoZangLevelItemController GetDefaultSelectedLevel()
    {
        // FindLast in pool order returns the highest-index stage that is shown and unlocked, and
        // activeSelf skips hidden leftovers. For example, stages that are unlocked, unlocked, then
        // locked give the second one.
        return _levelItems.FindLast(item => item.gameObject.activeSelf && !item.IsLocked);
    }

    public void SetRemainChallengeCount(int count)
    {
        RemainChallengeCountLabel.text = count.ToString();
    }

    /// <summary>
    /// Shows one drop per entry of the three parallel lists; a null sprite shows no icon.
    /// </summary>
    public void SetDropItems(List<string> nameList, List<SpriteInfo> spriteList, List<bool> isFragmentList)
    {
        // Uses the same grow-and-hide pass as SetPveLevels; spriteList and isFragmentList must be
        // at least as long as nameList.
        for (int i = 0; i < Math.Max(nameList.Count, _dropItems.Count); i++)
        {
            if (i == _dropItems.Count)
            {
                _dropItems.Add(NGUITools.AddChild(DropGrid.gameObject, DropItemSource.gameObject).GetComponent<PveInstanceLevelsBonusItemController>());
                _dropItems[i].gameObject.name = string.Format("Item{0:D3}", i);
            }
            // Drop clones are turned on and off through SetValid rather than SetActive.
            _dropItems[i].SetValid(i < nameList.Count);
            if (i < nameList.Count)
            {
                _dropItems[i].SetItem(nameList[i], spriteList[i], isFragmentList[i]);
            }
        }
        DropGrid.Reposition();
    }

    public void SetLevelDescription(string desc)
    {
        LevelDescLabel.text = desc;
    }

    public void SetPveMoneyTabSelected()
    {
        // After either tab setter runs, exactly one tab mark is on.
        PveMoneyTabSelected.SetActive(true);
        PveEventTabSelected.SetActive(false);
    }

    public void SetPveEventTabSelected()
    {
        PveMoneyTabSelected.SetActive(false);
        PveEventTabSelected.SetActive(true);
    }

    /// <summary>
    /// Hides the stages and drops and empties the texts.
    /// </summary>
    public void ClearDynamicState()
    {
        // Stages are hidden, not destroyed, so the next SetPveLevels reuses them, and
        // GetDefaultSelectedLevel returns null until then.
        _levelItems.ForEach(item => item.gameObject.SetActive(false));
        _dropItems.ForEach(item => item.SetValid(false));
        LevelDescLabel.text = string.Empty;
        RemainChallengeCountLabel.text = string.Empty;
    }
}
