/*
 * Drives the arena screen's widgets and turns its eight buttons into events for the owner to
 * subscribe to. The owner pushes data in through the Set and Update methods. UpdateChallengers
 * fills a pooled row of challenger items, and SetChallengerSelected marks one of them and fills
 * the enemy side from it. Both sides share SetTeamIcons for their five team slots and SetLeader
 * for the leader picture and its entrance tween. UpdateChallengers drops each item's click
 * handlers, so item subscriptions have to be made again after every update.
 */
using System;
using System.Collections.Generic;
using Quaterex.ProjectM.Tasks;
using UnityEngine;

/// <summary>
/// Arena screen: the player's rank, team and leader on one side, the selected challenger on the
/// other, and the row of nearby challengers below.
/// </summary>
public class PvpArenaUIController : UIControllerBase
{
    /// <summary>
    /// Each button's click goes through Raise to the matching event below, so a click with no
    /// subscriber does nothing.
    /// </summary>
    [AutoBind("BounsButton")] public UIButton BounsButton;
    [AutoBind("HomeButton")] public UIButton HomeButton;
    [AutoBind("RecordButton")] public UIButton RecordButton;
    [AutoBind("RecordButton/NewEventTag")] public GameObject RecordNewEventTag;
    [AutoBind("RefreshButton")] public UIButton RefreshButton;
    [AutoBind("FightButton")] public UIButton FightButton;
    [AutoBind("Tabs/TabFighting")] public UIButton TabFighting;
    [AutoBind("Tabs/TabRank")] public UIButton TabRank;
    [AutoBind("Tabs/TabExchange")] public UIButton TabExchange;

    [AutoBind("RankLabel")] public UILabel RankLabel;
    [AutoBind("ChallengerTimesLabel")] public UILabel ChallengerTimesLabel;

    [AutoBind("Self/NameLabel")] public UILabel SelfNameLabel;
    [AutoBind("Self/FightPowerLabel")] public UILabel SelfFightPowerLabel;
    [AutoBind("Self/LeaderSprite")] public UISprite SelfLeaderSprite;
    /// <summary>
    /// Bound on the same node as SelfLeaderSprite, so this tween moves the leader picture itself;
    /// Awake disables it, and it only plays when SetLeader is asked to replay.
    /// </summary>
    [AutoBind("Self/LeaderSprite")] public TweenPosition SelfLeaderTween;
    [AutoBind("Self/Team/Icon1")] public UISprite SelfTeamIcon1;
    [AutoBind("Self/Team/Icon2")] public UISprite SelfTeamIcon2;
    [AutoBind("Self/Team/Icon3")] public UISprite SelfTeamIcon3;
    [AutoBind("Self/Team/Icon4")] public UISprite SelfTeamIcon4;
    [AutoBind("Self/Team/Icon5")] public UISprite SelfTeamIcon5;

    [AutoBind("Enemy/NameLabel")] public UILabel EnemyNameLabel;
    [AutoBind("Enemy/FightPowerLabel")] public UILabel EnemyFightPowerLabel;
    [AutoBind("Enemy/LeaderSprite")] public UISprite EnemyLeaderSprite;
    /// <summary>
    /// Pairs with EnemyLeaderSprite in the same way SelfLeaderTween pairs with the player's leader.
    /// </summary>
    [AutoBind("Enemy/LeaderSprite")] public TweenPosition EnemyLeaderTween;
    [AutoBind("Enemy/Team/Icon1")] public UISprite EnemyTeamIcon1;
    [AutoBind("Enemy/Team/Icon2")] public UISprite EnemyTeamIcon2;
    [AutoBind("Enemy/Team/Icon3")] public UISprite EnemyTeamIcon3;
    [AutoBind("Enemy/Team/Icon4")] public UISprite EnemyTeamIcon4;
    [AutoBind("Enemy/Team/Icon5")] public UISprite EnemyTeamIcon5;

    [AutoBind("Challengers/Grid")]
    public UIGrid ChallengerGrid;

    [AutoBind("Challengers/Grid/ChallengerSource")]
    public PvpArenaUIBottomGroupItemController ChallengerSource;

