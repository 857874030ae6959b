/*
 * Drives the evolution panel: card name, a preview of the next unlocked skill or a top-evolution
 * tip, level, fly-level and money requirements, and up to four required-item slots. Requirement
 * setters color a value red when the player's amount falls short, and blank or hide it when the
 * requirement is null. SetNeedItemsAndCards fills the slots from three parallel lists,
 * RegNeedItemButtonEvent forwards their clicks, and ClearContext empties their subscribers.
 * EvolutionSpriteEffect copies each visible slot's sprite under EvolutionEffectRoot and animates
 * the copies in two iTween stages toward EvolutionEffectTarget before destroying them.
 */
using Quaterex.ProjectM.Core;
using System;
using System.Collections.Generic;
using UnityEngine;

public class CardInfoUIEvolutionSubController : UIControllerBase
{
    [AutoBindAttribute]
    public GameObject EvolutionEffectTarget;
    [AutoBindAttribute]
    public GameObject EvolutionEffectRoot;
    private List<KeyValuePair<byte, int>> itemInfoDataList = new List<KeyValuePair<byte, int>>();

    //label
    [AutoBindAttribute ("EvolutionRoot_LabelCardName")]
    public UILabel cardNameLabel;
    //preview
    //1
    [AutoBindAttribute ("EvolutionRoot_Preview_Root1")]
    public GameObject evolutionRoot1;
    [AutoBindAttribute ("EvolutionRoot_Preview_PassiveSkillInfo")]
    public UILabel nextUnlockSkillInfo;
    [AutoBindAttribute ("EvolutionRoot_Preview_PassiveSkillSprite")]
    public UISprite nextUnlockSkillSprite;
    [AutoBindAttribute ("EvolutionRoot_Preview_PassiveSkillName")]
    public UILabel nextUnlockSkillName;

    //2
    [AutoBindAttribute ("EvolutionRoot_Preview_Root2")]
    public GameObject evolutionRoot2;
    [AutoBindAttribute ("EvolutionRoot_Preview_EvolutionTop")]
    public UILabel evolutionTopTipsLabel;

    //detail info
    [AutoBindAttribute ("EvolutionRoot_DetailInfo_LabelNeedLevelValue")]
    public UILabel needLevelValueLabel;
    [AutoBindAttribute ("EvolutionRoot_DetailInfo_CostMoneyValue")]
    public UILabel costMoneyValueLabel;
    [AutoBindAttribute ("EvolutionRoot_DetailInfo/FlyLeverequire")]
    public UILabel needFlyLevelLabel;
    [AutoBindAttribute ("EvolutionRoot_DetailInfo/FlyLeverequire/FlyLevelRequireLabel")]
    public UILabel needFlyLevelValueLabel;
    [AutoBindAttribute ("EvolutionRoot_DetailInfo_ItemInfo_Item1")]
    public CardInfoUINeedItemSubController needItem1;
    [AutoBindAttribute ("EvolutionRoot_DetailInfo_ItemInfo_Item2")]
    public CardInfoUINeedItemSubController needItem2;
    [AutoBindAttribute ("EvolutionRoot_DetailInfo_ItemInfo_Item3")]
    public CardInfoUINeedItemSubController needItem3;
    [AutoBindAttribute ("EvolutionRoot_DetailInfo_ItemInfo_Item4")]
    public CardInfoUINeedItemSubController needItem4;

    /// <summary>
    /// Length in seconds of the second effect stage in TweenAnimation; each copy is also destroyed
    /// after this span.
    /// </summary>
    private float animationTime = 2f;

    [HideInInspector]
    public event Action<byte, int> eventOnItemInfoButtonClick;

