using System.Collections.Generic;
using UnityEngine;
using Quaterex.ProjectM.BattleSimulater;
using Quaterex.ProjectM.ClientLogicData;
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.LogicData;

/// <summary>
/// Battle team formation panel: the fighting cards and the grid each stands on, read from the
/// player's battle team each time the panel shows.
/// </summary>
public class BattleTeamFormationUIController : UIControllerBase
{
    public event System.Action EventOnCloseButtonClick;

    [AutoBind("./CloseButton")]
    public UIButton CloseButton;

    private void Awake()
    {
        UIEventListener.Get(CloseButton.gameObject).onClick += go =>
        {
            if (EventOnCloseButtonClick != null)
            {
                EventOnCloseButtonClick();
            }
        };
    }

    private List<ClientCardInfo> _cards = new List<ClientCardInfo>();
    private List<Vector2D> _grids = new List<Vector2D>();

    private void OnEnable()
    {
        var playerContext = GameClient.instance.playerContext;
        _cards.Clear();
        _grids.Clear();
        if (playerContext == null)
        {
            return;
        }
        foreach (var card in playerContext.battleTeamCardList)
        {
            if (card.BattleTeamSlotIndex < ConstDefine.BattleTeamFightingCount)
            {
                _cards.Add(card);
            }
        }
        _grids.AddRange(playerContext.battleTeamGridList);
    }

    /// <summary>
    /// The fighting cards' instance ids and their battle team slot indexes, in fighting order.
    /// </summary>
    public void GetBattleTeamCardIdList(out List<ulong> idList, out List<uint> indexList)
    {
        idList = new List<ulong>();
        indexList = new List<uint>();
        foreach (var card in _cards)
        {
            idList.Add(card.CardInstanceId);
            indexList.Add((uint)card.BattleTeamSlotIndex);
        }
    }

    /// <summary>
    /// The grid of each fighting card, in the same order.
    /// </summary>
    public List<Vector2D> GetBattleGridList()
    {
        return new List<Vector2D>(_grids);
    }
}