    public event Action eventOnButtonBounsClick;
    public event Action eventOnHomeButtonClick;
    public event Action eventOnRecordButtonClick;
    public event Action eventOnRefreshButtonClick;
    public event Action eventOnButtonFightClick;
    public event Action eventOnTabFightingClick;
    public event Action eventOnTabRankClick;
    public event Action eventOnTabExchangeClick;

    /// <summary>
    /// The challengers shown, in the order given.
    /// </summary>
    [HideInInspector]
    public List<PvpArenaUIBottomGroupItemController> challengerList = new List<PvpArenaUIBottomGroupItemController>();

    /// <summary>
    /// The item last passed to SetChallengerSelected, or null after UpdateChallengers; the next
    /// selection uses it to clear the old mark.
    /// </summary>
    [HideInInspector]
    public PvpArenaUIBottomGroupItemController currentSelectedItem;

    /// <summary>
    /// Every challenger item made so far, kept across updates; challengerList holds only the shown
    /// front part of it.
    /// </summary>
    private List<PvpArenaUIBottomGroupItemController> _itemPool = new List<PvpArenaUIBottomGroupItemController>();

    private void Awake()
    {
        UIEventListener.Get(BounsButton.gameObject).onClick += go => Raise(eventOnButtonBounsClick);
        UIEventListener.Get(HomeButton.gameObject).onClick += go => Raise(eventOnHomeButtonClick);
        UIEventListener.Get(RecordButton.gameObject).onClick += go => Raise(eventOnRecordButtonClick);
        UIEventListener.Get(RefreshButton.gameObject).onClick += go => Raise(eventOnRefreshButtonClick);
        UIEventListener.Get(FightButton.gameObject).onClick += go => Raise(eventOnButtonFightClick);
        UIEventListener.Get(TabFighting.gameObject).onClick += go => Raise(eventOnTabFightingClick);
        UIEventListener.Get(TabRank.gameObject).onClick += go => Raise(eventOnTabRankClick);
        UIEventListener.Get(TabExchange.gameObject).onClick += go => Raise(eventOnTabExchangeClick);
        // The leaders stay still when the screen loads and only slide in when SetLeader replays
        // their tween.
        SelfLeaderTween.enabled = false;
        EnemyLeaderTween.enabled = false;
        // The template itself stays hidden; only its copies are shown.
        ChallengerSource.gameObject.SetActive(false);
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
        eventOnButtonBounsClick = null;
        eventOnHomeButtonClick = null;
        eventOnRecordButtonClick = null;
        eventOnRefreshButtonClick = null;
        eventOnButtonFightClick = null;
        eventOnTabFightingClick = null;
        eventOnTabRankClick = null;
        eventOnTabExchangeClick = null;
        // Drops the handlers of every pooled item, including the hidden ones.
        _itemPool.ForEach(item => item.ClearContext());
    }

    public void SetLabelRank(int rank)
    {
        RankLabel.text = rank.ToString();
    }

    public void UpdateArenaRecordEventTag(bool hasNew)
    {
        RecordNewEventTag.SetActive(hasNew);
    }

    public void SetSelfFightPower(int fightPower)
    {
        SelfFightPowerLabel.text = fightPower.ToString();
    }

    public void SetSelfDetailInfo(string name, List<SpriteInfo> teamIcons)
    {
        SelfNameLabel.text = name;
        SetTeamIcons(new UISprite[] { SelfTeamIcon1, SelfTeamIcon2, SelfTeamIcon3, SelfTeamIcon4, SelfTeamIcon5 }, teamIcons);
    }

    /// <summary>
    /// isRefresh replays the leader's entrance.
    /// </summary>
    public void SetSelfLeaderSprite(SpriteInfo picture, bool isRefresh)
    {
        SetLeader(SelfLeaderSprite, SelfLeaderTween, picture, isRefresh);
    }

    public void SetEnemyLeaderSprite(SpriteInfo picture, bool isRefresh)
    {
        SetLeader(EnemyLeaderSprite, EnemyLeaderTween, picture, isRefresh);
    }

