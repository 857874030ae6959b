/*
 * Shows one required item as a sprite plus a "has/need" count, stores the item's type and id, and
 * turns a button click into an event that passes this controller along so the listener can read
 * ItemType and ItemId. The click hook is added once in Awake, and ClearContext drops every
 * subscriber of the event.
 */
using System;
using UnityEngine;

public class CardInfoUIEvolutionNeedItemSubController : UIControllerBase
{
    [AutoBindAttribute ("ItemInfoSprite")]
    public UISprite itemSprite;
    [AutoBindAttribute ("ItemInfoNum")]
    public UILabel itemNumLabel;
    [AutoBindAttribute ("ItemInfoButton")]
    public UIButton itemButton;

    [HideInInspector]
    public event Action<CardInfoUIEvolutionNeedItemSubController> eventOnCardEvolutionNeedItemClick;

    [HideInInspector]
    public int ItemId
    {
        get;
        set;
    }

    [HideInInspector]
    public byte ItemType
    {
        get;
        set;
    }

    private void Awake()
    {
        // UIEventListener routes NGUI clicks on the button's GameObject to the private handler,
        // which then raises the public event.
        UIEventListener.Get(this.itemButton.gameObject).onClick += new UIEventListener.VoidDelegate(this.OnCardEvolutionNeedItemClick);
    }

    public override void ClearContext()
    {
        this.eventOnCardEvolutionNeedItemClick = null;
    }

    public void SetBaseItemInfo(byte itemType, int itemId)
    {
        ItemType = itemType;
        ItemId = itemId;
    }
    public void SetItemSprite(Quaterex.ProjectM.Core.SpriteInfo sprite)
    {
        if (sprite != null)
        {
            this.itemSprite.atlas = sprite.atlas;
            this.itemSprite.spriteName = sprite.spriteName;
        }
        else
        {
            // With no sprite the atlas is cleared so the earlier icon does not stay visible;
            // spriteName is left unchanged.
            this.itemSprite.atlas = null;
        }
    }

    public void SetItemInfoNum(uint hasNum, uint needNum)
    {
        this.itemNumLabel.text = string.Format("{0}/{1}", hasNum.ToString(), needNum.ToString());
        // Example: has 2 and need 3 shows "2/3" in red, while has 3 and need 3 shows "3/3" in
        // white.
        if (hasNum < needNum)
        {
            this.itemNumLabel.color = Color.red;
        }
        else
        {
            this.itemNumLabel.color = Color.white;
        }
    }

    private void OnCardEvolutionNeedItemClick(GameObject go)
    {
        if (this.eventOnCardEvolutionNeedItemClick != null)
        {
            this.eventOnCardEvolutionNeedItemClick(this);
        }
    }
}
