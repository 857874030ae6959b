/*
 * Drives a 20-cell treasure-hunt board, with Step00 to Step19 gathered into StepCtrlList so that
 * list index equals cell number. InitSteps fills the cells from per-step config, with config entry
 * i landing in cell i+1, and shows the final prize with its fragment progress. The StepSelected
 * marker is either snapped to a cell or walked cell by cell with timed iTween moves. Awake routes
 * button clicks and cell sprite clicks through private handlers to public events that an owner
 * subscribes to, and ClearContext drops those subscribers.
 */
using System;
using System.Collections;
using System.Collections.Generic; 
using Quaterex.ProjectM.Config;
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.Protocol;
using UnityEngine;

/// <summary>
/// 寻宝的UI页面控制器
/// </summary>
public class TreasureHuntUIController : UIControllerBase {
	#region field
	/// <summary>
	/// The [AutoBind] fields are filled by BindFields in the base class when OnValidate runs; Awake
	/// and StepCtrlList use them without null checks.
	/// </summary>
	[AutoBind]
	public UIButton MainUIButton;
	[AutoBind]
	public UIButton ReturnButton;
	[AutoBind]
	public UILabel CurrGoldValueLabel;
	[AutoBind]
	public UILabel OpenPeriodDescLabel;
	[AutoBind]
	public UIButton ExplainButton;
	[AutoBind]
	public UIButton TodayCollectButton;
	[AutoBind]
	public UIButton AdvanceButton;
	[AutoBind]
	public UIButton AdvanceX10Button;
	[AutoBind]
	public GameObject FoodAmountRoot;
	[AutoBind]
	public UILabel FoodAmountValueLabel;
	[AutoBind]
	public GameObject A1CostLabelRoot;
	[AutoBind]
	public TreasureHuntItemInfoController Step00;
	[AutoBind]
	public TreasureHuntItemInfoController Step01;
	[AutoBind]
	public TreasureHuntItemInfoController Step02;
	[AutoBind]
	public TreasureHuntItemInfoController Step03;
	[AutoBind]
	public TreasureHuntItemInfoController Step04;
	[AutoBind]
	public TreasureHuntItemInfoController Step05;
	[AutoBind]
	public TreasureHuntItemInfoController Step06;
	[AutoBind]
	public TreasureHuntItemInfoController Step07;
	[AutoBind]
	public TreasureHuntItemInfoController Step08;
	[AutoBind]
	public TreasureHuntItemInfoController Step09;
	[AutoBind]
	public TreasureHuntItemInfoController Step10;
	[AutoBind]
	public TreasureHuntItemInfoController Step11;
	[AutoBind]
	public TreasureHuntItemInfoController Step12;
	[AutoBind]
	public TreasureHuntItemInfoController Step13;
	[AutoBind]
	public TreasureHuntItemInfoController Step14;
	[AutoBind]
	public TreasureHuntItemInfoController Step15;
	[AutoBind]
	public TreasureHuntItemInfoController Step16;
	[AutoBind]
	public TreasureHuntItemInfoController Step17;
	[AutoBind]
	public TreasureHuntItemInfoController Step18;
	[AutoBind]
	public TreasureHuntItemInfoController Step19;
	/// <summary>
	/// Marker sprite that the step-selection methods place or move over a cell.
	/// </summary>
	[AutoBind]
	public UISprite StepSelected;
	[AutoBind]
	public UILabel TreasureNameLabel;
	[AutoBind]
	public UILabel TreasureFragmentCountLabel;
	[AutoBind]
	public UISprite TreasureIconSprite;
	[AutoBind]
	public UIProgressBar TreasureCollectProcessBar;
	[AutoBind]
	public GameObject ExplainInfoRoot;	
	[AutoBind]
	public UIButton DlgTitleCloseButton;

	[HideInInspector]
	public event Action EventOnReturnButtonClick;
	[HideInInspector]
	public event Action EventOnMainSceneButtonClick;
	[HideInInspector]
	public event Action EventOnExplainButtonClick;
	[HideInInspector]
	public event Action EventOnDlgTitleCloseButtonClick;
	[HideInInspector]
	public event Action EventOnTodayCollectButtonClick;
	[HideInInspector]
	public event Action EventOnAdvanceButtonClick;
	[HideInInspector]
	public event Action EventOnAdvanceX10ButtonClick;
	[HideInInspector]
	public event Action<TreasureHuntItemInfoController> EventOnSpriteClick;

