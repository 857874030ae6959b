/*
 * Drives the PvP battle overlay. It runs the countdown timer and its final-seconds effect,
 * animates a two-layer team HP bar for each side, and keeps headcount labels for each side. It
 * also spawns state bars, floating damage numbers, buff icons and flying skill balls over
 * characters. The battle code must call StartPvpBattle to load both teams and then set
 * BattleStarted to run the timer. Character callbacks such as OnCharacterBorn,
 * OnCharacterHPChanged and ShowDamage then keep the shared actor lists and state-bar map current.
 * ClearContext empties everything so the controller can be reused.
 */
using UnityEngine;
using System.Collections.Generic;
using Quaterex.ProjectM.BattleSimulater.FightActorNs;
using Quaterex.ProjectM.LogicData;
using Quaterex.ProjectM.Protocol;
using Quaterex.ProjectM.Tasks;
using Quaterex.ProjectM.Core;
using ConfigableConstId = Quaterex.ProjectM.Config.ConfigableConstId;
using ConfBufInfo = Quaterex.ProjectM.Config.ConfBufInfo;
using EDamageType = Quaterex.ProjectM.Config.EDamageType;

public class PvpBattleUIController : UIControllerBase
{
    /// <summary>
    /// Found in Awake and used for its manualHeight. Dividing manualHeight by Screen.height
    /// converts screen pixels into UI units for the spawned widgets.
    /// </summary>
    private UIRoot uiroot;
    
    [UnbindDependence, AutoBind("Assets/ArtistAssets/Prefabs/UI/SkillBallPrefab.prefab", BindRange.InProject)]
    public GameObject skillBallPrefab;
    
    [UnbindDependence, AutoBind("Assets/ArtistAssets/Prefabs/UI/DamageCountPrefab.prefab", BindRange.InProject)]
    public GameObject damageCountPrefab;

    [UnbindDependence, AutoBind("Assets/ArtistAssets/Prefabs/UI/CriticalDamagePrefab.prefab", BindRange.InProject)]
    public GameObject criticalDamageCountPrefab;
    
    [UnbindDependence, AutoBind("Assets/ArtistAssets/Prefabs/UI/ArmyStateBarPrefab.prefab", BindRange.InProject)]
    public GameObject armyStateBarPrefab;
    
    [UnbindDependence, AutoBind("Assets/ArtistAssets/Prefabs/UI/BuffEffectUI.prefab", BindRange.InProject)]
    public GameObject buffEffectUIPrefab;
    
    [AutoBind("SpriteWhiteMask", BindRange.InSamePrefab)]
    public GameObject whiteMaskObject;
    
    [AutoBind("DamageCountGroup")]
    public GameObject damageCountGroup;
    
    [AutoBind("StateBarGroup")]
    public GameObject stateBarGroup;
        
    [AutoBind("SkillBallPanel")]
    public UIPanel skillBallBG;
    
    [AutoBind("ButtonSkip")]
    public UIButton btnSkip;
    
    [AutoBind("ButtonSpeed")]
    public UIButton btnSpeed;
    
    [AutoBind("LabelSpeed")]
    public UILabel labelBattleSpeed;

    [AutoBind("LabelRecordPlay")]
    public UILabel labelRecordPlay;
        
    [AutoBind("LabelTimer")]
    public UILabel labelTimer;
        
    // left
    [AutoBind("LeftInfoGroup/LabelPlayerName")]
    public UILabel labelEnemyName;
    
    [AutoBind("LeftInfoGroup/LabelHeadCount")]
    public UILabel labelEnemyHeadCount;
    
    [AutoBind("LeftInfoGroup/LabelFight")]
    public UILabel labelEnemyFight;

    [AutoBind("LeftInfoGroup/SpritePBFrt01")]
    public UIProgressBar enemyUpperHPPB;

    [AutoBind("LeftInfoGroup/SpritePBFrt02")]
    public UIProgressBar enemyBelowHPPB;

    // right
    [AutoBind("RightInfoGroup/LabelPlayerName")]
    public UILabel labelPlayerName;
    
