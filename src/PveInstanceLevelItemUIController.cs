using System;
using Quaterex.ProjectM.Core;
using UnityEngine;

/// <summary>
/// The controller of a Pve Instance Level item UI.
/// </summary>
public class PveInstanceLevelItemUIController : UIControllerBase
{
    /// <summary>
    /// The event of level click.
    /// </summary>
    [HideInInspector]
    public Action<int> EventOnLevelClick;

    /// <summary>
    /// The scene id.
    /// </summary>
    public int LevelId = 0;

    #region Auto Bind

    /// <summary>
    /// The button if is a Golden Level.
    /// </summary>
    [AutoBind]
    public GameObject GoldenBoard;
    /// <summary>
    /// The lock if level is locked.
    /// </summary>
    [AutoBind]
    public GameObject Lock;
    /// <summary>
    /// The name of the level.
    /// </summary>
    [AutoBind]
    public UILabel Name;
    /// <summary>
    /// The button if is a normal Level.
    /// </summary>
    [AutoBind]
    public GameObject NormalBoard;
    /// <summary>
    /// The picture the level.
    /// </summary>
    [AutoBind]
    public UISprite Picture;
    /// <summary>
    /// 0-star.
    /// </summary>
    [AutoBind]
    public GameObject Star0;
    /// <summary>
    /// 1-star.
    /// </summary>
    [AutoBind]
    public GameObject Star1;
    /// <summary>
    /// 2-star.
    /// </summary>
    [AutoBind]
    public GameObject Star2;
    /// <summary>
    /// The status of if a level reach the max count of challenge in a day.
    /// </summary>
    [AutoBind]
    public UILabel Status;
    /// <summary>
    /// The selected.
    /// </summary>
    [AutoBind]
    public GameObject Selected;

    /// <summary>
    /// The content root.
    /// </summary>
    [AutoBind]
    public TweenScale ContentRoot;

    /// <summary>
    /// The red point position.
    /// </summary>
    [AutoBind]
    public GameObject NewSignPosition;

    #endregion

    void Awake()
    {
        // Assigning with = rather than += replaces any click handler already on this object, so
        // one click raises only one level event.
        UIEventListener.Get(gameObject).onClick = OnLevelClick;

        // The pop-up scale tween stays off until SetSelected starts it; otherwise it would play
        // once as soon as the item spawns.
        ContentRoot.enabled = false;
    }

    public override void ClearContext()
    {
        EventOnLevelClick = null;
    }

    /// <summary>
    /// Sets the boss level.
    /// </summary>
    /// <param name="isBossLevel">if set to <c>true</c> [is boss level].</param>
    public void SetBossLevel(bool isBossLevel)
    {
        GoldenBoard.SetActive(isBossLevel);
        NormalBoard.SetActive(!isBossLevel);
    }

    /// <summary>
    /// Sets the locked.
    /// </summary>
    /// <param name="isLocked">if set to <c>true</c> [is locked].</param>
    public void SetLocked(bool isLocked)
    {
        Lock.SetActive(isLocked);
        // A locked level keeps its picture but dims it to a quarter of its brightness. The colour
        // has no alpha argument, so alpha becomes 1.
        Picture.color = isLocked ? new Color(0.25f, 0.25f, 0.25f) : Color.white;
    }

    /// <summary>
    /// Sets the name.
    /// </summary>
    /// <param name="name">The name of the level.</param>
    public void SetName(string name)
    {
        Name.text = name;
    }

    #region Star Setting

    /// <summary>
    /// Sets the star count.
    /// </summary>
    /// <param name="count">Count.[0-3]</param>
    public void SetStarCount(int count)
    {
        // Only 0 to 3 change the stars. A count outside that range leaves the previous stars
        // showing, so a reused item can keep stale stars.
        switch (count)
        {
            case 3:
                Star2.SetActive(true);
                Star1.SetActive(true);
                Star0.SetActive(true);
                break;
            case 2:
                Star2.SetActive(false);
                Star1.SetActive(true);
                Star0.SetActive(true);
                break;
            case 1:
                Star2.SetActive(false);
                Star1.SetActive(false);
                Star0.SetActive(true);
                break;
            case 0:
                Star2.SetActive(false);
                Star1.SetActive(false);
                Star0.SetActive(false);
                break;
        }
    }

    #endregion

    /// <summary>
    /// Sets the challenge count.
    /// </summary>
    /// <param name="curr">Curr.</param>
    /// <param name="max">Max.</param>
    /// <param name="isEssenceLevel">If set to <c>true</c> is essence level.</param>
    /// <param name="isLocked">If set to <c>true</c> is locked.</param>
    public void SetChallengeCount(int curr, int max, bool isEssenceLevel, bool isLocked)
    {
        if (isEssenceLevel && !isLocked)
        {
            // Shows attempts left, not attempts used. For example, curr 1 and max 3 give "2/3". A
            // curr above max gives a negative number.
            Status.text = string.Format("{0}/{1}", max - curr, max);
        }
        else
        {
            Status.text = string.Empty;
        }
    }

    /// <summary>
    /// Sets the picture.
    /// </summary>
    /// <param name="spriteInfo">Sprite info.</param>
    public void SetPicture(SpriteInfo spriteInfo)
    {
        Picture.atlas = spriteInfo.atlas;
        Picture.spriteName = spriteInfo.spriteName;
    }

    /// <summary>
    /// Sets the selected.
    /// </summary>
    /// <param name="selected">if set to <c>true</c> [selected].</param>
    /// <param name="needEffect">If set to <c>true</c> need effect.</param>
    /// <param name="onEffectFinished">Pop up effect finished.</param>
    public void SetSelected(bool selected, bool needEffect = true, EventDelegate.Callback onEffectFinished = null)
    {
        Selected.SetActive(selected);

        // Deselecting only hides the highlight; a pop-up that is already running goes on to
        // finish.
        if (selected && needEffect)
        {
            ContentRoot.ResetToBeginning();
            ContentRoot.enabled = true;

            if (onEffectFinished != null)
            {
                // A finished callback is added only when one is passed. When it is null, a
                // callback set by an earlier call stays on the tween.
                ContentRoot.SetOnFinished(() => onEffectFinished());
            }
        }
    }

    /// <summary>
    /// Sets the new signed.
    /// </summary>
    /// <param name="newSignObj">New sign object.</param>
    /// <param name="depth">Depth.</param>
    public void SetNewSigned(GameObject newSignObj, int depth)
    {
        //设置父节点 方向 大小 位置 角度
        newSignObj.transform.parent = NewSignPosition.transform.parent;
        newSignObj.transform.localScale = NewSignPosition.transform.localScale;
        newSignObj.transform.localPosition = NewSignPosition.transform.localPosition;
        newSignObj.transform.localRotation = NewSignPosition.transform.localRotation;
        // The new-sign object must have a UISprite. Its depth is set from the caller so it draws
        // above this item's widgets.
        newSignObj.GetComponent<UISprite>().depth = depth;

        newSignObj.SetActive(true);
    }

    private void OnLevelClick(GameObject go)
    {
        if (EventOnLevelClick != null)
        {
            EventOnLevelClick(LevelId);
        }
    }
}
