using System;
using UnityEngine;

/// <summary>
/// A skill ball flying across the battle UI to its slot or character; it reports and removes
/// itself on arrival.
/// </summary>
public class BJSkillBall : MonoBehaviour
{
    private const float MoveTime = 0.5f;

    private int mSkillType;
    private Vector3 mFrom;
    private Vector3 mTo;
    private float mDelay;
    private float mTimer;
    private bool mMoving;

    public event Action<BJSkillBall> animationFinishedEvent;

    public PMCharacterController DstCharacterController { get; set; }

    /// <summary>
    /// The ball type id (ClientDefine), which also picks the icon.
    /// </summary>
    public int SkillType
    {
        get { return mSkillType; }
        set
        {
            mSkillType = value;
            UISprite sprite = GetComponent<UISprite>();
            if (sprite != null)
            {
                sprite.spriteName = ClientDefine.GetSkillBallIconWithSkillBallType(value);
            }
        }
    }

    public void InitMoveTweener(Vector3 from, Vector3 to, float delay)
    {
        mFrom = from;
        mTo = to;
        mDelay = delay;
        mTimer = 0f;
        mMoving = true;
        transform.localPosition = from;
    }

    void Update()
    {
        if (!mMoving)
        {
            return;
        }
        mTimer += Time.deltaTime;
        float t = (mTimer - mDelay) / MoveTime;
        if (t < 0f)
        {
            return;
        }
        transform.localPosition = Vector3.Lerp(mFrom, mTo, t);
        if (t >= 1f)
        {
            mMoving = false;
            if (animationFinishedEvent != null)
            {
                animationFinishedEvent(this);
            }
            Destroy(gameObject);
        }
    }
}
