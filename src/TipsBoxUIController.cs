/*
 * Sizes a two-part tip bubble around its text and animates it in. SetTipsInfo sets the text and
 * stretches the left and right sprites to fit it. StartTipsBoxAction resets the background and
 * starts its scale and alpha tweens together. When the alpha tween finishes, the handler
 * registered in Awake raises eventOnTipsBoxProcessEnd.
 */
using System;
using Quaterex.ProjectM.Core;
using UnityEngine;

public class TipsBoxUIController : UIControllerBase
{
	#region Events
	[HideInInspector]
	public event Action eventOnTipsBoxProcessEnd;
	#endregion
	
    #region Auto Generated
    [AutoBind("TipsBoxBackground")]
    public UIWidget background;
    [AutoBind("TipsInfoLabel")]
    public UILabel infoLabel;
    
    [AutoBind("TipsBoxBackground")]
    public TweenAlpha boxAlphaChangeHandler;
    [AutoBind("TipsBoxBackground")]
    public TweenScale boxScaleChangeHandler;
    [AutoBind("Sprite1")]
    public UISprite spriteLeft;
    [AutoBind("Sprite2")]
    public UISprite spriteRight;
    #endregion
    public int horizontalDistance;
    public int verticalDistance;
    public int minWidth;
    
    void Awake()
    {
        // Only the alpha tween signals the end, so its duration decides when
        // eventOnTipsBoxProcessEnd fires.
        EventDelegate.Add(boxAlphaChangeHandler.onFinished, OnTipsBoxProcessEnd);
    }
   
   public override void ClearContext()
   {
       eventOnTipsBoxProcessEnd = null;
   }
   
    public void SetTipsInfo(string info)
    {
        infoLabel.text = info;
        // Each sprite covers about half the label plus padding and never goes below minWidth,
        // using integer division. Example: label 200, horizontalDistance 20, minWidth 100 give
        // max(100, 120) = 120.
        int width = Math.Max(minWidth, infoLabel.width / 2 + horizontalDistance);
        int height = infoLabel.height + verticalDistance * 2;
        spriteLeft.width = spriteRight.width = width;
        spriteLeft.height = spriteRight.height = height;
        
        // Each sprite is centred half its width from the middle, moved 3 units inward, so the two
        // sprites overlap by 6 units at the centre.
        spriteLeft.transform.localPosition = new Vector3(-width / 2f + 3, spriteLeft.transform.localPosition.y, spriteLeft.transform.localPosition.z);
        spriteRight.transform.localPosition = new Vector3(width / 2f - 3, spriteRight.transform.localPosition.y, spriteRight.transform.localPosition.z);
    }

    public void StartTipsBoxAction()
    {
         // The background goes back to full alpha and unit scale before both tweens restart.
         background.alpha = 1f;
         background.transform.localScale = Vector3.one;
         StartScaleChangeProcess();
         StartAlphaChangeProcess();
    }
    
    private void StartScaleChangeProcess()
    {
        boxScaleChangeHandler.ResetToBeginning();
        boxScaleChangeHandler.enabled = true;
    }
    
    private void StartAlphaChangeProcess()
    {
        boxAlphaChangeHandler.ResetToBeginning();
        boxAlphaChangeHandler.enabled = true;
    }
    
    private void OnTipsBoxProcessEnd()
    {
        if (eventOnTipsBoxProcessEnd != null)
        {
            eventOnTipsBoxProcessEnd();
        }
    }
}