    public void SetChallengerTimesLabel(int remainCount, int maxCount)
    {
        // Shows the remaining count over the maximum, so 3 and 5 give "3/5".
        ChallengerTimesLabel.text = string.Format("{0}/{1}", remainCount, maxCount);
    }

    /// <summary>
    /// Rebuilds the challenger row (icons by rank) with none selected; earlier click handlers
    /// of the items are dropped.
    /// </summary>
    public void UpdateChallengers(List<ArenaEnemyInfo> enemyList, Dictionary<int, SpriteInfo> iconSprites)
    {
        challengerList.Clear();
        // Reset first, because the old selection may now show another challenger or be hidden.
        currentSelectedItem = null;
        // Runs to the larger of the two counts so that surplus pool items get hidden. With a pool
        // of 5 and 3 enemies, items 0-2 are filled and 3-4 hidden. With a pool of 5 and 7 enemies,
        // the pool size equals i at 5 and at 6, so one new item is made at each of those steps.
        for (int i = 0; i < Math.Max(enemyList.Count, _itemPool.Count); i++)
        {
            if (i == _itemPool.Count)
            {
                _itemPool.Add(NGUITools.AddChild(ChallengerGrid.gameObject, ChallengerSource.gameObject).GetComponent<PvpArenaUIBottomGroupItemController>());
            }
            PvpArenaUIBottomGroupItemController item = _itemPool[i];
            // Removes the handlers from the last fill, so eventOnArenaGroupItemClick has to be
            // subscribed again after each update.
            item.ClearContext();
            item.gameObject.SetActive(i < enemyList.Count);
            if (i < enemyList.Count)
            {
                SpriteInfo icon;
                // Icons are keyed by EnemyRank; a missing rank leaves icon null, so the item shows
                // no icon.
                iconSprites.TryGetValue(enemyList[i].EnemyRank, out icon);
                item.SetArenaInfo(enemyList[i], icon);
                // Clears any mark this reused item kept from an earlier selection.
                item.SetSelected(false);
                challengerList.Add(item);
            }
        }
        ChallengerGrid.Reposition();
    }

    /// <summary>
    /// Marks the item selected and shows its challenger with the given team icons.
    /// </summary>
    public void SetChallengerSelected(PvpArenaUIBottomGroupItemController item, List<SpriteInfo> teamIcons)
    {
        if (currentSelectedItem != null)
        {
            currentSelectedItem.SetSelected(false);
        }
        currentSelectedItem = item;
        item.SetSelected(true);
        // Fight power comes from the challenger's own info and not from the caller.
        SetChallengerDetailInfo(item.arenaInfo, teamIcons, item.arenaInfo.FightPower);
    }

    /// <summary>
    /// A null challenger shows no name (the player's own team stands in).
    /// </summary>
    public void SetChallengerDetailInfo(ArenaEnemyInfo info, List<SpriteInfo> teamIcons, int fightPower)
    {
        EnemyNameLabel.text = info != null ? info.EnemyName : string.Empty;
        EnemyFightPowerLabel.text = fightPower.ToString();
        SetTeamIcons(new UISprite[] { EnemyTeamIcon1, EnemyTeamIcon2, EnemyTeamIcon3, EnemyTeamIcon4, EnemyTeamIcon5 }, teamIcons);
    }

    /// <summary>
    /// Sets the picture. When replay is true, the tween is reset to its start before playing, so
    /// the entrance runs again even if it has already finished.
    /// </summary>
    private static void SetLeader(UISprite sprite, TweenPosition tween, SpriteInfo picture, bool replay)
    {
        SpriteInfo.SetSprite(sprite, picture);
        if (replay)
        {
            tween.ResetToBeginning();
            tween.PlayForward();
        }
    }

    // Slot i shows icon i; slots past the list are hidden.
    private static void SetTeamIcons(UISprite[] slots, List<SpriteInfo> icons)
    {
        // With three icons, slots 0-2 show them and slots 3-4 are hidden; icons beyond the fifth
        // have no slot and are ignored.
        for (int i = 0; i < slots.Length; i++)
        {
            slots[i].gameObject.SetActive(i < icons.Count);
            if (i < icons.Count)
            {
                SpriteInfo.SetSprite(slots[i], icons[i]);
            }
        }
    }
}
