using Quaterex.ProjectM.Config;
using UnityEngine;

/// <summary>
/// The skill ball that flies over a boss wave, in the colour of the profession it would give.
/// </summary>
public class BossWaveSkillBallItem : UIControllerBase
{
    [AutoBind("SpriteBall")]
    public UISprite spriteBall;

    public ProfessionType Color { get; private set; }
    public bool IsFlying { get; private set; }
    public bool IsPaused { get; private set; }

    public void ResetToBeginning()
    {
        IsFlying = true;
        IsPaused = false;
    }

    public void PauseFly()
    {
        IsPaused = true;
    }

    public void ResumeFly()
    {
        IsPaused = false;
    }

    public void FlyOut()
    {
        IsFlying = false;
        NGUITools.SetActive(gameObject, false);
    }

    public void ChangeColor(ProfessionType color)
    {
        Color = color;
        spriteBall.spriteName = ClientDefine.GetSkillBallIconWithSkillBallType(ClientDefine.GetSkillBallTypeWithProfessionType(color));
    }
}
