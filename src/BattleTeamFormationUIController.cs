using System.Collections.Generic;
using UnityEngine;
using Quaterex.ProjectM.BattleSimulater;
using Quaterex.ProjectM.ClientLogicData;
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.LogicData;

/// <summary>
/// Battle team formation panel: the 3x3 formation cells (CellXY, X 0 = front column) with the
/// fighting card standing on each. A click on a card's cell picks the card up, a click on another
/// cell puts it there, swapping with the card standing there.
/// </summary>
public class BattleTeamFormationUIController : UIControllerBase
{
    public event System.Action EventOnCloseButtonClick;

    [AutoBind("./CloseButton")]
    public UIButton CloseButton;
    [AutoBind] public BattleTeamFormationCellUIController Cell00;
    [AutoBind] public BattleTeamFormationCellUIController Cell01;
    [AutoBind] public BattleTeamFormationCellUIController Cell02;
    [AutoBind] public BattleTeamFormationCellUIController Cell10;
    [AutoBind] public BattleTeamFormationCellUIController Cell11;
    [AutoBind] public BattleTeamFormationCellUIController Cell12;
    [AutoBind] public BattleTeamFormationCellUIController Cell20;
    [AutoBind] public BattleTeamFormationCellUIController Cell21;
    [AutoBind] public BattleTeamFormationCellUIController Cell22;

    private BattleTeamFormationCellUIController[] _cells;
    private List<ClientCardInfo> _cards = new List<ClientCardInfo>();
    private List<Vector2D> _grids = new List<Vector2D>();
    private Dictionary<string, SpriteInfo> _spriteDict;
    private int _picked = -1;

    private void Awake()
    {
        UIEventListener.Get(CloseButton.gameObject).onClick += go =>
        {
            if (EventOnCloseButtonClick != null)
            {
                EventOnCloseButtonClick();
            }
        };
        _cells = new[] { Cell00, Cell01, Cell02, Cell10, Cell11, Cell12, Cell20, Cell21, Cell22 };
        for (int i = 0; i < _cells.Length; i++)
        {
            _cells[i].SetGrid(new Vector2D(i / 3, i % 3));
            _cells[i].EventOnClick += OnCellClick;
        }
    }

    /// <summary>
    /// Shows the team's fighting cards (slot below BattleTeamFightingCount) on their grids, in
    /// fighting order as PlayerContext keeps them; <paramref name="spriteDict"/> holds their icons.
    /// </summary>
    public void SetFormation(List<ClientCardInfo> team, List<Vector2D> grids, Dictionary<string, SpriteInfo> spriteDict)
    {
        _cards.Clear();
        _grids.Clear();
        foreach (var card in team)
        {
            if (card.BattleTeamSlotIndex < ConstDefine.BattleTeamFightingCount)
            {
                _grids.Add(grids[_cards.Count]);
                _cards.Add(card);
            }
        }
        _spriteDict = spriteDict;
        _picked = -1;
        Refresh();
    }

    private void OnCellClick(BattleTeamFormationCellUIController cell)
    {
        int i = _grids.IndexOf(cell.Grid);
        if (_picked < 0)
        {
            _picked = i;
        }
        else
        {
            if (i >= 0)
            {
                _grids[i] = _grids[_picked];
            }
            _grids[_picked] = cell.Grid;
            _picked = -1;
        }
        Refresh();
    }

    private void Refresh()
    {
        foreach (var cell in _cells)
        {
            int i = _grids.IndexOf(cell.Grid);
            SpriteInfo sprite = null;
            if (i >= 0 && _spriteDict != null)
            {
                _spriteDict.TryGetValue(_cards[i].confCardPictureInfo.IconRes, out sprite);
            }
            cell.SetCard(i < 0 ? null : _cards[i], sprite, i >= 0 && i == _picked);
        }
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
