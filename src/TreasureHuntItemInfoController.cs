/*
 * Represents one clickable item cell showing an item sprite, an optional stack count and a puzzle
 * marker. Clicks raise EventOnSpriteClick with the cell itself, so one handler can tell the cells
 * apart.
 */
using UnityEngine;
using Quaterex.ProjectM.Config;
using Quaterex.ProjectM.LogicData;
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.Protocol;
using System;

public class TreasureHuntItemInfoController : UIControllerBase
{
    [AutoBind] public UILabel NumberLabel;
    [AutoBind] public UISprite PuzzleSprite;

    public ConfTreasureHuntCheckerboardInfo StepConfInfo;
    public ProDropItemInfo proDropItemInfo;
    public ConfItem confItem;
    public int confItemNum = 0;
    private UISprite uISprite;

    [HideInInspector]
    public event Action<TreasureHuntItemInfoController> EventOnSpriteClick;

    public void Awake()
    {
        uISprite = gameObject.GetComponent<UISprite>();
        UIEventListener.Get(gameObject).onClick += OnSpriteClick;
    }

    private void OnSpriteClick(GameObject go)
    {
        if (EventOnSpriteClick != null)
            EventOnSpriteClick(this);
    }

    /// <summary>
    /// The count shows only for stacks above one; 1, 0 and negative values hide the label.
    /// </summary>
    public void SetNumberLabel(int num)
    {
        if(num > 1)
        {
            NumberLabel.gameObject.SetActive(true);
            NumberLabel.text = num.ToString();
        }
        else
        {
            NumberLabel.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// uISprite is the UISprite on this object, looked up in Awake. If there is none, the image is
    /// left unchanged, but the puzzle marker is still toggled.
    /// </summary>
    public void SetSprite(SpriteInfo spriteInfo, bool isPuzzleSprite = false)
    {
        if (uISprite != null)
        {
            uISprite.atlas = spriteInfo.atlas;
            uISprite.spriteName = spriteInfo.spriteName;
        }
        PuzzleSprite.gameObject.SetActive(isPuzzleSprite);
    }
}
