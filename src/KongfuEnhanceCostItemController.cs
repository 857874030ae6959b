/*
 * A material slot that shows either the kongfu sprite or the empty sprite. It reports taps on the
 * kongfu sprite, passing itself, and KongfuInfo tells listeners what the slot holds.
 */
using System;
using UnityEngine;
using Quaterex.ProjectM.ClientLogicData;
using Quaterex.ProjectM.Core;

/// <summary>
/// One slot of the kongfu enhance materials; empty or holding a kongfu.
/// </summary>
public class KongfuEnhanceCostItemController : UIControllerBase
{
    [AutoBind("KongfuSprite")] public UISprite KongfuSprite;
    [AutoBind("EmptySprite")] public UISprite EmptySprite;

    /// <summary>
    /// The kongfu in the slot; null when empty.
    /// </summary>
    public ClientKongfuInfo KongfuInfo { get; private set; }

    public event Action<KongfuEnhanceCostItemController> EventOnKongfuSpriteClick;

    private void Awake()
    {
        UIEventListener.Get(KongfuSprite.gameObject).onClick += OnKongfuSpriteClick;
    }

    public void SetKongfu(ClientKongfuInfo kongfu, SpriteInfo sprite)
    {
        KongfuInfo = kongfu;
        // Exactly one of the two sprites is active, depending on whether a kongfu is given.
        KongfuSprite.gameObject.SetActive(kongfu != null);
        EmptySprite.gameObject.SetActive(kongfu == null);
        // A null sprite keeps the previous atlas and name; when the slot is emptied, the kongfu
        // sprite is hidden anyway.
        if (sprite != null)
        {
            KongfuSprite.atlas = sprite.atlas;
            KongfuSprite.spriteName = sprite.spriteName;
        }
    }

    public override void ClearContext()
    {
        EventOnKongfuSpriteClick = null;
    }

    private void OnKongfuSpriteClick(GameObject go)
    {
        if (EventOnKongfuSpriteClick != null)
        {
            EventOnKongfuSpriteClick(this);
        }
    }
}
