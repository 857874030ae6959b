/*
 * Builds the passive skill list in a scroll view by cloning a template row once per skill and
 * stacking the clones downward, and fills the card's level, experience, profession, sub-star,
 * overfly and evolution labels. UpdatePassiveSkills destroys the previous clones, creates and
 * fills new ones, shows a bottom board for short lists and resets the scroll position on a later
 * update. The template is switched on only while cloning and stays hidden afterwards.
 */
using Quaterex.ProjectM.ClientLogicData;
using Quaterex.ProjectM.Core;
using System;
using System.Collections.Generic;
using UnityEngine;

public class CardInfoUIPassiveSkillSubController : UIControllerBase {
    /// <summary>
    /// Rows created by the last UpdatePassiveSkills; they are destroyed and replaced on the next
    /// update.
    /// </summary>
    private List<CardInfoUIPassiveSkillItemController> passiveSkillItemList = new List<CardInfoUIPassiveSkillItemController>();
    
    //-----------------------------------attr------------------------------
    [AutoBindAttribute ("PassiveSkillRoot")]
    public GameObject root;
    [AutoBindAttribute ("PassiveSkillScrollView")]
    public UIScrollView passiveSkillScrollView;
    [AutoBindAttribute ("ScrollViewBottomBoard")]
    public GameObject scrollViewBottomBoard;
    [AutoBindAttribute ("SkillFrameSource")]
    public GameObject passiveSkillItemSource;
    [AutoBindAttribute ("LVValueLabel")]
    public UILabel levelLabel;
    [AutoBindAttribute ("ExpBarFore")]
    public UIProgressBar cardExpProgressBar;
    [AutoBindAttribute ("ProfessionValueLabel")]
    public UILabel cardProfessionLabel;
    [AutoBindAttribute ("SubStarValueLabel")]
    public UILabel cardSubStarLabel;
    [AutoBindAttribute ("OverflyValueLabel")]
    public UILabel overflyLabel;
    [AutoBindAttribute ("EvolutionValueLabel")]
    public UILabel evolutionValueLabel;

    /// <summary>
    /// When fewer rows than this exist, the scroll view's bottom board is shown.
    /// </summary>
    public int minScrollViewItemCount;
    /// <summary>
    /// Vertical gap in local units added to the template frame's height to get the row pitch.
    /// </summary>
    public int distanceBetweenItems;


    //-----------------------------------method-----------------------------
    private void Awake()
    {
    }


    public override void ClearContext()
    {
        foreach (CardInfoUIPassiveSkillItemController item in this.passiveSkillItemList)
        {
            item.ClearContext();
        }
    }

    public void UpdatePassiveSkills(List<CardPassiveSkillDataEntry> passiveSkillList, Dictionary<int, SpriteInfo> passiveSkillIcons, int evolutionLevel)
    {
        // The template is activated so its clones start out active; it is switched off again at
        // the end.
        this.passiveSkillItemSource.SetActive(true);
        foreach (CardInfoUIPassiveSkillItemController item in this.passiveSkillItemList)
        {
            // Destroy takes effect at the end of the frame, while the list is cleared right away.
            UnityEngine.Object.Destroy(item.gameObject);
        }
        this.passiveSkillItemList.Clear();

        // Row pitch example: frame height 100 and distance 10 give 110, so row i sits at the
        // template's y minus 110 times i.
        int li = this.passiveSkillItemSource.GetComponent<CardInfoUIPassiveSkillItemController>().skillFrame.height + this.distanceBetweenItems;
        for (int i = 0; i < passiveSkillList.Count; i++)
        {
            GameObject go = UnityEngine.Object.Instantiate(this.passiveSkillItemSource) as GameObject;
            go.transform.parent = this.passiveSkillItemSource.transform.parent;
            go.transform.localPosition = new Vector3
            {
                x = this.passiveSkillItemSource.transform.localPosition.x,
                y = this.passiveSkillItemSource.transform.localPosition.y - li * i,
                z = this.passiveSkillItemSource.transform.localPosition.z
            };
            go.transform.localScale = Vector3.one;
            CardInfoUIPassiveSkillItemController ctrl = go.GetComponent<CardInfoUIPassiveSkillItemController>();
            // The dictionary indexer throws KeyNotFoundException if no icon exists for a skill's
            // skillId.
            this.SetPassiveSkillItemInfo(ctrl, passiveSkillIcons[passiveSkillList[i].skillId], evolutionLevel, passiveSkillList[i].skillName, passiveSkillList[i].skilldescription, passiveSkillList[i].unlockEvolution);
            this.passiveSkillItemList.Add(ctrl);
        }
        if (this.passiveSkillItemList.Count < this.minScrollViewItemCount)
        {
            this.scrollViewBottomBoard.SetActive(true);
        }
        else
        {
            this.scrollViewBottomBoard.SetActive(false);
        }
        // ResetPosition runs on a later update, after the new rows are in the hierarchy, so the
        // scroll view measures the current list.
        base.ExcuteNextUpdate(delegate
        {
            this.passiveSkillScrollView.ResetPosition();
        }, 1uL);
        this.passiveSkillItemSource.SetActive(false);
    }

    private void SetPassiveSkillItemInfo(CardInfoUIPassiveSkillItemController ctrl, SpriteInfo sprite, int evolutionLevel, string name = null, string desc = null, int? evolutionCond = null)
    {
        // A skill is locked only when it has a condition above the current evolution: condition 3
        // at level 2 is locked, at level 3 it is not.
        bool isLocked = evolutionCond != null && evolutionLevel < evolutionCond;
        ctrl.SetSkillIconInfo(sprite);
        if (name != null)
        {
            ctrl.SetSkillNameInfo(name, isLocked);
        }
        if (desc != null)
        {
            ctrl.SetSkillDescriptionInfo(desc);
        }
        if (evolutionCond != null)
        {
            ctrl.SetUnlockConditionInfo((int)evolutionCond, isLocked);
        }
    }

    /// <summary>
    /// Show and Hide toggle the bound root object, not this component's own GameObject.
    /// </summary>
    public void Show()
    {
        root.SetActive(true);
    }

    public void Hide()
    {
        root.SetActive(false);
    }

    public void SetLevel(int level)
    {
        this.levelLabel.text = level.ToString();
    }

    public void SetCardExp(int cur, int max)
    {
        // Float division keeps the fraction, e.g. 50 of 200 gives 0.25; a max of 0 yields infinity
        // or NaN.
        this.cardExpProgressBar.value = (float)cur / (float)max;
    }

    public void SetCardProfessionInfo(string profession)
    {
        this.cardProfessionLabel.text = profession;
    }

    public void SetCardSubStarInfo(int subStar)
    {
        this.cardSubStarLabel.text = subStar.ToString();
    }
    public void SetOverflyValue(int overflyValue)
    {
        // Example: 5 shows as "+5".
        this.overflyLabel.text = "+" + overflyValue.ToString();
    }
    public void SetEvolutionValue(int value)
    {
        this.evolutionValueLabel.text = "+" + value.ToString();
    }
}
