/*
 * Collects every tween, particle system and effect animation beneath this object, inactive ones
 * included, once in Awake, and puts them in their start state straight away. Resume reactivates
 * and replays all of them from the beginning. Only effects present at Awake are held in the
 * arrays, and Reset needs Awake to have run first.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// UI特效控制器
/// </summary>
public class UIEffectController : MonoBehaviour
{
    private UITweener[] TweenList;
	private ParticleSystem[] ParticleSystemLis;
	private NcEffectAniBehaviour[] NcAnimationList;
	
	private void Awake()
	{
		GetEffects();
		Reset();
	}

	private void GetEffects()
	{
		TweenList = gameObject.GetComponentsInChildren<UITweener>(true);
		ParticleSystemLis = gameObject.GetComponentsInChildren<ParticleSystem>(true);
		NcAnimationList = gameObject.GetComponentsInChildren<NcEffectAniBehaviour>(true);
	}

	public void Resume()
	{
		gameObject.SetActive(true);
		RePlayNGUITween ();
		RePlayParticleSystem ();
		RePlayNcAnimation ();

		// Stopping coroutines first cancels any pending DelayHide from an earlier Resume, so its 3
		// s wait starts over.
		StopAllCoroutines ();
		StartCoroutine (DelayHide (3f));
	}

	public void Reset()
	{
		for (int i = 0; i < TweenList.Length; i++)
		{
			var tween = TweenList[i];
			if(tween == null)
			{
				return;
			}

			if (tween is TweenPosition && tween.delay != 0)
			{// tween位置具有delay的，暂不处理其回归位置
				
			}
			else
			{
				// Sampling at 0 puts each tween at its start value before the tween is disabled.
				tween.Sample(0f, false);
			}
			tween.enabled = false;
		}
		for (int i = 0; i < ParticleSystemLis.Length; i++)
		{
			ParticleSystemLis[i].Clear ();
            ParticleSystemLis[i].Stop();
		}
		for(int i = 0; i < NcAnimationList.Length; i++)
		{
			NcAnimationList[i].ResetAnimation();
		}
	}

	private void RePlayNGUITween()
	{
		for (int i = 0; i < TweenList.Length; i++)
		{
			if(TweenList[i] == null)
			{
				return;
			}
			TweenList[i].enabled = true;
			TweenList[i].ResetToBeginning();
			TweenList[i].Play(true);
		}
	}

	private void RePlayParticleSystem()
	{
		for (int i = 0; i < ParticleSystemLis.Length; i++)
		{
			ParticleSystemLis[i].gameObject.SetActive (true);
			// Clear and Stop before Play restart each system with no particles left over.
			ParticleSystemLis[i].Clear();
			ParticleSystemLis[i].Stop();
			ParticleSystemLis[i].Play();
		}
	}

	private void RePlayNcAnimation()
	{
		for (int i = 0; i < NcAnimationList.Length; i++)
		{
			NcAnimationList[i].gameObject.SetActive (true);
			NcAnimationList[i].ResumeAnimation();
		}
	}

	IEnumerator DelayHide(float time)
	{
		yield return new WaitForSeconds (time);
	}
}
