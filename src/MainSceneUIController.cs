/*
 * Runs the main scene's screen. Twenty function buttons, the character show area and the five card
 * icons each forward input through their own event. Setter methods write the player's resources,
 * the card levels, the selection frame, the reward tips and the bubble text. Card slots are
 * addressed by team index 0 to 4 through arrays built from the named fields. The talk bubble is
 * the only state kept over time: SetCharacterTalk stores a hide time and Update hides the bubble
 * once that time has passed.
 */
using System;
using UnityEngine;

/// <summary>
/// Main scene: function buttons, the player's resources, the battle team's card icons, the
/// character's talk bubble and the scrolling title advertisement.
/// </summary>
public class MainSceneUIController : UIControllerBase
{
    #region Buttons
    [AutoBind] public UIButton PVEButton;
    [AutoBind] public UIButton SettingsButton;
    [AutoBind] public UIButton PlayerInfoButton;
    [AutoBind] public UIButton GoldMoneyButton;
    [AutoBind] public UIButton PVPButton;
    [AutoBind] public UIButton PVEExButton;
    [AutoBind] public UIButton PackageButton;
    [AutoBind] public UIButton MallButton;
    [AutoBind] public UIButton MailButton;
    [AutoBind] public UIButton KongfuButton;
    [AutoBind] public UIButton ExplodeButton;
    [AutoBind] public UIButton EquipmentButton;
    [AutoBind] public UIButton DailyButton;
    [AutoBind] public UIButton CharacterButton;
    [AutoBind] public UIButton CharacterRewardButton;
    [AutoBind] public UIButton ActivityButton;
    [AutoBind] public UIButton FormationButton;
    [AutoBind] public UIButton SignInyButton;
    [AutoBind] public UIButton FirstRechargeButton;
    [AutoBind] public UIButton TreasureHuntButton;
    /// <summary>
    /// Input area for the character show; Awake forwards its drag, press and click to separate
    /// events.
    /// </summary>
    [AutoBind] public UIWidget CharacterShowCollider;
    #endregion

    #region New event tags (found by name under their buttons)
    [AutoBind("SignInyButton/NewEventTag")] public GameObject SignInNewEventTag;
    [AutoBind("DailyButton/NewEventTag")] public GameObject DailyNewEventTag;
    [AutoBind("MallButton/NewEventTag")] public GameObject MallNewEventTag;
    [AutoBind("ActivityButton/NewEventTag")] public GameObject ActivityNewEventTag;
    [AutoBind("ExplodeButton/NewEventTag")] public GameObject ExplodeNewEventTag;
    [AutoBind("PVPButton/NewEventTag")] public GameObject PVPNewEventTag;
    [AutoBind("PVEExButton/NewEventTag")] public GameObject PVEExNewEventTag;
    [AutoBind("MailButton/NewEventTag")] public GameObject MailNewEventTag;
    #endregion

    #region Player info
    [AutoBind] public UILabel VIPLevelLabel;
    [AutoBind] public UILabel GameMoneyLabel;
    [AutoBind] public UILabel GoldMoneyLabel;
    [AutoBind] public UILabel LevelLabel;
    [AutoBind] public UILabel BJNameLabel;
    [AutoBind] public UILabel EnergyLabel;
    [AutoBind] public UIProgressBar EnergyProgressBar;
    [AutoBind] public UILabel StrengthLabel;
    [AutoBind] public UIProgressBar StrengthProgressBar;
    [AutoBind] public UILabel ExpLabel;
    [AutoBind] public UIProgressBar ExpProgressBar;
    [AutoBind] public UILabel FightPowerLabel;
    #endregion

