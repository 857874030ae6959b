/*
 * Drives one item slot in the decompose or reborn grid. The owner assigns a card, equipment or
 * kongfu entry, and the slot looks up that entry's icon sprite by its IconRes key and shows it. A
 * click raises EventOnItemSpriteClick with the slot itself, so the owner can read Index and the
 * stored entry.
 */
using Quaterex.ProjectM.ClientLogicData;
using Quaterex.ProjectM.Core;
using System;
using System.Collections.Generic;
using UnityEngine;

// Each item UI (in the grid) is controlled by the instance of this script.
public class DecomposeItemUIController : UIControllerBase
{
	[AutoBindAttribute]
	public UISprite ItemSprite;

    [HideInInspector]
    public event Action<DecomposeItemUIController> EventOnItemSpriteClick;

    /// <summary>
    /// At most one of cardInfo, equipInfo and kongfuInfo is non-null, since each setter clears the
    /// other two.
    /// </summary>
    [HideInInspector]
    public ClientCardInfo cardInfo;

    [HideInInspector]
    public ClientEquipInfo equipInfo;

    [HideInInspector]
    public ClientKongfuInfo kongfuInfo;

    /// <summary>
    /// Position of the slot within the owner's six-slot list, assigned by the owner in its Awake.
    /// </summary>
    [HideInInspector]
    public int Index;

	void Awake()
	{
		// Map card to button delegation
		UIEventListener.Get(ItemSprite.gameObject).onClick += OnItemSpriteClick;
	}

    public void SetIndex(int index)
    {
        this.Index = index;
    }

	/// <summary>
	/// Passing null empties the slot and clears its sprite. Otherwise the sprite dictionary must
	/// contain the icon key, or the lookup throws. The equipment and kongfu setters follow the same
	/// rules.
	/// </summary>
	public void SetCardItem(ClientCardInfo card, Dictionary<string, SpriteInfo> spriteDict)
	{
        this.cardInfo = card;
        this.equipInfo = null;
        this.kongfuInfo = null;

        if (this.cardInfo != null)
        {
            var spiteInfo = spriteDict[this.cardInfo.confCardPictureInfo.IconRes];
            ItemSprite.atlas = spiteInfo.atlas;
            ItemSprite.spriteName = spiteInfo.spriteName;
        }
        else
        {
            ItemSprite.atlas = null;
            ItemSprite.spriteName = string.Empty;
        }
	}

    public void SetEquipItem(ClientEquipInfo equip, Dictionary<string, SpriteInfo> spriteDict)
    {
        this.cardInfo = null;
        this.equipInfo = equip;
        this.kongfuInfo = null;

        if (this.equipInfo != null)
        {
            SpriteInfo spriteInfo = spriteDict[this.equipInfo.ConfEquipInfo.IconRes];
            ItemSprite.atlas = spriteInfo.atlas;
            ItemSprite.spriteName = spriteInfo.spriteName;
        }
        else
        {
            ItemSprite.atlas = null;
            ItemSprite.spriteName = string.Empty;
        }
    }

    public void SetKongfuItem(ClientKongfuInfo kongfu, Dictionary<string, SpriteInfo> spriteDict)
    {
        this.cardInfo = null;
        this.equipInfo = null;
        this.kongfuInfo = kongfu;

        if (this.kongfuInfo != null)
        {
            var spiteInfo = spriteDict[this.kongfuInfo.ConfKongfuInfo.IconRes];
            ItemSprite.atlas = spiteInfo.atlas;
            ItemSprite.spriteName = spiteInfo.spriteName;
        }
        else
        {
            ItemSprite.atlas = null;
            ItemSprite.spriteName = string.Empty;
        }
    }

    /// <summary>
    /// Empties the slot and drops subscribers; the sprite click hook set up in Awake stays.
    /// </summary>
    public override void ClearContext()
    {
        this.cardInfo = null;
        this.equipInfo = null;
        this.kongfuInfo = null;

        ItemSprite.atlas = null;
        ItemSprite.spriteName = null;

        EventOnItemSpriteClick = null;
    }

	private void OnItemSpriteClick(GameObject go)
    {
        if (EventOnItemSpriteClick != null)
        {
            EventOnItemSpriteClick(this);
        }
    }
}