    [AutoBind("RightInfoGroup/LabelHeadCount")]
    public UILabel labelPlayerHeadCount;
    
    [AutoBind("RightInfoGroup/LabelFight")]
    public UILabel labelPlayerFight;

    [AutoBind("RightInfoGroup/SpritePBFrt01")]
    public UIProgressBar playerUpperHPPB;

    [AutoBind("RightInfoGroup/SpritePBFrt02")]
    public UIProgressBar playerBelowHPPB;
    
    // last count down num
    [AutoBind("CenterGroup/PropertyLabelTimerEffectUI/Number01")]
    public UILabel labelLastCountDownNum01;
    
    [AutoBind("CenterGroup/PropertyLabelTimerEffectUI/Number02")]
    public UILabel labelLastCountDownNum02;
    
    [AutoBind("CenterGroup/PropertyLabelTimerEffectUI/Over01")]
    public UISprite labelTimeOver01;
    
    [AutoBind("CenterGroup/PropertyLabelTimerEffectUI/Over02")]
    public UISprite labelTimeOver02;
    
    /// <summary>
    /// Damage-number fonts. They are hidden from the Inspector and assigned from outside, and
    /// GetDamageNumberFontWithType chooses among them. ClearContext sets them back to null.
    /// </summary>
    [HideInInspector]
    public UIFont ordinaryFont;
    
    [HideInInspector]
    public UIFont healingFont;
    
    [HideInInspector]
    public UIFont hurtBySkillFont;
    
    [HideInInspector]
    public UIFont poisonFont;
    
    [HideInInspector]
    public UIFont dodgeFont;
    
    public delegate void OnPvPBattleUIButtonHandler(EButtonType _type);
    
    public event PvpBattleUIController.OnPvPBattleUIButtonHandler OnPvPBattleUIButtonEvent;
    
    public enum EButtonType
    {
        Speed,
        Skip,
    }
    
    // logic data
    private List<FightActor> mDefensiveActorList = new List<FightActor>();
    private List<FightActor> mOffensiveActorList = new List<FightActor>();

    /// <summary>
    /// Maps each character to its state bar so that skill balls can be added to or removed from it.
    /// A character that dies is removed, so late skill-ball arrivals for it are ignored.
    /// </summary>
    private Dictionary<PMCharacterController, BJCharacterStateBar> mCharStateBarMap = new Dictionary<PMCharacterController, BJCharacterStateBar>();
    
    private List<BuffEffectUIController> mBuffUIControllerList = new List<BuffEffectUIController>();
    
    private float mBattleTimer;
    private float mLabelShiftTimer;
    
    private int mLastCountDownNum;
    
    /// <summary>
    /// HP bar state for each side. MaxHP is the team total. DestHP is the target value. CurrHPValue
    /// is the animated value shown by the lower bar. FillSpeed is the amount added every frame in
    /// Update, and 0 means the bar is idle. The initial value of 1 avoids division by zero before
    /// StartPvpBattle sets the real totals.
    /// </summary>
    private float mEnemyMaxHP = 1;
    private float mEnemyDestHP = 1;
    private float mEnemyCurrHPValue = 1;
    private float mEnemyHPFillSpeed = 1;
    
    private float mPlayerMaxHP = 1;
    private float mPlayerDestHP = 1;
    private float mPlayerCurrHPValue = 1;
    private float mPlayerHPFillSpeed = 1;
    
    /// <summary>
    /// A change in HP is spread over this many Update frames, not seconds, so the animation speed
    /// depends on the frame rate.
    /// </summary>
    private int mHPFillInterval = 20; // 20 frame
    private float mLabelShiftInterval = 0.1f;
    
    private int mEnemyTotalHeadCount;
    private int mPlayerTotalHeadCount;

    private int armyCharacterCount = 0;
    private int enemyCharacterCount = 0;
    
    public event System.Action EventOnApplicationPause;
    public bool BattleStarted { get; set; }
    public Camera MainCamera { get; set; }
    
