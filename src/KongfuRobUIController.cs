/*
 * Builds and drives a screen listing kongfu fragment items and the fragment slots of the selected
 * one. UpdateKongfuFragmentList clones a hidden template into a horizontal row of items. Selecting
 * by index or kongfu id highlights one item, copies its icon and name into the main display and
 * lays out the slots for its star level. _currSelectedFragmentIndex is the shared state tying
 * these steps together; it indexes fragmentUIControllerList and is reset whenever the list is
 * rebuilt. Button, slot, item and main-icon clicks are relayed as C# events, which ClearContext
 * empties.
 */
using UnityEngine;
using System.Collections.Generic;
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.ClientLogicData;

public class KongfuRobUIController : UIControllerBase
{

	[AutoBind("ReturnButton")]
	public UIButton returnButton;//返回按钮

	[AutoBind("MainUIButton")]
	public UIButton mainUIButton;//主UI按钮

	[AutoBind("AvoidBattleButton")]
	public UIButton avoidBattleButton;//规避战斗按钮

	[AutoBind("CombineButton")]
	public UIButton combineButton;//合并按钮

	[AutoBind("CheckButton")]
	public UIButton checkButton;//查看合并记录按钮

	[AutoBind]
	public UISprite KongfuRobNewEventTag;//战报中是否有新事件的提示标记图标

	[AutoBind("EnergyValueLabel")]
	public UILabel energyValueLabel;//能量数值文本

	[AutoBind("EnergyProgressBar")]
	public UIProgressBar energyProgressBar;//能量的进度条

	/// <summary>
	/// Template item: it is activated only while UpdateKongfuFragmentList clones it and is hidden
	/// again afterward, so the row never shows it.
	/// </summary>
	[AutoBind("KongfuIconRoot")]
	public KongfuRobFragmentItemUIController fragmentItem;//武功碎片物品栏容器

	[AutoBind("KongfuScrollView")]
	public UIScrollView kongfuScrollView;//武功碎片滚动视图

	[AutoBind("Fragment1")]
	public KongfuRobFragmentPartUIController fragmentPart_1;//4,2星武功碎片都有的第一个碎片

	[AutoBind("Fragment2")]
	public KongfuRobFragmentPartUIController fragmentPart_2;//4,3星武功碎片都有的第二个碎片

	[AutoBind("Fragment3")]
	public KongfuRobFragmentPartUIController fragmentPart_3;//4,3,2星武功碎片都有的第三个碎片

	[AutoBind("Fragment4")]
	public KongfuRobFragmentPartUIController fragmentPart_4;//4星武功碎片有的第四个碎片

	[AutoBind("Fragment5")]
	public KongfuRobFragmentPartUIController fragmentPart_5;//4,3,2星武功碎片都有的第五个碎片

	[AutoBind("Fragment6")]
	public KongfuRobFragmentPartUIController fragmentPart_6;//4,3星武功碎片都有的第六个碎片

	[AutoBind("TimeCountLabel")]
	public UILabel timeCountLabel;//规避战斗的倒计时标题文本

	[AutoBind("TimeCountValueLabel")]
	public UILabel timeCountValueLabel;//规避战斗的倒计时玩家值文本

	[AutoBind("MainKongfuSprite")]
	public UISprite kongfuSprite;//选中的武功的图标

	[AutoBind("KongfuNameLabel")]
	public UILabel kongfuNameLabel;//选中的武功的名字文本

	[AutoBind("BoardWidget")]
	public UIWidget boardWidget;//背景板

	[HideInInspector]
	public event System.Action eventOnReturnButtonClick;

	[HideInInspector]
	public event System.Action eventOnMainUIButtonClick;

	[HideInInspector]
	public event System.Action eventOnAvoidBattleButtonClick;

	[HideInInspector]
	public event System.Action eventOnCombineButtonClick;

	[HideInInspector]
	public event System.Action eventOnCheckRecordButtonClick;

	[HideInInspector]
	public event System.Action <KongfuRobFragmentPartUIController> eventOnFragmentPartClick;

	[HideInInspector]
	public event System.Action <KongfuRobFragmentItemUIController> eventOnFragmentItemClick;

