using System;
using System.Collections.Generic;
using Quaterex.ProjectM.Core;
using UnityEngine;

using Quaterex.ProjectM.LogicData;
using Quaterex.ProjectM.ClientLogicData;



/// <summary>
/// 领取宝箱时候的提示UI Controller
/// </summary>
class PveInstanceLevelsBoxRewardUIController : UIControllerBase
{
    /// <summary>
    /// ui box type
    /// 区分使用在三个不同功能下，分别需要不同的文字提示。
    /// 
    /// 0 instance level box
    /// 1 daily task box
    /// 2 time limited gatcha reward box
    /// </summary>
    public enum BoxRewardUIType
    {
        /// <summary>
        /// The declaration order sets the values 0, 1 and 2 noted in the summary above; reordering
        /// would change what stored or passed integers mean.
        /// </summary>
        InstanceLevelBox,
        DailyTaskBonusBox,
        TimeLimitedGachaRewardBox,
    }

    /// <summary>
    /// The index of the box.
    /// </summary>
    /// 
    [HideInInspector]
    public int BoxIndex
    {
        get;
        private set;
    }
    /// <summary>
    /// The state of the box.
    /// </summary>
    [HideInInspector]
    public byte BoxState
    {
        get;
        private set;
    }
    
    // ui 用于区分弹窗的文本
    BoxRewardUIType UIType
    {
        get;
        set;
    }

    #region AutoBind

    /// <summary>
    /// The label for star number.
    /// </summary>
    [AutoBind("InstanceLevelBoxHint/StarNumberLabel")]
    public UILabel starNumberLabel;

    /// <summary>
    /// The sprite for all items.
    /// </summary>
    [AutoBind("IconSprite1")]
    public UISprite iconSprite1;
    /// <summary>
    /// The sprite for all items.
    /// </summary>
    [AutoBind("IconSprite2")]
    public UISprite iconSprite2;
    /// <summary>
    /// The sprite for all items.
    /// </summary>
    [AutoBind("IconSprite3")]
    public UISprite iconSprite3;
    /// <summary>
    /// The sprite for all items.
    /// </summary>
    [AutoBind("IconSprite4")]
    public UISprite iconSprite4;

    /// <summary>
    /// The close button.
    /// </summary>
    [AutoBind("CloseButton")]
    public UIButton closeButton;
    /// <summary>
    /// The confirm button.close the window
    /// </summary>
    [AutoBind("ConfirmButton")]
    public UIButton confirmButton;
    /// <summary>
    /// The get button.
    /// </summary>
    [AutoBind("GetButton")]
    public UIButton getButton;
    /// <summary>
    /// The already got button.
    /// </summary>
    [AutoBind("AlredyGotButton")]
    public UIButton alreadyGotButton;

    /// <summary>
    /// the instance level box hint group
    /// 副本关卡奖励相关的提示
    /// </summary>
    [AutoBind("InstanceLevelBoxHint")]
    public GameObject InstanceLevelBoxHintGroup;

    /// <summary>
    /// the daily task box hint group
    /// 每日任务奖励相关的提示
    /// </summary>
    [AutoBind("DailyTaskBoxHint")]
    public GameObject DailyTaskBoxHintGroup;

    [AutoBind("DailyTaskBoxHint/LabelNumReq")]
    public UILabel labelTaskBoxHint;

    /// <summary>
    /// the time limited gacha box hint group
    /// 限时召唤之路奖励相关的提示
    /// </summary>
    [AutoBind("TimeLimitedGachaHint")]
    public GameObject TLGHintGroup;

    [AutoBind("TimeLimitedGachaHint/LabelScoreReq")]
    public UILabel labelTLGBoxHint;
    #endregion

    #region Event
    /// <summary>
    /// The event when the close button been pressed.
    /// </summary>
    [HideInInspector]
    public event Action eventOnCloseButtonClick;
    /// <summary>
    /// The event when the confirm button been pressed.
    /// </summary>
    [HideInInspector]
    public event Action eventOnConfirmButtonClick;
    /// <summary>
    /// The event when the get button been pressed.
    /// </summary>
    [HideInInspector]
    public event Action<PveInstanceLevelsBoxRewardUIController> eventOnGetButtonClick;

    void Awake()
    {
        UIEventListener.Get(closeButton.gameObject).onClick += OnCloseButtonClick;
        UIEventListener.Get(confirmButton.gameObject).onClick += OnConfirmButtonClick;
        UIEventListener.Get(getButton.gameObject).onClick += OnGetButtonClick;
    }
    #endregion

    #region Common Methods
    /// <summary>
    /// 用于显示 副本宝箱/每日奖励宝箱/召唤之路 等等多处功能中。
    /// Sets up the infomations.
    /// </summary>
    /// <param name="boxIndex">Box index.</param>
    /// <param name="boxState">Box state.</param>
    /// <param name="uiType">default value is InstanceLevelBox</param>
    public void SetBaseInfo(
        int boxIndex,
        byte boxState,
        BoxRewardUIType uiType = BoxRewardUIType.InstanceLevelBox
        )
    {
        BoxIndex = boxIndex;
        BoxState = boxState;
        // Exactly one hint group is shown per type. SetNeedNum depends on UIType being set here,
        // so SetBaseInfo must be called before SetNeedNum.
        SetUIType(uiType);
    }

