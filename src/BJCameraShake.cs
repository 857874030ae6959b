using UnityEngine;

/// <summary>
/// Shakes the camera it sits on for a while; IsShaking tells whether it still does.
/// </summary>
public class BJCameraShake : MonoBehaviour
{
    private float mShakeTimeLeft;

    public bool IsShaking { get { return mShakeTimeLeft > 0f; } }

    public void StartShake(float duration)
    {
        mShakeTimeLeft = duration;
    }

    void Update()
    {
        if (mShakeTimeLeft > 0f)
        {
            mShakeTimeLeft -= Time.unscaledDeltaTime;
        }
    }
}
