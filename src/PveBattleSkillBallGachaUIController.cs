using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The skill ball draw at the start of a wave: three slots spin through the team's ball types
/// until the battle gives the result, which stays shown for ResultShowTime before the UI hides.
/// </summary>
public class PveBattleSkillBallGachaUIController : UIControllerBase
{
    private const float ResultShowTime = 1f;

    [AutoBind("LabelWave")]
    public UILabel labelWave;
    [AutoBind("Slot01")]
    public BJBattleSkillSlot slot01;
    [AutoBind("Slot02")]
    public BJBattleSkillSlot slot02;
    [AutoBind("Slot03")]
    public BJBattleSkillSlot slot03;

    /// <summary>
    /// True when the UI shows, false when it hides.
    /// </summary>
    public event Action<bool> OnGachaUIShowEvent;

    public bool IsBossWave { get; private set; }

    private BJBattleSkillSlot[] Slots
    {
        get { return new BJBattleSkillSlot[] { slot01, slot02, slot03 }; }
    }

    /// <summary>
    /// possibleSkillBalls is the bitwise OR of the ball types the team can get.
    /// </summary>
    public void Init(int currWave, int waveCount, bool isBossWave, int possibleSkillBalls)
    {
        NGUITools.SetActive(gameObject, true);
        IsBossWave = isBossWave;
        labelWave.text = string.Format("{0}/{1}", currWave, waveCount);
        foreach (BJBattleSkillSlot slot in Slots)
        {
            NGUITools.SetActive(slot.gameObject, true);
            slot.InitWithSkillTypes(possibleSkillBalls);
            slot.StartSlot();
        }
        if (OnGachaUIShowEvent != null)
        {
            OnGachaUIShowEvent(true);
        }
    }

    /// <summary>
    /// One ball type per slot; a slot given 0 or less stays empty.
    /// </summary>
    public void StopSlots(int[] skillBalls)
    {
        BJBattleSkillSlot[] slots = Slots;
        for (int i = 0; i < slots.Length; ++i)
        {
            if (i < skillBalls.Length && skillBalls[i] > 0)
            {
                slots[i].Stop(skillBalls[i]);
            }
            else
            {
                NGUITools.SetActive(slots[i].gameObject, false);
            }
        }
        StartCoroutine(HideAfterResult());
    }

    private IEnumerator HideAfterResult()
    {
        yield return new WaitForSeconds(ResultShowTime);
        NGUITools.SetActive(gameObject, false);
        if (OnGachaUIShowEvent != null)
        {
            OnGachaUIShowEvent(false);
        }
    }

    public Vector3 GetSlotPosition(int index)
    {
        return Slots[index].transform.position;
    }

    public override void ClearContext()
    {
        StopAllCoroutines();
        OnGachaUIShowEvent = null;
        base.ClearContext();
    }
}
