using System;


using UnityEngine;

using Quaterex.ProjectM.ClientLogicData;

/// <summary>
/// The controller of a pve instance item UI.
/// </summary>
public class PveInstanceItemUIController : UIControllerBase
{
    /// <summary>
    /// Gets the index of the item.
    /// 
    /// </summary>
    /// <value>The index.</value>
    public int Index { get; private set; }

    #region Prefab Autobind

    [AutoBind]
    public GameObject ArrowPosition;

    #region Chapter

    /// <summary>
    /// The chapter sprite.
    /// </summary>
    [AutoBind]
    public UISprite ChapterSprite;

    /// <summary>
    /// The chapter sprite lock.
    /// </summary>
    [AutoBind]
    public UISprite ChapterSpriteLock;

    #endregion

    #region Bonus_Bubble

    /// <summary>
    /// The bonus bubble.
    /// </summary>
    [AutoBind]
    public GameObject Bubble;

    /// <summary>
    /// The grade01.
    /// </summary>
    [AutoBind]
    public GameObject Grade01;

    /// <summary>
    /// The grade02.
    /// </summary>
    [AutoBind]
    public GameObject Grade02;

    #endregion

    /// <summary>
    /// The lock.
    /// </summary>
    [AutoBind]
    public UISprite Lock;
    /// <summary>
    /// The star.
    /// </summary>
    [AutoBind]
    public UISprite StarSprite;

    /// <summary>
    /// The name label.
    /// </summary>
    [AutoBind]
    public UILabel NameLabel;

    /// <summary>
    /// The star number label.
    /// </summary>
    [AutoBind]
    public UILabel StarNumLabel;

    /// <summary>
    /// The new sign position.
    /// </summary>
    [AutoBind]
    public GameObject New;

    #endregion

    /// <summary>
    /// All buttons in scrollable view.
    /// </summary>
    public UIWidget[] ChapterButtons;

    /// <summary>
    /// The scroll bar position value.
    /// 
    /// The value of certain scroll bar position. Range from 0f to 1f.
    /// Horizontal view: 1f -- left, 0 -- right....
    /// Vertical view: 0f -- top, 1f -- bottom...
    /// </summary>
    public float ScrollBarPosValue;

    /// <summary>
    /// The scroll view movement.
    /// 
    /// The adjust distance of some buttons for certain scroll view movement.
    /// </summary>
    public int ScrollViewMovement;

    /// <summary>
    /// Each chapter button forwards its click with this item's Index, not the button's own
    /// position, so every button in ChapterButtons reports the same value.
    /// </summary>
    void Awake()
    {
        foreach (UIWidget button in ChapterButtons)
        {
            UIEventListener.Get(button.gameObject).onClick += OnPveInstanceSpriteClick;
        }
    }

    /// <summary>
    /// Dropping the click callback stops a reused item from calling into a screen that has already
    /// released it; the button listeners added in Awake stay attached.
    /// </summary>
    public override void ClearContext()
    {
        onPveInstanceSpriteClick = null;
    }

    /// <summary>
    /// Sets the pve instance info.
    /// </summary>
    /// <param name="info">Info.</param>
    public void SetPveInstanceInfo(ClientPveInstanceInfo info)
    {
        // The info is stored before any widget is touched, so PveInstanceInfo already holds the
        // new value even if a later step throws.
        PveInstanceInfo = info;

        NameLabel.text = info.InstanceName;
        if (info.IsLock)
        {
            SetPveInstanceStateToLock();
        }
        else
        {
            // Stars and the completion grade are shown only when the chapter is unlocked; a locked
            // chapter hides them whatever counts the info holds.
            SetPveInstanceStateToUnlock(
                info.TotalStarNumCurr,
                info.TotalStarNumMax,
                info.IsCompleted);
        }
    }

    /// <summary>
    /// Sets the index of the item.
    /// </summary>
    /// <param name="index">Index.</param>
    public void SetItemIndex(int index)
    {
        Index = index;
    }

    /// <summary>
    /// Places the arrow game object on this item.
    /// </summary>
    /// <param name="arrow">Arrow game object.</param>
    public void SetArrowGameObject(GameObject arrow)
    {
        // Reparenting first makes the following local position and scale relative to this item, so
        // the arrow sits at ArrowPosition whichever item it came from.
        arrow.transform.parent = transform;
        arrow.transform.localPosition = ArrowPosition.transform.localPosition;
        arrow.transform.localScale = Vector3.one;
        var tweenPos = arrow.GetComponent<TweenPosition>();
        // The tween's travel vector is kept and re-based on the new spot. For example, a from of
        // (0,0) and a to of (0,10) moved to (50,20) become (50,20) to (50,30), so the bob distance
        // stays the same.
        var move = tweenPos.to - tweenPos.from;
        tweenPos.from = arrow.transform.localPosition;
        tweenPos.to = arrow.transform.localPosition + move;

        arrow.SetActive(true);
    }

