/*
 * Fills the card detail panel: it writes name, description, active skill and illustration text
 * into bound labels, and it toggles the whole panel through its root object in Show and Hide.
 * SetCardLinkInfo spreads equipment links and then kongfu links over four fixed label slots,
 * colouring each slot by the link's flag.
 */
using System.Collections.Generic;
using UnityEngine;
using Quaterex.ProjectM.Config;
using Quaterex.ProjectM.Core;

public class CardInfoUIDetailSubController : UIControllerBase
{
    [AutoBind("Name-value")]
    public UILabel nameLabel;

    [AutoBind("CharacterDesc")]
    public UILabel characterDesc;

    [AutoBind("SkillName")]
    public UILabel cardActiveSkillLabel;

    [AutoBind("SkillBallBg")]
    public UISprite cardSkillBallSprite;

    [AutoBind("SkillCostLabel")]
    public UILabel cardSkillCostLabel;

    [AutoBind("SkillDesLabel")]
    public UILabel cardSkillDescriptionLabel;

    [AutoBind("IllustrationNameLabel")]
    public UILabel illustrationNameLabel;

    [AutoBind("CardInfoRoot")]
    public GameObject root;

    [AutoBind("LinkDescLabel1")]
    public UILabel cardLinkDescLabel_1;
    [AutoBind("LinkDescLabel2")]
    public UILabel cardLinkDescLabel_2;
    [AutoBind("LinkDescLabel3")]
    public UILabel cardLinkDescLabel_3;
    [AutoBind("LinkDescLabel4")]
    public UILabel cardLinkDescLabel_4;

    [AutoBind("LinkNameLabel1")]
    public UILabel cardLinkNameLabel_1;
    [AutoBind("LinkNameLabel2")]
    public UILabel cardLinkNameLabel_2;
    [AutoBind("LinkNameLabel3")]
    public UILabel cardLinkNameLabel_3;
    [AutoBind("LinkNameLabel4")]
    public UILabel cardLinkNameLabel_4;
    /// <summary>
    /// These colours are plain serialized fields, not AutoBind ones, so their values come from the
    /// component's saved data. A link whose flag is true gets the _Lock pair of colours, and a
    /// false flag gets the _Unlock pair.
    /// </summary>
    public Color linkNameColor_Lock;

    public Color linkNameColor_Unlock;

    public Color linkDescColor_Lock;

    public Color linkDescColor_Unlock;

    private void Awake()
    {
    }


    public override void ClearContext()
    {
    }

    public void SetCardName(string name)
    {
        this.nameLabel.text = name;
    }

    public void SetCharDesc(string desc)
    {
        this.characterDesc.text = desc;
    }

    public void SetCardActiveSkillName(string skillName)
    {
        this.cardActiveSkillLabel.text = skillName;
    }

    public void SetCardSkillBallInfo(SpriteInfo sprite)
    {
        if (sprite != null)
        {
            this.cardSkillBallSprite.atlas = sprite.atlas;
            this.cardSkillBallSprite.spriteName = sprite.spriteName;
        }
    }

    public void SetCardSkillCostInfo(int costNum)
    {
        // Prefixes the cost with "X ", so a cost of 3 shows as "X 3".
        this.cardSkillCostLabel.text = "X " + costNum.ToString();
    }

    public void SetCardSkillDescriptionInfo(string description)
    {
        this.cardSkillDescriptionLabel.text = description;
    }

    public void SetIllustrationNameLabel(string name)
    {
        this.illustrationNameLabel.text = name;
    }

    public void Show()
    {
        this.root.SetActive(true);
    }

    public void Hide()
    {
        this.root.SetActive(false);
    }

    /// <summary>
    /// Both lists must be non-null because their Count is read directly. Every slot is hidden
    /// first, so slots left unused by this call stay off.
    /// </summary>
    public void SetCardLinkInfo(List<KeyValuePair<CardInfoEquipLink, bool>> cardEquipLinkList,
       List<KeyValuePair<CardInfoKongfuLink, bool>> cardKongfuLinkList)
    {
        UILabel[] descLabels = new UILabel[] { this.cardLinkDescLabel_1, this.cardLinkDescLabel_2, this.cardLinkDescLabel_3, this.cardLinkDescLabel_4 };
        UILabel[] nameLabels = new UILabel[] { this.cardLinkNameLabel_1, this.cardLinkNameLabel_2, this.cardLinkNameLabel_3, this.cardLinkNameLabel_4 };

        for (int i = 0; i < descLabels.Length; i++)
        {
            descLabels[i].gameObject.SetActive(false);
        }

        for (int i = 0; i < nameLabels.Length; i++)
        {
            nameLabels[i].gameObject.SetActive(false);   
        }

        // typeLabelIndex is shared by both loops, so kongfu links continue in the slots after the
        // equipment links. For example, with 3 equipment links and 2 kongfu links, slots 1 to 3
        // hold equipment, slot 4 holds the first kongfu link, and the second kongfu link is not
        // shown.
        int typeLabelIndex = 0;
        for (int i = 0; i < cardEquipLinkList.Count; i++)
        {
            if (typeLabelIndex == descLabels.Length)
            {
                break;
            }

            descLabels[typeLabelIndex].gameObject.SetActive(true);
            descLabels[typeLabelIndex].text = cardEquipLinkList[i].Key.LinkDes;
            descLabels[typeLabelIndex].color = cardEquipLinkList[i].Value ? this.linkDescColor_Lock : this.linkDescColor_Unlock;

            nameLabels[typeLabelIndex].gameObject.SetActive(true);
            nameLabels[typeLabelIndex].text = cardEquipLinkList[i].Key.LinkName;
            nameLabels[typeLabelIndex].color = cardEquipLinkList[i].Value ? this.linkNameColor_Lock : this.linkNameColor_Unlock;

            typeLabelIndex++;
        }

        // The same cap of four applies here. If equipment links already filled all four slots,
        // this loop breaks on its first pass.
        for (int i = 0; i < cardKongfuLinkList.Count; i++)
        {
            if (typeLabelIndex == descLabels.Length)
            {
                break;
            }

            descLabels[typeLabelIndex].gameObject.SetActive(true);
            descLabels[typeLabelIndex].text = cardKongfuLinkList[i].Key.LinkDes;
            descLabels[typeLabelIndex].color = cardKongfuLinkList[i].Value ? this.linkDescColor_Lock : this.linkDescColor_Unlock;

            nameLabels[typeLabelIndex].gameObject.SetActive(true);
            nameLabels[typeLabelIndex].text = cardKongfuLinkList[i].Key.LinkName;
            nameLabels[typeLabelIndex].color = cardKongfuLinkList[i].Value ? this.linkNameColor_Lock : this.linkNameColor_Unlock;

            typeLabelIndex++;
        }
    }
}
