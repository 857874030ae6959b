using System;
using UnityEngine;
using Quaterex.ProjectM.Core;

/// <summary>
/// One thing a kongfu reform needs: a kongfu (type 0) or an item (type 1), with the count needed
/// against the count owned.
/// </summary>
public class KongfuReformNeedItemController : UIControllerBase
{
    [AutoBind("IconSprite")] public UISprite IconSprite;
    [AutoBind("CountLabel")] public UILabel CountLabel;
    [AutoBind("ViewDetailInfoButton")] public UIButton ViewDetailInfoButton;

    /// <summary>
    /// 0 for a kongfu, 1 for an item.
    /// </summary>
    public byte ItemType { get; private set; }

    public int ItemId { get; private set; }

    public event Action<KongfuReformNeedItemController> EventOnViewDetailInfoButtonClick;

    private void Awake()
    {
        UIEventListener.Get(ViewDetailInfoButton.gameObject).onClick += OnViewDetailInfoButtonClick;
    }

    public void SetNeedItem(SpriteInfo sprite, int needCount, int ownCount, byte itemType, int itemId)
    {
        ItemType = itemType;
        ItemId = itemId;
        if (sprite != null)
        {
            IconSprite.atlas = sprite.atlas;
            IconSprite.spriteName = sprite.spriteName;
        }
        CountLabel.text = string.Format("{0}/{1}", ownCount, needCount);
        CountLabel.color = ownCount >= needCount ? Color.white : Color.red;
    }

    public override void ClearContext()
    {
        EventOnViewDetailInfoButtonClick = null;
    }

    private void OnViewDetailInfoButtonClick(GameObject go)
    {
        if (EventOnViewDetailInfoButtonClick != null)
        {
            EventOnViewDetailInfoButtonClick(this);
        }
    }
}
