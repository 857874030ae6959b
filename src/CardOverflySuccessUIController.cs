/*
 * Fills and plays the card overfly result panel. SetPropertiesInfo writes the stat labels, and
 * StartUIEffect writes the level ratio, sets the picture and replays every tween under the panel.
 * A click on the touch area raises eventOnTouchAreaClick, which ClearContext drops.
 */
using System;
using UnityEngine;
using Quaterex.ProjectM.Core;

/// <summary>
/// Card overfly result: the card's picture, the new overfly level against the highest, and the
/// HP and attack before and after. A touch anywhere closes it.
/// </summary>
public class CardOverflySuccessUIController : UIControllerBase
{
    [AutoBind("TouchArea")] public UIWidget TouchArea;
    [AutoBind("CardPicture")] public UISprite CardPicture;
    [AutoBind("OverflyLevelLabel")] public UILabel OverflyLevelLabel;
    [AutoBind("HpLabel")] public UILabel HpLabel;
    [AutoBind("HpAddLabel")] public UILabel HpAddLabel;
    [AutoBind("AttackLabel")] public UILabel AttackLabel;
    [AutoBind("AttackAddLabel")] public UILabel AttackAddLabel;

    public event Action eventOnTouchAreaClick;

    private void Awake()
    {
        UIEventListener.Get(TouchArea.gameObject).onClick += OnTouchAreaClick;
    }

    public void SetPropertiesInfo(int hp, int hpAdd, int attack, int attackAdd)
    {
        HpLabel.text = hp.ToString();
        // The "+" is added whatever the value; for example, hpAdd 120 shows "+120".
        HpAddLabel.text = "+" + hpAdd;
        AttackLabel.text = attack.ToString();
        AttackAddLabel.text = "+" + attackAdd;
    }

    public void StartUIEffect(int overflyLevel, int overflyLevelMax, SpriteInfo cardPicture)
    {
        // For example, overfly level 3 of a maximum of 5 shows "3/5".
        OverflyLevelLabel.text = string.Format("{0}/{1}", overflyLevel, overflyLevelMax);
        SpriteInfo.SetSprite(CardPicture, cardPicture);
        // Passing true also finds tweens on inactive children. Resetting before PlayForward makes
        // each call replay from the start rather than leave a finished tween at its end.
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
