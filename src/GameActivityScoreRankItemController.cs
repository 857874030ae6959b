/*
 * Writes a rank, a player name and a score into a ranking row's three labels. Each call overwrites
 * everything the previous call showed, and the row keeps no other state.
 */
using UnityEngine;

/// <summary>
/// A row of the time-limited recruit score ranking.
/// </summary>
[RequireComponent(typeof(UIWidget))]
public class GameActivityScoreRankItemController : UIControllerBase
{
    [AutoBind("RankLabel")]
    public UILabel RankLabel;

    [AutoBind("NameLabel")]
    public UILabel NameLabel;

    [AutoBind("ScoreLabel")]
    public UILabel ScoreLabel;

    public void InitRankItem(int rank, string name, int score)
    {
        RankLabel.text = rank.ToString();
        NameLabel.text = name;
        ScoreLabel.text = score.ToString();
    }
}