    /// <summary>
    /// Resets the controller for reuse. Each child is detached before NGUITools.Destroy because
    /// Unity destroys objects at the end of the frame. Without the detach, childCount would never
    /// drop and the while loops would not end.
    /// </summary>
    public override void ClearContext()
    {
        BattleStarted = false;
        
        mBuffUIControllerList.Clear();
        
        while (damageCountGroup.transform.childCount > 0)
        {
            GameObject child = damageCountGroup.transform.GetChild(0).gameObject;
            child.transform.parent = null;
            NGUITools.Destroy(child);
        }
        
        while (stateBarGroup.transform.childCount > 0)
        {
            GameObject child = stateBarGroup.transform.GetChild(0).gameObject;
            child.transform.parent = null;
            NGUITools.Destroy(child);
        }
        
        if (mDefensiveActorList != null)
        {
            mDefensiveActorList.Clear();
        }
        
        if (mOffensiveActorList != null)
        {
            mOffensiveActorList.Clear();
        }
        
        mCharStateBarMap.Clear();
        
        enemyUpperHPPB.value = 1f;
        enemyBelowHPPB.value = 1f;
        
        playerUpperHPPB.value = 1f;
        playerBelowHPPB.value = 1f;
        
        OnPvPBattleUIButtonEvent = null;
        EventOnApplicationPause = null;
        
        ordinaryFont = null;
        healingFont = null;
        hurtBySkillFont = null;
        poisonFont = null;
        dodgeFont = null;
    }
    
    public void ShowBattleUI(bool _show)
    {
        NGUITools.SetActive(gameObject, _show);
    }

    /// <summary>
    /// Sets NGUI scaling from the aspect ratio. Screens narrower than 3:2 keep a 960-unit width, so
    /// for example 1024x768 gives a ratio of 1.333 and a manualHeight of floor(960/1.333) = 720.
    /// Wider screens use a fixed height of 640.
    /// </summary>
    void Awake()
    {
        Debug.Log("battle UI loaded " + Timer.realtimeSinceStartup);
        uiroot = GameObject.FindObjectOfType<UIRoot>();
        
        if (uiroot == null)
        {
            Debug.LogError("Can't find ui root.");
        }
        
        UIEventListener.Get(btnSkip.gameObject).onClick = onButtonSkipTouched;
        UIEventListener.Get(btnSpeed.gameObject).onClick = onButtonSpeedTouched;

        UIRoot root = uiroot.gameObject.GetComponent<UIRoot>();

        root.scalingStyle = UIRoot.Scaling.FixedSizeOnMobiles;

        float standardRatio = 3.0f / 2.0f;
        float screenRatio = (float)Screen.width / (float)Screen.height;

        if (standardRatio > screenRatio)
        {
            int manual = Mathf.FloorToInt((960.0f) / screenRatio);
            root.manualHeight = manual;
        }
        else
        {
            root.manualHeight = 640;
        }

        BattleStarted = false;
        mLastCountDownNum = 0;
    }
    
    void OnApplicationPause(bool paused)
    {
        if (paused && EventOnApplicationPause != null)
        {
            EventOnApplicationPause();
        }
    }

