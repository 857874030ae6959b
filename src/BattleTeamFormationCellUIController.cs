using System;
using UnityEngine;
using Quaterex.ProjectM.BattleSimulater;
using Quaterex.ProjectM.ClientLogicData;
using Quaterex.ProjectM.Core;

/// <summary>
/// One cell of the battle team formation: the icon and name of the card standing on it, if any,
/// and the mark of a picked-up card. Clicks report the cell.
/// </summary>
public class BattleTeamFormationCellUIController : UIControllerBase
{
    [AutoBind] public UISprite CardSprite;
    [AutoBind] public UILabel NameLabel;
    [AutoBind] public GameObject SelectedSprite;

    public event Action<BattleTeamFormationCellUIController> EventOnClick;

    /// <summary>
    /// The formation cell shown.
    /// </summary>
    public Vector2D Grid { get; private set; }

    private void Awake()
    {
        UIEventListener.Get(gameObject).onClick += go =>
        {
            if (EventOnClick != null)
            {
                EventOnClick(this);
            }
        };
    }

    public void SetGrid(Vector2D grid)
    {
        Grid = grid;
    }

    /// <summary>
    /// A null card shows the cell empty.
    /// </summary>
    public void SetCard(ClientCardInfo card, SpriteInfo sprite, bool isPicked)
    {
        CardSprite.gameObject.SetActive(card != null);
        if (sprite != null)
        {
            CardSprite.atlas = sprite.atlas;
            CardSprite.spriteName = sprite.spriteName;
        }
        NameLabel.text = card == null ? string.Empty : card.CardName;
        SelectedSprite.SetActive(isPicked);
    }

    public override void ClearContext()
    {
        EventOnClick = null;
    }
}
