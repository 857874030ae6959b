/*
 * Shows the details of one item: name, count, description and icon, with a close event. It can be
 * filled from a player item, which carries its own count, or from the item config. In the config
 * case, a num of zero means the count is read from the player's inventory.
 */
using System;
using Quaterex.ProjectM.ClientLogicData;
using Quaterex.ProjectM.Config;
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.Protocol;
using UnityEngine;

public class ItemInfoUIController : UIControllerBase
{
    [AutoBind("./Background/CloseButton", AutoBindAttribute.InitState.NotInit, false)]
    public UIButton CloseButton;
    [AutoBind("./Background/SubBackGround/BackGroundImage/ItemNameLabel", 
        AutoBindAttribute.InitState.NotInit, false)]
    public UILabel ItemNameLabel;
    [AutoBind("./Background/SubBackGround/BackGroundImage/ItemHaveNumber", 
        AutoBindAttribute.InitState.NotInit, false)]
    public UILabel ItemCountLabel;
    [AutoBind("./Background/SubBackGround/BackGroundImage/ItemInfo/BackgroundSprite/ItemInfoLabel",
     AutoBindAttribute.InitState.NotInit, false)]
    public UILabel ItemDescLabel;
    [AutoBind("./Background/SubBackGround/QualityLevelClon/ItemSprite", 
        AutoBindAttribute.InitState.NotInit, false)]
    public UISprite ItemSprite;

    private void Awake()
    {
        UIEventListener.Get(CloseButton.gameObject).onClick += OnCloseButtonClick;
    }

    [HideInInspector]
    public event Action EventOnCloseButtonClick;

    /// <summary>
    /// The count shown is the one stored on the client item.
    /// </summary>
    public void InitWithItemInfo(ClientItemInfo itemInfo,SpriteInfo sprite)
    {
        ItemNameLabel.text = itemInfo.confItem.Name;
        ItemCountLabel.text = itemInfo.Count.ToString();
        ItemDescLabel.text = itemInfo.confItem.DetailDesc;
        // Without a sprite only the atlas is cleared; spriteName keeps its previous value.
        if (sprite != null)
        {
            ItemSprite.atlas = sprite.atlas;
            ItemSprite.spriteName = sprite.spriteName;
        }
        else
        {
            ItemSprite.atlas = null;
        }
    }

    public void InitWithItemConfig(ConfItem itemInfo , SpriteInfo sprite , int num = 0)
    {
        ItemNameLabel.text = itemInfo.Name;
        // Zero doubles as "not given": the count is then looked up by config ID in the player
        // context. So a caller cannot display a literal 0 through num.
        if(num == 0)
        {
            ItemCountLabel.text = GameClient.instance.playerContext.GetItemCountById(itemInfo.ID).ToString();

        }
        else
        {
            ItemCountLabel.text = num.ToString();
        }

        ItemDescLabel.text = itemInfo.DetailDesc;
        if(sprite != null)
        {
            ItemSprite.atlas = sprite.atlas;
            ItemSprite.spriteName = sprite.spriteName;
        }
        else
        {
            ItemSprite.atlas = null;
        }
    }

    /// <summary>
    /// Raises EventOnCloseButtonClick only when it has subscribers, so a click with no listener
    /// does nothing.
    /// </summary>
    private void OnCloseButtonClick(GameObject go)
    {
        if(EventOnCloseButtonClick!= null)
        {
            this.EventOnCloseButtonClick();
        }
    }

}
