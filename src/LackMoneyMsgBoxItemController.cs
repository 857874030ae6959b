/*
 * Fills one gift entry with an icon, a name, a count and a marker shown only for fragment items. A
 * null SpriteInfo clears the icon's atlas instead of leaving the previous sprite.
 */
using UnityEngine;
using Quaterex.ProjectM.Core;

public class LackMoneyMsgBoxItemController : UIControllerBase
{
	[AutoBind("IconSprite")]
	public UISprite iconSprite;//物品图标

	[AutoBind("NameLabel")]
	public UILabel nameLabel;//物品名字

	[AutoBind("NumberValueLabel")]
	public UILabel numberValueLabel;	//物品数量文本

	[AutoBind("PuzzleSprite")]
	public GameObject puzzleSpriteObj;//这个物品是否是碎片，如果是碎片，那么显示puzzleSprite，否则不显示

	private void Awake()
	{
	}

	public void SetIcon(SpriteInfo icon)
	{
		if(icon != null)
		{
			this.iconSprite.atlas = icon.atlas;
			this.iconSprite.spriteName = icon.spriteName;
		}
		else
		{
			this.iconSprite.atlas = null;
		}
	}

	public void SetItemName(string name)
	{
		this.nameLabel.text = name;
	}

	public void SetNumberValue(int num)
	{
		this.numberValueLabel.text = num.ToString();
	}

	public void SetIsFragment(bool isFragment)
	{
		this.puzzleSpriteObj.SetActive(isFragment);
	}
}