	[HideInInspector]
	public event System.Action <ClientKongfuFragmentInfo> eventOnKongfuSpriteClick;

	/// <summary>
	/// Holds one controller per entry of the last list passed to UpdateKongfuFragmentList, in the
	/// same order, so positions here match _currSelectedFragmentIndex and each item's own index.
	/// </summary>
	[HideInInspector]
	public List<KongfuRobFragmentItemUIController> fragmentUIControllerList = new List<KongfuRobFragmentItemUIController>();

	public int fragmentItemDistance;//碎片容器之间的间距

	public int fragmentItemMinCount;//当碎片容器数量小于这个值时，显示黑色背景板

	/// <summary>
	/// Position of the selected item in fragmentUIControllerList, or null when nothing is selected;
	/// SetSelectedFragmentByIndex compares against it to skip reselecting the same item.
	/// </summary>
	private int? _currSelectedFragmentIndex = null;

	/// <summary>
	/// The three lazily built arrays below map a fragment Index to a slot for each star layout, and
	/// position i gets label number i+1 in SetUIStateByKongfuStar. The six-slot array is also the
	/// full set used for hiding slots and wiring their clicks.
	/// </summary>
	private KongfuRobFragmentPartUIController[] _sixFragmentParts = null;

	private KongfuRobFragmentPartUIController[] sixFragmentParts
	{
		get
		{
			if(_sixFragmentParts == null)
			{
				this._sixFragmentParts = new KongfuRobFragmentPartUIController[]
				{
					this.fragmentPart_1,
					this.fragmentPart_2,
					this.fragmentPart_3,
					this.fragmentPart_4,
					this.fragmentPart_5,
					this.fragmentPart_6
				};
			}
			return this._sixFragmentParts;
		}
	}

	/// <summary>
	/// For 3 star the order is slots 6, 5, 3, 2, so fragment Index 0 lands on Fragment6 and shows
	/// label 1.
	/// </summary>
	private KongfuRobFragmentPartUIController[] _fourFragmentParts = null;

	private KongfuRobFragmentPartUIController[] fourFragmentParts
	{
		get
		{
			if(_fourFragmentParts == null)
			{
				this._fourFragmentParts = new KongfuRobFragmentPartUIController[]
				{
					this.fragmentPart_6,
					this.fragmentPart_5,
					this.fragmentPart_3,
					this.fragmentPart_2,
				};
			}
			return this._fourFragmentParts;
		}
	}

	/// <summary>
	/// For stars other than 4 and 3 the order is slots 1, 5, 3; for example, Index 2 lands on
	/// Fragment3 with label 3.
	/// </summary>
	private KongfuRobFragmentPartUIController[] _threeFragmentParts = null;

	private KongfuRobFragmentPartUIController[] threeFragmentParts
	{
		get
		{
			if(_threeFragmentParts == null)
			{
				this._threeFragmentParts = new KongfuRobFragmentPartUIController[]
				{
					this.fragmentPart_1,
					this.fragmentPart_5,
					this.fragmentPart_3,
				};
			}
			return this._threeFragmentParts;
		}
	}

	/// <summary>
	/// Wires the fixed buttons, the main icon and all six slots once; list items are wired per
	/// clone in UpdateKongfuFragmentList because they are created later.
	/// </summary>
	private void Awake()
	{
		UIEventListener.Get(avoidBattleButton.gameObject).onClick += OnAvoidBattleButtonClick;
		UIEventListener.Get(checkButton.gameObject).onClick += OnCheckRecordButtonClick;
		UIEventListener.Get(combineButton.gameObject).onClick += OnCombineButtonClick;
		UIEventListener.Get(returnButton.gameObject).onClick += OnReturnButtonClick;
		UIEventListener.Get(mainUIButton.gameObject).onClick += OnMainUIButtonClick;
		UIEventListener.Get(kongfuSprite.gameObject).onClick +=OnKongfuSpriteClick;
		foreach(var item in sixFragmentParts)
		{
			UIEventListener.Get(item.gameObject).onClick += OnFragmentPartClick;
		}
	}

