/*
 * Builds and refreshes the daily task window. UpdateDailyTaskListUI rebuilds one row per
 * configured task from the player's daily task list, places unclaimed tasks above claimed ones,
 * pads the list with invisible rows, and updates the progress label and bar. UpdateBonusBoxState
 * then recounts finished tasks and sets each of the three reward boxes to opened, ready or closed,
 * using a bit mask and configured thresholds. Clicks on the close button and on the boxes are
 * forwarded as events to any subscribers. ClearContext destroys the rows and drops those
 * subscribers.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Quaterex.ProjectM.Config;
using Quaterex.ProjectM.Protocol;
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.LogicData;
using Quaterex.ProjectM.ClientLogicData;
using Quaterex.ProjectM.CommonUtility;

public class DailyTaskListUIController : UIControllerBase
{
    [AutoBindAttribute("ButtonClose")]
    public UIButton buttonClose;

    [AutoBindAttribute("Root/Body/TaskProgress/BonusBox01")]
    public DailyTaskBonusBoxController bonusBox01;

    [AutoBindAttribute("Root/Body/TaskProgress/BonusBox02")]
    public DailyTaskBonusBoxController bonusBox02;

    [AutoBindAttribute("Root/Body/TaskProgress/BonusBox03")]
    public DailyTaskBonusBoxController bonusBox03;

    [AutoBindAttribute("Root/Body/TaskProgress/SpriteProgressBar/SpritePBBG")]
    public UIProgressBar pbCurrentProgress;

    [AutoBindAttribute("Root/Body/TaskProgress/ProgressCount/LabelTitle")]
    public UILabel labelCurrentProgressTitle;

    [AutoBindAttribute("Root/Body/TaskProgress/ProgressCount/LabelProgress")]
    public UILabel labelCurrentProgress;

    [AutoBindAttribute("Root/Title/Label")]
    public UILabel labelDlgTitle;

    [AutoBindAttribute("Root/BodyTaskListScrollView/TaskListItemSource")]
    public GameObject taskListItemSource;

    /// <summary>
    /// Gap added to the template row's widget height to get the step between row positions.
    /// </summary>
    public int distanceBetweenItems;
    /// <summary>
    /// Minimum number of rows in the list; when there are fewer tasks, the rest are filled with
    /// transparent placeholder rows.
    /// </summary>
    public int minItemCount;

    [HideInInspector]
    public event Action EventOnButtonCloseClick;

    [HideInInspector]
    public event Action<int> EventOnBonusBoxClick;  

    [HideInInspector]
    public List<DailyTaskListItemController> itemList = new List<DailyTaskListItemController>();

    /// <summary>
    /// Filled once, on the first UpdateDailyTaskListUI call. UpdateBonusBoxState indexes it 0 to 2,
    /// so that call must have run first.
    /// </summary>
    public List<DailyTaskBonusBoxController> BonusBoxCtrls = new List<DailyTaskBonusBoxController>();

    public void ShowDailyTaskListUI(bool _show)
    {
        NGUITools.SetActive(gameObject, _show);
    }

    public void UpdateDailyTaskListUI(Dictionary<string, SpriteInfo> _spriteInfos)
    {
        // The empty check means the box list is filled and the click subscriptions are made only
        // once per controller, even across repeated refreshes and ClearContext, which leaves this
        // list alone.
        if (BonusBoxCtrls.Count == 0)
        {
            BonusBoxCtrls.Add(bonusBox01);
            BonusBoxCtrls.Add(bonusBox02);
            BonusBoxCtrls.Add(bonusBox03);

            bonusBox01.EventOnBonusBoxClick += OnButtonBonusBoxClick;
            bonusBox02.EventOnBonusBoxClick += OnButtonBonusBoxClick;
            bonusBox03.EventOnBonusBoxClick += OnButtonBonusBoxClick;
        }


        // Rows from the previous refresh are torn down before new ones are made, so repeated calls
        // do not stack duplicates.
        foreach (var item in itemList)
        {
            item.ClearContext();
            UnityEngine.Object.Destroy(item.gameObject);
        }

        itemList.Clear();

        // The template is switched on while cloning so the clones come out active. It is switched
        // off again at the end so the template itself never shows.
        taskListItemSource.SetActive(true);

		// Vertical step per row slot; for example, a template 100 high with a gap of 10 puts slot
		// 3 at 330 below the template.
		int itemBoundsHeight = taskListItemSource.GetComponent<UIWidget>().height + distanceBetweenItems;
        
        int finishedTaskCount = 0;
        int hasRewardedTaskCount = 0;

		PlayerContext playerContext = GameClient.instance.playerContext;

        int totalTaskCount = 0;

		// This first pass only counts: tasks reached today (CompletedNumToday at or above the
		// configured AchieveNum), tasks already rewarded, and tasks that have a config entry at
		// all. Tasks missing from config are skipped here and in the next pass alike.
		for (int i = 0; i < playerContext.DailyTaskInfoList.Count; ++i)
		{
			ProDailyTaskInfo li = GameClient.instance.playerContext.DailyTaskInfoList[i];
			ConfDailyTaskInfo conf = LogicDataHelper.ConfigDataLoader.GetDailyTaskInfo((DailyTaskType)li.Type);

            if (conf == null)
            {
                Debug.LogError("task not found, type:" + (DailyTaskType)li.Type);
                continue;
            }
            if (li.CompletedNumToday >= conf.AchieveNum)
            {
                finishedTaskCount++;
            }
            if (li.HasRewarded)
            {
                hasRewardedTaskCount++;
            }

            ++totalTaskCount;
        }

        int dynamicIndex = 0;
        // Unrewarded tasks take slots from 0 upward and rewarded ones start right after them. With
        // 5 tasks of which 2 are rewarded, unrewarded tasks go to slots 0 to 2 and rewarded ones
        // to 3 and 4, each group keeping its list order.
        int staticIndex = totalTaskCount - hasRewardedTaskCount;

		for (int i = 0; i < playerContext.DailyTaskInfoList.Count; ++i)
		{
			ProDailyTaskInfo li = GameClient.instance.playerContext.DailyTaskInfoList[i];
			ConfDailyTaskInfo conf = LogicDataHelper.ConfigDataLoader.GetDailyTaskInfo((DailyTaskType)li.Type);
            if (conf == null)
            {
                continue;
            }

			GameObject gameObject = UnityEngine.Object.Instantiate(taskListItemSource) as GameObject;
			gameObject.transform.parent = taskListItemSource.transform.parent;


            float yPos = 0;
            if (li.HasRewarded)
            {
                yPos = taskListItemSource.transform.localPosition.y - itemBoundsHeight * staticIndex;
                ++staticIndex;
            }
            else
            {
                yPos = taskListItemSource.transform.localPosition.y - itemBoundsHeight * dynamicIndex;
                ++dynamicIndex;
            }

            gameObject.transform.localPosition = new Vector3() { x = taskListItemSource.transform.localPosition.x, 
                y = yPos, 
                z = taskListItemSource.transform.localPosition.z};
			gameObject.transform.localScale = Vector3.one;

            DailyTaskListItemController taskItemCtrl = gameObject.GetComponent<DailyTaskListItemController>();
            // Throws if the sprite dictionary has no entry under the task's SpriteIcon key.
            taskItemCtrl.InitDailyTaskListItem(li, _spriteInfos[conf.SpriteIcon]);

			itemList.Add(taskItemCtrl);
		}

        // Placeholders continue the slot numbering after the real rows. With 3 tasks and
        // minItemCount 5, slots 3 and 4 get transparent rows that are never initialized with task
        // data.
        for (int i = totalTaskCount; i < minItemCount; ++i)
        {
			GameObject gameObject = UnityEngine.Object.Instantiate(taskListItemSource) as GameObject;
			gameObject.transform.parent = taskListItemSource.transform.parent;

            gameObject.transform.localPosition = new Vector3() { x = taskListItemSource.transform.localPosition.x, 
                y = taskListItemSource.transform.localPosition.y - itemBoundsHeight * i, 
                z = taskListItemSource.transform.localPosition.z };
            gameObject.transform.localScale = Vector3.one;

            gameObject.GetComponent<UIWidget>().alpha = 0.0f;

            DailyTaskListItemController taskItemCtrl = gameObject.GetComponent<DailyTaskListItemController>();

            itemList.Add(taskItemCtrl);
        }

		// Runs after all rows are placed so the scroll view clamps its content to the new layout.
		taskListItemSource.transform.parent.gameObject.GetComponent<UIScrollView>().RestrictWithinBounds(true);

        labelCurrentProgress.text = string.Format("{0}/{1}", finishedTaskCount, totalTaskCount);
        // Example: 3 of 5 tasks reached gives the label "3/5" and a bar value of 0.6.
        pbCurrentProgress.value = (float)(finishedTaskCount * 1.0f / totalTaskCount);

        UpdateBonusBoxState();

        taskListItemSource.SetActive(false);
    }

    /// <summary>
    /// Counts reached tasks the same way the refresh does, then sets every box's state, threshold
    /// and index. It reads BonusBoxCtrls, so it must follow a first UpdateDailyTaskListUI call.
    /// </summary>
    public void UpdateBonusBoxState()
    {
        int finishedTaskCount = 0;

		PlayerContext playerContext = GameClient.instance.playerContext;
		for (int i = 0; i < playerContext.DailyTaskInfoList.Count; ++i)
		{
			ProDailyTaskInfo li = GameClient.instance.playerContext.DailyTaskInfoList[i];
			ConfDailyTaskInfo conf = LogicDataHelper.ConfigDataLoader.GetDailyTaskInfo((DailyTaskType)li.Type);

            if (conf == null)
            {
                Debug.LogError("task not found, type:" + (DailyTaskType)li.Type);
                continue;
            }
            if (li.CompletedNumToday >= conf.AchieveNum)
            {
                finishedTaskCount++;
            }
        }

        // Thresholds come from bonus box config entries 0 to 2, one per box.
        int[] bonusAchievableCounts = {
            LogicDataHelper.ConfigDataLoader.GetDailyTaskBonusBox(0).AchieveNum,
            LogicDataHelper.ConfigDataLoader.GetDailyTaskBonusBox(1).AchieveNum,
            LogicDataHelper.ConfigDataLoader.GetDailyTaskBonusBox(2).AchieveNum
        };

        for (int i = 0; i < 3; ++i)
        {
            // BonusTakenCount is read as a bit mask, and shift binds tighter than the and. With 5
            // (binary 101), boxes 0 and 2 are opened; box 1 is Ready only if the reached-task
            // count meets its threshold, otherwise Closed.
            if ((1 << i & playerContext.BonusTakenCount) != 0)
            {
                BonusBoxCtrls[i].SetBoxState(DailyTaskBonusBoxController.BonusBoxState.Opened);
            }
            else
            {
                BonusBoxCtrls[i].SetBoxState(finishedTaskCount >= bonusAchievableCounts[i] ? 
                                             DailyTaskBonusBoxController.BonusBoxState.Ready : 
                                             DailyTaskBonusBoxController.BonusBoxState.Closed);
            }

            BonusBoxCtrls[i].SetAchieveNum(bonusAchievableCounts[i]);
            BonusBoxCtrls[i].BoxIndex = i;
        }
    }

    /// <summary>
    /// Destroys all rows and removes outside subscribers; the box controllers and their click
    /// subscriptions stay in place.
    /// </summary>
    public override void ClearContext()
    {
        foreach (var item in itemList)
        {
            item.ClearContext();
            UnityEngine.Object.Destroy(item.gameObject);
        }

        itemList.Clear();

        EventOnButtonCloseClick = null;
        EventOnBonusBoxClick = null;
    }

    private void OnButtonCloseClick(GameObject _obj)
    {
        if (EventOnButtonCloseClick != null)
        {
            EventOnButtonCloseClick();
        }
    }

    /// <summary>
    /// Maps the clicked box back to 0, 1 or 2 by reference and forwards that index; a controller
    /// that is none of the three is forwarded as -1.
    /// </summary>
    private void OnButtonBonusBoxClick(DailyTaskBonusBoxController _boxCtrl)
    {
        int parsedBoxIndex = -1;

        if (_boxCtrl == bonusBox01)
        {
            parsedBoxIndex = 0;
        }
        else if (_boxCtrl == bonusBox02)
        {
            parsedBoxIndex = 1;
        }
        else if (_boxCtrl == bonusBox03)
        {
            parsedBoxIndex = 2;
        }

        Debug.LogWarning("Bonus box click index: " + parsedBoxIndex);

        if (EventOnBonusBoxClick != null)
        {
            EventOnBonusBoxClick(parsedBoxIndex);
        }
    }

	/// <summary>
	/// Hooks up the close button and fills the title labels with localized strings from the string
	/// table.
	/// </summary>
	void Awake () 
	{
        UIEventListener.Get(buttonClose.gameObject).onClick += OnButtonCloseClick;

        labelDlgTitle.text = LogicDataHelper.ConfigDataLoader.GetStringTableInfo("DailyTaskListUI_DailyTask", String.Empty).Value;
        labelCurrentProgressTitle.text = LogicDataHelper.ConfigDataLoader.GetStringTableInfo("DailyTaskListUI_AlreadyFinished", String.Empty).Value;
    }

    void Start ()
    {
	
	}
}
