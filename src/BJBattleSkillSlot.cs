/*
 * Animates a slot-style sprite that cycles through skill ball icons until it is told where to
 * stop. InitWithSkillTypes builds the icon list from a bit mask, StartSlot turns on the per-frame
 * cycling in Update, and Stop shows the final icon and raises SlotStopEvent.
 */
using System.Collections.Generic;
using Quaterex.ProjectM.Core;
using UnityEngine;

public class BJBattleSkillSlot : MonoBehaviour
{
    public delegate void SlotStopHandler();

    public event SlotStopHandler SlotStopEvent;

    private UISprite mSprite;
    private List<string> mIconList;
    private bool mSlotStarted;
    private float mCounter;
    private int mCurrentIndex;

    public float shiftTime = 0.1f;

    public List<string> IconList
    {
        get
        {
            if (null == mIconList)
            {
                mIconList = new List<string>(6);
            }
            return mIconList;
        }
    }

    public UISprite SlotSprite
    {
        get
        {
            if (null == mSprite)
            {
                mSprite = GetComponent<UISprite>();
            }
            return mSprite;
        }
    }

    /// <summary>
    /// Each set bit adds one icon, checked in the order 4, 1, 2, 8, and one fixed icon is always
    /// appended before Shuffle is called; types 5 gives three entries. Because of that fixed entry
    /// the list is never empty when Update reads it.
    /// </summary>
    public void InitWithSkillTypes(int types)
    {
        IconList.Clear();
        if ((types & 4) > 0)
        {
            IconList.Add(ClientDefine.GetSkillBallIconWithSkillBallType(4));
        }
        
        if ((types & 1) > 0)
        {
            IconList.Add(ClientDefine.GetSkillBallIconWithSkillBallType(1));
        }
        if ((types & 2) > 0)
        {
            IconList.Add(ClientDefine.GetSkillBallIconWithSkillBallType(2));
        }
        if ((types & 8) > 0) 
        {
            IconList.Add(ClientDefine.GetSkillBallIconWithSkillBallType(8));
        }

        IconList.Add("ICON0002-0");

        IconList.Shuffle();
    }

    /// <summary>
    /// Must follow InitWithSkillTypes because Update reads mIconList directly; the index is not
    /// reset, so cycling resumes after the last icon shown.
    /// </summary>
    public void StartSlot()
    {
        mSlotStarted = true;
        mCounter = 0;
    }

    public void Stop(int _stopSkillPoint)
    {
        // The final icon is set and listeners are notified before cycling is switched off.
        SlotSprite.spriteName = ClientDefine.GetSkillBallIconWithSkillBallType(_stopSkillPoint);
        if (null != SlotStopEvent)
        {
            SlotStopEvent();
        }
        mSlotStarted = false;
    }

    public void ReachTheEndPage()
    {
        
    }

    void Awake()
    {
    }

	// Update is called once per frame
	void Update () 
    {
        if (!mSlotStarted) 
        {
            return;
        }

        mCounter += Time.deltaTime;

        if (mCounter > shiftTime)
        {
            // Subtracting keeps the overshoot: with shiftTime 0.1, a frame ending at 0.25 shows
            // one icon and carries 0.15, so at most one icon advances per frame.
            mCounter -= shiftTime;
            if (mCurrentIndex >= mIconList.Count)
            {
                mCurrentIndex = 0;
            }
            SlotSprite.spriteName = mIconList[mCurrentIndex++];
            if (mCurrentIndex == mIconList.Count)
            {
                mCurrentIndex = 0;
            }
        }
	}
}
