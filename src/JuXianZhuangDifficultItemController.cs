/*
 * One difficulty entry of the level selector. It shows the level's fight power and reports its
 * stored level info when its challenge button is clicked.
 */
using System;
using Quaterex.ProjectM.Protocol;
using UnityEngine;

public class JuXianZhuangDifficultItemController : UIControllerBase
{
    [AutoBind("./ChallengeButton/FightPowerValueLabel", AutoBindAttribute.InitState.NotInit, false)]
    public UILabel FightPowerLabel;
    [AutoBind("./ChallengeButton", AutoBindAttribute.InitState.NotInit, false)]
    public UIButton ChallengeButton;

    [HideInInspector]
    public event Action<ProJuxianzhuangLevelInfo> eventOnChallengeButtonClick;

    private void Awake()
    {
        UIEventListener.Get(ChallengeButton.gameObject).onClick += OnChallengeButtonClick;
    }

    public override void ClearContext()
    {
        eventOnChallengeButtonClick = null;
    }

    public void SetLevelInfo(ProJuxianzhuangLevelInfo levelInfo)
    {
        _levelInfo = levelInfo;
        FightPowerLabel.text = levelInfo.FightPower.ToString();
    }

    /// <summary>
    /// Clears the event before subscribing, so the entry holds exactly the one action given here,
    /// replacing any earlier subscriber.
    /// </summary>
    public void SetLevelSpriteClickEvent(Action<ProJuxianzhuangLevelInfo> action)
    {
        eventOnChallengeButtonClick = null;
        eventOnChallengeButtonClick += action;
    }

    private void OnChallengeButtonClick(GameObject go)
    {
        if (eventOnChallengeButtonClick != null)
        {
            // Passes the info from the last SetLevelInfo call, which is null if SetLevelInfo has
            // not been called yet.
            eventOnChallengeButtonClick(_levelInfo);
        }
    }

    private ProJuxianzhuangLevelInfo _levelInfo;
}