    /// <summary>
    /// Runs every frame. While BattleStarted is true, the timer counts down. The HP animation for
    /// both sides runs whether or not the battle has started.
    /// </summary>
    protected override void Update()
    {
        // update battle time
        if (BattleStarted)
        {
            if (mBattleTimer > 0)
            {
                mBattleTimer -= Time.deltaTime;
                
                // The label is refreshed every 0.1 s and shows the whole second rounded up. For
                // example, 8.3 s remaining is shown as 9.
                mLabelShiftTimer += Time.deltaTime;
                if (mLabelShiftTimer > mLabelShiftInterval)
                {
                    labelTimer.text = string.Format("{0}", (int)mBattleTimer + 1);
                    mLabelShiftTimer -= mLabelShiftInterval;
                }
                
                // Under 9 s remaining, the big centre countdown shows the same rounded-up number.
                // SetLastCountDownNum reacts only when the number changes, so its tweens restart
                // once per second.
                if ((mBattleTimer < 9))
                {
                    SetLastCountDownNum((int)mBattleTimer + 1);
                }
            }
            else
            {
                labelTimer.text = "0";
                BattleStarted = false;
                SetLastCountDownNum(0);
            }
        }
        
        // update hp
        mEnemyCurrHPValue += mEnemyHPFillSpeed;

        if (((mEnemyHPFillSpeed > 0) && (mEnemyCurrHPValue >= mEnemyDestHP))
            || ((mEnemyHPFillSpeed < 0) && (mEnemyCurrHPValue <= mEnemyDestHP)))
        {
            if (mEnemyHPFillSpeed > 0)
            {
                float hpValueUp = (float)mEnemyDestHP * 1.0f / (float)mEnemyMaxHP;
                enemyUpperHPPB.value = hpValueUp;
            }

            mEnemyCurrHPValue = mEnemyDestHP;
            mEnemyHPFillSpeed = 0;
        }


        enemyBelowHPPB.value = mEnemyCurrHPValue * 1.0f / (float)mEnemyMaxHP;
        
        // Same animation for the player side, see the enemy block above.
        mPlayerCurrHPValue += mPlayerHPFillSpeed;

        if (((mPlayerHPFillSpeed > 0) && (mPlayerCurrHPValue >= mPlayerDestHP))
            || ((mPlayerHPFillSpeed < 0) && (mPlayerCurrHPValue <= mPlayerDestHP)))
        {
            if (mPlayerHPFillSpeed > 0)
            {
                float hpValueUp = (float)mPlayerDestHP * 1.0f / (float)mPlayerMaxHP;
                playerUpperHPPB.value = hpValueUp;
            }
            
            mPlayerCurrHPValue = mPlayerDestHP;
            mPlayerHPFillSpeed = 0;
        }

        playerBelowHPPB.value = mPlayerCurrHPValue * 1.0f / (float)mPlayerMaxHP;
    }
    
    /// <summary>
    /// Shows the countdown digit, or the time-over sprites when the number is 0 or less. Repeated
    /// calls with the same value do nothing.
    /// </summary>
    void SetLastCountDownNum(int _cdNum)
    {
        if (mLastCountDownNum != _cdNum)
        {
            mLastCountDownNum = _cdNum;
            if (mLastCountDownNum > 0)
            {
                NGUITools.SetActive(labelLastCountDownNum01.gameObject, true);
                NGUITools.SetActive(labelLastCountDownNum02.gameObject, true);
                
                labelLastCountDownNum01.text = mLastCountDownNum.ToString();
                labelLastCountDownNum02.text = mLastCountDownNum.ToString();

                ActivateTweensOnGameObject(labelLastCountDownNum01.gameObject);
                ActivateTweensOnGameObject(labelLastCountDownNum02.gameObject);
            }
            else
            {
                NGUITools.SetActive(labelLastCountDownNum01.gameObject, false);
                NGUITools.SetActive(labelLastCountDownNum02.gameObject, false);

                NGUITools.SetActive(labelTimeOver01.gameObject, true);
                NGUITools.SetActive(labelTimeOver02.gameObject, true);
                
                ActivateTweensOnGameObject(labelTimeOver01.gameObject);
                ActivateTweensOnGameObject(labelTimeOver02.gameObject);
            }
        }
    }
    
    /// <summary>
    /// The object must have both a TweenScale and a TweenAlpha component, or this fails with a null
    /// reference.
    /// </summary>
    void ActivateTweensOnGameObject(GameObject _obj)
    {
        TweenScale scaleTween = _obj.gameObject.GetComponent<TweenScale>();
        TweenAlpha alphaTween = _obj.gameObject.GetComponent<TweenAlpha>();
        
        scaleTween.enabled = true;
        scaleTween.ResetToBeginning();

        alphaTween.enabled = true;
        alphaTween.ResetToBeginning();
    }
    