    private void SetUIType(BoxRewardUIType _type)
    {
        this.UIType = _type;

        switch (UIType)
        {
            case BoxRewardUIType.InstanceLevelBox:
                NGUITools.SetActive(InstanceLevelBoxHintGroup, true);
                NGUITools.SetActive(DailyTaskBoxHintGroup, false);
                NGUITools.SetActive(this.TLGHintGroup, false);
                break;
            case BoxRewardUIType.DailyTaskBonusBox:
                NGUITools.SetActive(InstanceLevelBoxHintGroup, false);
                NGUITools.SetActive(DailyTaskBoxHintGroup, true);
                NGUITools.SetActive(this.TLGHintGroup, false);
                break;
            case BoxRewardUIType.TimeLimitedGachaRewardBox:
                NGUITools.SetActive(InstanceLevelBoxHintGroup, false);
                NGUITools.SetActive(DailyTaskBoxHintGroup, false);
                NGUITools.SetActive(this.TLGHintGroup, true);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Sets the need number.
    /// </summary>
    /// <param name="needNum">Need number.</param>
    public void SetNeedNum(int needNum)
    {
        // Each type writes to a different label. The star count is plain text, while the other two
        // place the number between table strings, coloured red with the NGUI [FF0000]...[-]
        // markup.
        switch (UIType)
        {
            case BoxRewardUIType.InstanceLevelBox:
                // 副本宝箱
                starNumberLabel.text = needNum.ToString();
                break;
            case BoxRewardUIType.DailyTaskBonusBox:
                // 每日任务
                labelTaskBoxHint.text =
                    LogicDataHelper.ConfigDataLoader.GetStringTableInfo("DailyTaskBonusBox_NeedToFinish", string.Empty).Value
                        + "[FF0000]"
                        + needNum.ToString()
                        + "[-]"
                        + LogicDataHelper.ConfigDataLoader.GetStringTableInfo("DailyTaskBonus_GetBonus", string.Empty).Value;
                break;
            case BoxRewardUIType.TimeLimitedGachaRewardBox:
                // 限时召唤之路
                this.labelTLGBoxHint.text = 
                    LogicDataHelper.ConfigDataLoader.GetStringTableInfo("RewardBox_Get", string.Empty).Value
                        + "[FF0000]"
                        + needNum.ToString()
                        + "[-]"
                        + LogicDataHelper.ConfigDataLoader.GetStringTableInfo("RewardBox_OpenBox", string.Empty).Value;
                        
                break;
            default:
                break;
        }
        

        // 设置按钮状态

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
                //说明数据源服务器已经给过玩家数据,是已领取状态
                alreadyGotButton.gameObject.SetActive(true);
                confirmButton.gameObject.SetActive(false);
                getButton.gameObject.SetActive(false);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Updates the reward items.
    /// </summary>
    /// <param name="itemSpriteList">Item sprite list.</param>
    /// <param name="itemNumList">Item number list.</param>
    public void UpdateRewardItems(List<SpriteInfo> itemSpriteList, List<uint> itemNumList)
    {
        UISprite[] iconSprites = new UISprite[]
        {
            iconSprite1,
            iconSprite2,
            iconSprite3,
            iconSprite4
        };

        // All four icons are hidden first, so a shorter list leaves no icons from an earlier box.
        // Items beyond the fourth are not shown.
        foreach (var sprite in iconSprites)
        {
            sprite.gameObject.SetActive(false);
        }

        var count = Math.Min(iconSprites.Length, itemSpriteList.Count);
        for (var i = 0; i < count; i++)
        {
            iconSprites[i].gameObject.SetActive(true);

            if (itemSpriteList[i] != null)
            {
                iconSprites[i].atlas = itemSpriteList[i].atlas;
                iconSprites[i].spriteName = itemSpriteList[i].spriteName;   
            }
            else
            {
                iconSprites[i].atlas = null;
            }

            // itemNumList must have at least as many entries as the icons shown, and each icon
            // needs a UILabel child, including an inactive one, or this index fails.
            iconSprites[i].gameObject.GetComponentsInChildren<UILabel>(true)[0].text = itemNumList[i].ToString();
        }
    }


    #endregion

    #region Handle Event
    private void OnCloseButtonClick(GameObject go)
    {
        if (eventOnCloseButtonClick != null)
        {
            eventOnCloseButtonClick();
        }
    }

    private void OnConfirmButtonClick(GameObject go)
    {
        if (eventOnConfirmButtonClick != null)
        {
            eventOnConfirmButtonClick();
        }
    }

    private void OnGetButtonClick(GameObject go)
    {
        if (eventOnGetButtonClick != null)
        {
            // The popup passes itself so the handler can read BoxIndex and BoxState for the claim.
            eventOnGetButtonClick(this);
        }
    }
    #endregion
}
