/*
 * Fills a chapter screen from data a caller pushes in. UpdateLevels rebuilds one item per level
 * from a hidden template and keeps them in LevelCtrlList; UpdateSingleLevel, SetLevelSelected and
 * SetNewSignPveLevel later find items there by LevelId, so UpdateLevels has to run first. Button
 * and tab clicks are forwarded as parameterless events, while chest clicks go through the single
 * handler set by RegBoxItemClickEvent. Selecting a level can start a coroutine that scrolls to it;
 * ClearContext stops it and drops every handler.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Quaterex.ProjectM.ClientLogicData;
using Quaterex.ProjectM.Core;

/// <summary>
/// Levels of one PVE chapter at one difficulty: the level items, the chosen level's boss drops and
/// challenges left, the star chests, the difficulty tabs and the play and sweep buttons.
/// </summary>
public class PveInstanceLevelsUIController : UIControllerBase
{
    [AutoBind("ReturnButton")] public UIButton ReturnButton;
    [AutoBind("MainSceneButton")] public UIButton MainSceneButton;
    [AutoBind("BackGround")] public UISprite BackGround;
    [AutoBind("InstanceNameLabel")] public UILabel InstanceNameLabel;
    [AutoBind("StrengthLabel")] public UILabel StrengthLabel;
    [AutoBind("StarCountLabel")] public UILabel StarCountLabel;
    [AutoBind("Tabs/Easy")] public UIButton DifficultEasyTab;
    [AutoBind("Tabs/Easy/Selected")] public GameObject EasySelected;
    [AutoBind("Tabs/Hard")] public UIButton DifficultHardTab;
    [AutoBind("Tabs/Hard/Selected")] public GameObject HardSelected;
    [AutoBind("Tabs/Hard/Lock")] public GameObject HardLock;
    [AutoBind("Tabs/Hell")] public UIButton DifficultHellTab;
    [AutoBind("Tabs/Hell/Selected")] public GameObject HellSelected;
    [AutoBind("Tabs/Hell/Lock")] public GameObject HellLock;
    [AutoBind("Levels/ScrollView")] public UIScrollView LevelScrollView;
    [AutoBind("Levels/ScrollView/Grid")] public UIGrid LevelGrid;
    [AutoBind("Levels/ScrollView/Grid/LevelItemSource")] public PveInstanceLevelItemUIController LevelItemSource;
    [AutoBind("Levels/NewSign")] public UISprite NewSign;
    [AutoBind("SelectedLevel/RemainedChallengeCountLabel")] public UILabel RemainedChallengeCountLabel;
    [AutoBind("SelectedLevel/BossDrop/Item0")] public PveInstanceLevelsBonusItemController BossDropItem0;
    [AutoBind("SelectedLevel/BossDrop/Item1")] public PveInstanceLevelsBonusItemController BossDropItem1;
    [AutoBind("SelectedLevel/BossDrop/Item2")] public PveInstanceLevelsBonusItemController BossDropItem2;
    [AutoBind("SelectedLevel/PlayButton")] public UIButton PlayButton;
    [AutoBind("SelectedLevel/SweepButton")] public UIButton SweepButton;
    [AutoBind("Boxes/StarProgressBar")] public UIProgressBar StarProgressBar;
    [AutoBind("Boxes/Box0")] public PveInstanceLevelsBoxItemController BoxItem0;
    [AutoBind("Boxes/Box1")] public PveInstanceLevelsBoxItemController BoxItem1;
    [AutoBind("Boxes/Box2")] public PveInstanceLevelsBoxItemController BoxItem2;

    public event Action EventOnReturnButtonClick;
    public event Action EventOnMainSceneButtonClick;
    public event Action EventOnPlayButtonClick;
    public event Action EventOnSweepButtonClick;
    public event Action EventOnDifficultEasyTabClick;
    public event Action EventOnDifficultHardTabClick;
    public event Action EventOnDifficultHellTabClick;

    /// <summary>
    /// The level items, in level order.
    /// </summary>
    [HideInInspector]
    public List<PveInstanceLevelItemUIController> LevelCtrlList = new List<PveInstanceLevelItemUIController>();

    private Dictionary<string, SpriteInfo> _spriteDict;
    private Action<PveInstanceLevelsBoxItemController> _onBoxItemClick;

    private PveInstanceLevelsBoxItemController[] BoxItems
    {
        get { return new PveInstanceLevelsBoxItemController[] { BoxItem0, BoxItem1, BoxItem2 }; }
    }

    private void Awake()
    {
        LevelItemSource.gameObject.SetActive(false);
        // The item template shows no stars: SetStarCount lights one to three of them.
        LevelItemSource.Star0.SetActive(false);
        LevelItemSource.Star1.SetActive(false);
        LevelItemSource.Star2.SetActive(false);
        NewSign.gameObject.SetActive(false);
        // The lambda reads the event field only when the click happens, so handlers added after
        // Awake are still raised.
        UIEventListener.Get(ReturnButton.gameObject).onClick += go => Raise(EventOnReturnButtonClick);
        UIEventListener.Get(MainSceneButton.gameObject).onClick += go => Raise(EventOnMainSceneButtonClick);
        UIEventListener.Get(PlayButton.gameObject).onClick += go => Raise(EventOnPlayButtonClick);
        UIEventListener.Get(SweepButton.gameObject).onClick += go => Raise(EventOnSweepButtonClick);
        UIEventListener.Get(DifficultEasyTab.gameObject).onClick += go => Raise(EventOnDifficultEasyTabClick);
        UIEventListener.Get(DifficultHardTab.gameObject).onClick += go => Raise(EventOnDifficultHardTabClick);
        UIEventListener.Get(DifficultHellTab.gameObject).onClick += go => Raise(EventOnDifficultHellTabClick);
        foreach (var box in BoxItems)
        {
            // The chest handler is likewise read at click time, so RegBoxItemClickEvent can be
            // called at any point after Awake without subscribing again.
            box.eventOnBoxItemClick += b => { if (_onBoxItemClick != null) _onBoxItemClick(b); };
        }
    }

    /// <summary>
    /// An event with no handlers is null, and invoking it is skipped.
    /// </summary>
    private static void Raise(Action action)
    {
        if (action != null) action();
    }

    public void SetBackGround(SpriteInfo sprite)
    {
        BackGround.atlas = sprite.atlas;
        BackGround.spriteName = sprite.spriteName;
    }

    public void SetInstanceName(string name)
    {
        InstanceNameLabel.text = name;
    }

    public void SetStrength(int strength, int strengthMax)
    {
        StrengthLabel.text = string.Format("{0}/{1}", strength, strengthMax);
    }

    /// <summary>
    /// Marks the tab of the difficulty "Easy", "Hard" or "Hell".
    /// </summary>
    public void SetDiffcult(string difficult)
    {
        // The match is exact and case-sensitive; any other string clears all three marks.
        EasySelected.SetActive(difficult == "Easy");
        HardSelected.SetActive(difficult == "Hard");
        HellSelected.SetActive(difficult == "Hell");
    }

    public void SetStarCount(uint starNum, uint starNumMax)
    {
        StarCountLabel.text = string.Format("{0}/{1}", starNum, starNumMax);
        // With 12 of 36 stars the bar is at about 0.33; a maximum of 0 gives an empty bar instead
        // of a division by zero.
        StarProgressBar.value = starNumMax > 0 ? (float)starNum / starNumMax : 0f;
    }

    public void SetDifficultHardTabLockState(bool isLock)
    {
        HardLock.SetActive(isLock);
    }

    public void SetDifficultHellTabLockState(bool isLock)
    {
        HellLock.SetActive(isLock);
    }

    /// <summary>
    /// Rebuilds the level items; level pictures come from the sprites by picture path.
    /// </summary>
    public void UpdateLevels(List<ClientPveLevelInfo> levels, Dictionary<string, SpriteInfo> spriteDict)
    {
        _spriteDict = spriteDict;
        // Moving the sign under the scroll view's parent takes it out of any level item, wherever
        // SetNewSigned put it, so destroying the old items below does not take the sign with them.
        NewSign.transform.parent = LevelScrollView.transform.parent;
        NewSign.gameObject.SetActive(false);
        foreach (var item in LevelCtrlList)
        {
            // Each old item's ClearContext runs right away, while its object is only destroyed at
            // the end of the frame.
            item.ClearContext();
            Destroy(item.gameObject);
        }
        LevelCtrlList.Clear();
        foreach (var level in levels)
        {
            // The clone is parented under the grid and copies the template, which Awake made
            // inactive, so it has to be switched on.
            var go = NGUITools.AddChild(LevelGrid.gameObject, LevelItemSource.gameObject);
            go.SetActive(true);
            var item = go.GetComponent<PveInstanceLevelItemUIController>();
            // LevelId is set before anything else so that FindLevelItem can match this item later.
            item.LevelId = level.LevelId;
            LevelCtrlList.Add(item);
            SetLevelItem(item, level);
        }
        LevelGrid.repositionNow = true;
    }

    /// <summary>
    /// Refreshes the item of that level.
    /// </summary>
    public void UpdateSingleLevel(ClientPveLevelInfo level)
    {
        var item = FindLevelItem(level.LevelId);
        if (item != null)
        {
            SetLevelItem(item, level);
        }
    }

    private void SetLevelItem(PveInstanceLevelItemUIController item, ClientPveLevelInfo level)
    {
        item.SetName(level.LevelName);
        // A level counts as a boss level when its config lists at least one boss drop.
        item.SetBossLevel(level.ConfPveLevelInfo.BossItemDropList.Count > 0);
        item.SetLocked(level.IsLock);
        item.SetStarCount((int)level.StarNum);
        item.SetChallengeCount(level.CompletedCountToday, level.MaxChallengeCount, level.IsEssenceLevel, level.IsLock);
        SpriteInfo picture;
        // The picture is set only when a sprite exists for the level's picture path; otherwise the
        // item keeps the picture it already had, which for a new clone is the template's.
        if (_spriteDict != null && _spriteDict.TryGetValue(level.ConfPveLevelInfo.Picture, out picture))
        {
            item.SetPicture(picture);
        }
    }

    private PveInstanceLevelItemUIController FindLevelItem(int levelId)
    {
        // List.Find returns the first item with that id, or null, and every caller skips a null.
        return LevelCtrlList.Find(item => item.LevelId == levelId);
    }

    /// <summary>
    /// Marks the level chosen and shows its boss drops (name, icon, fragment flag, index-aligned)
    /// and challenges left. <paramref name="moveScrollView"/> scrolls to it; with
    /// <paramref name="needEffect"/> its selection effect plays and <paramref name="onEffectFinished"/>
    /// runs when it ends.
    /// </summary>
    public void SetLevelSelected(ClientPveLevelInfo level, List<string> dropItemNames, List<SpriteInfo> dropItemIcons, List<bool> dropItemIsFragment,
        bool moveScrollView, bool needEffect, EventDelegate.Callback onEffectFinished)
    {
        var selected = FindLevelItem(level.LevelId);
        foreach (var item in LevelCtrlList)
        {
            // Only the selected item gets the finish callback. If the level has no item, selected
            // is null and every item is deselected.
            item.SetSelected(item == selected, needEffect, item == selected ? onEffectFinished : null);
        }
        var dropItems = new PveInstanceLevelsBonusItemController[] { BossDropItem0, BossDropItem1, BossDropItem2 };
        for (int i = 0; i < dropItems.Length; i++)
        {
            // Slots are filled up to the number of names, capped at three, and a null list hides
            // all three. The icon and fragment lists are indexed the same way, so they must be at
            // least as long as the names list.
            bool valid = dropItemNames != null && i < dropItemNames.Count;
            dropItems[i].SetValid(valid);
            if (valid)
            {
                dropItems[i].SetItem(dropItemNames[i], dropItemIcons[i], dropItemIsFragment[i]);
            }
        }
        // The remaining count is the maximum minus today's completions, for example 3 − 1 = 2. The
        // label only shows for essence levels.
        SetLevelRemainedChallengeCount(level.MaxChallengeCount - level.CompletedCountToday);
        RemainedChallengeCountLabel.gameObject.SetActive(level.IsEssenceLevel);
        if (moveScrollView && selected != null)
        {
            // StopAllCoroutines stops every coroutine on this component, so a scroll that is still
            // pending can't override this one.
            StopScrollViewMoveProcess();
            StartCoroutine(MoveScrollViewTo(LevelCtrlList.IndexOf(selected)));
        }
    }

    /// <summary>
    /// Scrolls so that the item of that index shows, once the grid has been laid out.
    /// </summary>
    private IEnumerator MoveScrollViewTo(int index)
    {
        // Waiting one frame lets the grid apply the repositioning that UpdateLevels requested
        // before the drag amount is set.
        yield return null;
        // The index maps onto 0..1 along the list: item 4 of 9 gives 4 / 8 = 0.5. A single item
        // gives 0, which avoids a division by zero.
        float amount = LevelCtrlList.Count > 1 ? (float)index / (LevelCtrlList.Count - 1) : 0f;
        // Only the x drag amount moves; y stays at 0.
        LevelScrollView.SetDragAmount(amount, 0f, false);
    }

    public void StopScrollViewMoveProcess()
    {
        StopAllCoroutines();
    }

    public void SetLevelRemainedChallengeCount(int count)
    {
        RemainedChallengeCountLabel.text = count.ToString();
    }

    /// <summary>
    /// Puts the "new" sign on that level's item.
    /// </summary>
    public void SetNewSignPveLevel(ClientPveLevelInfo level)
    {
        var item = FindLevelItem(level.LevelId);
        if (item != null)
        {
            // The sign is handed over together with its depth, so the item can place it at the
            // right draw order.
            item.SetNewSigned(NewSign.gameObject, NewSign.depth);
        }
    }

    /// <summary>
    /// Sets the chests: each config pair is (reward box item id, stars needed), with the chest's
    /// state (0 closed, 1 can open, 2 opened) at the same index.
    /// </summary>
    public void SetDifficultyBoxInfo(List<KeyValuePair<int, int>> boxConfig, List<byte> boxStates, uint starNumMax)
    {
        var boxes = BoxItems;
        for (int i = 0; i < boxes.Length; i++)
        {
            // Chests beyond the config count are hidden, and config entries beyond three are
            // ignored.
            bool valid = i < boxConfig.Count;
            boxes[i].gameObject.SetActive(valid);
            if (!valid)
            {
                continue;
            }
            boxes[i].SetBoxIndex(i);
            boxes[i].SetBoxItemId(boxConfig[i].Key);
            boxes[i].SetStarNum(boxConfig[i].Value);
            // A chest with no state at its index is treated as 0, closed.
            boxes[i].SetBoxState(i < boxStates.Count ? boxStates[i] : 0);
        }
    }

    /// <summary>
    /// Sets the handler of chest clicks, replacing the one set before.
    /// </summary>
    public void RegBoxItemClickEvent(Action<PveInstanceLevelsBoxItemController> onClick)
    {
        // The handler is assigned, not added, so only the latest one is called; ClearContext sets
        // it back to null.
        _onBoxItemClick = onClick;
    }

    public override void ClearContext()
    {
        // This stops a pending scroll coroutine before every listener is dropped.
        StopAllCoroutines();
        _onBoxItemClick = null;
        EventOnReturnButtonClick = null;
        EventOnMainSceneButtonClick = null;
        EventOnPlayButtonClick = null;
        EventOnSweepButtonClick = null;
        EventOnDifficultEasyTabClick = null;
        EventOnDifficultHardTabClick = null;
        EventOnDifficultHellTabClick = null;
    }
}
