/*
 * Controls a recharge prompt box with two layouts: SetFirstRecharge shows the first root, while
 * SetNextRecharge shows the other root with VIP levels and an amount. SetGiftItems fills up to
 * four fixed gift entries from a list, looking up icons by path in a sprite dictionary. Recharge
 * and cancel clicks are relayed as events that ClearContext empties.
 */
using UnityEngine;
using Quaterex.ProjectM.Core;
using System.Collections.Generic;
using Quaterex.ProjectM.Tasks;

public class LackMoneyMsgBoxUIController : UIControllerBase
{
	[HideInInspector]
	public event System.Action eventOnRechargeButtonClick;

	[HideInInspector]
	public event System.Action eventOnCancelButtonClick;

	[AutoBind("CurrentVipValue")] //当前的VIP等级数值
	public UILabel currentVipValueLabel;

	[AutoBind("NextVipValue")] //下一个VIP的等级数值
	public UILabel nextVipValueLabel;

	[AutoBind("GiftVipValue")] //赠送VIP的等级数值
	public UILabel giftVipValue;

	[AutoBind("MoneyNumValueLabel")] //赠送VIP的钻石数量
	public UILabel moneyNumValueLabel;

	[AutoBind("RechargeButton")] //前往充值按钮
	public UIButton rechargeButton;

	[AutoBind("CancelButton")] //取消按钮
	public UIButton cancelButton;

	/************隐藏和设置的三种msgbox布局***************/

	[AutoBind("FirstRechargeRoot")] //第一次充值的界面root
	public GameObject firstRechargeRoot;

	[AutoBind("NextRechargeRoot")] //第二次充值的界面root
	public GameObject nextRechargeRoot;

	[AutoBind("CurrentVipLevelInfo")] //第二次充值界面的当前vip等级文本
	public GameObject currentVipLevelInfo;

	[AutoBind("GiftVipInfo")] //第二次充值界面的赠送vip等级文本
	public GameObject giftVipInfo;

	[AutoBind("NextVipLevelInfo")] //第二次充值界面中下一个vip等级的文本
	public GameObject nextVipLevelInfo;

	/************隐藏和设置的三种msgbox布局***************/

	[AutoBind("Item1")]
	public LackMoneyMsgBoxItemController item1;

	[AutoBind("Item2")]
	public LackMoneyMsgBoxItemController item2;

	[AutoBind("Item3")]
	public LackMoneyMsgBoxItemController item3;

	[AutoBind("Item4")]
	public LackMoneyMsgBoxItemController item4;


	private void Awake()
	{
		UIEventListener.Get(this.rechargeButton.gameObject).onClick += OnRechargeButtonClick;
		UIEventListener.Get(this.cancelButton.gameObject).onClick += OnCancelButtonClick;
	}

	public override void ClearContext ()
	{
		this.eventOnCancelButtonClick = null;
		this.eventOnRechargeButtonClick = null;
	}

	public void SetFirstRecharge()
	{
		this.firstRechargeRoot.SetActive(true);
		this.nextRechargeRoot.SetActive(false);
	}

	public void SetNextRecharge(int currLevel,int nextLevel,int moneyNum)
	{
		this.firstRechargeRoot.SetActive(false);
		this.nextRechargeRoot.SetActive(true);

		// When currLevel is below nextLevel all three level lines show. Otherwise the next-level
		// line is hidden, so levels 5 and 5 hide it. All labels are filled either way.
		if(currLevel < nextLevel)
		{
			this.currentVipLevelInfo.gameObject.SetActive(true);
			this.nextVipLevelInfo.gameObject.SetActive(true);
			this.giftVipInfo.gameObject.SetActive(true);
		}
		else
		{
			this.currentVipLevelInfo.gameObject.SetActive(true);
			this.nextVipLevelInfo.gameObject.SetActive(false);
			this.giftVipInfo.gameObject.SetActive(true);
		}

		this.currentVipValueLabel.text = currLevel.ToString();
		this.nextVipValueLabel.text = nextLevel.ToString();
		// The gift VIP label also shows nextLevel, the same number as the next-level label.
		this.giftVipValue.text = nextLevel.ToString();

		this.moneyNumValueLabel.text = moneyNum.ToString();
	}
	
	/// <summary>
	/// All four entries are hidden first, then only the first min(list count, 4) are shown and
	/// filled. Six gifts show four entries, and two gifts leave item3 and item4 hidden; extra list
	/// entries are ignored.
	/// </summary>
	public void SetGiftItems(List<LackMoneyMsgBoxUITask.GiftItemInfo> itemList,Dictionary<string, SpriteInfo> spriteDic)
	{
		LackMoneyMsgBoxItemController[] itemArray = new LackMoneyMsgBoxItemController[]
		{
			this.item1,
			this.item2,
			this.item3,
			this.item4
		};

		foreach(var item in itemArray)
		{
			item.gameObject.SetActive(false);
		}
		int index = System.Math.Min(itemList.Count,itemArray.Length);
		for(int i = 0;i < index;i ++)
		{
			itemArray[i].gameObject.SetActive(true);
			itemArray[i].SetIsFragment(itemList[i].isFragment);
			itemArray[i].SetItemName(itemList[i].itemName);
			itemArray[i].SetNumberValue(itemList[i].itemNum);
			SpriteInfo temp = null;
			// The emptiness check runs first because Dictionary.TryGetValue throws on a null key.
			// A null or empty path, or a path missing from spriteDic, leads to SetIcon(null),
			// which clears the atlas instead of keeping an earlier icon.
			if(!string.IsNullOrEmpty(itemList[i].iconPath) && spriteDic.TryGetValue(itemList[i].iconPath,out temp))
			{
				itemArray[i].SetIcon(temp);
			}
			else
			{
				itemArray[i].SetIcon(null);
			}
		}
	}

	private void OnRechargeButtonClick(GameObject go)
	{
		if(this.eventOnRechargeButtonClick != null)
		{
			this.eventOnRechargeButtonClick();
		}
	}

	private void OnCancelButtonClick(GameObject go)
	{
		if(this.eventOnCancelButtonClick != null)
		{
			this.eventOnCancelButtonClick();
		}
	}
}
