/*
 * Popup that lists the rewards of one box. SetBaseInfo stores the box index and state.
 * SetNeedWinCount then shows the required win count and uses the stored state to pick which action
 * button is visible, so SetBaseInfo must come first. UpdateRewardItems fills up to four icons with
 * sprites and counts. The close, confirm and get buttons each raise an event. The already-got
 * button gets no click handler in Awake.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Quaterex.ProjectM.Core;

class KongfuOpponentSelectBoxRewardUIController : UIControllerBase
{
    #region UI Components
    [AutoBind("needWinCountLabel")]
    public UILabel needWinCountLabel;

    [AutoBind("IconSprite1")]
    public UISprite iconSprite1;

    [AutoBind("IconSprite2")]
    public UISprite iconSprite2;

    [AutoBind("IconSprite3")]
    public UISprite iconSprite3;

    [AutoBind("IconSprite4")]
    public UISprite iconSprite4;

    [AutoBind("CloseButton")]
    public UIButton closeButton;

    [AutoBind("ConfirmButton")]
    public UIButton confirmButton;

    [AutoBind("GetButton")]
    public UIButton getButton;

    [AutoBind("AlredyGotButton")]
    public UIButton alreadyGotButton;
    #endregion

    #region Public Properties
    [HideInInspector]
    public int BoxIndex { get; private set; }

    [HideInInspector]
    public byte BoxState { get; private set; }
    #endregion

    #region Events
    [HideInInspector]
    public event Action eventOnCloseButtonClick;

    [HideInInspector]
    public event Action eventOnConfirmButtonClick;

    /// <summary>
    /// Passes this controller so the handler can read BoxIndex and BoxState from the popup.
    /// </summary>
    [HideInInspector]
    public event Action<KongfuOpponentSelectBoxRewardUIController> eventOnGetButtonClick;
    #endregion

    #region Unity Event Methods

    void Awake()
    {
        UIEventListener.Get(closeButton.gameObject).onClick += OnCloseButtonClick;
        UIEventListener.Get(confirmButton.gameObject).onClick += OnConfirmButtonClick;
        UIEventListener.Get(getButton.gameObject).onClick += OnGetButtonClick;
    }
    #endregion

    #region Public Methods
    /// <summary>
    /// Must run before SetNeedWinCount, which reads BoxState to choose the buttons.
    /// </summary>
    public void SetBaseInfo(int boxIndex, byte boxState)
    {
        this.BoxIndex = boxIndex;
        this.BoxState = boxState;
    }

    /// <summary>
    /// Only needNum reaches the label. State 0 shows confirm, 1 shows get, and 2 shows already-got.
    /// Any other value leaves the three buttons as they were.
    /// </summary>
    public void SetNeedWinCount(int needNum, int hasNum)
    {
        needWinCountLabel.text = needNum.ToString();
        switch (BoxState)
        {
            case 0:
                alreadyGotButton.gameObject.SetActive(false);
                confirmButton.gameObject.SetActive(true);
                getButton.gameObject.SetActive(false);
                break;
            case 1:
                alreadyGotButton.gameObject.SetActive(false);
                confirmButton.gameObject.SetActive(false);
                getButton.gameObject.SetActive(true);
                break;
            case 2:
                alreadyGotButton.gameObject.SetActive(true);
                confirmButton.gameObject.SetActive(false);
                getButton.gameObject.SetActive(false);
                break;
            default:
                break;
        }
    }

    public void UpdateRewardItems(List<SpriteInfo> itemSpriteList, List<uint> itemNumList)
    {
        // The order here fixes the mapping: list entry 0 goes to iconSprite1, entry 1 to
        // iconSprite2, and so on.
        UISprite[] uiIconSprites = new UISprite[] { iconSprite1, iconSprite2, iconSprite3, iconSprite4 };

        //隐藏不用的道具节点
        foreach (var uiIconSprite in uiIconSprites)
        {
            uiIconSprite.gameObject.SetActive(false);
        }

        // With six items only four icons are filled. With two items, icons 3 and 4 stay hidden.
        // itemNumList needs at least count entries.
        int count = Math.Min(uiIconSprites.Length, itemSpriteList.Count);
        for (int index = 0; index < count; index ++)
        {
            uiIconSprites[index].gameObject.SetActive(true);
            if (itemSpriteList[index] != null)
            {
                uiIconSprites[index].atlas = itemSpriteList[index].atlas;
                uiIconSprites[index].spriteName = itemSpriteList[index].spriteName;
            }
            else
            {
                // A null entry still shows the icon with its atlas cleared. spriteName keeps
                // whatever an earlier call set.
                uiIconSprites[index].atlas = null;
            }
            // The count goes to the first UILabel under the icon, inactive children included. Each
            // icon therefore needs at least one label child.
            uiIconSprites[index].gameObject.GetComponentsInChildren<UILabel>(true)[0].text
                = itemNumList[index].ToString();
        }
    }

    #endregion

    #region Private Methods

    void OnCloseButtonClick(UnityEngine.GameObject go)
    {
        if (eventOnCloseButtonClick != null)
        {
            eventOnCloseButtonClick();
        }
    }

    void OnConfirmButtonClick(UnityEngine.GameObject go)
    {
        if(eventOnConfirmButtonClick != null)
        {
            eventOnConfirmButtonClick();
        }
    }

    void OnGetButtonClick(UnityEngine.GameObject go)
    {
        if (eventOnGetButtonClick != null)
        {
            eventOnGetButtonClick(this);
        }
    }
    #endregion

}