	/// <summary>
	/// Built once, on first read, in Step00..Step19 order, so index n is cell n. A Step field that
	/// is still null at that point is stored as a null entry, and the cached list does not see
	/// later changes to the fields.
	/// </summary>
	[HideInInspector]
	public List<TreasureHuntItemInfoController> StepCtrlList
	{
		get{
			if (_stepCtrlList == null) {
				_stepCtrlList = new List<TreasureHuntItemInfoController>();
				_stepCtrlList.Add(Step00);
				_stepCtrlList.Add(Step01);
				_stepCtrlList.Add(Step02);
				_stepCtrlList.Add(Step03);
				_stepCtrlList.Add(Step04);
				_stepCtrlList.Add(Step05);
				_stepCtrlList.Add(Step06);
				_stepCtrlList.Add(Step07);
				_stepCtrlList.Add(Step08);
				_stepCtrlList.Add(Step09);
				_stepCtrlList.Add(Step10);
				_stepCtrlList.Add(Step11);
				_stepCtrlList.Add(Step12);
				_stepCtrlList.Add(Step13);
				_stepCtrlList.Add(Step14);
				_stepCtrlList.Add(Step15);
				_stepCtrlList.Add(Step16);
				_stepCtrlList.Add(Step17);
				_stepCtrlList.Add(Step18);
				_stepCtrlList.Add(Step19);
			}
			return _stepCtrlList;
		}
	}
	private List<TreasureHuntItemInfoController> _stepCtrlList;

	/// <summary>
	/// Seconds UpdateSetps waits before running its callback. The flip lasts twice this, so with
	/// 0.5 the callback fires at 0.5 s, halfway through a 1.0 s flip.
	/// </summary>
	private float animationTiem = 0.5f;
	#endregion

	#region unity
	public void Awake()
	{
		UIEventListener.Get(ReturnButton.gameObject).onClick += OnReturnButtonClick;
		UIEventListener.Get(MainUIButton.gameObject).onClick += OnMainSceneButtonClick;
		UIEventListener.Get(ExplainButton.gameObject).onClick += OnExplainButtonClick;
		UIEventListener.Get(DlgTitleCloseButton.gameObject).onClick += OnDlgTitleCloseButtonClick;
		UIEventListener.Get(TodayCollectButton.gameObject).onClick += OnTodayCollectButtonClick;
		UIEventListener.Get(AdvanceButton.gameObject).onClick += OnAdvanceButtonClick;
		UIEventListener.Get(AdvanceX10Button.gameObject).onClick += OnAdvanceX10ButtonClick;
		// Each cell's own sprite-click event is also forwarded, together with the clicked cell,
		// through EventOnSpriteClick.
		foreach(TreasureHuntItemInfoController ctrl in StepCtrlList)
		{
			TreasureHuntItemInfoController c = ctrl.gameObject.GetComponent<TreasureHuntItemInfoController>();
			c.EventOnSpriteClick += OnSpriteClick;	
		}
	}
	#endregion

	#region public methods

	/// <summary>
	/// Looks up the icon, name and description for each config entry i through PlayerContext and
	/// fills cell i+1, so cell 0 is left untouched. spriteDict must contain every icon name
	/// returned, or its indexer throws KeyNotFoundException. FinalPrize cells get drop info
	/// carrying the reward id and type. AddFood and DoubleReward cells get a ConfItem built from
	/// the looked-up text and the item count. Other event types get neither.
	/// </summary>
	public void InitSteps(List<ConfTreasureHuntCheckerboardInfo> stepConfList, ItemType rewardItemType, int rewardItemId, int currentStep, int CurrentFood, Dictionary<string, SpriteInfo> spriteDict)
	{
		for (int i = 0; i < stepConfList.Count && i < StepCtrlList.Count; i++)
		{
			ConfTreasureHuntCheckerboardInfo s = stepConfList[i];
			string ico = null;
			string name = null;
			string desc = null;
			bool needToHideNumbersLabel = false;
			PlayerContext.GetDetailFromConfTreasureHuntCheckerboardInfo(s, rewardItemType, rewardItemId, out ico, out name, out desc, ref needToHideNumbersLabel);
			// 转换数据ID，将第0步转换到ctrl中
			int index = i + 1;
			StepCtrlList[index].SetSprite(spriteDict[ico], needToHideNumbersLabel);
			TreasureHuntItemInfoController ctrl = StepCtrlList[index].gameObject.GetComponent<TreasureHuntItemInfoController>();
			ctrl.SetNumberLabel(stepConfList[i].ItemNum);
			ctrl.StepConfInfo = s;
			ProDropItemInfo proDropItemInfo = new ProDropItemInfo();
			if (s.EventType == CheckerboardType.FinalPrize)
			{
				proDropItemInfo.Id = rewardItemId;
				proDropItemInfo.Type = (int)rewardItemType;
				ctrl.proDropItemInfo = proDropItemInfo;
			}
			else if (s.EventType == CheckerboardType.AddFood || s.EventType == CheckerboardType.DoubleReward)
			{
				ConfItem confItem = new ConfItem();
				confItem.Icon = ico;
				confItem.Name = name;
				confItem.DetailDesc = desc;
				ctrl.confItem = confItem;
				ctrl.confItemNum = s.ItemNum;
			}
			// Refreshes the prize panel with a fixed maximum of 30 fragments; inside
			// SetTreasureItemInfo, the currentStep passed here is replaced by the player's
			// fragment count.
			if (s.EventType == CheckerboardType.FinalPrize)
			{
				SetTreasureItemInfo(rewardItemType, rewardItemId, spriteDict, currentStep, 30);
			}
		}
	}