    /// <summary>
    /// Sets the item selected state.
    /// </summary>
    /// <param name="isSelected">If set to <c>true</c> is selected.</param>
    public void SetItemSelectedState(bool isSelected)
    {
        var tweenScl = gameObject.GetComponent<TweenScale>();

        if (isSelected)
        {
            // The bubble appears only after the selection scale tween ends. This callback stays on
            // the tween, so a later click effect that sets its own callback replaces it.
            tweenScl.SetOnFinished(new EventDelegate(() =>
                {
                    SetBubbleActive(true);
                }));

            tweenScl.ResetToBeginning();
            tweenScl.enabled = true;
        }
        else
        {
            // Deselecting hides the bubble at once and stops the scale tween where it is, without
            // resetting the item's scale.
            SetBubbleActive(false);
            tweenScl.enabled = false;
        }
    }

    /// <summary>
    /// Starts the item clicked effect.
    /// </summary>
    /// <param name="onClick">On click event.</param>
    public void StartItemClickedEffect(
        Action onClick)
    {
        var tweenScl = gameObject.GetComponent<TweenScale>();
        // With a null onClick the previous finished callback is left on the tween, so a bubble
        // callback set on selection can still run after this effect.
        if (onClick != null)
        {
            tweenScl.SetOnFinished(new EventDelegate(() =>
                {
                    onClick();
                }));
        }

        tweenScl.ResetToBeginning();
        tweenScl.enabled = true;
    }

    /// <summary>
    /// Sets the bubble active.
    /// </summary>
    /// <param name="isActive">If set to <c>true</c> is active.</param>
    private void SetBubbleActive(bool isActive)
    {
        // Items whose prefab has no bubble skip all bubble handling. When Bubble is set, it must
        // carry both TweenPosition and TweenScale.
        if (Bubble != null)
        {
            var tweenPos = Bubble.GetComponent<TweenPosition>();
            var tweenScl = Bubble.GetComponent<TweenScale>();

            if (isActive)
            {
                // Snapping to the tween start values before showing keeps the bubble from flashing
                // at its last animated position and scale.
                Bubble.transform.localPosition = tweenPos.from;
                Bubble.transform.localScale = tweenScl.from;
                Bubble.SetActive(true);
                // The position tween is chained after the scale tween, so the bubble first grows
                // and then starts moving.
                tweenScl.SetOnFinished(new EventDelegate(() =>
                    {
                        tweenPos.ResetToBeginning();
                        tweenPos.enabled = true;
                    }));
                tweenScl.ResetToBeginning();
                tweenScl.enabled = true;
            }
            else
            {
                tweenPos.enabled = false;
                tweenScl.enabled = false;
                Bubble.SetActive(false);
            }
        }
    }

    #region PveInstance State Settings

    /// <summary>
    /// Sets the pve instance state to unlock.
    /// </summary>
    private void SetPveInstanceStateToUnlock(uint currStar, uint maxStar, bool isFinished)
    {
        ChapterSprite.gameObject.SetActive(true);
        ChapterSpriteLock.gameObject.SetActive(false);
        Lock.gameObject.SetActive(false);
        StarSprite.gameObject.SetActive(true);
        StarNumLabel.gameObject.SetActive(true);

        StarNumLabel.text = string.Format("{0}/{1}",currStar.ToString(),maxStar.ToString());

        if (isFinished)
        {
            // A finished chapter shows Grade02 only when every star is earned and Grade01
            // otherwise, so exactly one of the two is visible.
            Grade01.SetActive(currStar != maxStar);
            Grade02.SetActive(currStar == maxStar);
        }
        else
        {
            Grade01.SetActive(false);
            Grade02.SetActive(false);
        }
    }

    /// <summary>
    /// Sets the pve instance state to lock.
    /// </summary>
    private void SetPveInstanceStateToLock()
    {
        ChapterSprite.gameObject.SetActive(false);
        ChapterSpriteLock.gameObject.SetActive(true);
        Lock.gameObject.SetActive(true);
        StarSprite.gameObject.SetActive(false);
        StarNumLabel.gameObject.SetActive(false);

        Grade01.SetActive(false);
        Grade02.SetActive(false);
    }
    #endregion

    #region Pve Instance Sprite Click Event

    private Action<int> onPveInstanceSpriteClick;

    /// <summary>
    /// Sets the instance sprite click event.
    /// </summary>
    /// <param name="onClick">On click.</param>
    public void SetInstanceSpriteClickEvent(Action<int> onClick)
    {
        onPveInstanceSpriteClick = onClick;
    }

    private void OnPveInstanceSpriteClick(
        GameObject go)
    {
        if (onPveInstanceSpriteClick != null)
        {
            onPveInstanceSpriteClick(Index);
        }
    }
    #endregion

    /// <summary>
    /// Sets the new sign effect.
    /// </summary>
    /// <param name="newSignObj">New sign object.</param>
    public void SetNewSignEffect(GameObject newSignObj)
    {
        //设置父节点 方向 大小 位置 角度
        newSignObj.transform.parent = New.transform.parent;
        newSignObj.transform.localScale = New.transform.localScale;
        newSignObj.transform.localPosition = New.transform.localPosition;
        newSignObj.transform.localRotation = New.transform.localRotation;

        newSignObj.SetActive(true);
    }

    /// <summary>
    /// Gets the pve instance info.
    /// 
    /// The model of the UI.
    /// </summary>
    /// <value>The pve instance info.</value>
    public ClientPveInstanceInfo PveInstanceInfo
    {
        get;
        private set;
    }
}
