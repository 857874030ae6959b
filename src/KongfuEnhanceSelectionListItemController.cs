/*
 * A selectable kongfu entry in the enhance materials list. SetKongfu fills the icon, name and
 * enhance level and resets the mark. SetSelected keeps the isSelected flag and the selected sprite
 * in step. Taps on the icon are raised with the entry itself.
 */
using System;
using UnityEngine;
using Quaterex.ProjectM.ClientLogicData;
using Quaterex.ProjectM.Core;

/// <summary>
/// One kongfu of the enhance materials list, marked when chosen.
/// </summary>
public class KongfuEnhanceSelectionListItemController : UIControllerBase
{
    [AutoBind("KongfuSprite")] public UISprite KongfuSprite;
    [AutoBind("NameLabel")] public UILabel NameLabel;
    [AutoBind("LevelLabel")] public UILabel LevelLabel;
    [AutoBind("SelectedSprite")] public UISprite SelectedSprite;

    [HideInInspector] public ClientKongfuInfo kongfuInfo;
    /// <summary>
    /// Kept so that the entry's sprite can be handed on when the entry is picked as a material.
    /// </summary>
    [HideInInspector] public SpriteInfo kongfuSpriteInfo;
    [HideInInspector] public bool isSelected;

    public event Action<KongfuEnhanceSelectionListItemController> EventOnClick;

    private void Awake()
    {
        UIEventListener.Get(KongfuSprite.gameObject).onClick += OnClick;
    }

    public void SetKongfu(ClientKongfuInfo kongfu, SpriteInfo sprite)
    {
        kongfuInfo = kongfu;
        kongfuSpriteInfo = sprite;
        if (sprite != null)
        {
            KongfuSprite.atlas = sprite.atlas;
            KongfuSprite.spriteName = sprite.spriteName;
        }
        // kongfu must not be null, unlike the sprite.
        NameLabel.text = kongfu.ConfKongfuInfo.Name;
        LevelLabel.text = kongfu.EnhanceLevel.ToString();
        // Every new kongfu starts unselected; callers mark it afterwards if it is already chosen.
        SetSelected(false);
    }

    public void SetSelected(bool selected)
    {
        isSelected = selected;
        SelectedSprite.gameObject.SetActive(selected);
    }

    public override void ClearContext()
    {
        EventOnClick = null;
    }

    private void OnClick(GameObject go)
    {
        if (EventOnClick != null)
        {
            EventOnClick(this);
        }
    }
}
