/*
 * Represents one clickable item tile. SetItemInfo and SetLock store the type, id and lock flag
 * that the click event later reports, while SetIconSprite and SetIconName fill the display. Awake
 * routes NGUI click, press and drag on one button to three callbacks, and each Reg method discards
 * whatever was registered before it and installs the new callback.
 */
using System;
using Quaterex.ProjectM.Core;
using UnityEngine;
using Quaterex.ProjectM.Config;

public class BookItemUIController : UIControllerBase
{

    [UnityEngine.HideInInspector]
    public event System.Action<ItemType, int, bool> eventOnItemSpriteClick;

    [UnityEngine.HideInInspector]
    public ItemType ItemType;

    [UnityEngine.HideInInspector]
    public int ItemId;

    /// <summary>
    /// Kept in step with the lock display by SetLock and reported with each click, so a subscriber
    /// can react differently to locked items.
    /// </summary>
    [UnityEngine.HideInInspector]
    public bool IsLocked;

    [AutoBind]
    public UISprite IconSprite;

    [AutoBind]
    public UILabel IconNameLabel;

    [AutoBind]
    public GameObject LockBG;

    [AutoBind]
    public UIButton Button;

    [UnityEngine.HideInInspector]
    private System.Action<GameObject, bool> onSpriteButtonPress;

    [UnityEngine.HideInInspector]
    private System.Action<GameObject, Vector2> onSpriteButtonDrag;

    private void Awake()
    {
        // All three listeners sit on the same button, so a single touch can produce press, drag
        // and click callbacks.
        UIEventListener.Get(this.Button.gameObject).onClick += OnSpriteButtonClick;
        UIEventListener.Get(this.Button.gameObject).onPress += OnSpriteButtonPress;
        UIEventListener.Get(this.Button.gameObject).onDrag += OnSpriteButtonDrag;
    }

    public override void ClearContext()
    {
        // Only the click event is cleared; press and drag callbacks registered earlier stay in
        // place.
        this.eventOnItemSpriteClick = null;
    }

    public void SetItemInfo(ItemType type, int itemId)
    {
        this.ItemType = type;
        this.ItemId = itemId;
    }

    public void SetIconSprite(SpriteInfo sprite)
    {
        // A null sprite clears the atlas so that nothing is drawn; spriteName keeps its previous
        // value.
        if (sprite != null)
        {
            this.IconSprite.atlas = sprite.atlas;
            this.IconSprite.spriteName = sprite.spriteName;
        }
        else
        {
            this.IconSprite.atlas = null;
        }
    }

    public void SetIconName(string name)
    {
        this.IconNameLabel.text = name;
    }

    public void SetLock(bool isLocked)
    {
        // Locking hides the name and shows the lock background, and unlocking does the reverse.
        this.IconNameLabel.gameObject.SetActive(!isLocked);
        this.LockBG.SetActive(isLocked);
        this.IsLocked = isLocked;
    }

    public void RegSpriteClickEvent(System.Action<ItemType, int, bool> onClick)
    {
        // Clearing first makes this a replace rather than an add, so repeated registration does
        // not stack handlers.
        this.eventOnItemSpriteClick = null;
        this.eventOnItemSpriteClick += onClick;
    }

    public void RegSpriteDragEvent(System.Action<GameObject, Vector2> onDrag)
    {
        this.onSpriteButtonDrag = null;
        this.onSpriteButtonDrag += onDrag;
    }

    public void RegSpritePressEvent(System.Action<GameObject, bool> onPress)
    {
        this.onSpriteButtonPress = null;
        this.onSpriteButtonPress += onPress;
    }

    private void OnSpriteButtonClick(GameObject go)
    {
        if (this.eventOnItemSpriteClick != null)
        {
            // Reports the values last set by SetItemInfo and SetLock; before those calls run, the
            // fields hold their defaults.
            this.eventOnItemSpriteClick(this.ItemType, this.ItemId, this.IsLocked);
        }
    }

    private void OnSpriteButtonPress(GameObject go, bool isDown)
    {
        if (this.onSpriteButtonPress != null)
        {
            this.onSpriteButtonPress(go, isDown);
        }
    }

    private void OnSpriteButtonDrag(GameObject go, Vector2 vec)
    {
        if (this.onSpriteButtonDrag != null)
        {
            this.onSpriteButtonDrag(go, vec);
        }
    }
}
