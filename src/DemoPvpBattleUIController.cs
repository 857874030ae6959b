/*
 * Adds the demo ending to the PvE battle screen. ShowWhiteMask plays the fade on the inherited
 * white mask and raises EventOnWhiteMaskFadeInFinised when it ends. ShowBlackMask plays the black
 * mask's fade, waits two seconds, then runs the alpha tween on each end-hint child, and raises
 * EventOnLastHintWordTweenFinished when the last child's tween ends.
 */
using UnityEngine;
using System.Collections;
using System;

public class DemoPvpBattleUIController : PveBattleUIController {

    [AutoBindAttribute("CenterGroup/SevenYearAgoEffect")]
    public GameObject demoEndHintObj;

    [AutoBindAttribute("CenterGroup/SpriteBlackMask")]
    public GameObject blackMask;

    public event Action EventOnWhiteMaskFadeInFinised = null;

    public event Action EventOnLastHintWordTweenFinished = null;

    void Awake()
    {
        this.uiroot = GameObject.FindObjectOfType<UIRoot>();
        if (this.uiroot == null)
            Debug.LogError("Can't find ui root.");

        // Every hint child starts fully transparent and must carry a UIWidget, so the hint stays
        // hidden until its tweens run.
        for (int i = 0; i < this.demoEndHintObj.transform.childCount; ++i)
        {
            this.demoEndHintObj.transform.GetChild(i).gameObject.GetComponent<UIWidget>().alpha = 0.0f;
        }

    }

    public override void ClearContext()
    {
        EventOnWhiteMaskFadeInFinised = null;
        EventOnLastHintWordTweenFinished = null;

        base.ClearContext();
    }


    public void ShowDemoEndHint()
    {
		NGUITools.SetActive(demoEndHintObj, true);
        for (int i = 0; i < demoEndHintObj.transform.childCount; ++ i)
        {
            TweenAlpha tween = demoEndHintObj.transform.GetChild(i).gameObject.GetComponent<TweenAlpha>();
            tween.enabled = true;
            tween.ResetToBeginning();
            // Only the last child's tween gets the finish callback. Set replaces any earlier
            // callbacks on it, so repeated calls do not stack.
            if (i == demoEndHintObj.transform.childCount - 1)
                EventDelegate.Set(tween.onFinished, OnLastHintWordTweenFinished);
        }
    }

	
    public void ShowWhiteMask()
    {
		NGUITools.SetActive(whiteMaskObject, true);
		PlayMaskFade(whiteMaskObject, OnWhiteMaskFadeInFinished);
    }

	public void ShowBlackMask()
	{
		NGUITools.SetActive(blackMask, true);
		PlayMaskFade(blackMask, OnWhiteMaskFadeOutFinished);
	}

	/// <summary>
	/// Plays the mask's fade and hands its end on to the next step of the ending.
	/// </summary>
	void PlayMaskFade(GameObject mask, EventDelegate.Callback onFinished)
	{
		TweenAlpha fade = mask.GetComponent<TweenAlpha>();
		fade.enabled = true;
		fade.ResetToBeginning();
		// Set replaces the tween's earlier finish callbacks, which keeps each mask to a single
		// follow-up step.
		EventDelegate.Set(fade.onFinished, onFinished);
	}
	
	public void OnWhiteMaskFadeInFinished()
	{
	 	if (EventOnWhiteMaskFadeInFinised != null)
        {
            EventOnWhiteMaskFadeInFinised();
        }
	}
    
	/// <summary>
	/// ShowBlackMask hooks this to the black mask's fade; it starts the delayed end hint.
	/// </summary>
	public void OnWhiteMaskFadeOutFinished()
	{
        StartCoroutine(ShowDemoEndHintWithDelay());

	}

    IEnumerator ShowDemoEndHintWithDelay()
    {
        yield return new WaitForSeconds(2.0f);

        this.ShowDemoEndHint();
    }

    public void OnLastHintWordTweenFinished()
    {
        if (EventOnLastHintWordTweenFinished != null)
            EventOnLastHintWordTweenFinished();
    }

}