	/// <summary>
	/// Starts the flip on every cell, then invokes callBack after animationTiem seconds; callBack
	/// is called without a null check.
	/// </summary>
	public void UpdateSetps(Action callBack)
	{
		StartCoroutine(waitAnimation(animationTiem, callBack));
	}

	IEnumerator waitAnimation(float animationTiem, Action callBack)
	{
		PlayUpdateSetpsAnimation();
		yield return new WaitForSeconds(animationTiem);
		callBack();
	}

	private void PlayUpdateSetpsAnimation()
	{
		foreach(TreasureHuntItemInfoController ctrl in StepCtrlList)
		{
			// ScaleFrom snaps each cell to an x scale of -1 and tweens it back to its current
			// scale, so the cells appear to flip horizontally.
			iTween.ScaleFrom(ctrl.gameObject, new Vector3(-1f, 1f, 1f), animationTiem * 2);
		}
	}

	public void ShowExplain(bool isShow)
	{
		ExplainInfoRoot.SetActive(isShow);
	}
	
	public void SwitchCostMode(bool isFood)
	{
		FoodAmountRoot.SetActive(isFood);
		A1CostLabelRoot.SetActive(!isFood);
	}

	public void SetCurrGoldValueLabel(string str)
	{
		CurrGoldValueLabel.text = str;
	}
	
	public void SetOpenPeriodDescLabel(string str)
	{
		OpenPeriodDescLabel.text = str;
	}

	public void SetFoodAmountValueLabe(string str)
	{
		FoodAmountValueLabel.text = str;
	}

	/// 设置宝物碎片信息
	public void SetTreasureFragmentCountLabel(int currentCount, int maxCount)
	{
		// Counts of 3 and 30 show as "3/30" and set the bar to 0.1. A maxCount of 0 does not
		// throw; the float division gives an infinite or NaN bar value instead.
		TreasureFragmentCountLabel.text = string.Format("{0}/{1}", currentCount.ToString(), maxCount.ToString());
		TreasureCollectProcessBar.value = (float)currentCount / (float)maxCount;
	}

	/// 设置宝物信息
	public void SetTreasureItemInfo(ItemType rewardItemType, int rewardItemId, Dictionary<string, SpriteInfo> spriteDict, int progressCurrent, int progressMax)
	{
		string ico = null;
		string name = null;		
		string desc = null;
		bool needToHideNumbersLabel = false;
		PlayerContext.GetDetailFromItemIdAndType(rewardItemType, rewardItemId, out ico, out name, out desc, ref needToHideNumbersLabel);
		TreasureNameLabel.text = name;
		TreasureIconSprite.atlas = spriteDict[ico].atlas;
		TreasureIconSprite.spriteName = spriteDict[ico].spriteName;
		// The progressCurrent argument is discarded and replaced by the player's current fragment
		// count for this reward.
		progressCurrent = GameClient.instance.playerContext.GetFragmentCount(rewardItemType, rewardItemId);

		SetTreasureFragmentCountLabel(progressCurrent, progressMax);
	}

