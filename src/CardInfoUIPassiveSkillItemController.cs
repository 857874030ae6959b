/*
 * Fills one passive skill row: icon, name, description and an unlock condition line. The name
 * color and the condition text both depend on the isLocked flag the caller passes in;
 * passiveSkillId is a plain public field that nothing here sets.
 */
using Quaterex.ProjectM.Core;
using UnityEngine;

public class CardInfoUIPassiveSkillItemController : UIControllerBase
{
    [UnityEngine.HideInInspector]
    public int passiveSkillId;

    [AutoBindAttribute ("SkillFrame")]
    public UISprite skillFrame;
    [AutoBindAttribute ("SkillIcon")]
    public UISprite skillIconSprite;
    [AutoBindAttribute ("SkillDesc")]
    public UILabel skillDescriptionLabel;
    [AutoBindAttribute ("SkillName")]
    public UILabel skillNameLabel;
    [AutoBindAttribute ("UnLockCondition")]
    public UILabel unlockConditionLabel;

    private void Awake()
    {
    }

    public override void ClearContext()
    {
    }
    public void SetSkillIconInfo(SpriteInfo sprite)
    {
        if (sprite != null)
        {
            this.skillIconSprite.atlas = sprite.atlas;
            this.skillIconSprite.spriteName = sprite.spriteName;
        }
        else
        {
            // With no sprite the atlas is cleared so the earlier icon does not stay visible;
            // spriteName is left unchanged.
            this.skillIconSprite.atlas = null;
        }
    }

    public void SetSkillDescriptionInfo(string info)
    {
        this.skillDescriptionLabel.text = info;
    }

    public void SetSkillNameInfo(string name, bool isLocked)
    {
        this.skillNameLabel.text = name;
        // Locked names show in white and unlocked names in green.
        this.skillNameLabel.color = (isLocked) ? Color.white : Color.green;
    }

    public void SetUnlockConditionInfo(int unlockEvolution, bool isLocked)
    {
        if (isLocked)
        {
            // Locked skills show the required evolution level in a fixed text with a plus sign,
            // e.g. 3 becomes "+3" within it; unlocked skills show nothing.
            this.unlockConditionLabel.text = string.Format("（突破到+{0}解锁）", unlockEvolution.ToString());
        }
        else
        {
            this.unlockConditionLabel.text = string.Empty;
        }
    }
}
