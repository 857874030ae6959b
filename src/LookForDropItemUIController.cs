/*
 * One row of a drop-source list. It shows a chapter sprite, chapter name, level text, star text
 * and a lock state for a single PVE instance. When its chapter sprite is clicked it raises
 * eventOnDropItemInstanceClick with itself. LookForDropUIController fills it through the Set
 * methods and sets isClickable. A click is forwarded only while isClickable is true and a handler
 * is attached. SetClickedEffect replays the scale tween on the same sprite.
 */
using UnityEngine;
using Quaterex.ProjectM.Core;


public class LookForDropItemUIController : UIControllerBase
{
    [AutoBind("ChapterSprite")] public UISprite chapterSprite = null;
    /// <summary>
    /// Bound to the same "ChapterSprite" object as chapterSprite, so the clickable sprite is also
    /// the one the click tween scales.
    /// </summary>
    [AutoBind("ChapterSprite")] public TweenScale tweenScale = null;
    [AutoBind("ChapterNameLabel")] public UILabel chapterName = null;
    [AutoBind("LevelLabel")] public UILabel levelInfoLabel = null;
    [AutoBind("Lock")] public UISprite lockSprite = null;
    [AutoBind("StarNumLabel")] public UILabel starNumLabel = null;
    [AutoBind("ChanllengeCountTipsLabel")] public UILabel chanllengeCountTipsLabel = null;
    /// <summary>
    /// Gate for forwarding clicks; placeholder rows created by the list keep it false.
    /// </summary>
    [HideInInspector]
    public bool isClickable = false;
    //-------------------------------------------------------

    [HideInInspector]
    public int PveInstanceId { get; private set; }

    [HideInInspector]
    public int PveLevelId { get; private set; }

    [HideInInspector]
    public string DifficultyInfo { get; private set; }

    [HideInInspector]
    public bool IsLock { get; private set; }

    //------------------------------------------------------
    #region 注册一些事件

    [HideInInspector]
    public event System.Action<LookForDropItemUIController> eventOnDropItemInstanceClick;

    #endregion

    //-------------------------------------------------------

    void Awake()
    {
        // The listener sits on the chapter sprite only, so clicks elsewhere on the row raise
        // nothing.
        UIEventListener.Get(chapterSprite.gameObject).onClick += OnDropItemPveInstanceClick;
    }

    //-------------------------------------------------------

    public void SetBaseInfo(int pveInstanceId, int pveLevelId, int difficulty)
    {
        this.PveInstanceId = pveInstanceId;
        this.PveLevelId = pveLevelId;

        // Maps 0 to "Easy" and 1 to "Hard"; every other value, for example 2 or -1, falls through
        // to "Hell".
        if (difficulty == 0)
        {
            this.DifficultyInfo = "Easy";
        }
        else if (difficulty == 1)
        {
            this.DifficultyInfo = "Hard";
        }
        else
        {
            this.DifficultyInfo = "Hell";
        }
    }

    public void SetChapterSprite(SpriteInfo sprite)
    {
        if (sprite != null)
        {
            chapterSprite.atlas = sprite.atlas;
            chapterSprite.spriteName = sprite.spriteName;
        }
        else
        {
            // A null sprite clears only the atlas and leaves the previous spriteName in place.
            chapterSprite.atlas = null;
        }
    }

    public void SetChapterName(string name)
    {
        chapterName.text = name;
    }

    public void SetLevelInfo(string difficulty, string levelName)
    {
        // Example: ("Hard", "Cave") gives "Hard: Cave".
        levelInfoLabel.text = string.Format("{0}: {1}", difficulty, levelName);
    }

    public void SetLockState(bool isLocked)
    {
        // Locked rows show the lock and hide the challenge tips and star labels; unlocked rows do
        // the reverse.
        if (isLocked == true)
        {
            lockSprite.gameObject.SetActive(true);
            chanllengeCountTipsLabel.gameObject.SetActive(false);
            starNumLabel.gameObject.SetActive(false);
        }
        else
        {
            lockSprite.gameObject.SetActive(false);
            chanllengeCountTipsLabel.gameObject.SetActive(true);
            starNumLabel.gameObject.SetActive(true);
        }
        // IsLock is stored so RegDropItemClickEvent can skip locked rows when it attaches
        // handlers.
        this.IsLock = isLocked;
    }

    public void SetStarNum(string starInfo)
    {
        starNumLabel.text = starInfo;
    }

    public void SetClickedEffect(EventDelegate.Callback callback)
    {
        // The callback is registered before the tween is rewound and enabled, so it runs when this
        // playback finishes.
        tweenScale.SetOnFinished(callback);
        // Rewinding first lets the effect replay from the start even if an earlier playback ended.
        tweenScale.ResetToBeginning();
        tweenScale.enabled = true;
    }

    //-------------------------------------------------------

    void OnDropItemPveInstanceClick(GameObject go)
    {
        // Both checks must pass; placeholder rows and rows with no registered handler swallow the
        // click.
        if (isClickable == true &&
            eventOnDropItemInstanceClick != null)
        {
            eventOnDropItemInstanceClick(this);
        }
    }
}
