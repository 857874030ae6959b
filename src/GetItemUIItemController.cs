/*
 * Fills one reward cell (icon, name, count and fragment marker) from one of several item sources.
 * SetDropItem and SetFirstRechargeGiftItem ask PlayerContext to resolve an item into a sprite key,
 * a display text and a fragment flag. The other setters read the icon key and name straight from
 * the item's config and take the count from the caller. Every path draws the icon through SetIcon,
 * which looks the sprite up in the caller's sprite dictionary. NameLabel is optional and is
 * checked for null. NumberValueLabel and PuzzleSprite are used without a check.
 */
using System.Collections.Generic;
using Quaterex.ProjectM.ClientLogicData;
using Quaterex.ProjectM;
using Quaterex.ProjectM.Config;
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.Protocol;
using Quaterex.ProjectM.LogicData;
using UnityEngine;

public class GetItemUIItemController : MonoBehaviour
{
    [AutoBind("./BackgourdFrame/QualityLevelClon/IconSprite", AutoBindAttribute.InitState.NotInit, false)]
    public UISprite IconSprite;
    [AutoBind("./NameLabelText", AutoBindAttribute.InitState.NotInit, false)]
    public UILabel NameLabel;
    [AutoBind("./NumberLabel/NumberValueLabel", AutoBindAttribute.InitState.NotInit, false)]
    public UILabel NumberValueLabel;
    [AutoBind("./Puzzle", AutoBindAttribute.InitState.NotInit, false)]
    public GameObject PuzzleSprite;

    /// <summary>
    /// When PlayerContext resolves the drop, the icon, name and fragment marker come from that
    /// lookup. When it does not, the name falls back to the raw item Id and the icon keeps whatever
    /// it showed before.
    /// </summary>
    public void SetDropItem(ProDropItemInfo dropItemInfo, Dictionary<string, SpriteInfo> spriteDict)
    {
        string spriteHexColor;
        string itemInfo;
        bool isPuzzle = false;
        if (PlayerContext.GetDetailFromDropItemInfo(dropItemInfo, out spriteHexColor, out itemInfo, ref isPuzzle))
        {
            SpriteInfo spriteInfo = null;
            // An empty or unknown key leaves spriteInfo null, and SetIcon then clears the icon.
            if (!string.IsNullOrEmpty(spriteHexColor))
            {
                spriteDict.TryGetValue(spriteHexColor, out spriteInfo);
            }

            SetIcon(spriteInfo);

            if (NameLabel != null)
            {
                // Fragments get the string-table text for "Fragment" appended to the name. Whole
                // items show the name as returned.
                NameLabel.text = isPuzzle ? itemInfo + LogicDataHelper.ConfigDataLoader.GetStringTableInfo("Fragment", string.Empty).Value : itemInfo;
            }
            NumberValueLabel.text = dropItemInfo.Num.ToString();
            PuzzleSprite.SetActive(isPuzzle);
        }
        else
        {
            if (NameLabel != null)
            {
                NameLabel.text = dropItemInfo.Id.ToString();
            }
            NumberValueLabel.text = dropItemInfo.Num.ToString();
            // isPuzzle still holds its initial false unless the failed lookup set it through ref.
            PuzzleSprite.SetActive(isPuzzle);
        }
    }

    /// <summary>
    /// The icon key comes from the card's picture config. The count is whatever the caller passes,
    /// not a field of the card. Whole cards always hide the fragment marker.
    /// </summary>
    public void SetCard(ClientCardInfo card, int count, Dictionary<string, SpriteInfo> spriteDict)
    {
        SpriteInfo spriteInfo = null;
        spriteDict.TryGetValue(card.confCardPictureInfo.IconRes, out spriteInfo);
        SetIcon(spriteInfo);

        if (NameLabel != null)
        {
            NameLabel.text = card.CardName;
        }
        NumberValueLabel.text = count.ToString();

        PuzzleSprite.SetActive(false);
    }

    /// <summary>
    /// This is the fragment variant of SetCard: the same icon and name source, with the fragment
    /// marker shown.
    /// </summary>
    public void SetCardFragment(ClientCardFragmentInfo cardFragment, int count, Dictionary<string, SpriteInfo> spriteDict)
    {
        SpriteInfo spriteInfo = null;
        spriteDict.TryGetValue(cardFragment.confCardPictureInfo.IconRes, out spriteInfo);
        SetIcon(spriteInfo);

        if (NameLabel != null)
        {
            NameLabel.text = cardFragment.CardName;
        }
        NumberValueLabel.text = count.ToString();

        PuzzleSprite.SetActive(true);
    }

