using UnityEngine;

/// <summary>
/// A floating battle number over a character: the caller sets its fields right after creating
/// it; it rises for LifeTime seconds and removes itself.
/// </summary>
public class BJDamageCount : UIControllerBase
{
    private const float LifeTime = 1f;
    private const float RiseHeight = 60f;

    [AutoBind("LabelCount")]
    public UILabel labelCount;

    public float screenScaleFactor;
    public Camera mainCamera;
    public UIFont labelFont;
    public PMCharacterController character;
    public int count;

    private float mTimer;

    protected override void Update()
    {
        base.Update();
        labelCount.bitmapFont = labelFont;
        labelCount.text = count.ToString();
        if (mainCamera != null && character != null)
        {
            Vector3 screenPos = mainCamera.WorldToScreenPoint(character.transform.position);
            transform.localPosition = new Vector3((screenPos.x - Screen.width * 0.5f) * screenScaleFactor,
                (screenPos.y - Screen.height * 0.5f) * screenScaleFactor + RiseHeight * mTimer / LifeTime, 0f);
        }
        mTimer += Time.deltaTime;
        if (mTimer >= LifeTime)
        {
            Destroy(gameObject);
        }
    }
}