	/// 设置当前步骤，正常情况下应该是+1进行；但是当初始化时可能是多步跳
	public void SetCurrentStepSelectedAnimation(int currentIndex, int targetIndex, Action endCallBack)
	{
		float startTime = 0f;
		float moveToTime = 0.3f;
		// Adding one makes the loops below include the requested cell. For currentIndex 3 and
		// targetIndex 5, the marker is sent to cells 3, 4 and 5 at 0, 0.3 and 0.6 s.
		targetIndex = targetIndex + 1;

		// Wrap case: a target of cell 0 reached from beyond cell 10 walks through cell 19 and then
		// onto cell 0. From 18, the moves toward cells 18, 19 and 0 start at 0, 0.3 and 0.6 s.
		// From cells 1 to 10, a target of cell 0 schedules no move.
		if (targetIndex == 1 && currentIndex > 10)
		{
			targetIndex = 20;
			for (int i = currentIndex; i < targetIndex; i++)
			{
				StartCoroutine(WaitMoveTo(StepCtrlList[i].gameObject, startTime, moveToTime));
				startTime += moveToTime;
			}
			StartCoroutine(WaitMoveTo(StepCtrlList[0].gameObject, startTime, moveToTime));
		}
		else
		{
			for (int i = currentIndex; i < targetIndex; i++)
			{
				StartCoroutine(WaitMoveTo(StepCtrlList[i].gameObject, startTime, moveToTime));
				startTime += moveToTime;
			}
		}

		// The callback fires one move length after startTime. For 3 to 5 that is 1.2 s, which is
		// 0.3 s after the last move ends. For 18 to 0 it is 0.9 s, exactly when the move to cell 0
		// ends, because that move did not advance startTime.
		startTime += moveToTime;
		StartCoroutine(WaitRunCallBack(startTime, endCallBack));
	}

	public void SetCurrentStepSelected(int targetIndex)
	{
		StepSelected.transform.position = StepCtrlList[targetIndex].transform.position;
	}

	IEnumerator WaitMoveTo(GameObject target, float moveTime, float moveToEndTime)
	{
		yield return new WaitForSeconds(moveTime);
		// The target position is read when the delay ends, and the move then lasts moveToEndTime
		// seconds.
		iTween.MoveTo(StepSelected.gameObject, target.transform.position, moveToEndTime);
	}

	IEnumerator WaitRunCallBack(float time, Action endCallBack)
	{
		yield return new WaitForSeconds(time);
		endCallBack();
	}

	#endregion

	#region event call back
	/// <summary>
	/// Each relay ignores the clicked object and raises its event only when it has at least one
	/// subscriber.
	/// </summary>
	void OnReturnButtonClick(GameObject go)
	{
		if (EventOnReturnButtonClick != null)
			EventOnReturnButtonClick();
	}

	void OnMainSceneButtonClick(GameObject go)
	{
		if (EventOnMainSceneButtonClick != null)
			EventOnMainSceneButtonClick();
	}

	void OnExplainButtonClick(GameObject go)
	{
		if (EventOnExplainButtonClick != null)
			EventOnExplainButtonClick();
	}

	void OnDlgTitleCloseButtonClick(GameObject go)
	{
		if (EventOnDlgTitleCloseButtonClick != null)
			EventOnDlgTitleCloseButtonClick();
	}

	void OnTodayCollectButtonClick(GameObject go)
	{
		if (EventOnTodayCollectButtonClick != null)
			EventOnTodayCollectButtonClick();
	}

	void OnAdvanceButtonClick(GameObject go)
	{
		if (EventOnAdvanceButtonClick != null)
			EventOnAdvanceButtonClick();
	}

	void OnAdvanceX10ButtonClick(GameObject go)
	{
		if (EventOnAdvanceX10ButtonClick != null)
			EventOnAdvanceX10ButtonClick();
	}

	void OnSpriteClick(TreasureHuntItemInfoController ctrl)
	{
		if (EventOnSpriteClick != null)
			EventOnSpriteClick(ctrl);
	}

	#endregion
	/// <summary>
	/// Removes the listed events' subscribers, while the listeners added in Awake stay attached, so
	/// later clicks on those buttons reach the handlers but raise nothing.
	/// </summary>
	public override void ClearContext()
	{
		EventOnReturnButtonClick = null;
		EventOnMainSceneButtonClick = null;
		EventOnExplainButtonClick = null;
		EventOnTodayCollectButtonClick = null;
		EventOnAdvanceButtonClick = null;
		EventOnAdvanceX10ButtonClick = null;
		EventOnSpriteClick = null;
	}
}
