/*
 * A selectable event tile in the PVE event list. It shows either its unlocked or its locked object
 * and forwards clicks on either one to eventOnPVEEventItemClick, passing itself. The TweenScale on
 * its own GameObject drives the selection effect, and the selected sprite appears when that tween
 * finishes. The tile can also take a shared arrow object and retarget that arrow's TweenPosition
 * so it moves at the tile's ArrowPosition.
 */
using System;
using Quaterex.ProjectM.Config;
using UnityEngine;

public class PVEEventItemController : UIControllerBase
{
    /// <summary>
    /// Raised with this item when either state object is clicked, so clicks arrive whether or not
    /// the item is locked.
    /// </summary>
    [HideInInspector]
    public event Action<PVEEventItemController> eventOnPVEEventItemClick;

    [AutoBind]
    public GameObject ArrowPosition;
    [AutoBind]
    public GameObject unlockObj;
    [AutoBind]
    public GameObject lockObj;
    [AutoBind]
    public UISprite selectedSprite;
    [AutoBind]
    public UISprite mainSprite;

    [HideInInspector]
    public UIFunctionType PVEEventType { get; set; }

    /// <summary>
    /// Mirrors the last SetItemLockState call.
    /// </summary>
    [HideInInspector]
    public bool IsLocked;

    void Awake()
    {
        UIEventListener.Get(unlockObj).onClick += OnPVEEventItemClick;
        UIEventListener.Get(lockObj).onClick += OnPVEEventItemClick;
        selectedSprite.gameObject.SetActive(false);
    }

    public override void ClearContext()
    {
        eventOnPVEEventItemClick = null;
    }

    public int GetItemWidth()
    {
        return mainSprite.width;
    }

    public void SetItemLockState(bool isLocked)
    {
        if (isLocked)
        {
            unlockObj.SetActive(false);
            lockObj.SetActive(true);
        }
        else
        {
            unlockObj.SetActive(true);
            lockObj.SetActive(false);
        }

        IsLocked = isLocked;
    }

    public void SetSelectedState(bool isSelected)
    {
        // Selecting replays the scale tween from its start and reveals the selected sprite when it
        // ends. Deselecting hides the sprite and stops the tween where it is.
        TweenScale tweener = gameObject.GetComponent<TweenScale>();
        if (isSelected)
        {
            tweener.SetOnFinished(ShowSelectedSprite);
            tweener.ResetToBeginning();
            tweener.enabled = true;
        }
        else
        {
            selectedSprite.gameObject.SetActive(false);
            tweener.enabled = false;
        }
    }

    protected void ShowSelectedSprite()
    {
        selectedSprite.gameObject.SetActive(true);
    }

    public void StartItemSelectEffect(Action onClick)
    {
        // Replays the scale tween; onClick, if given, runs when it finishes. With null, whatever
        // finish callback was set earlier stays in place.
        TweenScale tweener = gameObject.GetComponent<TweenScale>();
        if (onClick != null)
        {
            tweener.SetOnFinished(
                new EventDelegate(
                    delegate()
                        {
                            onClick();
                        }
                )
            );
        }

        tweener.ResetToBeginning();
        tweener.enabled = true;
    }

    public void SetArrowGameObject(GameObject arrow)
    {
        // Reparents the arrow under this item and places it at ArrowPosition.
        arrow.transform.parent        = transform;
        arrow.transform.localPosition = ArrowPosition.transform.localPosition;
        arrow.transform.localScale    = Vector3.one;

        TweenPosition tweener = arrow.GetComponent<TweenPosition>();
        // Keeps the tween's travel vector and moves its start to the new spot. From (0,0,0) to
        // (0,10,0), placed at (50,80,0), becomes from (50,80,0) to (50,90,0).
        Vector3       tmpPos  = tweener.to - tweener.from;
        tweener.from = arrow.transform.localPosition;
        tweener.to   = arrow.transform.localPosition + tmpPos;
        arrow.SetActive(true);
    }

    private void OnPVEEventItemClick(GameObject go)
    {
        if (eventOnPVEEventItemClick != null)
        {
            eventOnPVEEventItemClick(this);
        }
    }
}
