/*
 * Builds dungeon rows from a hidden template child, reuses them across calls, and forwards return,
 * main UI, reward icon and challenge clicks. Screen button clicks go out as events. Row clicks go
 * to the two callbacks passed to the latest UpdateJuXianZhuangInstanceItems call. ClearContext
 * drops all four handlers. Each row's Info holds the data its click handlers report, so a row
 * object can be refilled for another dungeon without rebinding its handlers.
 */
using System;
using System.Collections.Generic;
using Quaterex.ProjectM.Config;
using Quaterex.ProjectM.LogicData;
using UnityEngine;

/// <summary>
/// JuXianZhuang event screen: one row per dungeon with its boss reward and a challenge button,
/// the challenges left and the time until the event refreshes.
/// </summary>
public class JuXianZhuangWeiRenUIController : UIControllerBase
{
    /// <summary>
    /// A dungeon and the boss reward it shows.
    /// </summary>
    public class JuXiangZhuangInstanceItemInfo
    {
        /// <summary>
        /// Passed to the challenge callback and used to look up the dungeon's name in config.
        /// </summary>
        public int InstanceId;
        public ItemType ItemType;
        public int ItemId;
        /// <summary>
        /// Used as the key into the sprite dictionary; a null or empty path skips the lookup, so a
        /// null sprite is passed on.
        /// </summary>
        public string ItemIconPath;
    }

    /// <summary>
    /// One dungeon row.
    /// </summary>
    public class InstanceItem : MonoBehaviour
    {
        [AutoBind("NameLabel")]
        public UILabel NameLabel;

        [AutoBind("IconSprite")]
        public UISprite IconSprite;

        [AutoBind("ChallengeButton")]
        public UIButton ChallengeButton;

        [HideInInspector]
        public JuXiangZhuangInstanceItemInfo Info;
    }

    [AutoBind("ReturnButton")] public UIButton ReturnButton;
    [AutoBind("MainUIButton")] public UIButton MainUIButton;
    [AutoBind("ChallengeCountLabel")] public UILabel ChallengeCountLabel;
    [AutoBind("FreshTimeLabel")] public UILabel FreshTimeLabel;

    [AutoBind("Instances/Grid")]
    public UIGrid InstanceGrid;

    [AutoBind("Instances/Grid/InstanceItemSource")]
    public InstanceItem InstanceItemSource;

    public event Action eventOnReturnButtonClick;
    public event Action eventOnMainUIButtonClick;

    private List<InstanceItem> _items = new List<InstanceItem>();
    private Action<ItemType, int> _onItemSpriteClick;
    private Action<int> _onChallengeButtonClick;

    private void Awake()
    {
        UIEventListener.Get(ReturnButton.gameObject).onClick += go => { if (eventOnReturnButtonClick != null) eventOnReturnButtonClick(); };
        UIEventListener.Get(MainUIButton.gameObject).onClick += go => { if (eventOnMainUIButtonClick != null) eventOnMainUIButtonClick(); };
        // The template stays hidden; only its clones are shown.
        InstanceItemSource.gameObject.SetActive(false);
    }

    public override void ClearContext()
    {
        eventOnReturnButtonClick = null;
        eventOnMainUIButtonClick = null;
        _onItemSpriteClick = null;
        _onChallengeButtonClick = null;
    }

    public void SetReleaseChallengeCount(int count)
    {
        ChallengeCountLabel.text = count.ToString();
    }

    public void SetReleaseFreshTime(string time)
    {
        FreshTimeLabel.text = time;
    }

    /// <summary>
    /// Shows one row per dungeon. A reward icon click reports the reward's type and id, a
    /// challenge click the dungeon id.
    /// </summary>
    public void UpdateJuXianZhuangInstanceItems(List<JuXiangZhuangInstanceItemInfo> itemList, Dictionary<string, SpriteInfo> spriteDict,
        Action<ItemType, int> onItemSpriteClick, Action<int> onChallengeButtonClick)
    {
        _onItemSpriteClick = onItemSpriteClick;
        _onChallengeButtonClick = onChallengeButtonClick;
        // Loops to the larger of the two counts so that leftover rows are reached and hidden.
        // Example: with 5 rows from an earlier call and 3 infos now, the loop runs 5 times and
        // hides rows 3 and 4. With 3 rows and 5 infos, it creates rows 3 and 4.
        for (int i = 0; i < Math.Max(itemList.Count, _items.Count); i++)
        {
            // Each pass adds at most one row, so i never exceeds _items.Count, and a row is
            // created exactly when it is missing.
            if (i == _items.Count)
            {
                InstanceItem created = NGUITools.AddChild(InstanceGrid.gameObject, InstanceItemSource.gameObject).GetComponent<InstanceItem>();
                created.gameObject.name = string.Format("Item{0:D3}", i);
                // The handlers capture the created row rather than i and read its Info when
                // clicked, so they stay correct after the row is refilled with other data.
                UIEventListener.Get(created.IconSprite.gameObject).onClick += go => { if (_onItemSpriteClick != null) _onItemSpriteClick(created.Info.ItemType, created.Info.ItemId); };
                UIEventListener.Get(created.ChallengeButton.gameObject).onClick += go => { if (_onChallengeButtonClick != null) _onChallengeButtonClick(created.Info.InstanceId); };
                _items.Add(created);
            }
            InstanceItem item = _items[i];
            item.gameObject.SetActive(i < itemList.Count);
            if (i >= itemList.Count)
            {
                continue;
            }
            item.Info = itemList[i];
            // A dungeon id missing from config gives an empty name instead of failing.
            ConfJuxianzhuangInstanceInfo conf = LogicDataHelper.ConfigDataLoader.GetJuxianzhuangInstanceInfo(item.Info.InstanceId);
            item.NameLabel.text = conf != null ? conf.Name : string.Empty;
            SpriteInfo sprite = null;
            if (!string.IsNullOrEmpty(item.Info.ItemIconPath))
            {
                spriteDict.TryGetValue(item.Info.ItemIconPath, out sprite);
            }
            SpriteInfo.SetSprite(item.IconSprite, sprite);
        }
        // Lays out the grid once, after all rows have been updated.
        InstanceGrid.Reposition();
    }
}
