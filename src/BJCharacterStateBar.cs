using UnityEngine;

/// <summary>
/// The HP bar (and, in PVP, skill ball count) that follows a character on the battle UI.
/// </summary>
public class BJCharacterStateBar : UIControllerBase
{
    [AutoBind("ProgressBarHP")]
    public UIProgressBar hpBar;
    [AutoBind("LabelSkillBall")]
    public UILabel labelSkillBall;

    private PMCharacterController mCharCtrl;
    private Camera mCamera;
    private float mScreenScaleFactor;
    private bool mShowSkillBall;

    public int Depth { get; private set; }
    public int SkillBallCount { get; private set; }

    public void InitStateBar(PMCharacterController charCtrl, Camera mainCamera, float screenScaleFactor, int depth, bool showSkillBall)
    {
        mCharCtrl = charCtrl;
        mCamera = mainCamera;
        mScreenScaleFactor = screenScaleFactor;
        Depth = depth;
        mShowSkillBall = showSkillBall;
        SkillBallCount = 0;
        Refresh();
    }

    public void AddSkillBall()
    {
        SkillBallCount++;
        Refresh();
    }

    public void RemoveSkillBall(int cost)
    {
        // Never below zero: 2 balls with a cost of 3 leave 0.
        SkillBallCount = Mathf.Max(0, SkillBallCount - cost);
        Refresh();
    }

    protected override void Update()
    {
        base.Update();
        Refresh();
    }

    private void Refresh()
    {
        // Without a character or fight actor, the bar keeps its last value and place.
        if (mCharCtrl == null || mCharCtrl.fightActor == null)
        {
            return;
        }
        // The cast makes this a float division: 250 of 1000 HP gives 0.25.
        hpBar.value = (float)mCharCtrl.CurrentHP / mCharCtrl.fightActor.MaxHP;
        labelSkillBall.text = mShowSkillBall ? SkillBallCount.ToString() : string.Empty;
        if (mCamera != null)
        {
            Vector3 screenPos = mCamera.WorldToScreenPoint(mCharCtrl.transform.position);
            // Screen pixels are measured from the screen centre and scaled to UI units, then
            // raised by 80 units times the model's scale.
            transform.localPosition = new Vector3((screenPos.x - Screen.width * 0.5f) * mScreenScaleFactor,
                (screenPos.y - Screen.height * 0.5f) * mScreenScaleFactor + 80f * mCharCtrl.GetModelScale(), 0f);
        }
    }
}
