/*
 * Shows one gongfu slot. SetGongfu stores its index and gongfu record, then displays either an
 * empty background or the gongfu's sprite, name and level. Awake wires NGUI clicks on the
 * background and on the sprite to two events that pass this slot to subscribers, and ClearContext
 * removes those subscribers.
 */
using System;
using Quaterex.ProjectM.Core;
using UnityEngine;
using Quaterex.ProjectM.Config;
using Quaterex.ProjectM.ClientLogicData;

public class BattleTeamUIGongfuController : UIControllerBase
{
    /// <summary>
    /// Holds the index given to the last SetGongfu call, which lets a click handler tell the three
    /// slots apart.
    /// </summary>
    [UnityEngine.HideInInspector]
    public int Index
    {
        get;
        private set;
    }

    [UnityEngine.HideInInspector]
    public ClientKongfuInfo KongfuInfo
    {
        get;
        private set;
    }

    [UnityEngine.HideInInspector]
    public event System.Action<BattleTeamUIGongfuController> EventOnGonfuSpriteClick;

    [UnityEngine.HideInInspector]
    public event System.Action<BattleTeamUIGongfuController> EventOnBackGroundClick;

    [AutoBind]
    public UISprite BackGround;

    [AutoBind]
    public UISprite GongfuSprite;

    [AutoBind]
    public UILabel NameLabel;

    [AutoBind]
    public UILabel LevelValueLabel;

    private void Awake()
    {
        UIEventListener.Get(BackGround.gameObject).onClick += this.OnBackGroundClick;
        UIEventListener.Get(GongfuSprite.gameObject).onClick += this.OnGonfuSpriteClick;
    }

    public override void ClearContext()
    {
        this.EventOnBackGroundClick = null;
        this.EventOnGonfuSpriteClick = null;
    }

    public void SetGongfu(int index, ClientKongfuInfo kongfuInfo, SpriteInfo sprite)
    {
        this.Index = index;
        this.KongfuInfo = kongfuInfo;
        // A null kongfuInfo means an empty slot: the background is shown, the atlas and labels are
        // cleared, and sprite is not read, so it may be null. Otherwise sprite must be non-null,
        // and an EnhanceLevel of 4 is shown as "LV.4".
        if (kongfuInfo == null)
        {
            this.BackGround.gameObject.SetActive(true);
            this.GongfuSprite.gameObject.SetActive(false);
            this.GongfuSprite.atlas = null;
            this.NameLabel.text = string.Empty;
            this.LevelValueLabel.text = string.Empty;
        }
        else
        {
            this.BackGround.gameObject.SetActive(false);
            this.GongfuSprite.gameObject.SetActive(true);
            this.GongfuSprite.atlas = sprite.atlas;
            this.GongfuSprite.spriteName = sprite.spriteName;
            this.NameLabel.text = kongfuInfo.ConfKongfuInfo.Name;
            this.LevelValueLabel.text = string.Format("LV.{0}", kongfuInfo.EnhanceLevel);
        }
    }

    private void OnGonfuSpriteClick(GameObject go)
    {
        if (this.EventOnGonfuSpriteClick != null)
        {
            // Passes this so that the subscriber receives the slot together with its Index and
            // KongfuInfo.
            this.EventOnGonfuSpriteClick(this);
        }
    }

    private void OnBackGroundClick(GameObject go)
    {
        if (this.EventOnBackGroundClick != null)
        {
            this.EventOnBackGroundClick(this);
        }
    }
}