    /// <summary>
    /// Creates a state bar for a new character and subscribes to its HP changes. Team 0 bars get
    /// sub-depths of 200, 210, 220 and so on as each one is born. Other teams use
    /// enemyCharacterCount * 10. The bar is visible only if the battle has already started.
    /// </summary>
    public void OnCharacterBorn(PMCharacterController _charCtrl)
    {
        BJCharacterStateBar result = NGUITools.AddChild(stateBarGroup, armyStateBarPrefab).GetComponent<BJCharacterStateBar>();

        int subDepth = (_charCtrl.CharTeamID == 0) ? (200 + armyCharacterCount++ * 10) : (enemyCharacterCount * 10);
        
        // The ratio passed in converts the character's screen position into UI units.
        result.InitStateBar(_charCtrl, MainCamera, (float)uiroot.manualHeight / (float)Screen.height, subDepth, true);
        mCharStateBarMap[_charCtrl] = result;
        
        NGUITools.SetActive(result.gameObject, BattleStarted);
        
        _charCtrl.OnHPChangeEvent += OnCharacterHPChanged;
        result.transform.localPosition = new Vector3(1500, 0, 0);
    }
    
    public void ShowCharacterStateBars(bool _show)
    {
        for (int i = 0; i < stateBarGroup.transform.childCount; ++i)
        {
            GameObject stateBar = stateBarGroup.transform.GetChild(i).gameObject;
            NGUITools.SetActive(stateBar, _show);
        }
    }
    
    /// <summary>
    /// Restarts the white-mask fade with the given duration. WhiteMaskFadeOutFinished hides the
    /// mask again.
    /// </summary>
    public void ShowFlashMask(float _duration)
    {
        NGUITools.SetActive(whiteMaskObject, true);
        
        TweenAlpha alphaTween = whiteMaskObject.GetComponent<TweenAlpha>();
        alphaTween.ResetToBeginning();
        alphaTween.enabled = true;
        alphaTween.duration = _duration;
    }
    
    public void WhiteMaskFadeOutFinished()
    {
        NGUITools.SetActive(whiteMaskObject, false);
    }
    
    /// <summary>
    /// Loads both teams. Actors are appended to the lists, so the lists are expected to be empty,
    /// as ClearContext leaves them. The defensive side is shown as the player on the right, and the
    /// offensive side as the enemy on the left. Reinforcements count toward the totals for
    /// headcount and maximum HP.
    /// </summary>
    public void StartPvpBattle(string _offensiveSideName, string _defensiveSideName, List<FightActor> _offensiveTeamActors
        , List<FightActor> _offensiveTeamReinforceActors, List<FightActor> _defensiveTeamActors, List<FightActor> _defensiveTeamReinforceActors)
    {
        // The configured constant is divided by 1000 to give the battle length in seconds.
        mBattleTimer = LogicDataHelper.ConfigDataLoader.GetConfigableConst(ConfigableConstId.PvpBattleTimeMax).Value / 1000;
        labelTimer.text = string.Format("{0}", (int)mBattleTimer);
        
        mLabelShiftTimer = 0;
        
        BattleStarted = false;
        
        labelPlayerName.text = _defensiveSideName;
        labelEnemyName.text = _offensiveSideName;
        
        foreach (FightActor fightActor in _offensiveTeamActors)
        {
            mOffensiveActorList.Add(fightActor);
        }
        foreach (FightActor fightActor in _offensiveTeamReinforceActors)
        {
            mOffensiveActorList.Add(fightActor);
        }

        mEnemyTotalHeadCount = mOffensiveActorList.Count;
        OnEnemyHeadCountChanged(mEnemyTotalHeadCount);
        
        foreach (FightActor fightActor in _defensiveTeamActors)
        {
            mDefensiveActorList.Add(fightActor);
        }
        foreach (FightActor fightActor in _defensiveTeamReinforceActors)
        {
            mDefensiveActorList.Add(fightActor);
        }

        mPlayerTotalHeadCount = mDefensiveActorList.Count;
        OnPlayerHeadCountChanged(mPlayerTotalHeadCount);
        
        int hp = 0;
        foreach (FightActor actor in mDefensiveActorList)
        {
            hp += actor.MaxHP;
        }
        mPlayerMaxHP = hp;

        hp = 0;
        foreach (FightActor actor in mOffensiveActorList)
        {
            hp += actor.MaxHP;
        }
        mEnemyMaxHP = hp;
        
        enemyUpperHPPB.value = 1f;
        enemyBelowHPPB.value = 1f;
        
        playerUpperHPPB.value = 1f;
        playerBelowHPPB.value = 1f;
        
        mPlayerCurrHPValue = mPlayerMaxHP;
        mPlayerDestHP = mPlayerMaxHP;
        
        mEnemyCurrHPValue = mEnemyMaxHP;
        mEnemyDestHP = mEnemyMaxHP;
    }
    