	/// <summary>
	/// Drops every subscriber of the eight events; the UIEventListener hooks set in Awake stay, so
	/// clicks after this raise nothing.
	/// </summary>
	public override void ClearContext ()
	{
		eventOnAvoidBattleButtonClick = null;
		eventOnCheckRecordButtonClick = null;
		eventOnCombineButtonClick = null;
		eventOnMainUIButtonClick = null;
		eventOnReturnButtonClick = null;
		eventOnFragmentItemClick = null;
		eventOnFragmentPartClick = null;
		eventOnKongfuSpriteClick = null;
	}

	/// <summary>
	/// Only forgets the selection; the item highlight and the displayed slots are left as they are.
	/// </summary>
	public void SetToInitState()
	{
		this._currSelectedFragmentIndex = null;
	}

	public void SetCurrEnergy(int curr, int max)
	{
		this.energyValueLabel.text = string.Format("{0}/{1}",curr.ToString(),max.ToString());
		// The bar fraction is curr divided by max as floats, so 30 of 120 gives 0.25; a max of 0
		// gives a non-finite float rather than an exception.
		this.energyProgressBar.value = (float)curr/(float)max;
	}

	/// <summary>
	/// Rebuilds the row from scratch: old clones are destroyed, the selection is forgotten without
	/// touching the slots, and one clone is made per info. No item is selected afterward.
	/// fragmentSpriteList is read at the same index, so it needs at least as many entries as
	/// fragmentInfoList.
	/// </summary>
	public void UpdateKongfuFragmentList(List<ClientKongfuFragmentInfo> fragmentInfoList,List<SpriteInfo> fragmentSpriteList)
	{
		//清空旧的碎片容器
		foreach(var item in this.fragmentUIControllerList)
		{
			GameObject.Destroy(item.gameObject);
		}
		this.fragmentUIControllerList.Clear();

		this._currSelectedFragmentIndex = null;

		//创建新的碎片容器
		this.fragmentItem.gameObject.SetActive(true);
		for(int i = 0;i < fragmentInfoList.Count;i ++)
		{
			//实例化物品容器的对象
			GameObject fragmentObj = Object.Instantiate(this.fragmentItem.gameObject) as GameObject;

			//设置实例化对象的transform
			fragmentObj.transform.parent = this.fragmentItem.transform.parent;
			fragmentObj.transform.localScale = Vector3.one;
			// Clones sit in a row to the right of the template at x = template x + (item width +
			// fragmentItemDistance) * i; with width 100 and distance 10, item 2 sits at template x
			// + 220.
			fragmentObj.transform.localPosition = new Vector3
			{
				x = this.fragmentItem.transform.localPosition.x + 
					(this.fragmentItem.GetItemWidth()+ this.fragmentItemDistance) * i,
				y = this.fragmentItem.transform.localPosition.y,
				z = this.fragmentItem.transform.localPosition.z
			};

			//获取UIController并且初始化数据
			var tempController = fragmentObj.GetComponent<KongfuRobFragmentItemUIController>();
			tempController.SetFragmentInfo(fragmentInfoList[i]);
			// Each item stores its list position, which matches its place in
			// fragmentUIControllerList.
			tempController.SetFragmentIndex(i);
			tempController.SetKongfuName(fragmentInfoList[i].ConfKongfuInfo.Name);
			tempController.SetKongfuSprite(fragmentSpriteList[i]);
			tempController.SetSelectedState(false);
			// Each clone gets its own click hook, relayed through eventOnFragmentItemClick.
			UIEventListener.Get(fragmentObj).onClick += OnFragmentItemClick;

			//将UIController添加到列表中
			this.fragmentUIControllerList.Add(tempController);
		}

		//判断背景板是否需要显示
		if(fragmentInfoList.Count < this.fragmentItemMinCount)
		{
			// Shown when there are fewer items than fragmentItemMinCount: with a minimum of 4,
			// three items show the board and four hide it.
			this.boardWidget.gameObject.SetActive(true);
		}
		else
		{
			this.boardWidget.gameObject.SetActive(false);
		}

		this.fragmentItem.gameObject.SetActive(false);

		this.kongfuScrollView.ResetPosition();
	}

