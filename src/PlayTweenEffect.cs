/*
 * Collects every UI tween, particle system and NcEffectAniBehaviour under the object, including
 * inactive ones, and replays them as one effect. Awake gathers and rewinds them, Resume
 * reactivates the object and restarts all three kinds, and Hide deactivates the object.
 */
using UnityEngine;
using System.Collections;

public class PlayTweenEffect : MonoBehaviour
{
    public UITweener[] TweenList;
    public ParticleSystem[] ParticleSystemLis;
    public NcEffectAniBehaviour[] NcAnimationList;

    void Awake()
    {
        GetEffects();
        Reset();
    }

    void Start()
    {
    }

    void GetEffects()
    {
        TweenList = gameObject.GetComponentsInChildren<UITweener>(true);
        ParticleSystemLis = gameObject.GetComponentsInChildren<ParticleSystem>(true);
        NcAnimationList = gameObject.GetComponentsInChildren<NcEffectAniBehaviour>(true);
    }

    public void Reset()
    {
        if (TweenList != null)
        {
            for (int i = 0; i < TweenList.Length; ++i)
            {
                UITweener tween = TweenList[i];
                if (tween == null) return;

                if (tween is TweenPosition && tween.delay != 0)
                {
                    //Position的tween.delay先不改变位置
                }
                else
                {
                    tween.Sample(0.0f, false);
                }

                // Disabled so the tween stays at its sampled state until RePlayTween enables it
                // again.
                tween.enabled = false;
            }
        }

        if (ParticleSystemLis != null)
        {
            for (int i = 0; i < ParticleSystemLis.Length; i++)
            {
                // Clear removes particles already emitted, and Stop keeps new ones from appearing
                // until RePlayParticleSystem plays them.
                ParticleSystemLis[i].Clear();
                ParticleSystemLis[i].Stop();
            }
        }


        if (NcAnimationList != null)
        {
            for (int i = 0; i < NcAnimationList.Length; i++)
            {
                NcAnimationList[i].ResetAnimation();
            }
        }

    }

    public void ToLast()
    {
        if (TweenList != null)
        {
            for (int i = 0; i < TweenList.Length; ++i)
            {
                UITweener tween = TweenList[i];
                if (tween == null) return;

                // Samples each tween at factor 0 with the finished flag set, then rewinds it;
                // unlike Reset, this leaves enabled unchanged.
                tween.Sample(0.0f, true);
                tween.ResetToBeginning();
            }
        }
    }
    public void Resume()
    {
        gameObject.SetActive(true);

        // The arrays are gathered again if any is missing, because the replay helpers below index
        // all three without null checks.
        if (NcAnimationList == null || ParticleSystemLis == null || TweenList == null) GetEffects();
        RePlayAllTween();
        RePlayParticleSystem();
        RePlayNcAnimation();
        // Cancels any coroutine this component started earlier, such as a pending DelayHide.
        StopAllCoroutines();
        if (!gameObject.activeSelf) StartCoroutine(DelayHide(3));
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    private void RePlayAllTween()
    {
        for (int i = 0; i < TweenList.Length; i++)
        {
            RePlayTween(TweenList[i]);
        }
    }

    private void RePlayParticleSystem()
    {
        for (int i = 0; i < ParticleSystemLis.Length; ++i)
        {
            ParticleSystemLis[i].Stop();
            ParticleSystemLis[i].Play();
        }
    }

    private void RePlayNcAnimation()
    {
        for (int i = 0; i < NcAnimationList.Length; ++i)
        {
            NcAnimationList[i].ResumeAnimation();
        }
    }

    private void RePlayTween(UITweener tween)
    {
        if (tween == null) return;

        tween.enabled = true;
        // Rewinding before Play(true) makes each replay run forward from the start even when the
        // tween had already finished.
        tween.ResetToBeginning();
        tween.Play(true);
    }

    IEnumerator DelayHide(float time)
    {
        yield return new WaitForSeconds(time);
    }
}