    #region Card icons
    /// <summary>
    /// The number in each name is the team index used by cardIcons and the label and tip arrays.
    /// </summary>
    [AutoBind("Cards/CardIcon0")] public UISprite CardIcon0;
    [AutoBind("Cards/CardIcon1")] public UISprite CardIcon1;
    [AutoBind("Cards/CardIcon2")] public UISprite CardIcon2;
    [AutoBind("Cards/CardIcon3")] public UISprite CardIcon3;
    [AutoBind("Cards/CardIcon4")] public UISprite CardIcon4;
    [AutoBind("Cards/CardIcon0/EvolutionLabel")] public UILabel Evolution0;
    [AutoBind("Cards/CardIcon1/EvolutionLabel")] public UILabel Evolution1;
    [AutoBind("Cards/CardIcon2/EvolutionLabel")] public UILabel Evolution2;
    [AutoBind("Cards/CardIcon3/EvolutionLabel")] public UILabel Evolution3;
    [AutoBind("Cards/CardIcon4/EvolutionLabel")] public UILabel Evolution4;
    [AutoBind("Cards/CardIcon0/OverflyLabel")] public UILabel Overfly0;
    [AutoBind("Cards/CardIcon1/OverflyLabel")] public UILabel Overfly1;
    [AutoBind("Cards/CardIcon2/OverflyLabel")] public UILabel Overfly2;
    [AutoBind("Cards/CardIcon3/OverflyLabel")] public UILabel Overfly3;
    [AutoBind("Cards/CardIcon4/OverflyLabel")] public UILabel Overfly4;
    [AutoBind("Cards/CardIcon0/RewardTip")] public GameObject RewardTip0;
    [AutoBind("Cards/CardIcon1/RewardTip")] public GameObject RewardTip1;
    [AutoBind("Cards/CardIcon2/RewardTip")] public GameObject RewardTip2;
    [AutoBind("Cards/CardIcon3/RewardTip")] public GameObject RewardTip3;
    [AutoBind("Cards/CardIcon4/RewardTip")] public GameObject RewardTip4;
    /// <summary>
    /// A single frame shared by all cards; SetCardSelected moves it under the chosen icon.
    /// </summary>
    [AutoBind("Cards/SelectedFrame")] public GameObject SelectedFrame;
    #endregion

    [AutoBind("CharacterTalk")] public GameObject CharacterTalk;
    [AutoBind("CharacterTalk/TalkLabel")] public UILabel CharacterTalkLabel;
    [AutoBind("TitleAdvertise/AdvertiseLabel")] public UILabel TitleAdvertiseLabel;

    /// <summary>
    /// Seconds the title advertisement shows per character of its text.
    /// </summary>
    public float AdvertiseSecondsPerChar = 0.3f;

    public event Action EventOnPVEButtonClick;
    public event Action EventOnSettingsButtonClick;
    public event Action EventOnPlayerInfoButtonClick;
    public event Action EventOnGoldMoneyButtonClick;
    public event Action EventOnPVPButtonClick;
    public event Action EventOnPVEExButtonClick;
    public event Action EventOnPackageButtonClick;
    public event Action EventOnMallButtonClick;
    public event Action EventOnMailButtonClick;
    public event Action EventOnKongfuButtonClick;
    public event Action EventOnExplodeButtonClick;
    public event Action EventOnEquipmentButtonClick;
    public event Action EventOnDailyButtonClick;
    public event Action EventOnCharacterButtonClick;
    /// <summary>
    /// Carries the drag delta of the character show area.
    /// </summary>
    public event Action<Vector2> EventOnCharacterShowDrag;
    public event Action<bool> EventOnCharacterShowPress;
    /// <summary>
    /// Carries the team index, 0 to 4, of the card clicked.
    /// </summary>
    public event Action<int> EventOnCardClick;
    public event Action EventOnCharacterShowClick;
    public event Action EventOnCharacterRewardButtonClick;
    public event Action EventOnActivityButtonClick;
    public event Action EventOnFormationButtonClick;
    public event Action EventOnSignInyButtonClick;
    public event Action EventOnFirstRechargeButtonClick;
    public event Action EventOnTreasureHuntButtonClick;

    /// <summary>
    /// The battle team's card icons, by team index.
    /// </summary>
    public UISprite[] cardIcons
    {
        // Builds a new array on each read, in team order, so index 2 is CardIcon2; an index
        // outside 0 to 4 throws.
        get { return new UISprite[] { CardIcon0, CardIcon1, CardIcon2, CardIcon3, CardIcon4 }; }
    }

    /// <summary>
    /// These three arrays use the same order as cardIcons, so one index addresses the labels and
    /// tip of one card.
    /// </summary>
    private UILabel[] EvolutionLabels { get { return new UILabel[] { Evolution0, Evolution1, Evolution2, Evolution3, Evolution4 }; } }
    private UILabel[] OverflyLabels { get { return new UILabel[] { Overfly0, Overfly1, Overfly2, Overfly3, Overfly4 }; } }
    private GameObject[] RewardTips { get { return new GameObject[] { RewardTip0, RewardTip1, RewardTip2, RewardTip3, RewardTip4 }; } }

    /// <summary>
    /// Time.time at which the talk bubble hides; a negative value means no hide is pending.
    /// </summary>
    private float _talkHideTime = -1f;