    public void OnBattleEnd()
    {
    }
    
    /// <summary>
    /// Removes the dead character's state bar and takes its actor out of its side's list, then
    /// updates that side's headcount label.
    /// </summary>
    public void OnCharacterDead(PMCharacterController _charCtrl)
    {
        // remove char state bar
        mCharStateBarMap.Remove(_charCtrl);

        if (mDefensiveActorList.Contains(_charCtrl.fightActor))
        {
            mDefensiveActorList.Remove(_charCtrl.fightActor);

            OnPlayerHeadCountChanged(mDefensiveActorList.Count);
            return;
        }
        else if (mOffensiveActorList.Contains(_charCtrl.fightActor))
        {
            mOffensiveActorList.Remove(_charCtrl.fightActor);

            OnEnemyHeadCountChanged(mOffensiveActorList.Count);
        }

        _charCtrl.OnHPChangeEvent -= OnCharacterHPChanged;
    }
    
    /// <summary>
    /// Recomputes the affected side's total HP from its actor list. If the total is 0, the bar
    /// target becomes 0 and the method returns. If the total differs from the displayed value, a
    /// new animation starts. Otherwise the fill stops.
    /// </summary>
    public void OnCharacterHPChanged(PMCharacterController _charCtrl)
    {
        if (mDefensiveActorList.Contains(_charCtrl.fightActor))
        {
            int hp = GetPlayerCurrentTotalHP();
            
            if (hp <= 0)
            {
                SetPlayerHPValue(0);
                return;
            }
            else if (Mathf.Abs(mPlayerCurrHPValue - hp) > float.Epsilon)
            {
                SetPlayerHPValue(hp);
            }
            else
            {
                mPlayerHPFillSpeed = 0;
            }
        }
        else if (mOffensiveActorList.Contains(_charCtrl.fightActor))
        {
            int hp = GetEnemyCurrentTotalHP();
            
            if (hp <= 0)
            {
                SetEnemyHPValue(0);
                return;
            }
            else if (Mathf.Abs(mEnemyCurrHPValue - hp) > float.Epsilon)
            {
                SetEnemyHPValue(hp);
            }
            else
            {
                mEnemyHPFillSpeed = 0;
            }
        }

        if (_charCtrl.CurrentHP == 0)
        {
            OnCharacterDead(_charCtrl);
        }
    }
    
    /// <summary>
    /// Spawns a floating number over the character. Critical strikes and active-skill hits use the
    /// critical prefab, and every other type uses the plain prefab. The font is chosen separately
    /// by GetDamageNumberFontWithType.
    /// </summary>
    public void ShowDamage(PMCharacterController _charCtrl, EDamageType _type, int _count)
    {
        BJDamageCount result = null;
        
        if (_type == EDamageType.eCriticalStrike || _type == EDamageType.eHurtByActiveSkill)
        {
            result = NGUITools.AddChild(damageCountGroup, criticalDamageCountPrefab).GetComponent<BJCriticalDamageCount>();
        }
        else
        {
            result = NGUITools.AddChild(damageCountGroup, damageCountPrefab).GetComponent<BJDamageCount>();
        }

        result.screenScaleFactor = ((float)uiroot.manualHeight / (float)Screen.height);
        
        result.mainCamera = MainCamera;
        
        result.labelFont = GetDamageNumberFontWithType(_type);
        
        result.character = _charCtrl;
        
        result.count = _count;
    }
    
