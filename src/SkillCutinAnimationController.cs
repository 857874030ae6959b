using System.Collections;
using UnityEngine;

/// <summary>
/// The active skill cut-in: the caster's body picture and the skill's name, shown for a while
/// after a delay (both in real seconds).
/// </summary>
public class SkillCutinAnimationController : UIControllerBase
{
    [AutoBind("LabelSkillName")]
    public UILabel labelSkillName;
    [AutoBind("SpriteBody")]
    public UISprite spriteBody;

    /// <summary>
    /// Which side the picture comes in from.
    /// </summary>
    public bool IsArmySide { get; private set; }

    public void StartAnimation(string skillName, UIAtlas atlas, string spriteName, float delay, float duration, bool isArmySide = true)
    {
        NGUITools.SetActive(gameObject, true);
        labelSkillName.text = skillName;
        spriteBody.atlas = atlas;
        spriteBody.spriteName = spriteName;
        IsArmySide = isArmySide;
        StopAllCoroutines();
        StartCoroutine(HideAfter((delay + duration) * Time.timeScale));
    }

    private IEnumerator HideAfter(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        NGUITools.SetActive(gameObject, false);
    }
}