    private void Awake()
    {
    }
    public override void ClearContext()
    {
        // Each slot drops its click subscribers, so a handler must be registered again through
        // RegNeedItemButtonEvent after clearing.
        this.needItem1.ClearContext();
        this.needItem2.ClearContext();
        this.needItem3.ClearContext();
        this.needItem4.ClearContext();
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void SetCardName(string cardName)
    {
        this.cardNameLabel.text = cardName;
    }

    /// <summary>
    /// Shows the skill preview root and hides the top tip; a null icon leaves the sprite with
    /// whatever atlas and name it had before.
    /// </summary>
    public void SetNextEvolutionUnlockSkill(SpriteInfo skillIcon, string skillName, string skillInfo)
    {
        this.evolutionRoot1.SetActive(true);
        this.evolutionRoot2.SetActive(false);
        if (skillIcon != null)
        {
            this.nextUnlockSkillSprite.atlas = skillIcon.atlas;
            this.nextUnlockSkillSprite.spriteName = skillIcon.spriteName;
        }
        this.nextUnlockSkillName.text = skillName;
        this.nextUnlockSkillInfo.text = skillInfo;
    }
    /// <summary>
    /// Shows the same root and fills the same three widgets as SetNextEvolutionUnlockSkill.
    /// </summary>
    public void SetMoreEvolutionsUnlockSkill(SpriteInfo skillIcon, string skillName, int unlockEvolutionLevel, string skillInfo)
    {
        this.evolutionRoot1.SetActive(true);
        this.evolutionRoot2.SetActive(false);
        if (skillIcon != null)
        {
            this.nextUnlockSkillSprite.atlas = skillIcon.atlas;
            this.nextUnlockSkillSprite.spriteName = skillIcon.spriteName;
        }
        this.nextUnlockSkillName.text = skillName;
        this.nextUnlockSkillInfo.text = skillInfo;
    }
    /// <summary>
    /// Swaps the two roots so only the top-evolution tip is visible.
    /// </summary>
    public void SetTopEvolutionUnlockSkill()
    {
        this.evolutionRoot1.SetActive(false);
        this.evolutionRoot2.SetActive(true);
    }
    public void SetEvolutionNeedLevel(int hasLevel, int? needLevel = null)
    {
        if (needLevel != null)
        {
            this.needLevelValueLabel.text = ((int)needLevel).ToString();
            // Example: has 30 with need 30 shows white, need 31 shows red.
            if (needLevel <= hasLevel)
            {
                this.needLevelValueLabel.color = Color.white;
            }
            else
            {
                this.needLevelValueLabel.color = Color.red;
            }
        }
        else
        {
            // A null requirement only empties the text; the label keeps its previous color.
            this.needLevelValueLabel.text = string.Empty;
        }
    }

    public void SetRequireFlyLevel(int hasLevel, int? needLevel = null)
    {
        if (needLevel != null)
        {
            // A requirement of zero counts as none: the whole fly-level row is hidden and the
            // value label keeps its old text.
            if (needLevel == 0)
            {
                NGUITools.SetActive(needFlyLevelLabel.gameObject, false);
                return;
            }
            NGUITools.SetActive(needFlyLevelLabel.gameObject, true);
            needFlyLevelValueLabel.text = ((int)needLevel).ToString();
            // Example: has 3 and need 5 shows "5" in red; has 5 shows it in white.
            needFlyLevelValueLabel.color = hasLevel >= needLevel ? Color.white : Color.red;
        }
        else
        {
            NGUITools.SetActive(needFlyLevelLabel.gameObject, false);
        }
    }

    public void SetCostMoney(int hasMoney, int? needMoney = null)
    {
        if (needMoney != null)
        {
            this.costMoneyValueLabel.text = ((int)needMoney).ToString();
            // Example: need 5000 with 4999 on hand turns the cost red; 5000 or more keeps it
            // white.
            if (needMoney <= hasMoney)
            {
                this.costMoneyValueLabel.color = Color.white;
            }
            else
            {
                this.costMoneyValueLabel.color = Color.red;
            }
        }
        else
        {
            this.costMoneyValueLabel.text = string.Empty;
        }
    }

    public void SetNeedItemsAndCards(List<SpriteInfo> itemSprites, List<KeyValuePair<uint, uint>> itemCount, List<KeyValuePair<Quaterex.ProjectM.Config.ItemType, int>> itemInfo)
    {
        // Slot order fixes the mapping: index 0 of every list goes to needItem1, index 1 to
        // needItem2, and so on.
        CardInfoUINeedItemSubController[] needItemList = new CardInfoUINeedItemSubController[] {
			this.needItem1,
			this.needItem2,
			this.needItem3,
			this.needItem4
		};
        CardInfoUINeedItemSubController[] array = needItemList;
        for (int i = 0; i < array.Length; i++)
        {
            CardInfoUINeedItemSubController item = array[i];
            // Every slot is hidden first so slots past the new count do not keep showing earlier
            // data.
            item.gameObject.SetActive(false);
        }
        // The shown count follows itemSprites alone, so itemCount and itemInfo need at least that
        // many entries or indexing throws. Example: 6 sprites fill all 4 slots, 2 sprites fill
        // needItem1 and needItem2 only.
        int shownCount = Math.Min(needItemList.Length, itemSprites.Count);
        for (int j = 0; j < shownCount; j++)
        {
            needItemList[j].gameObject.SetActive(true);
            needItemList[j].SetBaseItemInfo(itemInfo[j].Key, itemInfo[j].Value);
            needItemList[j].SetItemInfoNum(itemCount[j].Key, itemCount[j].Value);
            needItemList[j].SetItemSprite(itemSprites[j]);
        }
    }

    public void RegNeedItemButtonEvent(Action<CardInfoUINeedItemSubController> action)
    {
        CardInfoUINeedItemSubController[] needItemList = new CardInfoUINeedItemSubController[] {
			this.needItem1,
			this.needItem2,
			this.needItem3,
			this.needItem4
		};
        CardInfoUINeedItemSubController[] array = needItemList;
        for (int i = 0; i < array.Length; i++)
        {
            CardInfoUINeedItemSubController item = array[i];
            // Removing before adding keeps the same delegate from being attached twice when this
            // method is called more than once.
            item.eventOnCardNeedItemClick -= action;
            item.eventOnCardNeedItemClick += action;
        }
    }

    public void EvolutionSpriteEffect()
    {
        // activeInHierarchy skips slots hidden by SetNeedItemsAndCards or sitting under an
        // inactive parent.
        if (this.needItem1.gameObject.activeInHierarchy)
        {
            TweenAnimationScale (this.needItem1.itemSprite.gameObject);
        }
        if (this.needItem2.gameObject.activeInHierarchy)
        {
            TweenAnimationScale (this.needItem2.itemSprite.gameObject);
        }
        if (this.needItem3.gameObject.activeInHierarchy) 
        {
            TweenAnimationScale (this.needItem3.itemSprite.gameObject);
        }
        if (this.needItem4.gameObject.activeInHierarchy)
        {
            TweenAnimationScale (this.needItem4.itemSprite.gameObject);
        }
    }
    /// <summary>
    /// First effect stage: a copy of the sprite grows and rises for 0.4 seconds, then iTween calls
    /// TweenAnimation with the copy to start the second stage.
    /// </summary>
    private void TweenAnimationScale(GameObject go)
    {
        float animationPartGrowTime = 0.4f;
        // The copy is animated rather than the slot's own sprite, so the slot stays in place and
        // visible.
        GameObject inst = UnityEngine.Object.Instantiate(go) as GameObject;
        // After reparenting, local scale is reset to one and the world position is copied, so the
        // copy starts exactly over its source.
        inst.transform.parent = this.EvolutionEffectRoot.transform;
        inst.transform.localScale = Vector3.one;
        inst.transform.position = go.transform.position;
        // Grows to 1.3 scale with an ease-out curve; on completion iTween sends the message
        // TweenAnimation to this GameObject with the copy as its argument.
        iTween.ScaleTo(inst, iTween.Hash(new object[]	{
			"scale",new Vector3(1.3f, 1.3f, 1.3f),
			"time",animationPartGrowTime,
			"onCompleteTarget",this.gameObject,
			"oncomplete","TweenAnimation",
			"oncompleteparams",inst,
			"easetype",iTween.EaseType.easeOutCubic
		}));
        // Runs together with the scale tween, lifting the copy by 0.1 world units over the same
        // 0.4 seconds.
        iTween.MoveAdd(inst, new Vector3(0f, 0.1f, 0f), animationPartGrowTime);
    }
    /// <summary>
    /// Second stage: over animationTime seconds the copy flies to EvolutionEffectTarget, spins two
    /// full turns (720 degrees) and shrinks to zero, and the matching Destroy delay removes it as
    /// the motion ends.
    /// </summary>
    private void TweenAnimation(GameObject go)
    {
        float duration = this.animationTime;
        iTween.MoveTo(go, this.EvolutionEffectTarget.transform.position, duration);
        iTween.RotateAdd(go, new Vector3(0f, 0f, 720f), duration);
        iTween.ScaleTo(go, Vector3.zero, duration);
        UnityEngine.Object.Destroy(go, duration);
    }
}