	public void SetKongfuRobNewEventTag(bool hasNewEvent)
	{
		this.KongfuRobNewEventTag.gameObject.SetActive(hasNewEvent);
	}
	
	public void SetSelectedFragmentByKongfuId(int kongfuId)
	{
		// Finds the first item whose fragmentInfo has this KongfuId. When none matches, the first
		// item is selected, and an empty list clears the selection.
		int index = this.fragmentUIControllerList.FindIndex(new System.Predicate<KongfuRobFragmentItemUIController>
		(
			(KongfuRobFragmentItemUIController elem) =>
			{
				return elem.fragmentInfo.KongfuId == kongfuId;
			}
		));
		if(index != -1)
		{
			SetSelectedFragmentByIndex(index);
		}
		else
		{
			if(this.fragmentUIControllerList.Count != 0)
			{
				SetSelectedFragmentByIndex(0);
			}
			else
			{
				SetSelectedFragmentByIndex(null);
			}
		}
	}
	
	/// <summary>
	/// A non-null index equal to the current one returns early, so nothing is redrawn. Otherwise
	/// the old item loses its highlight, the new one gains it, the slots are rebuilt for its star,
	/// and its icon and name are copied to the main display. Null removes the highlight, marks
	/// every slot absent and empties the main icon and name.
	/// </summary>
	public void SetSelectedFragmentByIndex(int? index)
	{
		if(index != null)
		{	
			if(index == this._currSelectedFragmentIndex)
			{
				return;
			}

			if(this._currSelectedFragmentIndex != null)
			{
				this.fragmentUIControllerList[this._currSelectedFragmentIndex.Value].SetSelectedState(false);
			}

			this.fragmentUIControllerList[index.Value].SetSelectedState(true);
			this._currSelectedFragmentIndex = index;
			
			UpdateCurrentSelectedFragmentParts();

			// The main icon copies the atlas and sprite name from the item's own sprite, so it
			// shows whatever that item was last given.
			var atlas = this.fragmentUIControllerList[index.Value].kongfuSprite.atlas;
			var spriteName  = this.fragmentUIControllerList[index.Value].kongfuSprite.spriteName;
			this.kongfuSprite.atlas = atlas;
			this.kongfuSprite.spriteName = spriteName;

			this.kongfuNameLabel.text = this.fragmentUIControllerList[index.Value].kongfuNameLabel.text;
		}
		else
		{
			if(this._currSelectedFragmentIndex != null)
			{
				this.fragmentUIControllerList[this._currSelectedFragmentIndex.Value].SetSelectedState(false);
			}
			this._currSelectedFragmentIndex = index;

			UpdateCurrentSelectedFragmentParts();

			// Only the atlas is cleared; spriteName keeps its previous value.
			this.kongfuSprite.atlas = null;

			this.kongfuNameLabel.text = string.Empty;
		}
	}

	/// <summary>
	/// With no selection every slot is marked absent but stays active. Otherwise
	/// SetUIStateByKongfuStar picks and resets the layout for the star, and every slot in it gets
	/// the kongfu id. Then each fragment entry fills its slot.
	/// </summary>
	public void UpdateCurrentSelectedFragmentParts()
	{
		if(this._currSelectedFragmentIndex == null)
		{
			foreach(var item in this.sixFragmentParts)
			{
				item.SetFragmentExist(false);
			}
			return;
		}

		var tempArray = SetUIStateByKongfuStar(this.fragmentUIControllerList[this._currSelectedFragmentIndex.Value].fragmentInfo.ConfKongfuInfo.Star);
		foreach(var item in tempArray)
		{
			item.SetFragmentKongfuId(this.fragmentUIControllerList[this._currSelectedFragmentIndex.Value].fragmentInfo.KongfuId);
		}

		// Slots that no fragment entry names stay absent, because SetUIStateByKongfuStar has just
		// reset them.
		var fragmentList = this.fragmentUIControllerList[this._currSelectedFragmentIndex.Value].fragmentInfo.Fragment;
		for(int i = 0;i < fragmentList.Count;i ++)
		{
			// Index is a zero-based position in the layout array, so for a 2-star kongfu Index 1
			// maps to Fragment5 with label 2. An Index at or past the array length throws.
			var fragmentPart = tempArray[(int)fragmentList[i].Index];
			if(fragmentList[i].Num > 0)
			{
				fragmentPart.SetFragmentExist(true);
				fragmentPart.SetFragmentNum(fragmentList[i].Num);
				// The slot's index was set to its array position plus one, which is the value the
				// star sprite lookup switches on.
				fragmentPart.SetFragmentSpriteByKongfuStar(this.fragmentUIControllerList[this._currSelectedFragmentIndex.Value].fragmentInfo.ConfKongfuInfo.Star);
			} else {
				fragmentPart.SetFragmentExist(false);
			}
		}
	}

