using Quaterex.ProjectM.Core;
using UnityEngine;

/// <summary>
/// The controller of a bonus item in pve instance levels.
/// </summary>
public class PveInstanceLevelsBonusItemController : UIControllerBase
{
    /// <summary>
    /// The sprite of the bonus item.
    /// </summary>
    [AutoBind]
    public UISprite ItemSprite;
    /// <summary>
    /// The name label of the bonus item.
    /// </summary>
    [AutoBind]
    public UILabel NameLabel;

    [AutoBind]
    public UISprite FragmentSprite;

    [HideInInspector]
    public bool IsValid { get; private set; }

    public void SetItem(string itemName, SpriteInfo icon, bool isFragment)
    {
        // A null icon clears the atlas so the previous item's picture is not left showing. The
        // sprite name is kept.
        if(icon != null)
        {
            ItemSprite.atlas = icon.atlas;
            ItemSprite.spriteName = icon.spriteName;
        }
        else
        {
            ItemSprite.atlas = null;
        }
        
        if(NameLabel != null)
        {
            NameLabel.text = itemName ?? string.Empty;
        }

        // Unlike NameLabel, FragmentSprite is used without a null check, so the prefab must bind
        // it.
        FragmentSprite.gameObject.SetActive(isFragment);
    }

    public override void ClearContext()
    {
        
    }

    public void SetValid(bool isValid)
    {
        // IsValid follows the shown state, so callers can tell which pooled slots hold an item
        // without reading the GameObject.
        gameObject.SetActive(isValid);
        IsValid = isValid;
    }
}