    /// <summary>
    /// Types without their own case, including eCriticalStrike, use ordinaryFont.
    /// </summary>
    UIFont GetDamageNumberFontWithType(EDamageType _type)
    {
        switch (_type)
        {
            case EDamageType.eHealing:
                return healingFont;
            case EDamageType.eHurtByActiveSkill:
                return hurtBySkillFont;
            case EDamageType.ePoison:
                return poisonFont;
            case EDamageType.eDodge:
                return dodgeFont;
            default:
                return ordinaryFont;
        }
    }
    
    void OnPlayerFailed()
    {
    }
    
    /// <summary>
    /// Keeps at most one buff icon per character. Any existing icon for this character is unhooked
    /// and destroyed first. The loop walks a ToArray copy because removing items from a List during
    /// its own foreach would throw. If BuffAttachName is null, the call only clears the icon.
    /// </summary>
    public void ShowBuffEffect(PMCharacterController _charCtrl, ConfBufInfo _buffInfo)
    {
        foreach (BuffEffectUIController buffUIController in mBuffUIControllerList.ToArray())
        {
            if (buffUIController.CharController == _charCtrl)
            {
                mBuffUIControllerList.Remove(buffUIController);
                buffUIController.OnBuffUIDestroyEvent -= OnBuffEffectUIDestroy;
                buffUIController.gameObject.transform.parent = null;
                NGUITools.Destroy(buffUIController.gameObject);
            }
        }
        
        // skip empty buff info
        if (_buffInfo.BuffAttachName == null)
        {
            return;
        }
        
        BuffEffectUIController result = NGUITools.AddChild(damageCountGroup, buffEffectUIPrefab).GetComponent<BuffEffectUIController>();

        result.ShowBuffEffectUI(MainCamera, (float)uiroot.manualHeight / (float)Screen.height, _charCtrl, _buffInfo);
        
        mBuffUIControllerList.Add(result);

        result.OnBuffUIDestroyEvent += OnBuffEffectUIDestroy;
    }
    
    /// <summary>
    /// Raised by a buff icon when it finishes. It is unhooked and destroyed even if it is no longer
    /// in the list.
    /// </summary>
    public void OnBuffEffectUIDestroy(BuffEffectUIController _buffUI)
    {
        int index = mBuffUIControllerList.IndexOf(_buffUI);
        
        if (index != -1)
        {
            mBuffUIControllerList.RemoveAt(index);
        }
        
        _buffUI.OnBuffUIDestroyEvent -= OnBuffEffectUIDestroy;
        _buffUI.gameObject.transform.parent = null;
        NGUITools.Destroy(_buffUI.gameObject);
    }
    
    /// <summary>
    /// Flies a skill ball from the top centre of the UI, at (0, 320) in 640-unit space, to a point
    /// above the character. The character's screen position is re-centred and scaled by 640 /
    /// Screen.height. For example, on a 1136x640 screen, a character at (868, 400) maps to (300, 80
    /// + 80 * modelScale).
    /// </summary>
    public void AddSkillBallToCharacter(PMCharacterController _charCtrl)
    {
        BJSkillBall result = NGUITools.AddChild(skillBallBG.gameObject, skillBallPrefab).GetComponent<BJSkillBall>();
        
        result.SkillType = ClientDefine.GetSkillBallTypeWithProfessionType(_charCtrl.GetProfessionType());

        Vector3 startPos = new Vector3(0, 320, 0);
        Vector3 dstPos = MainCamera.WorldToScreenPoint(_charCtrl.gameObject.transform.position);
        
        float charScale = _charCtrl.GetModelScale();
        float scaleFactor = 640f / Screen.height;
        Vector3 endPos = new Vector3((dstPos.x - (float)Screen.width / 2f) * scaleFactor, (dstPos.y - (float)Screen.height / 2f) * scaleFactor + 80 * charScale, 0);
        
        result.DstCharacterController = _charCtrl;
        result.InitMoveTweener(startPos, endPos, 0);

        result.animationFinishedEvent += OnSkillBallMoveFinished;
    }
    
