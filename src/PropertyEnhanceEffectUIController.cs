using UnityEngine;
using Quaterex.ProjectM.LogicData;

/// <summary>
/// Floating "property +value" effect: two property names with their values, an optional level,
/// and the tweens under it replayed on each update.
/// </summary>
public class PropertyEnhanceEffectUIController : UIControllerBase
{
    [AutoBind("Property1NameLabel")] public UILabel Property1NameLabel;
    [AutoBind("Property1ValueLabel")] public UILabel Property1ValueLabel;
    [AutoBind("Property2NameLabel")] public UILabel Property2NameLabel;
    [AutoBind("Property2ValueLabel")] public UILabel Property2ValueLabel;
    [AutoBind("LevelLabel")] public UILabel LevelLabel;
    [AutoBind("SuccessRoot")] public GameObject SuccessRoot;
    [AutoBind("FailRoot")] public GameObject FailRoot;

    /// <summary>
    /// Shows the two properties; a level of 0 or less hides the level.
    /// </summary>
    public void SetValueLabel(string property1Name, string property1Value, string property2Name, string property2Value, int level)
    {
        Property1NameLabel.text = property1Name;
        Property1ValueLabel.text = property1Value;
        Property2NameLabel.text = property2Name;
        Property2ValueLabel.text = property2Value;
        LevelLabel.gameObject.SetActive(level > 0);
        LevelLabel.text = level.ToString();
        Replay();
    }

    /// <summary>
    /// Shows the attack and HP gains, "+5" style, under their string-table names.
    /// </summary>
    public void SetAttackHP(int attack, int hp, int level)
    {
        SetValueLabel(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("AttackString", string.Empty).Value, ToSigned(attack),
            LogicDataHelper.ConfigDataLoader.GetStringTableInfo("HPString", string.Empty).Value, ToSigned(hp), level);
    }

    private static string ToSigned(int value)
    {
        return value > 0 ? "+" + value : value.ToString();
    }

    /// <summary>
    /// Shows the success or the failure mark of a kongfu reform, and replays.
    /// </summary>
    public void SetKongfuReformEffect(bool isSuccessful)
    {
        SuccessRoot.SetActive(isSuccessful);
        FailRoot.SetActive(!isSuccessful);
        Replay();
    }

    private void Replay()
    {
        gameObject.SetActive(true);
        foreach (var tween in GetComponentsInChildren<UITweener>(true))
        {
            tween.ResetToBeginning();
            tween.PlayForward();
        }
    }
}