    private void Awake()
    {
        // Bind receives a lambda that reads the event rather than the event's value: the events
        // are still null here, and a value passed now would stay null.
        Bind(PVEButton, () => EventOnPVEButtonClick);
        Bind(SettingsButton, () => EventOnSettingsButtonClick);
        Bind(PlayerInfoButton, () => EventOnPlayerInfoButtonClick);
        Bind(GoldMoneyButton, () => EventOnGoldMoneyButtonClick);
        Bind(PVPButton, () => EventOnPVPButtonClick);
        Bind(PVEExButton, () => EventOnPVEExButtonClick);
        Bind(PackageButton, () => EventOnPackageButtonClick);
        Bind(MallButton, () => EventOnMallButtonClick);
        Bind(MailButton, () => EventOnMailButtonClick);
        Bind(KongfuButton, () => EventOnKongfuButtonClick);
        Bind(ExplodeButton, () => EventOnExplodeButtonClick);
        Bind(EquipmentButton, () => EventOnEquipmentButtonClick);
        Bind(DailyButton, () => EventOnDailyButtonClick);
        Bind(CharacterButton, () => EventOnCharacterButtonClick);
        Bind(CharacterRewardButton, () => EventOnCharacterRewardButtonClick);
        Bind(ActivityButton, () => EventOnActivityButtonClick);
        Bind(FormationButton, () => EventOnFormationButtonClick);
        Bind(SignInyButton, () => EventOnSignInyButtonClick);
        Bind(FirstRechargeButton, () => EventOnFirstRechargeButtonClick);
        Bind(TreasureHuntButton, () => EventOnTreasureHuntButtonClick);

        // A drag passes its delta, a press passes whether the area is held, and a click passes
        // nothing.
        var collider = UIEventListener.Get(CharacterShowCollider.gameObject);
        collider.onDrag += (go, delta) => { if (EventOnCharacterShowDrag != null) EventOnCharacterShowDrag(delta); };
        collider.onPress += (go, isPress) => { if (EventOnCharacterShowPress != null) EventOnCharacterShowPress(isPress); };
        collider.onClick += go => { if (EventOnCharacterShowClick != null) EventOnCharacterShowClick(); };

        var icons = cardIcons;
        for (int i = 0; i < icons.Length; i++)
        {
            // Each lambda gets its own copy of i; capturing i itself would make every card report
            // 5, the value i holds after the loop.
            int index = i;
            UIEventListener.Get(icons[i].gameObject).onClick += go => { if (EventOnCardClick != null) EventOnCardClick(index); };
        }
        // The bubble starts hidden, which matches the initial _talkHideTime of -1.
        CharacterTalk.SetActive(false);
    }

    /// <summary>
    /// Clicking the button raises the event that <paramref name="getEvent"/> reads at click time.
    /// </summary>
    private void Bind(UIButton button, Func<Action> getEvent)
    {
        UIEventListener.Get(button.gameObject).onClick += go =>
        {
            // Reading the event when the click happens reaches whatever listeners are attached at
            // that moment.
            var action = getEvent();
            if (action != null)
            {
                action();
            }
        };
    }

    protected override void Update()
    {
        base.Update();
        // Hides the bubble once the stored time is reached; ActiveCharacterTalkText resets the
        // time to -1, so this fires only once per SetCharacterTalk.
        if (_talkHideTime >= 0 && Time.time >= _talkHideTime)
        {
            ActiveCharacterTalkText(false);
        }
    }

    public override void ClearContext()
    {
        // Drops every listener; the wiring made in Awake stays and raises nothing until new
        // listeners are added.
        EventOnPVEButtonClick = null;
        EventOnSettingsButtonClick = null;
        EventOnPlayerInfoButtonClick = null;
        EventOnGoldMoneyButtonClick = null;
        EventOnPVPButtonClick = null;
        EventOnPVEExButtonClick = null;
        EventOnPackageButtonClick = null;
        EventOnMallButtonClick = null;
        EventOnMailButtonClick = null;
        EventOnKongfuButtonClick = null;
        EventOnExplodeButtonClick = null;
        EventOnEquipmentButtonClick = null;
        EventOnDailyButtonClick = null;
        EventOnCharacterButtonClick = null;
        EventOnCharacterShowDrag = null;
        EventOnCharacterShowPress = null;
        EventOnCardClick = null;
        EventOnCharacterShowClick = null;
        EventOnCharacterRewardButtonClick = null;
        EventOnActivityButtonClick = null;
        EventOnFormationButtonClick = null;
        EventOnSignInyButtonClick = null;
        EventOnFirstRechargeButtonClick = null;
        EventOnTreasureHuntButtonClick = null;
    }

    public void SetVIPLevel(int level)
    {
        VIPLevelLabel.text = level.ToString();
    }

    public void SetMoney(int gameMoney, int goldMoney)
    {
        GameMoneyLabel.text = gameMoney.ToString();
        GoldMoneyLabel.text = goldMoney.ToString();
    }