	public void SetAvoidBattleTimeExist(bool exist)
	{
		// Only timeCountLabel's object is toggled; the value text is set separately through
		// SetAvoidBattleTimeInfo.
		this.timeCountLabel.gameObject.SetActive(exist);
	}

	public void SetAvoidBattleTimeInfo(string info)
	{
		this.timeCountValueLabel.text = info;
	}

	/// <summary>
	/// Returns null when nothing is selected.
	/// </summary>
	public ClientKongfuFragmentInfo GetCurrentSelectedFragmentInfo()
	{
		if(_currSelectedFragmentIndex != null)
			return this.fragmentUIControllerList[_currSelectedFragmentIndex.Value].fragmentInfo;
		return null;
	}

	/// <summary>
	/// Hides all six slots, then activates the layout for the star (4 gives six slots, 3 gives
	/// four, any other value gives three). Each active slot is numbered from 1 and marked absent,
	/// so content left from an earlier selection is cleared.
	/// </summary>
	private KongfuRobFragmentPartUIController[] SetUIStateByKongfuStar(int star)
	{
		foreach(var item in this.sixFragmentParts)
		{
			item.gameObject.SetActive(false);
		}

		var tempArray = star == 4? this.sixFragmentParts : star == 3? this.fourFragmentParts : this.threeFragmentParts;
		for(int i = 0;i < tempArray.Length;i ++)
		{
			tempArray[i].gameObject.SetActive(true);

			tempArray[i].SetFragmentIndex(i+1);

			tempArray[i].SetFragmentExist(false);
		}
		
		return tempArray;
	}
	
	private void OnReturnButtonClick(GameObject go)
	{
		if(eventOnReturnButtonClick != null)
		{
			eventOnReturnButtonClick();
		}
	}

	private void OnMainUIButtonClick(GameObject go)
	{
		if(eventOnMainUIButtonClick != null)
		{
			eventOnMainUIButtonClick();
		}
	}

	private void OnAvoidBattleButtonClick(GameObject go)
	{
		if(eventOnAvoidBattleButtonClick != null)
		{
			eventOnAvoidBattleButtonClick();
		}
	}

	private void OnCombineButtonClick(GameObject go)
	{
		if(eventOnCombineButtonClick != null)
		{
			eventOnCombineButtonClick();
		}
	}

	private void OnCheckRecordButtonClick(GameObject go)
	{
		if(eventOnCheckRecordButtonClick != null)
		{
			eventOnCheckRecordButtonClick();
		}
	}

	private void OnFragmentPartClick(GameObject go)
	{
		if(eventOnFragmentPartClick != null)
		{
			// The clicked object is one of the six slots, so its own part controller is passed on.
			eventOnFragmentPartClick(go.GetComponent<KongfuRobFragmentPartUIController>());
		}
	}

	private void OnFragmentItemClick(GameObject go)
	{
		if(eventOnFragmentItemClick != null)
		{
			eventOnFragmentItemClick(go.GetComponent<KongfuRobFragmentItemUIController>());
		}
	}

	private void OnKongfuSpriteClick(GameObject go)
	{
		// Raised only while an item is selected, with that item's fragment info.
		if(eventOnKongfuSpriteClick !=null && this._currSelectedFragmentIndex != null)
		{
			eventOnKongfuSpriteClick(this.fragmentUIControllerList[this._currSelectedFragmentIndex.Value].fragmentInfo);
		}
	}
}
