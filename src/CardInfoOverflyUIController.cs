/*
 * Fills a card-upgrade preview panel whose widgets are attached through AutoBind attributes: card
 * name, soul pips, HP and attack before/after values, money cost and up to four required items.
 * The widget fields are gathered lazily into fixed-order lists on first read, so setters can
 * address pips and item slots by index. Each setter updates its own part independently, and Show
 * and Hide toggle the whole panel.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class CardInfoOverflyUIController : UIControllerBase
{
	[AutoBind("OverflyRoot_LabelCardName")]
	public UILabel cardNameLabel;

	[AutoBind("CardSoul1")]
	public UISprite cardSoul1;
	[AutoBind("CardSoul2")]
	public UISprite cardSoul2;
	[AutoBind("CardSoul3")]
	public UISprite cardSoul3;
	[AutoBind("CardSoul4")]
	public UISprite cardSoul4;
	[AutoBind("CardSoul5")]
	public UISprite cardSoul5;
	
	[AutoBind("CardSoulBG1")]
	public UISprite CardSoulBG1;
	[AutoBind("CardSoulBG2")]
	public UISprite CardSoulBG2;
	[AutoBind("CardSoulBG3")]
	public UISprite CardSoulBG3;
	[AutoBind("CardSoulBG4")]
	public UISprite CardSoulBG4;
	[AutoBind("CardSoulBG5")]
	public UISprite CardSoulBG5;
	
	[AutoBind("OverflyRoot_UpgradeHpRoot")]
	public GameObject upgradeHpRootObj;
	[AutoBind("OverflyRoot_Preview_LabelOldHpValue")]
	public UILabel oldHpLabel;
	[AutoBind("OverflyRoot_Preview_LabelNewHpValue")]
	public UILabel newHpLabel;
	
	[AutoBind("OverflyRoot_UpgradeHpMaxRoot")]
	public GameObject upgradeHpMaxRootObj;
	
	[AutoBind("OverflyRoot_UpgradeATKRoot")]
	public GameObject upgradeATKRootObj;
	[AutoBind("OverflyRoot_Preview_LabelOldATKValue")]
	public UILabel oldAttackLabel;
	[AutoBind("OverflyRoot_Preview_LabelNewATKValue")]
	public UILabel newAttackLabel;
	
	[AutoBind("OverflyRoot_UpgradeATKMaxRoot")]
	public GameObject upgradeATKMaxRootObj;
	
	[AutoBind("CardSprite1")]
	public CardInfoUINeedItemSubController item1;
	[AutoBind("CardSprite2")]
	public CardInfoUINeedItemSubController item2;
	[AutoBind("CardSprite3")]
	public CardInfoUINeedItemSubController item3;
	[AutoBind("CardSprite4")]
	public CardInfoUINeedItemSubController item4;
	
	[AutoBind("ExpendMoneyLabel")]
	public UILabel costMoneyValueLabel;
	
	[AutoBind("OverflyRoot_LabelCardName")]
	public UILabel cardName;
	private List<UISprite> _cardSoulBGList; 
	/// <summary>
	/// Built once, on first read, from the five background fields in order; index i is the frame
	/// behind soul i+1. Since the list is cached, later reassignment of those fields is not picked
	/// up.
	/// </summary>
	private List<UISprite> cardSoulBGList
	{
		get
		{
			if( _cardSoulBGList == null )
			{
				_cardSoulBGList = new List<UISprite>();
				_cardSoulBGList.Add( CardSoulBG1 );
				_cardSoulBGList.Add( CardSoulBG2 );
				_cardSoulBGList.Add( CardSoulBG3 );
				_cardSoulBGList.Add( CardSoulBG4 );
				_cardSoulBGList.Add( CardSoulBG5 );
			}
			return _cardSoulBGList;
		}
	}
	private List<UISprite> _cardSoulList; 
	private List<UISprite> cardSoulList
	{
		get
		{
			if( _cardSoulList == null )
			{
				_cardSoulList = new List<UISprite>();
				_cardSoulList.Add( cardSoul1 );
				_cardSoulList.Add( cardSoul2 );
				_cardSoulList.Add( cardSoul3 );
				_cardSoulList.Add( cardSoul4 );
				_cardSoulList.Add( cardSoul5 );
			}
			return _cardSoulList;
		}
	}
	
	private List<CardInfoUINeedItemSubController> _needItemList;
	private List<CardInfoUINeedItemSubController> needItemList
	{
		get
		{
			if( _needItemList == null )
			{
				_needItemList = new List<CardInfoUINeedItemSubController>();
				_needItemList.Add( item1 );
				_needItemList.Add( item2 );
				_needItemList.Add( item3 );
				_needItemList.Add( item4 );
			}
			
			return _needItemList;
		}
	}
	
	private void Awake()
	{
	}
	
	public void SetCardName( string name )
	{
		cardNameLabel.text = name;
	}
	
	public void SetOverflyLevel( int level, int maxLevel )
	{
		// Level is clamped to the pip count, so a level above five lights all five. maxLevel needs
		// no clamp because the loop stops at the pip count anyway. Example: level 2 with maxLevel
		// 4 shows frames 1-4 and filled souls 1-2.
		int lv = Math.Min( level, cardSoulList.Count );
		for(int i = 0; i < cardSoulList.Count; ++i)
		{
			UISprite soulBGSprite = cardSoulBGList[i];
			if( i < maxLevel )
			{
				soulBGSprite.gameObject.SetActive( true );
			}
			else
			{
				soulBGSprite.gameObject.SetActive( false );
			}
			
			UISprite soulSprite = cardSoulList[i];
			if( i < lv )
			{
				soulSprite.gameObject.SetActive( true );
			}
			else
			{
				soulSprite.gameObject.SetActive( false );
			}
		}
		
		
	}
	
	/// <summary>
	/// A null newValue marks HP as fully upgraded: the max marker replaces the old/new pair, and
	/// oldValue is ignored. The hidden labels keep their earlier text.
	/// </summary>
	public void SetHpValue( int oldValue, int? newValue = null )
	{
		if( newValue == null )
		{
			upgradeHpMaxRootObj.SetActive( true );
			upgradeHpRootObj.SetActive( false );
		}
		else
		{
			upgradeHpMaxRootObj.SetActive( false );
			upgradeHpRootObj.SetActive( true );
			oldHpLabel.text = oldValue.ToString();
			newHpLabel.text = ( newValue.Value ).ToString();
		}
	}
	
	/// <summary>
	/// Same switch as SetHpValue, applied to the attack widgets.
	/// </summary>
	public void SetAttackValue( int oldValue, int? newValue = null )
	{
		if( newValue == null )
		{
			upgradeATKMaxRootObj.SetActive( true );
			upgradeATKRootObj.SetActive( false );
		}
		else
		{
			upgradeATKMaxRootObj.SetActive( false );
			upgradeATKRootObj.SetActive( true );
			oldAttackLabel.text = oldValue.ToString();
			newAttackLabel.text = ( newValue.Value ).ToString();
		}
	}
	
	public void SetCostMoney( int hasMoney, int? needMoney = null )
	{
		if( needMoney != null )
		{
			costMoneyValueLabel.text = needMoney.Value.ToString();
			
			// needMoney is known to be non-null here, so this is a plain comparison. For example,
			// holding 100 against a cost of 120 paints the cost red.
			if( hasMoney >= needMoney )
			{
				costMoneyValueLabel.color = Color.white;
			}
			else
			{
				costMoneyValueLabel.color = Color.red;				
			}
		}
		else
		{
			// The label text is cleared, but its colour stays as the last call left it.
			costMoneyValueLabel.text = string.Empty;
		}
		
	}
		
	/// <summary>
	/// The three lists are read in parallel by index. For every shown slot, itemNumList and
	/// itemSpriteList need an entry at that index. Entries past the fourth are ignored, and slots
	/// beyond itemInfoList's length are hidden.
	/// </summary>
	public void SetNeedItems( List<KeyValuePair<Quaterex.ProjectM.Config.ItemType, int>> itemInfoList, List<KeyValuePair<uint, uint>> itemNumList, List<Quaterex.ProjectM.Core.SpriteInfo> itemSpriteList )
	{
		for(int i = 0; i < needItemList.Count; ++i)
		{
			CardInfoUINeedItemSubController item = needItemList[i];
			
			if( i < itemInfoList.Count )
			{
				item.gameObject.SetActive( true );
				
				KeyValuePair<Quaterex.ProjectM.Config.ItemType, int> info = itemInfoList[i];
				KeyValuePair<uint, uint> num = itemNumList[i];
				Quaterex.ProjectM.Core.SpriteInfo sprite = itemSpriteList[i];
				
				item.SetBaseItemInfo( info.Key, info.Value );
				item.SetItemInfoNum( num.Key, num.Value );
				item.SetItemSprite( sprite );
			}
			else
			{
				item.gameObject.SetActive( false );
			}
		}
	}
	
	public void RegNeedItemButtonEvent( System.Action<CardInfoUINeedItemSubController> action )
	{
		foreach( CardInfoUINeedItemSubController item in needItemList )
		{
			// Removing the handler before adding it keeps a single subscription when this is
			// called repeatedly, so each click runs the action once.
			item.eventOnCardNeedItemClick -= action;
			item.eventOnCardNeedItemClick += action;
		}
	}
	
	/// <summary>
	/// Show and Hide only toggle this GameObject, so child widgets keep whatever the setters last
	/// wrote.
	/// </summary>
	public void Show()
	{
		this.gameObject.SetActive( true );
	}
	
	public void Hide()
	{
		this.gameObject.SetActive( false );
	}
}
