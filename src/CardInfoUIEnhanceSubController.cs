/*
 * Fills the enhance panel of a card info view: the card name, old and new attack, HP and enhance
 * values, a level line, a level progress bar and a held-versus-needed count. Each setter writes
 * straight to one or two bound widgets and keeps no state of its own, so callers may invoke them
 * in any order once the widgets are bound.
 */
using UnityEngine;

public class CardInfoUIEnhanceSubController : UIControllerBase
{
    //----------------------attr----------------------
    //label
    [AutoBindAttribute ("EnhanceRoot_LabelCardName")]
    public UILabel cardNameLabel;
    //preview label
    [AutoBindAttribute ("EnhanceRoot_Preview_LabelNewATKValue")]
    public UILabel newATKValueLabel;
    [AutoBindAttribute ("EnhanceRoot_preview_LabelNewEnhanceValue")]
    public UILabel newEnhanceValueLabel;
    [AutoBindAttribute ("EnhanceRoot_Preview_LabelNewHpValue")]
    public UILabel newHpValueLabel;
    [AutoBindAttribute ("EnhanceRoot_Preview_LabelOldATKValue")]
    public UILabel oldATKValueLabel;
    [AutoBindAttribute ("EnhanceRoot_Preview_LabelOldEnhanceValue")]
    public UILabel oldEnhanceValueLabel;
    [AutoBindAttribute ("EnhanceRoot_Preview_LabelOldHpValue")]
    public UILabel oldHpValueLabel;
    //detail info label
    [AutoBindAttribute ("EnhanceRoot_DetailInfo_LabelLevel")]
    public UILabel levelInfoLabel;
    [AutoBindAttribute ("EnhanceRoot_DetailInfo_ProgressBarLevel")]
    public UIProgressBar levelProgressBar;
    [AutoBindAttribute ("EnhanceRoot_DetailInfo_LabelHasLiLianNum")]
    public UILabel hasLiLianNumLabel;
    [AutoBindAttribute ("EnhanceRoot_DetailInfo_LabelNeedLiLianNum")]
    public UILabel needLiLianNumLabel;

    //---------------------method---------------------
    private void Awake()
    {
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void SetCardName(string name)
    {
        cardNameLabel.text = name;
    }
    public void SetATKValue(int oldValue, int? newValue = null)
    {
        this.oldATKValueLabel.text = oldValue.ToString();
        // Leaving newValue null puts the literal text MAX in the new-value label instead of a
        // number; the HP and enhance setters below follow the same rule.
        this.newATKValueLabel.text = newValue == null ? "MAX" : ((int)newValue).ToString();
    }
    public void SetHpValue(int oldValue, int? newValue = null)
    {
        this.oldHpValueLabel.text = oldValue.ToString();
        this.newHpValueLabel.text = newValue == null ? "MAX" : ((int)newValue).ToString();
    }
    public void SetEnhanceValue(int oldValue, int? newValue = null)
    {
        this.oldEnhanceValueLabel.text = oldValue.ToString();
        this.newEnhanceValueLabel.text = newValue == null ? "MAX" : ((int)newValue).ToString();
    }

    public void SetLevelInfo(int currLevel, int maxLevel)
    {
        // Example: currLevel 12 and maxLevel 40 give the text "LV:12/40".
        this.levelInfoLabel.text = string.Format("LV:{0}/{1}", currLevel.ToString(), maxLevel.ToString());
    }

    public void SetLiLianValue(int hasValue, int needValue)
    {
        this.needLiLianNumLabel.text = needValue.ToString();
        this.hasLiLianNumLabel.text = hasValue.ToString();
        // Equal amounts count as enough: has 5 and need 5 stays white, while has 4 and need 5
        // turns the held count red.
        if (hasValue >= needValue)
        {
            this.hasLiLianNumLabel.color = Color.white;
        }
        else
        {
            this.hasLiLianNumLabel.color = Color.red;
        }
    }

    public void SetCurrentProgress(int currExp, int maxExp)
    {
        // Casting both sides to float keeps the fraction, so 30 of 120 gives 0.25 where integer
        // division would give 0; a maxExp of 0 yields infinity or NaN rather than an exception.
        this.levelProgressBar.value = (float)currExp / (float)maxExp;
    }
}
