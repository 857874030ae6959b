using System;
using Quaterex.ProjectM.Tasks;
using UnityEngine;

/// <summary>
/// One challenger of the arena's bottom row: icon, name, level and rank, and a selected mark; a
/// click reports the item.
/// </summary>
public class PvpArenaUIBottomGroupItemController : UIControllerBase
{
    [AutoBind("IconSprite")] public UISprite IconSprite;
    [AutoBind("NameLabel")] public UILabel NameLabel;
    [AutoBind("LevelLabel")] public UILabel LevelLabel;
    [AutoBind("RankLabel")] public UILabel RankLabel;
    [AutoBind("Selected")] public GameObject Selected;

    [HideInInspector]
    public ArenaEnemyInfo arenaInfo;

    public event Action<PvpArenaUIBottomGroupItemController> eventOnArenaGroupItemClick;

    private void Awake()
    {
        UIEventListener.Get(gameObject).onClick += go => { if (eventOnArenaGroupItemClick != null) eventOnArenaGroupItemClick(this); };
    }

    public override void ClearContext()
    {
        eventOnArenaGroupItemClick = null;
    }

    /// <summary>
    /// A null icon shows none.
    /// </summary>
    public void SetArenaInfo(ArenaEnemyInfo info, SpriteInfo icon)
    {
        arenaInfo = info;
        NameLabel.text = info.EnemyName;
        LevelLabel.text = "Lv." + info.EnemyLevel;
        RankLabel.text = info.EnemyRank.ToString();
        SpriteInfo.SetSprite(IconSprite, icon);
    }

    public void SetSelected(bool selected)
    {
        Selected.SetActive(selected);
    }
}
