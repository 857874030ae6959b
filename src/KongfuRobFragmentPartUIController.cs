/*
 * Drives one fragment slot, which shows either the owned-fragment sprite with its count or, when
 * absent, a localized index label. The index given through SetFragmentIndex picks the label text
 * and, together with a star value, the sprite name. SetFragmentIndex must therefore run before
 * SetFragmentSpriteByKongfuStar.
 */
using UnityEngine;
using Quaterex.ProjectM.LogicData;

public class KongfuRobFragmentPartUIController : UIControllerBase
{
	[AutoBind("FragmentSprite")]
	public UISprite fragmentSprite;//碎片图标

	[AutoBind("Label")]
	public UILabel fragmentIndexLabel;//武功碎片索引

	[AutoBind("NumberValueLabel")]
	public UILabel numberValueLabel;	//数量文本

	[HideInInspector]
	public bool IsFragmentPartExist{get;set;}//这个碎片是否存在

	[HideInInspector]
	public int KongfuId{get;set;}//碎片所属的武功id

	[HideInInspector]
	public int KongfuFragmentIndex{get;set;}

	private void Awake()
	{
	}

	/// <summary>
	/// Shows the sprite and count pair or the index label, so exactly one of the two is visible,
	/// and records the flag in IsFragmentPartExist.
	/// </summary>
	public void SetFragmentExist(bool exist)
	{
		if(exist)
		{
			this.fragmentSprite.gameObject.SetActive(true);
			this.numberValueLabel.gameObject.SetActive(true);
			this.fragmentIndexLabel.gameObject.SetActive(false);
		}
		else
		{	
			this.fragmentSprite.gameObject.SetActive(false);
			this.numberValueLabel.gameObject.SetActive(false);
			this.fragmentIndexLabel.gameObject.SetActive(true);
		}

		this.IsFragmentPartExist = exist;
	}

	/// <summary>
	/// Picks the sprite by star and KongfuFragmentIndex: star 4 covers indices 1 to 6, star 3
	/// covers 1 to 4 and star 2 covers 1 to 3. Any other pair leaves spriteName unchanged, so star
	/// 2 with index 5 keeps whatever sprite was there before.
	/// </summary>
	public void SetFragmentSpriteByKongfuStar(int star)
	{
		switch(star)
		{
		case 4:
			switch(this.KongfuFragmentIndex)
			{
			case 1:
				this.fragmentSprite.spriteName = "508_4xingcanpian1";
				break;
			case 2:
				this.fragmentSprite.spriteName = "509_4xingcanpian2";
				break;
			case 3:
				this.fragmentSprite.spriteName = "510_4xingcanpian3";
				break;
			case 4:
				this.fragmentSprite.spriteName = "511_4xingcanpian4";
				break;
			case 5:
				this.fragmentSprite.spriteName = "512_4xingcanpian5";
				break;
			case 6:
				this.fragmentSprite.spriteName = "513_4xingcanpian6";
				break;
			}
			break;
			
		case 3:
			switch(this.KongfuFragmentIndex)
			{
			case 1:
				this.fragmentSprite.spriteName = "504_3xingcanpian1";
				break;
			case 2:
				this.fragmentSprite.spriteName = "505_3xingcanpian2";
				break;
			case 3:
				this.fragmentSprite.spriteName = "506_3xingcanpian3";
				break;
			case 4:
				this.fragmentSprite.spriteName = "507_3xingcanpian4";
				break;
			}
			break;
			
		case 2:
			switch(this.KongfuFragmentIndex)
			{
			case 1:
				this.fragmentSprite.spriteName = "501_2xingcanpian1";
				break;
			case 2:
				this.fragmentSprite.spriteName = "502_2xingcanpian2";
				break;
			case 3:
				this.fragmentSprite.spriteName = "503_2xingcanpian3";
				break;
			}
			break;
		}
	}

	public void SetFragmentNum(int num)
	{
		this.numberValueLabel.text = num.ToString();
	}

	public void SetFragmentKongfuId(int kongfuId)
	{
		this.KongfuId = kongfuId;
	}

	public void SetFragmentIndex(int index)
	{
		this.KongfuFragmentIndex = index;
		// The label text is looked up by a key built from the index, so index 3 gives the key
		// RobFragmentPartIndex_3.
		this.fragmentIndexLabel.text = LogicDataHelper.ConfigDataLoader.GetStringTableInfo("RobFragmentPartIndex_" + index.ToString(), string.Empty).Value;
	}
}