    /// <summary>
    /// When the flight ends, the ball is added to the character's state bar, but only if the
    /// character still has one.
    /// </summary>
    void OnSkillBallMoveFinished(BJSkillBall _skillBall)
    {
        PMCharacterController charCtrl = _skillBall.DstCharacterController;
        
        if (mCharStateBarMap.ContainsKey(charCtrl))
        {
            mCharStateBarMap[charCtrl].AddSkillBall();
        }
    }
    
    /// <summary>
    /// The character must still be in the state-bar map, otherwise the dictionary indexer throws
    /// KeyNotFoundException.
    /// </summary>
    public void RemoveSkillBallFromChar(PMCharacterController _charCtrl, int _cost)
    {
        mCharStateBarMap[_charCtrl].RemoveSkillBall(_cost);
    }
    
    void onButtonSkipTouched(GameObject _obj)
    {
        if (OnPvPBattleUIButtonEvent != null)
        {
            OnPvPBattleUIButtonEvent(EButtonType.Skip);
        }
    }
    
    void onButtonSpeedTouched(GameObject _obj)
    {
        if (OnPvPBattleUIButtonEvent != null)
        {
            OnPvPBattleUIButtonEvent(EButtonType.Speed);
        }
    }
    
    void OnEnemyHeadCountChanged(int _currHeadCount)
    {
        labelEnemyHeadCount.text = string.Format("{0}/{1}", _currHeadCount, mEnemyTotalHeadCount);
    }
    
    void OnPlayerHeadCountChanged(int _currHeadCount)
    {
        labelPlayerHeadCount.text = string.Format("{0}/{1}", _currHeadCount, mPlayerTotalHeadCount);
    }
    
    /// <summary>
    /// Negative HP is counted as 0. For example, actor HP values of 300, -20 and 150 give a total
    /// of 450.
    /// </summary>
    int GetPlayerCurrentTotalHP()
    {
        int hp = 0;
        foreach (FightActor fightActor in mDefensiveActorList)
        {
            hp += fightActor.CurrHP > 0 ? fightActor.CurrHP : 0;
        }
        return hp;
    }
    
    int GetEnemyCurrentTotalHP()
    {
        int hp = 0;
        foreach (FightActor fightActor in mOffensiveActorList)
        {
            hp += fightActor.CurrHP > 0 ? fightActor.CurrHP : 0;
        }
        return hp;
    }

    /// <summary>
    /// Sets the per-frame fill speed to the difference divided by mHPFillInterval. Going from 1000
    /// to 800 gives -10 per frame, so the lower bar takes 20 frames. On a decrease, the upper bar
    /// drops to the new value straight away, here 0.8 for a total of 1000, and the lower bar trails
    /// behind it.
    /// </summary>
    void SetEnemyHPValue(int _currHP)
    {
        mEnemyHPFillSpeed = (_currHP - mEnemyCurrHPValue) / mHPFillInterval;
        if (mEnemyHPFillSpeed < 0)
        {
            enemyUpperHPPB.value = ((float)_currHP * 1.0f / (float)mEnemyMaxHP);
        }

        mEnemyDestHP = _currHP;
    }
    
    void SetPlayerHPValue(int _currHP)
    {
        mPlayerHPFillSpeed = (_currHP - mPlayerCurrHPValue) / mHPFillInterval;
        if (mPlayerHPFillSpeed < 0)
        {
            playerUpperHPPB.value = ((float)_currHP * 1.0f / (float)mPlayerMaxHP);
        }
        
        mPlayerDestHP = _currHP;
    }
    
    /// <summary>
    /// Any speed without a case leaves the label unchanged.
    /// </summary>
    public void UpdateBattleSpeed(BattleTask.BATTLE_SPEED _spd)
    {
        switch (_spd)
        {
            case BattleTask.BATTLE_SPEED.Normal:
                labelBattleSpeed.text = "1";
                break;
            case BattleTask.BATTLE_SPEED.SpeedTwo:
                labelBattleSpeed.text = "2";
                break;
            case BattleTask.BATTLE_SPEED.SpeedThree:
                labelBattleSpeed.text = "3";
                break;
        }
    }
}