    public void SetLevel(int level)
    {
        LevelLabel.text = level.ToString();
    }

    public void SetBJName(string name)
    {
        BJNameLabel.text = name;
    }

    public void SetEnergy(int value, int max)
    {
        SetValueMax(EnergyLabel, EnergyProgressBar, value, max);
    }

    public void SetStrangth(int value, int max)
    {
        SetValueMax(StrengthLabel, StrengthProgressBar, value, max);
    }

    public void SetExp(int value, int max)
    {
        SetValueMax(ExpLabel, ExpProgressBar, value, max);
    }

    private static void SetValueMax(UILabel label, UIProgressBar bar, int value, int max)
    {
        label.text = string.Format("{0}/{1}", value, max);
        // A value of 30 with a max of 120 shows "30/120" and a bar at 0.25. A value above max
        // fills the bar, and a max of 0 or less leaves it empty while the label still shows both
        // numbers.
        bar.value = max > 0 ? Mathf.Clamp01((float)value / max) : 0f;
    }

    public void SetFightPower(int fightPower)
    {
        FightPowerLabel.text = fightPower.ToString();
    }

    public void SetFirstRechargeButtonValid(bool isValid)
    {
        FirstRechargeButton.gameObject.SetActive(isValid);
    }

    public void SetCardSprite(int index, UIAtlas atlas, string spriteName)
    {
        var icon = cardIcons[index];
        // Switches the icon on in case it was hidden before it gets its sprite.
        icon.gameObject.SetActive(true);
        icon.atlas = atlas;
        icon.spriteName = spriteName;
    }

    /// <summary>
    /// Shows "+level"; level 0 shows nothing.
    /// </summary>
    public void SetEvolution(int index, int level)
    {
        // Negative levels also show nothing; a level of 3 shows "+3".
        EvolutionLabels[index].text = level > 0 ? "+" + level : string.Empty;
    }

    public void SetOverflyLevel(int index, int level)
    {
        // Unlike the evolution label, this shows the bare number without a "+".
        OverflyLabels[index].text = level > 0 ? level.ToString() : string.Empty;
    }

    /// <summary>
    /// Moves the selection frame onto the card; <paramref name="playTween"/> replays the card's
    /// scale tween, if it has one.
    /// </summary>
    public void SetCardSelected(int index, bool playTween)
    {
        var icon = cardIcons[index];
        // Reparenting puts the frame under the chosen icon, and a zero localPosition places it at
        // that icon's origin, whichever card held it before.
        SelectedFrame.transform.parent = icon.transform;
        SelectedFrame.transform.localPosition = Vector3.zero;
        SelectedFrame.SetActive(true);
        var tween = icon.GetComponent<TweenScale>();
        if (playTween && tween != null)
        {
            // Rewinding first makes the tween play from its start even when it has already played.
            tween.ResetToBeginning();
            tween.PlayForward();
        }
    }

    public void ActiveRewardTip(int index)
    {
        // Turns on only one tip and leaves the others as they are; HideRewardTip turns them all
        // off.
        RewardTips[index].SetActive(true);
    }

    public void HideRewardTip()
    {
        foreach (var tip in RewardTips)
        {
            tip.SetActive(false);
        }
    }

    public void ActiveRewardButton(bool isActive)
    {
        CharacterRewardButton.gameObject.SetActive(isActive);
    }

    /// <summary>
    /// Shows the talk bubble with the text for <paramref name="duration"/> seconds.
    /// </summary>
    public void SetCharacterTalk(string text, float duration)
    {
        CharacterTalkLabel.text = text;
        CharacterTalk.SetActive(true);
        // At Time.time 10 with a duration of 3, Update hides the bubble once the time reaches 13;
        // a duration of 0 hides it on the next Update.
        _talkHideTime = Time.time + duration;
    }

    public void ActiveCharacterTalkText(bool isActive)
    {
        CharacterTalk.SetActive(isActive);
        // Clears any pending hide, so a bubble shown through this method stays until it is hidden
        // again.
        _talkHideTime = -1f;
    }

    /// <summary>
    /// Shows the advertisement and returns how many seconds it stays (0 for no text).
    /// </summary>
    public float SetTitleAdvertiseText(string text)
    {
        TitleAdvertiseLabel.text = text ?? string.Empty;
        TitleAdvertiseLabel.gameObject.SetActive(!string.IsNullOrEmpty(text));
        // Ten characters at 0.3 seconds each give 3 seconds; null or empty text hides the label,
        // which is left empty, and gives 0.
        return string.IsNullOrEmpty(text) ? 0f : text.Length * AdvertiseSecondsPerChar;
    }
}