    /// <summary>
    /// The equipment, martial-art and plain-item setters below follow the same pattern.
    /// Whole-object setters hide the marker and fragment setters show it.
    /// </summary>
    public void SetEquip(ClientEquipInfo equip, int count, Dictionary<string, SpriteInfo> spriteDict)
    {
        SpriteInfo spriteInfo = null;
        spriteDict.TryGetValue(equip.ConfEquipInfo.IconRes, out spriteInfo);
        SetIcon(spriteInfo);

        if (NameLabel != null)
        {
            NameLabel.text = equip.ConfEquipInfo.Name;
        }
        NumberValueLabel.text = count.ToString();

        PuzzleSprite.SetActive(false);
    }

    public void SetEquipFragment(ClientEquipFragmentInfo equipFragment, int count, Dictionary<string, SpriteInfo> spriteDict)
    {
        SpriteInfo spriteInfo = null;
        spriteDict.TryGetValue(equipFragment.ConfEquipInfo.IconRes, out spriteInfo);
        SetIcon(spriteInfo);

        if (NameLabel != null)
        {
            NameLabel.text = equipFragment.ConfEquipInfo.Name;
        }
        NumberValueLabel.text = count.ToString();

        PuzzleSprite.SetActive(true);
    }

    public void SetKongfu(ClientKongfuInfo kongfu, int count, Dictionary<string, SpriteInfo> spriteDict)
    {
        SpriteInfo spriteInfo = null;
        spriteDict.TryGetValue(kongfu.ConfKongfuInfo.IconRes, out spriteInfo);
        SetIcon(spriteInfo);

        if (NameLabel != null)
        {
            NameLabel.text = kongfu.ConfKongfuInfo.Name;
        }
        NumberValueLabel.text = count.ToString();

        PuzzleSprite.SetActive(false);
    }

    public void SetKongfuFragment(ClientKongfuFragmentInfo kongfuFragment, int count, Dictionary<string, SpriteInfo> spriteDict)
    {

        SpriteInfo spriteInfo = null;
        spriteDict.TryGetValue(kongfuFragment.ConfKongfuInfo.IconRes, out spriteInfo);
        SetIcon(spriteInfo);

        if (NameLabel != null)
        {
            NameLabel.text = kongfuFragment.ConfKongfuInfo.Name;
        }
        NumberValueLabel.text = count.ToString();

        PuzzleSprite.SetActive(true);
    }

    public void SetItem(ClientItemInfo item, int count, Dictionary<string, SpriteInfo> spriteDict)
    {
        SpriteInfo spriteInfo = null;
        // Plain items key the icon by confItem.Icon instead of an IconRes field.
        spriteDict.TryGetValue(item.confItem.Icon, out spriteInfo);
        SetIcon(spriteInfo);

        if (NameLabel != null)
        {
            NameLabel.text = item.confItem.Name;
        }
        NumberValueLabel.text = count.ToString();

        PuzzleSprite.SetActive(false);
    }

    /// <summary>
    /// The icon changes only when the resolved key is in spriteDict, so a missing key keeps the
    /// previous icon. If PlayerContext cannot resolve the item type and id, nothing in the cell
    /// changes.
    /// </summary>
    public void SetFirstRechargeGiftItem(ConfFirstRechargeGiftBox giftBox, Dictionary<string, SpriteInfo> spriteDict)
    {
        string spriteHexColor;
        string itemInfo;
        bool isPuzzle = false;
        if(PlayerContext.GetDetailFromItemIdAndType(giftBox.ItemType, giftBox.ItemId, out spriteHexColor, out itemInfo, ref isPuzzle))
        {
            SpriteInfo spriteInfo = null;
            if (spriteDict.TryGetValue(spriteHexColor, out spriteInfo))
            {
                SetIcon(spriteInfo);
            }

            if(NameLabel != null)
            {
                NameLabel.text = itemInfo;
            }
            NumberValueLabel.text = giftBox.ItemNum.ToString();
            PuzzleSprite.SetActive(isPuzzle);
        }
    }

    /// <summary>
    /// A null sprite blanks both the atlas and the sprite name, leaving the icon empty.
    /// </summary>
    private void SetIcon(SpriteInfo sprite)
    {
        if (sprite != null)
        {
            IconSprite.atlas = sprite.atlas;
            IconSprite.spriteName = sprite.spriteName;
        }
        else
        {
            IconSprite.atlas = null;
            IconSprite.spriteName = string.Empty;
        }
    }

    /// <summary>
    /// Resets only the icon. The name, count and fragment marker keep their last values.
    /// </summary>
    public void ClearContext()
    {
        SetIcon(null);
    }
}
