using UnityEngine;

/// <summary>
/// One collected bonus in the bonus row; a boss bonus has its own sprite.
/// </summary>
public class PveBattleBonusItemController : MonoBehaviour
{
    private bool mIsBossBonus;

    public bool IsBossBonus
    {
        get { return mIsBossBonus; }
        set
        {
            mIsBossBonus = value;
            UISprite sprite = GetComponent<UISprite>();
            if (sprite != null)
            {
                sprite.spriteName = ClientDefine.GetBonusSpriteNameWithType(value);
            }
        }
    }
}
