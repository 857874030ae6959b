/*
 * Fills the arena ranking screen and turns its tabs and home button into events.
 * UpdatePvpRankItems copies the hidden template once per player, placing each copy a fixed step
 * below it. Later updates reuse those copies and hide the ones not needed. Row check clicks are
 * wired separately by RegEventOnRankItemCheckButtonClick, which only reaches rows that already
 * exist, so it must come after any update that adds rows.
 */
using System;
using System.Collections.Generic;
using Quaterex.ProjectM.Protocol;
using UnityEngine;

/// <summary>
/// Arena ranking: the player's rank, a list of top players with their teams, and tabs to the
/// arena and the credit shop.
/// </summary>
public class PvpRankUIController : UIControllerBase
{
    [AutoBind("Tabs/CompetitionTab")] public UIButton CompetitionTab;
    [AutoBind("Tabs/ExchangeTab")] public UIButton ExchangeTab;
    [AutoBind("HomeSceneButton")] public UIButton HomeSceneButton;
    [AutoBind("RankValueLabel")] public UILabel RankValueLabel;

    [AutoBind("RankList/ScrollView")]
    public UIScrollView RankScrollView;

    [AutoBind("RankList/ScrollView/RankItemSource")]
    public PvpRankItemUIController RankItemSource;

    /// <summary>
    /// Gap between rows.
    /// </summary>
    public int distanceBetweenItems;

    public event Action eventOnCompetitionTabClick;
    public event Action eventOnExchangeTabClick;
    public event Action eventOnHomeSceneButtonClick;

    /// <summary>
    /// Every row made so far, in list order; rows are never destroyed, only hidden.
    /// </summary>
    private List<PvpRankItemUIController> _items = new List<PvpRankItemUIController>();

    private void Awake()
    {
        UIEventListener.Get(CompetitionTab.gameObject).onClick += go => { if (eventOnCompetitionTabClick != null) eventOnCompetitionTabClick(); };
        UIEventListener.Get(ExchangeTab.gameObject).onClick += go => { if (eventOnExchangeTabClick != null) eventOnExchangeTabClick(); };
        UIEventListener.Get(HomeSceneButton.gameObject).onClick += go => { if (eventOnHomeSceneButtonClick != null) eventOnHomeSceneButtonClick(); };
        RankItemSource.gameObject.SetActive(false);
    }

    public override void ClearContext()
    {
        eventOnCompetitionTabClick = null;
        eventOnExchangeTabClick = null;
        eventOnHomeSceneButtonClick = null;
        _items.ForEach(item => item.ClearContext());
    }

    public void SetRankValue(int rank)
    {
        RankValueLabel.text = rank.ToString();
    }

    /// <summary>
    /// One row per player, top down from the template; team icons are looked up by rank.
    /// </summary>
    public void UpdatePvpRankItems(List<ProArenaPlayerRankInfo> playerList, Dictionary<int, Dictionary<int, SpriteInfo>> teamIconsByRank)
    {
        Transform source = RankItemSource.transform;
        // Loops to the larger count so that rows past the player list are hidden; a new row is
        // made only when i reaches the number of rows.
        for (int i = 0; i < Math.Max(playerList.Count, _items.Count); i++)
        {
            if (i == _items.Count)
            {
                GameObject go = Instantiate(RankItemSource.gameObject) as GameObject;
                go.transform.parent = source.parent;
                go.transform.localScale = Vector3.one;
                // Rows stack downward from the template, with row 0 at the template's own spot.
                // With a row height of 80 and a gap of 10, row 2 sits 180 below it. The position
                // is set only when a row is made, so reused rows keep theirs.
                go.transform.localPosition = source.localPosition - new Vector3(0f, (RankItemSource.GetHeight() + distanceBetweenItems) * i, 0f);
                _items.Add(go.GetComponent<PvpRankItemUIController>());
            }
            PvpRankItemUIController item = _items[i];
            item.gameObject.SetActive(i < playerList.Count);
            if (i >= playerList.Count)
            {
                continue;
            }
            ProArenaPlayerRankInfo player = playerList[i];
            Dictionary<int, SpriteInfo> teamIcons;
            // A rank with no entry gets an empty dictionary rather than null.
            if (!teamIconsByRank.TryGetValue(player.Rank, out teamIcons))
            {
                teamIcons = new Dictionary<int, SpriteInfo>();
            }
            item.SetPlayerItemInfo(player);
            item.SetPlayerName(player.PlayerName);
            item.SetPlayerLevel(player.PlayerLevel);
            item.SetPlayerRank(player.Rank);
            item.SetBattleTeam(teamIcons);
        }
        RankScrollView.ResetPosition();
    }

    /// <summary>
    /// Replaces every row's check handler.
    /// </summary>
    public void RegEventOnRankItemCheckButtonClick(Action<PvpRankItemUIController> onClick)
    {
        foreach (var item in _items)
        {
            // Cleared first so that repeated calls do not stack handlers on the same row.
            item.ClearCheckButtonClickEvent();
            item.eventOnCheckButtonClick += onClick;
        }
    }
}
