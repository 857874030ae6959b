using System;
using UnityEngine;

/// <summary>
/// A wave's bonus flying from the fallen enemy to the bonus row; on arrival it asks for its
/// sparkle and its item, then removes itself.
/// </summary>
public class PveBattleBonusAnimationController : MonoBehaviour
{
    private const float MoveTime = 1f;

    private bool mIsBossDrop;
    private Vector3 mFrom;
    private Vector3 mTo;
    private float mTimer;
    private bool mMoving;

    public event Action<PveBattleBonusAnimationController, Vector3> OnBonusSpecialEffectEvent;
    public event Action<PveBattleBonusAnimationController, bool> OnBonusMoveEndEvent;

    public void InitBonus(bool isBossDrop, Vector3 from, Vector3 to)
    {
        mIsBossDrop = isBossDrop;
        mFrom = from;
        mTo = to;
        mTimer = 0f;
        mMoving = true;
        transform.localPosition = from;
    }

    void Update()
    {
        if (!mMoving)
        {
            return;
        }
        mTimer += Time.deltaTime;
        transform.localPosition = Vector3.Lerp(mFrom, mTo, mTimer / MoveTime);
        if (mTimer >= MoveTime)
        {
            mMoving = false;
            if (OnBonusSpecialEffectEvent != null)
            {
                OnBonusSpecialEffectEvent(this, mTo);
            }
            if (OnBonusMoveEndEvent != null)
            {
                OnBonusMoveEndEvent(this, mIsBossDrop);
            }
            Destroy(gameObject);
        }
    }
}
