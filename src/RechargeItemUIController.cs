/*
 * Shows one gift item through its GetItemUIItemController and keeps it as a ProDropItemInfo. A
 * click raises EventOnItemClick with this controller, so the listener reads VipGiftItemInfo
 * whichever setter filled it. Each setter replaces the item set before it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Quaterex.ProjectM.Config;
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.Protocol;

/// <summary>
/// One item of the recharge screen's gift: the first-recharge gift or the VIP level's gift box.
/// </summary>
public class RechargeItemUIController : UIControllerBase
{
    [AutoBind("Item")] public GetItemUIItemController Item;

    /// <summary>
    /// The item shown, as a drop.
    /// </summary>
    public ProDropItemInfo VipGiftItemInfo { get; private set; }

    public event Action<RechargeItemUIController> EventOnItemClick;

    private void Awake()
    {
        UIEventListener.Get(Item.gameObject).onClick += go => { if (EventOnItemClick != null) EventOnItemClick(this); };
    }

    public void SetFirstRechargeGiftItem(ConfFirstRechargeGiftBox giftBox, Dictionary<string, SpriteInfo> spriteDict)
    {
        // The config's item type and count are cast into the drop's int Type and uint Num, but the
        // item is still drawn from the config row itself.
        VipGiftItemInfo = new ProDropItemInfo { Type = (int)giftBox.ItemType, Id = giftBox.ItemId, Num = (uint)giftBox.ItemNum };
        Item.SetFirstRechargeGiftItem(giftBox, spriteDict);
    }

    public void SetVIPGiftItem(StaticBoxContent content, Dictionary<string, SpriteInfo> spriteDict)
    {
        VipGiftItemInfo = new ProDropItemInfo { Type = (int)content.Type, Id = content.Id, Num = content.Num };
        Item.SetDropItem(VipGiftItemInfo, spriteDict);
    }

    public override void ClearContext()
    {
        EventOnItemClick = null;
    }
}
