using System;
using UnityEngine;
using Quaterex.ProjectM.ClientLogicData;
using Quaterex.ProjectM.Core;

/// <summary>
/// Card evolution result: the card's picture and, when this step unlocks one, the passive skill.
/// A touch anywhere closes it.
/// </summary>
public class CardEvolutionSuccessUIController : UIControllerBase
{
    [AutoBind("TouchArea")] public UIWidget TouchArea;
    [AutoBind("CardPicture")] public UISprite CardPicture;
    [AutoBind("UnlockSkill")] public GameObject UnlockSkill;
    [AutoBind("UnlockSkill/SkillIcon")] public UISprite SkillIcon;
    [AutoBind("UnlockSkill/SkillNameLabel")] public UILabel SkillNameLabel;
    [AutoBind("UnlockSkill/SkillDescLabel")] public UILabel SkillDescLabel;

    public event Action eventOnTouchAreaClick;

    private void Awake()
    {
        UIEventListener.Get(TouchArea.gameObject).onClick += OnTouchAreaClick;
    }

    /// <summary>
    /// Starts the effect; <paramref name="skill"/> is null when no skill unlocks.
    /// </summary>
    public void StartUIEffect(CardPassiveSkillDataEntry skill, SpriteInfo skillIcon, SpriteInfo cardPicture)
    {
        SpriteInfo.SetSprite(CardPicture, cardPicture);
        UnlockSkill.SetActive(skill != null);
        if (skill != null)
        {
            SpriteInfo.SetSprite(SkillIcon, skillIcon);
            SkillNameLabel.text = skill.skillName;
            SkillDescLabel.text = skill.skilldescription;
        }
        foreach (var tween in GetComponentsInChildren<UITweener>(true))
        {
            tween.ResetToBeginning();
            tween.PlayForward();
        }
    }

    public override void ClearContext()
    {
        eventOnTouchAreaClick = null;
    }

    private void OnTouchAreaClick(GameObject go)
    {
        if (eventOnTouchAreaClick != null)
        {
            eventOnTouchAreaClick();
        }
    }
}
