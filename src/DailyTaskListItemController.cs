/*
 * Shows one daily task row from a server task record and the task's config. InitDailyTaskListItem
 * looks up the config by the record's type, compares today's count with the config's target, and
 * picks the visible parts from that. The two buttons only raise events carrying this row, so the
 * listener decides what going to a task or claiming a reward does. ClearContext drops those
 * listeners so a reused row does not call old handlers.
 */
using System;
using UnityEngine;
using Quaterex.ProjectM.Config;
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.LogicData;
using Quaterex.ProjectM.Protocol;

/// <summary>
/// One daily task row: its icon and progress, a go-to button while unfinished, a get-award button
/// once finished, and a mark once the award is taken.
/// </summary>
public class DailyTaskListItemController : UIControllerBase
{
    [AutoBind("IconSprite")] public UISprite IconSprite;
    [AutoBind("ProgressLabel")] public UILabel ProgressLabel;
    [AutoBind("GoToButton")] public UIButton GoToButton;
    [AutoBind("GetAwardButton")] public UIButton GetAwardButton;
    [AutoBind("RewardedTag")] public GameObject RewardedTag;

    /// <summary>
    /// The kind of task shown.
    /// </summary>
    public DailyTaskType TaskType { get; private set; }

    public event Action<DailyTaskListItemController> EventOnTaskItemGetAwardButtonClick;
    public event Action<DailyTaskListItemController> EventOnTaskItemGoToButtonClick;

    private void Awake()
    {
        // Each lambda passes the row itself, so one handler can serve every row and read TaskType
        // to tell them apart.
        UIEventListener.Get(GoToButton.gameObject).onClick += go => { if (EventOnTaskItemGoToButtonClick != null) EventOnTaskItemGoToButtonClick(this); };
        UIEventListener.Get(GetAwardButton.gameObject).onClick += go => { if (EventOnTaskItemGetAwardButtonClick != null) EventOnTaskItemGetAwardButtonClick(this); };
    }

    public void InitDailyTaskListItem(ProDailyTaskInfo taskInfo, SpriteInfo icon)
    {
        TaskType = (DailyTaskType)taskInfo.Type;
        // The config's AchieveNum is the target count that both the finished test and the progress
        // text use.
        ConfDailyTaskInfo conf = LogicDataHelper.ConfigDataLoader.GetDailyTaskInfo(TaskType);
        bool finished = taskInfo.CompletedNumToday >= conf.AchieveNum;
        if (icon != null)
        {
            IconSprite.atlas = icon.atlas;
            IconSprite.spriteName = icon.spriteName;
        }
        // The shown count is capped at the target: with 7 done of a target of 5 the label reads
        // "5/5", not "7/5".
        ProgressLabel.text = string.Format("{0}/{1}", Math.Min(taskInfo.CompletedNumToday, conf.AchieveNum), conf.AchieveNum);
        GoToButton.gameObject.SetActive(!finished);
        // The award button shows only while finished and not yet claimed; after claiming it hides
        // and the rewarded tag shows.
        GetAwardButton.gameObject.SetActive(finished && !taskInfo.HasRewarded);
        RewardedTag.SetActive(taskInfo.HasRewarded);
    }

    public override void ClearContext()
    {
        EventOnTaskItemGetAwardButtonClick = null;
        EventOnTaskItemGoToButtonClick = null;
    }
}
