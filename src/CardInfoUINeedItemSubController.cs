/*
 * Shows one required item as a sprite plus a "has/need" count, stores its config ItemType and id,
 * and turns a click on the sprite into an event that passes this controller along. The evolution
 * panel fills four of these and subscribes one handler to all of them; ClearContext drops every
 * subscriber.
 */
using System;
using UnityEngine;

public class CardInfoUINeedItemSubController : UIControllerBase
{
    [AutoBindAttribute ("ItemInfoSprite")]
    public UISprite itemSprite;
    [AutoBindAttribute ("ItemInfoNum")]
    public UILabel itemNumLabel;

    [HideInInspector]
    public event Action<CardInfoUINeedItemSubController> eventOnCardNeedItemClick;

    [HideInInspector]
    public int ItemId
    {
        get;
        set;
    }

    [HideInInspector]
    public Quaterex.ProjectM.Config.ItemType ItemType
    {
        get;
        set;
    }

    private void Awake()
    {
        // The click hook sits on the sprite's GameObject, so tapping the icon itself raises the
        // event.
        UIEventListener.Get(this.itemSprite.gameObject).onClick += new UIEventListener.VoidDelegate(this.OnCardNeedItemClick);
    }

    public override void ClearContext()
    {
        this.eventOnCardNeedItemClick = null;
    }

    public void SetBaseItemInfo(Quaterex.ProjectM.Config.ItemType itemType, int itemId)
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
        // Example: has 0 and need 1 shows "0/1" in red; has 4 and need 1 shows "4/1" in white.
        if (hasNum < needNum)
        {
            this.itemNumLabel.color = Color.red;
        }
        else
        {
            this.itemNumLabel.color = Color.white;
        }
    }

    private void OnCardNeedItemClick(GameObject go)
    {
        if (this.eventOnCardNeedItemClick != null)
        {
            this.eventOnCardNeedItemClick(this);
        }
    }
}
