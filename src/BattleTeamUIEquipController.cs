/*
 * Shows one equipment slot. SetEquip stores the subtype and the equipment record, then displays
 * either an empty background or the equipment's sprite, name and level. Awake wires NGUI clicks on
 * the background and on the sprite to two events that pass this slot to subscribers, and
 * ClearContext removes those subscribers.
 */
using System;
using Quaterex.ProjectM.Core;
using UnityEngine;
using Quaterex.ProjectM.Config;
using Quaterex.ProjectM.ClientLogicData;

public class BattleTeamUIEquipController : UIControllerBase
{
    /// <summary>
    /// Set by SetEquip and null when the slot is empty; handlers of the click events can read it
    /// back from the slot they receive.
    /// </summary>
    [UnityEngine.HideInInspector]
    public ClientEquipInfo EquipInfo
    {
        get;
        private set;
    }

    [UnityEngine.HideInInspector]
    public EquipSubType EquipType
    {
        get;
        private set;
    }

    [UnityEngine.HideInInspector]
    public event System.Action<BattleTeamUIEquipController> EventOnEquipmentSpriteClick;

    [UnityEngine.HideInInspector]
    public event System.Action<BattleTeamUIEquipController> EventOnBackGroundClick;

    [AutoBind]
    public UISprite BackGround;

    [AutoBind]
    public UISprite EquipmentSprite;

    [AutoBind]
    public UILabel NameLabel;

    [AutoBind]
    public UILabel LevelValueLabel;

    private void Awake()
    {
        UIEventListener.Get(BackGround.gameObject).onClick += this.OnBackGroundClick;
        UIEventListener.Get(EquipmentSprite.gameObject).onClick += this.OnEquipmentSpriteClick;
    }

    public override void ClearContext()
    {
        this.EventOnBackGroundClick = null;
        this.EventOnEquipmentSpriteClick = null;
    }

    public void SetEquip(EquipSubType equipType, ClientEquipInfo equipInfo, SpriteInfo sprite)
    {
        this.EquipType = equipType;
        this.EquipInfo = equipInfo;
        // A null equipInfo means an empty slot: only the background is shown, the sprite atlas and
        // both labels are cleared, and sprite is never read, so it may be null in this case.
        // Otherwise sprite must be non-null, and an EnhanceLevel of 7 is shown as "LV.7".
        if (equipInfo == null)
        {
            this.BackGround.gameObject.SetActive(true);
            this.EquipmentSprite.gameObject.SetActive(false);
            this.EquipmentSprite.atlas = null;
            this.NameLabel.text = string.Empty;
            this.LevelValueLabel.text = string.Empty;
        }
        else
        {
            this.BackGround.gameObject.SetActive(false);
            this.EquipmentSprite.gameObject.SetActive(true);
            this.EquipmentSprite.atlas = sprite.atlas;
            this.EquipmentSprite.spriteName = sprite.spriteName;
            this.NameLabel.text = this.EquipInfo.ConfEquipInfo.Name;
            this.LevelValueLabel.text = string.Format("LV.{0}", this.EquipInfo.EnhanceLevel);
        }
    }

    private void OnEquipmentSpriteClick(GameObject go)
    {
        if (this.EventOnEquipmentSpriteClick != null)
        {
            // Passes this so that a parent listening to several slots knows which one was clicked.
            this.EventOnEquipmentSpriteClick(this);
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
