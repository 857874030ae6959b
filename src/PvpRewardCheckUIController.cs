/*
 * Fills an arena reward panel. The caller pushes the player's current tier and next tier through
 * the Set methods, which write the numbers straight into labels. It passes the top-rank rewards to
 * UpdateTopRewardList, which shows them in rows cloned from a hidden template. The clones stay in
 * _items between calls: the list only grows, and rows left over from a longer earlier list are
 * hidden. The close button raises eventOnButtonCloseClick, and ClearContext empties that event so
 * earlier subscribers are dropped.
 */
using System;
using System.Collections.Generic;
using Quaterex.ProjectM.Config;
using UnityEngine;

/// <summary>
/// Arena rewards: the player's current tier, the next tier, and the rewards of ranks 1 to 10.
/// </summary>
public class PvpRewardCheckUIController : UIControllerBase
{
    /// <summary>
    /// One row of the top-ten list.
    /// </summary>
    public class TopRewardItem : MonoBehaviour
    {
        /// <summary>
        /// Each cloned row finds its own four labels by these child names.
        /// </summary>
        [AutoBind("RankLabel")] public UILabel RankLabel;
        [AutoBind("CoinsLabel")] public UILabel CoinsLabel;
        [AutoBind("GoldLabel")] public UILabel GoldLabel;
        [AutoBind("PrestigeLabel")] public UILabel PrestigeLabel;
    }

    [AutoBind("CloseButton")] public UIButton CloseButton;

    [AutoBind("SelfReward/RankRangeLabel")] public UILabel SelfRankRangeLabel;
    [AutoBind("SelfReward/CoinsLabel")] public UILabel SelfCoinsLabel;
    [AutoBind("SelfReward/GoldLabel")] public UILabel SelfGoldLabel;
    [AutoBind("SelfReward/PrestigeLabel")] public UILabel SelfPrestigeLabel;

    [AutoBind("NextReward")] public GameObject nextRewardRootObj;
    [AutoBind("NextReward/RankRangeLabel")] public UILabel NextRankRangeLabel;
    [AutoBind("NextReward/CoinsLabel")] public UILabel NextCoinsLabel;
    [AutoBind("NextReward/GoldLabel")] public UILabel NextGoldLabel;
    [AutoBind("NextReward/PrestigeLabel")] public UILabel NextPrestigeLabel;

    [AutoBind("Top10Reward")] public GameObject top10RewardInfoRootObj;

    [AutoBind("Top10Reward/Grid")]
    public UIGrid TopRewardGrid;

    /// <summary>
    /// This template only serves as the source for clones placed under the grid; it is never filled
    /// itself.
    /// </summary>
    [AutoBind("Top10Reward/Grid/TopRewardItemSource")]
    public TopRewardItem TopRewardItemSource;

    public event Action eventOnButtonCloseClick;

    /// <summary>
    /// Row i shows rewardList[i]. The list grows to the longest reward list seen so far and never
    /// shrinks.
    /// </summary>
    private List<TopRewardItem> _items = new List<TopRewardItem>();

    private void Awake()
    {
        // The lambda reads the event when the click happens, so handlers added after Awake count
        // and handlers removed by ClearContext do not. With no subscriber, a click does nothing.
        UIEventListener.Get(CloseButton.gameObject).onClick += go => { if (eventOnButtonCloseClick != null) eventOnButtonCloseClick(); };
        // Hidden so the template never shows as an extra row. UpdateTopRewardList sets the active
        // state of each clone it uses.
        TopRewardItemSource.gameObject.SetActive(false);
    }

    public override void ClearContext()
    {
        // Drops every subscriber, so a reused controller no longer calls the previous owner's
        // handler.
        eventOnButtonCloseClick = null;
    }

    public void SetSelfCoinsValue(int value) { SelfCoinsLabel.text = value.ToString(); }
    public void SetSelfGoldValue(int value) { SelfGoldLabel.text = value.ToString(); }
    public void SetSelfPrestigeValue(int value) { SelfPrestigeLabel.text = value.ToString(); }
    /// <summary>
    /// For example, 4 and 10 show "4-10", while 1 and 1 show "1".
    /// </summary>
    public void SetSelfRankRange(int rankMin, int rankMax) { SelfRankRangeLabel.text = RankRange(rankMin, rankMax); }
    public void SetNextCoinsValue(int value) { NextCoinsLabel.text = value.ToString(); }
    public void SetNextGoldValue(int value) { NextGoldLabel.text = value.ToString(); }
    public void SetNextPrestigeValue(int value) { NextPrestigeLabel.text = value.ToString(); }
    public void SetNextRankRange(int rankMin, int rankMax) { NextRankRangeLabel.text = RankRange(rankMin, rankMax); }

    /// <summary>
    /// One row per rank and its reward.
    /// </summary>
    public void UpdateTopRewardList(List<KeyValuePair<int, ConfArenaReward>> rewardList)
    {
        // Runs to the larger count so rows left over from a longer list are also reached and
        // hidden. With 10 rows and a list of 3, rows 0 to 2 are filled and rows 3 to 9 are hidden.
        for (int i = 0; i < Math.Max(rewardList.Count, _items.Count); i++)
        {
            // i rises by one per step, so at most one row is cloned per step and _items[i] always
            // exists below.
            if (i == _items.Count)
            {
                _items.Add(NGUITools.AddChild(TopRewardGrid.gameObject, TopRewardItemSource.gameObject).GetComponent<TopRewardItem>());
            }
            _items[i].gameObject.SetActive(i < rewardList.Count);
            if (i < rewardList.Count)
            {
                ConfArenaReward reward = rewardList[i].Value;
                // The rank comes from the pair's key, not from i + 1, so the caller decides the
                // ranks and their order.
                _items[i].RankLabel.text = rewardList[i].Key.ToString();
                _items[i].CoinsLabel.text = reward.GameMoney.ToString();
                _items[i].GoldLabel.text = reward.GlodMoney.ToString();
                _items[i].PrestigeLabel.text = reward.Credit.ToString();
            }
        }
        // Lays the grid out again after rows were added or switched on or off.
        TopRewardGrid.Reposition();
    }

    // "min-max", or the rank alone for a one-rank tier.
    private static string RankRange(int rankMin, int rankMax)
    {
        return rankMin == rankMax ? rankMin.ToString() : string.Format("{0}-{1}", rankMin, rankMax);
    }
}
