/*
 * Drives the in-battle NGUI overlay for a PvE fight. It keeps a row of up to eight skill points
 * and animates skill balls flying into that row from the gacha panel, from killed enemies or from
 * the boss wave ball. It also spawns state bars, damage numbers, buff markers and bonus pickups
 * over 3D characters by projecting their positions through MainCamera. Button touches and drags
 * become events (pause, speed, auto, cast, range, boss ball, hero drag) that outside code
 * subscribes to; every handler first checks TouchBlock, GamePaused or both and drops the touch
 * when set. The selected fighter drives the hero icon, skill name, cost and use-skill button,
 * which is refreshed whenever the point list changes. ClearContext tears down spawned objects,
 * counters, fonts and all subscribers.
 */
using Quaterex.ProjectM.Config;
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.BattleSimulater.FightActorNs;
using Quaterex.ProjectM.LogicData;
using Quaterex.ProjectM.Tasks;
using Quaterex.ProjectM.CommonUtility;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Bound UI objects come from the AutoBind attributes; Awake and Start assume those bindings and a
/// UIRoot already exist in the scene.
/// </summary>
public class PveBattleUIController : UIControllerBase
{
	// user defined constant
	private const int MAX_SKILLPOINTS = 8;

	// NGUI UI系统用组件 ///////////////////////////////////
	protected UIRoot uiroot;
	
	// auto bind game objects
	// 预制体绑定 ///////////////////////////////////
	[AutoBind("Assets/ArtistAssets/Prefabs/UI/Battle/SkillBallPrefab.prefab", BindRange.InProject), UnbindDependence]
	public GameObject skillBallPrefab;
	[AutoBind("Assets/ArtistAssets/Prefabs/UI/Battle/DamageCountPrefab.prefab", BindRange.InProject), UnbindDependence]
	public GameObject damageCountPrefab;
	[AutoBind("Assets/ArtistAssets/Prefabs/UI/Battle/CriticalDamagePrefab.prefab", BindRange.InProject), UnbindDependence]
	public GameObject criticalDamageCountPrefab;
	[AutoBind("Assets/ArtistAssets/Prefabs/UI/Battle/BattleBonusAnimationPrefab.prefab", BindRange.InProject), UnbindDependence]
	public GameObject battleBonusAnimPrefab;
	[AutoBind("Assets/ArtistAssets/Prefabs/UI/Battle/BattleBonusItemPrefab.prefab", BindRange.InProject), UnbindDependence]
	public GameObject battleBonusItemPrefab;
	[AutoBind("Assets/ArtistAssets/Prefabs/UI/Battle/ArmyStateBarPrefab.prefab", BindRange.InProject), UnbindDependence]
	public GameObject armyStateBarPrefab;
	[AutoBind("Assets/ArtistAssets/Prefabs/UI/Battle/EnemyStateBarPrefab.prefab", BindRange.InProject), UnbindDependence]
	public GameObject enemyStateBarPrefab;
    [AutoBind("Assets/ArtistAssets/Prefabs/UI/Battle/BuffEffectUI.prefab", BindRange.InProject), UnbindDependence]
    public GameObject buffEffectUIPrefab;
	[AutoBind("Assets/ArtistAssets/Effects/UI/5010_star.prefab", BindRange.InProject), UnbindDependence]
	public GameObject bonusEffectPrefab;
    // 场景内的物体绑定 ///////////////////////////////////
	[AutoBind("BattleSkillGachaUI", BindRange.InSamePrefab)]
	public PveBattleSkillBallGachaUIController gachaUI;
	[AutoBind("SpriteWhiteMask", BindRange.InSamePrefab)]
	public GameObject whiteMaskObject;

	[AutoBind("RightBottom")]
	public GameObject rightBottomGroup;
	[AutoBind("CenterGroup")]
	public GameObject centerGroup;
	[AutoBind("StateBarGroup")]
	public GameObject stateBarGroup;
	[AutoBind("DamageCountGroup")]
	public GameObject damageCountGroup;
	[AutoBind("SkillBallPanel")]
	public UIPanel skillBallBG;
	[AutoBind("ButtonPause")]
	public UIButton btnPause;
	[AutoBind("ButtonSpeed")]
	public UIButton btnSpeed;
	[AutoBind("ButtonAuto")]
	public UIButton btnAuto;
	[AutoBind("ButtonUseSkill")]
	public UIButton btnUseSkill;
	[AutoBind("SpriteEnable")]
	public UIToggle tgUseSkillEnable;
	[AutoBind("ButtonRange")]
	public UIButton btnSkillRange;
	[AutoBind("UIGridSkills")]
	public UIGrid gridSkillPoints;
	[AutoBind("SpriteLeftPlayerIcon")]
	public UISprite spriteHeroIconLeft;
	[AutoBind("SpriteRightPlayerIcon")]
	public UISprite spriteHeroIconRight;
	[AutoBind("SpriteSkillAvailable")]
	public UISprite spriteSkillAvailable;
	[AutoBind("SpriteSkillType")]
	public UISprite spriteSkillType;
	[AutoBind("LabelSkillName")]
	public UILabel labelSkillName;
	[AutoBind("LabelPointsNeed")]
	public UILabel labelSkillPointsNeeded;
	[AutoBind("StageBonusGroup")]
	public GameObject stageBonusGroup;
	[AutoBind("SpriteGirl")]
	public GameObject bossSkillBallGirl;
	[AutoBind("ExtraSkillBallPrefab")]
	public BossWaveSkillBallItem bossSkillBallItem;
	[AutoBind("LabelSpeed")]
	public UILabel labelBattleSpeed;
	[AutoBind("SpriteFail")]
	public UISprite spriteFail;

	// inner data
	private GameObject mCharInfoGroup;
	/// <summary>
	/// Local position of CharInfoGroup cached in Start; SetCharInfoPanelEnable slides back to it
	/// and computes the hidden position from it.
	/// </summary>
	private Vector3 mCharInfoOriPosition;
	/// <summary>
	/// When true, the pause, use-skill, range, boss-ball and hero-drag handlers return without
	/// acting.
	/// </summary>
	private bool mTouchBlock;
	private bool mShiftCharacterBlock;
	/// <summary>
	/// Number of balls launched in the current wave; SkillBallMoveFinished compares it with
	/// mSkillBallsStopped to detect the last arrival, and it also offsets the target slot and start
	/// delay of each new ball.
	/// </summary>
	private int mSkillPointsGetInWave;
	/// <summary>
	/// Balls of the current wave that have landed; reset to zero when the wave completes or a new
	/// wave starts.
	/// </summary>
	private int mSkillBallsStopped;
	/// <summary>
	/// Bonus items already placed in stageBonusGroup; each one pushes the next bonus target 45
	/// units to the right.
	/// </summary>
	private int mBonusCount;
	/// <summary>
	/// Army bars get depth 200 + armyCharacterCount * 10, taken before the increment, so the first
	/// army bar is 200 and the second 210.
	/// </summary>
	private int armyCharacterCount;
	private int enemyCharacterCount;
	/// <summary>
	/// True while the two hero icons are swapping; OnHeroIconDrag ignores drags until
	/// OnLeftHeroIconTweenFinished clears it.
	/// </summary>
	public bool IsShiftingHero;
	/// <summary>
	/// Full icon scale used as the non-collapsed x and the constant y of the hero icon swap tweens.
	/// </summary>
	private float scaleValue = 1f;

	// battle string's fonts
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

	// external params from EasyTouch manager
	public System.Collections.Generic.Dictionary<int, SpriteInfo> charHeadSprites;

	// 游戏相机，用于3D转2D
	public Camera MainCamera { get; set; }
	// 普通按钮和技能按钮锁定的开关
	public bool TouchBlock { get { return mTouchBlock; } set { mTouchBlock = value; } }
	/// <summary>
	/// Checked only by OnHeroIconDrag, in addition to TouchBlock.
	/// </summary>
	public bool ShiftCharacterBlock {get {return mShiftCharacterBlock;} set {mShiftCharacterBlock = value;}}
	// 游戏是否暂停
	public bool GamePaused { get; set; }
	// Unity屏幕分辨率转换
	public float ScreenScaleFactor
	{
		// Converts screen pixels to UI units, e.g. a manualHeight of 640 on a 1080-pixel screen
		// gives about 0.593; it reads uiroot, so it needs a UIRoot found in Awake.
		get { return uiroot.manualHeight * 1.0f / Screen.height; }
	}
	/// <summary>
	/// Tracks whether the character info panel is in its on-screen position; it starts true because
	/// the panel is laid out visible.
	/// </summary>
	private bool showSelectedCharInfo = true;
	private CardFightActor mSelectedFightActor;
	/// <summary>
	/// Setting this refreshes the icon, skill name, cost and use-skill button even when the same
	/// actor is assigned again, and reopens the info panel if it was slid away.
	/// </summary>
	public CardFightActor SelectedFightActor
	{
		get { return mSelectedFightActor; }
		set
		{
			if (mSelectedFightActor != value)
			{
				mSelectedFightActor = value;
			}

			if (mSelectedFightActor != null)
			{
				// The card's picture config supplies the sprite name, while the atlas comes from
				// charHeadSprites keyed by CardId, so that dictionary must hold an entry for every
				// selectable card or the lookup throws.
				ConfCardInfo cardInfo = mSelectedFightActor.CardInfo.ConfCardInfo;
				ConfCardPictureInfo picInfo = LogicDataHelper.ConfigDataLoader.GetCardPictureInfo(cardInfo.CardPictureId);
				string atlaceName = string.Empty;
				string spriteName = string.Empty;
				// Only spriteName is used afterwards; the atlas name parsed from the path is
				// discarded in favour of the preloaded atlas.
				PMCommonUtility.GetAtlasAndSpriteNameFromFullPath(picInfo.BattlePicRes, ref atlaceName, ref spriteName);
				spriteHeroIconLeft.atlas = charHeadSprites[cardInfo.CardId].atlas;
				spriteHeroIconLeft.spriteName = spriteName;
				
				ConfActiveSkillInfo skillInfo = LogicDataHelper.ConfigDataLoader.GetActiveSkillInfo(cardInfo.ActiveSkillId);
				labelSkillName.text = skillInfo.SkillName;
				
				this.spriteSkillType.spriteName = ClientDefine.GetSkillIconWithProfessionType(cardInfo.ProfessionType);
				string needSkill = string.Format("{0}", skillInfo.Cost);
				labelSkillPointsNeeded.text = needSkill;

				// Called after the skill info is shown so the button reflects whether this actor
				// can cast with the points currently held.
				UpdateUseSkillButtonState();

				// 如果战斗界面下方的战将信息框是关闭的，那么打开
				if (!showSelectedCharInfo)
				{
					SetCharInfoPanelEnable(true);
                }
            }
        }
    }

    // user defined member and function ///////////////////////
    public delegate void OnBattleUIButtonHandler(EButtonType _type);
    /// <summary>
    /// Raised with Pause, Speed or Auto from the three function buttons.
    /// </summary>
    public event OnBattleUIButtonHandler OnBattleUIButtonEvent;
    
    public delegate void OnSkillRangePressedHandler(ushort _actorId , bool _state);
    /// <summary>
    /// Raised on both press (true) and release (false) of the range button, carrying the selected
    /// actor's id.
    /// </summary>
    public event OnSkillRangePressedHandler EventOnSkillRangeButtonPressed;

    public delegate void OnConsumeSkillHanlder(ushort _selActorId);
    public event OnConsumeSkillHanlder EventOnCastActiveSkill;

    /// <summary>
    /// Raised once per wave, after every ball launched in it has landed and been added to the point
    /// list.
    /// </summary>
    public event System.Action EventOnGachaSkillBallMoveFinished;
    public delegate void OnUpdateActiveSkillStateHandler(PveBattleUIController _uiCtrl);
    /// <summary>
    /// Raised by UpdateSkillPoints after every change to the point list, passing this controller.
    /// </summary>
    public event OnUpdateActiveSkillStateHandler eventOnUpdateActiveSkillStateEvent;

    public event System.Action EventOnBossSkillBallTouchEvent;
    public event System.Action<float> EventOnHeroIconDrag;
    public event System.Action EventOnApplicationPause;
	
	/// <summary>
	/// Skill ball type values in arrival order; entry 0 is drawn in slot SkillPointItem08 and entry
	/// 7 in SkillPointItem01.
	/// </summary>
	private List<int> mSkillPointList = new List<int>(MAX_SKILLPOINTS);
	/// <summary>
	/// At most one buff marker per character; ShowBuffEffect replaces an existing one and
	/// OnBuffEffectUIDestroy drops finished ones.
	/// </summary>
	private List<BuffEffectUIController> mBuffUIControllerList = new List<BuffEffectUIController>();
	// parameters interface
	public void ShowBattleUI(bool _show)
	{
		// NGUITools.SetActive toggles the whole overlay including children.
		NGUITools.SetActive(gameObject, _show);
	}

	public void ShowFunctionButtons(bool _show)
	{
		NGUITools.SetActive(btnPause.gameObject, _show);
		NGUITools.SetActive(btnSpeed.gameObject, _show);
		NGUITools.SetActive(btnAuto.gameObject, _show);
	}

	private void Awake()
	{
        Debug.Log("battle UI loaded " + Timer.realtimeSinceStartup);
		// 找到NGUI UI系统
		uiroot = GameObject.FindObjectOfType<UIRoot>();
		// Later code reads uiroot.manualHeight for scale factors, so a missing root surfaces as
		// errors there too.
		if (uiroot == null)
		{
			Debug.LogError("Can't find ui root.");
		}

		// 添加按钮响应事件
		UIEventListener.Get(btnPause.gameObject).onClick = onButtonPauseTouched;
		// All button handlers are wired here, so the bound buttons must already be assigned when
		// Awake runs.
		UIEventListener.Get(btnSpeed.gameObject).onClick = onButtonSpeedTouched;
		UIEventListener.Get(btnAuto.gameObject).onClick = onButtonAutoTouched;
		UIEventListener.Get(btnUseSkill.gameObject).onClick = onButtonUseSkillTouched;
		UIEventListener.Get(btnSkillRange.gameObject).onPress = onButtonSkillRangePressed;

		UIEventListener.Get(bossSkillBallItem.gameObject).onClick = OnBossSkillBallItemTouched;
		UIEventListener.Get(spriteHeroIconLeft.gameObject).onDrag = OnHeroIconDrag;

		// 获得技能球抽奖到收集的动画完成时知晓
		gachaUI.OnGachaUIShowEvent += OnGachaUIShow;
	}

	// 界面初始化
	private void Start()
	{
		// 获得角色信息框的节点和原始位置
		mCharInfoGroup = rightBottomGroup.transform.Find("CharInfoGroup").gameObject;
		// Cached before any slide so the hidden position is always offset from the original, not
		// from an animated one.
		mCharInfoOriPosition = mCharInfoGroup.transform.localPosition;
	}

    // 应用切到后台时通知外部暂停
	private void OnApplicationPause(bool paused)
	{
		// Only the move to background is forwarded; returning to the foreground raises nothing.
		if (paused && EventOnApplicationPause != null)
        {
            EventOnApplicationPause();
        }
	}
	///////////////////////////////////////////////////////////
	public void AddSkillBallsFromGacha(int[] _skillTypes)
	{
        // With all eight points held no balls are launched, but the button state is still
        // refreshed for the current actor.
        if (mSkillPointList.Count >= MAX_SKILLPOINTS)
        {
            UpdateUseSkillButtonState();
            return;
        }

		// Starting a new wave resets both counters so completion is judged only on this wave's
		// balls.
		mSkillPointsGetInWave = 0;
		mSkillBallsStopped = 0;
		for (int idx = 0; idx < _skillTypes.Length; idx++)
		{
			// Non-positive entries are empty gacha slots; they launch no ball and take no target
			// slot or delay, but idx still picks the start slot below.
			if (_skillTypes[idx] <= 0)
			{
				continue;
			}
			
			BJSkillBall skillBall = NGUITools.AddChild(skillBallBG.gameObject, skillBallPrefab).GetComponent<BJSkillBall>();
			skillBall.SkillType = _skillTypes[idx];

            // Target slot counts down from the free end: with 3 points held, the first ball aims
            // at SkillPointItem05 (8-3-0) and the second at SkillPointItem04, which is where
            // UpdateSkillPoints will draw those points once appended.
            string itemPointName = string.Format("SkillPointItem{0:D2}", MAX_SKILLPOINTS - mSkillPointList.Count - mSkillPointsGetInWave);
			GameObject skillPointObj = gridSkillPoints.transform.Find(itemPointName).gameObject;

			// Both ends are converted into skillBallBG local space, the parent of the new ball, so
			// the tween runs in one coordinate frame.
			Vector3 gachaStartPos = skillBallBG.transform.InverseTransformPoint(gachaUI.GetSlotPosition(idx));
			Vector3 gridEndPos = skillBallBG.transform.InverseTransformPoint(gridSkillPoints.transform.TransformPoint(skillPointObj.transform.localPosition));
			// Launches are staggered 0.3 s apart: 0, 0.3, 0.6 s for the first three balls.
			skillBall.InitMoveTweener(gachaStartPos, gridEndPos, mSkillPointsGetInWave * 0.3f);

			skillBall.animationFinishedEvent += SkillBallMoveFinished;

			mSkillPointsGetInWave++;
            // Stops launching once the held plus in-flight balls fill the row, e.g. with 6 held
            // only two balls are launched.
            if (mSkillPointList.Count + mSkillPointsGetInWave >= MAX_SKILLPOINTS)
            {
                break;
            }
		}
	}

	public void AddSkillBallOnKill(int _skillType, GameObject _obj)
	{
		// 如果技能球已经满了
		if (mSkillPointList.Count >= MAX_SKILLPOINTS)
		{
			return;
		}
		// 添加一个技能球
		BJSkillBall skillBall = NGUITools.AddChild(skillBallBG.gameObject, skillBallPrefab).GetComponent<BJSkillBall>();
		// A kill yields a single ball forming its own wave, so its landing alone completes the
		// wave in SkillBallMoveFinished.
		skillBall.SkillType = _skillType;

		// Screen pixels with origin bottom-left; the start point below re-centres them and scales
		// to UI units.
		Vector3 targetWorldPosition = this.MainCamera.WorldToScreenPoint(_obj.transform.position);
		float modelScale = _obj.GetComponent<PMCharacterController>().GetModelScale();
		// Pixel-to-UI factor for a 640-unit virtual height, e.g. 640/720 ≈ 0.889 on a 720-pixel
		// screen.
		float scaleFactor = 640.0f / Screen.height;
	
		mSkillPointsGetInWave = 0;
		// add points to list and update skill points in UI
        string itemPointName = string.Format("SkillPointItem{0:D2}", MAX_SKILLPOINTS - mSkillPointList.Count - mSkillPointsGetInWave);
		GameObject skillPointObj = gridSkillPoints.transform.Find(itemPointName).gameObject;
		// Example on 1280x720 with the character at pixel (960, 540) and model scale 1: x =
		// (960-640)*0.889 ≈ 284, y = (540-360)*0.889 + 80 = 240. The 80-unit lift scales with the
		// model so the ball starts above the character's head; this point is the tween start
		// despite its name.
		Vector3 endPos = new Vector3((targetWorldPosition.x - Screen.width * 0.5f) * scaleFactor, 
                                     (targetWorldPosition.y - Screen.height * 0.5f) * scaleFactor + 80f * modelScale, 
                                     0.0f);
		Vector3 gridEndPos = skillBallBG.transform.InverseTransformPoint(gridSkillPoints.transform.TransformPoint(skillPointObj.transform.localPosition));
		skillBall.InitMoveTweener(endPos, gridEndPos, 0.0f);
		skillBall.animationFinishedEvent += SkillBallMoveFinished;

		mSkillPointsGetInWave++;
	
		// Counters end as one launched and none landed.
		mSkillBallsStopped = 0;
	}

	public void SkillBallMoveFinished(BJSkillBall _skillBall)
	{
		// The point is added as each ball lands, so the row fills one slot at a time while the
		// rest are still moving.
		AddSkillPoint(_skillBall.SkillType);
		// if all tweened
		mSkillBallsStopped++;
		// Equality with the launch count marks the last ball of the wave; sound, button refresh
		// and the finished event happen once per wave.
		if (mSkillBallsStopped == mSkillPointsGetInWave)
		{
			mSkillBallsStopped = 0;

			UpdateUseSkillButtonState();
			
			// 播放音效
            PMCommonUtility.PlaySoundWithID("SkillBallGet");
			
			// 通知渠道
			if (EventOnGachaSkillBallMoveFinished != null)
            {
                EventOnGachaSkillBallMoveFinished();
            }
		}
	}

	public void AddSkillPoint(int _skillType)
	{
		// No point is added once MAX_SKILLPOINTS are held.
		// UpdateSkillPoints only draws the first MAX_SKILLPOINTS entries.
		if (mSkillPointList.Count >= MAX_SKILLPOINTS)
		{
			return;
		}
		// Redraws the whole row after appending.
		mSkillPointList.Add(_skillType);
		UpdateSkillPoints();
	}

	public void AddSkillPoints(System.Collections.Generic.List<int> _skillTypes)
	{
		if (mSkillPointList.Count >= MAX_SKILLPOINTS)
		{
			return;
		}

		// Only the first points that fit are taken; the rest of _skillTypes is dropped.
		foreach (int t in _skillTypes)
		{
			mSkillPointList.Add(t);
			// The loop breaks on the point that reaches the limit, so the list ends at
			// MAX_SKILLPOINTS entries at most.
			if (mSkillPointList.Count >= MAX_SKILLPOINTS)
			{
                break;
            }
		}
		// Redraw happens once after the batch rather than per point.
		UpdateSkillPoints();
	}

	public void RemoveSkillPoint(int _skillType, int _count = 1)
	{
		// Removes the first matching entry up to _count times; types not held are skipped without
		// error, so fewer than _count may be removed.
		for (; _count > 0; _count--)
		{
			int index = mSkillPointList.IndexOf(_skillType);
			if (index != -1)
			{
				mSkillPointList.RemoveAt(index);
			}
		}
		// Redraw runs even when nothing was removed, which also refreshes the button and
		// listeners.
		UpdateSkillPoints();
	}

	public void ResetSkillPoints(System.Collections.Generic.List<int> _skillTypes)
	{
		// Replaces the list wholesale, e.g. when restoring the saved state of a battle.
		mSkillPointList.Clear();
		foreach (int t in _skillTypes)
		{
			mSkillPointList.Add(t);
			if (mSkillPointList.Count > MAX_SKILLPOINTS)
			{
                break;
            }
		}
		UpdateSkillPoints();
	}

	private void UpdateSkillPoints()
	{
		// Each of the eight slots is redrawn; slot name is 8 - index, so index 0 is
		// SkillPointItem08 and index 7 is SkillPointItem01.
		for (int index = 0; index < MAX_SKILLPOINTS; index++)
		{
			string itemPointName = string.Format("SkillPointItem{0:D2}", MAX_SKILLPOINTS - index);
			GameObject skillPointObj = gridSkillPoints.transform.Find(itemPointName).gameObject;

			UISprite bgSprite = skillPointObj.transform.Find("Background").GetComponent<UISprite>();
			UISprite iconSprite = skillPointObj.transform.Find("SkillPointIcon").GetComponent<UISprite>();

			if (index < mSkillPointList.Count)
			{
				iconSprite.spriteName = ClientDefine.GetSkillBallIconWithSkillBallType(mSkillPointList[index]);
			}
			else
			{
				// Empty slots show a one-pixel sprite so the icon is blanked without hiding the
				// slot.
				iconSprite.spriteName = "OnePixel";
			}
		}

		// ---------------------
		// 修改技能按钮的状态
		UpdateUseSkillButtonState();

		// 更新角色头像拖动上方的技能按钮状态
		if (eventOnUpdateActiveSkillStateEvent != null)
		{
            // Lets code outside this class, such as a skill control above the dragged hero icon,
            // re-check availability with the new points.
            eventOnUpdateActiveSkillStateEvent(this);
		}
	}

	private void UpdateUseSkillButtonState()
	{
		// With no actor selected the button is left in whatever state it already had.
		if (mSelectedFightActor == null)
		{
			return;
		}

		// 技能是否可以释放
		if(mSelectedFightActor.IsActiveSkillAvailable(true))
		{
			btnUseSkill.isEnabled = true;
			// The toggle is the inverse of availability: its value is false when the skill can be
			// cast and true when it cannot.
			tgUseSkillEnable.value = false;

			NGUITools.SetActive(spriteSkillAvailable.gameObject, true);
		}
		else {
			btnUseSkill.isEnabled = false;
			tgUseSkillEnable.value = true;

			NGUITools.SetActive(spriteSkillAvailable.gameObject, false);
		}
	}

	/// <summary>
	/// Counts held points whose type shares any bit with _type, e.g. _type 6 against points [2, 4,
	/// 1] counts 2, so _req 2 passes and _req 3 fails.
	/// </summary>
	public bool CheckEnoughSkillPoints(int _type, int _req)
	{
		int count = 0;
		for (int i = 0; i < mSkillPointList.Count; i++)
		{
			if ((mSkillPointList[i] & _type) != 0)
			{
				count++;
			}
		}
		return (count >= _req);
	}
	// ----------------------------
	public void SetCharInfoPanelEnable(bool enable)
	{
		// A request matching the current state does nothing, so repeated calls do not restart the
		// tween.
		if (enable == showSelectedCharInfo)
		{
			return;
		}

		// Past the guard this equals enable: the panel slides back to its cached position over 0.2
		// s.
		if (!showSelectedCharInfo)
		{
			iTween.MoveTo(mCharInfoGroup.gameObject, iTween.Hash("position"
                                                               , mCharInfoOriPosition
                                                               , "time"
                                                               , 0.2f
                                                               , "islocal"
                                                               , true));
			showSelectedCharInfo = true;
		}
		else
		{
			// Hiding slides the panel 1000 units right of its original spot over 0.1 s.
			Vector3 offsetPos = new Vector3(mCharInfoOriPosition.x + 1000.0f, mCharInfoOriPosition.y, mCharInfoOriPosition.z);
			iTween.MoveTo(mCharInfoGroup.gameObject, iTween.Hash("position"
                                                               , offsetPos
                                                               , "time"
                                                               , 0.1f
                                                               , "islocal"
                                                               , true));
			showSelectedCharInfo = false;
			// Clears the field directly rather than through the setter, so no icon or skill
			// refresh runs while the panel is away.
			mSelectedFightActor = null;
		}
	}

	public void SetSkillButtonEnable(bool enable)
	{
		// Unlike UpdateUseSkillButtonState, this leaves tgUseSkillEnable as it is and ignores the
		// selected actor.
		btnUseSkill.isEnabled = enable;
		NGUITools.SetActive(spriteSkillAvailable.gameObject, enable);
	}

	//--------------------------
	public void OnCharacterBorn(PMCharacterController _charCtrl)
	{
        // Team 0 uses the army bar prefab; every other team id uses the enemy bar.
        GameObject stateObj = (_charCtrl.CharTeamID == 0)?
                               NGUITools.AddChild(stateBarGroup, armyStateBarPrefab) :
                               NGUITools.AddChild(stateBarGroup, enemyStateBarPrefab);
		BJCharacterStateBar stateBar = stateObj.GetComponent<BJCharacterStateBar>();
		// Army depths start at 200 in steps of 10; enemy depths are enemyCharacterCount * 10 from
		// 0.
		int depth = (_charCtrl.CharTeamID == 0)? (200 + (armyCharacterCount++) * 10) :
                    (0 + (enemyCharacterCount) * 10);
		// The bar receives the camera and the pixel-to-UI factor so it can follow the character's
		// on-screen position.
		stateBar.InitStateBar(_charCtrl, MainCamera, uiroot.manualHeight * 1.0f / Screen.height, depth, false);
		// 初期位置设到屏幕外
		stateBar.transform.localPosition = new Vector3(1500.0f, 0.0f, 0.0f);
	}

	public void ClearAllStateBars()
	{
		// Each child is detached before destroy: Unity's Destroy only removes the object at frame
		// end, so without detaching childCount would not fall and the loop would keep getting the
		// same child.
		while (stateBarGroup.transform.childCount > 0)
		{
			GameObject obj = stateBarGroup.transform.GetChild(0).gameObject;
			obj.transform.parent = null;
			NGUITools.Destroy(obj);
		}
	}

	private void OnGachaUIShow(bool _bShow)
	{
		// The range button is unusable while the gacha panel shows and usable again when it
		// closes.
		btnSkillRange.isEnabled = !_bShow;
		// 关闭技能按钮使能
		if (_bShow)
		{
			// Hiding the gacha does not re-enable the use-skill button here; it comes back through
			// UpdateUseSkillButtonState when the points change.
			SetSkillButtonEnable(false);
		}
	}

	// 闪光遮罩显示
	public void ShowFlashMask(float _duration)
	{
		NGUITools.SetActive(whiteMaskObject, true);
		TweenAlpha tweenAlpha = whiteMaskObject.GetComponent<TweenAlpha>();
		// Rewinding before enabling lets the flash replay from the start on every call.
		tweenAlpha.ResetToBeginning();
		tweenAlpha.enabled = true;
		tweenAlpha.duration = _duration;
	}

	// 闪光遮罩完成隐藏
	public void WhiteMaskFadeOutFinished()
	{
		// Hides the mask once the fade is done; ShowFlashMask reactivates it.
		NGUITools.SetActive(whiteMaskObject, false);
	}
	
	public void OnBattleStart()
	{
		// A new battle starts unpaused and with no buff markers tracked.
		ResetPauseButton();
		mBuffUIControllerList.Clear();
	}

	public void ShowFailureUI()
	{
		NGUITools.SetActive(spriteFail.gameObject, true);
  		
  		// Position tween
		TweenPosition tweenPosition = spriteFail.gameObject.GetComponent<TweenPosition>();
		tweenPosition.ResetToBeginning();
		tweenPosition.enabled = true;
		
		// Snapping to the tween's from position keeps the first visible frame at the start point
		// instead of a previous resting place.
		spriteFail.transform.localPosition = tweenPosition.from;
		
		// alpha fadein
		TweenAlpha tweenAlpha = spriteFail.gameObject.GetComponent<TweenAlpha>();
		tweenAlpha.ResetToBeginning();
		tweenAlpha.enabled = true;
	}

    // 动画效果
	public void OnSpriteFailFadeOut()
	{
		// Hides the failure sprite that ShowFailureUI reveals.
		NGUITools.SetActive(spriteFail.gameObject, false);
	}

	private void onButtonPauseTouched(GameObject _obj)
	{
        if ((mTouchBlock) || (GamePaused))
        {
            return;
        }
		// Change button state & stop game
		UIToggle bg = btnPause.transform.Find("BGActive").GetComponent<UIToggle>();
		UIToggle label = btnPause.transform.Find("LabelPauseActive").GetComponent<UIToggle>();
		// BGActive's value records the shown state: false means running, so this touch pauses,
		// hides both active sprites and halts the boss ball's flight.
		if (!bg.value)
		{
			NGUITools.SetActive(bg.gameObject, false);
			NGUITools.SetActive(label.gameObject, false);
			GamePaused = true;
			
			bossSkillBallItem.PauseFly();
		}
		else
		{
			NGUITools.SetActive(bg.gameObject, true);
			NGUITools.SetActive(label.gameObject, true);
			GamePaused = false;
			
			bossSkillBallItem.ResumeFly();
		}
		// Both toggle values are flipped after either branch so the next touch takes the other
		// path.
		bg.value = !bg.value;
		label.value = !label.value;

		// Dispatch event
		if (OnBattleUIButtonEvent != null)
		{
            // Outside code receives the event after GamePaused is already updated.
            OnBattleUIButtonEvent(EButtonType.Pause);
		}
	}

	public void ResetPauseButton()
	{
		// Forces the running look and state whatever the button showed before, and restarts any
		// halted boss ball.
		UIToggle bg = btnPause.transform.Find("BGActive").GetComponent<UIToggle>();
		UIToggle label = btnPause.transform.Find("LabelPauseActive").GetComponent<UIToggle>();
		bg.value = false;
		label.value = false;
		NGUITools.SetActive(bg.gameObject, true);
		NGUITools.SetActive(label.gameObject, true);
		GamePaused = false;
		
		bossSkillBallItem.ResumeFly();
	}

	private void onButtonSpeedTouched(GameObject _obj)
	{
        // Speed changes are refused while paused.
        if (GamePaused)
        {
            return;
        }
		if (OnBattleUIButtonEvent != null)
		{
			OnBattleUIButtonEvent(EButtonType.Speed);
		}
	}

	private void onButtonAutoTouched(GameObject _obj)
	{
        // Auto mode changes are refused while paused.
        if (GamePaused)
        {
			return;
		}
		if (OnBattleUIButtonEvent != null)
		{
			OnBattleUIButtonEvent(EButtonType.Auto);
		}
	}

	private void onButtonUseSkillTouched(GameObject _obj)
	{
        if (mTouchBlock || GamePaused)
        {
            return;
        }
		Debug.Log("Consume skill button touched");
		// Casting needs both a subscriber and a selected hero; the actor id, not the actor, is
		// passed.
		if (EventOnCastActiveSkill != null && mSelectedFightActor != null)
		{
			// The event is only dispatched while a hero is selected.
			EventOnCastActiveSkill(mSelectedFightActor.ActorId);
		}
	}

	private void OnCallConsumeSkill()
	{
		// Logs an error whenever called.
		Debug.LogError("Unimplement OnCallConsumeSkill.");
	}
	
	private void onButtonSkillRangePressed(GameObject _obj, bool _state)
	{
        if (mTouchBlock)
        {
            return;
        }
		// Forwards both press and release so listeners can show and hide the range while held.
		if (EventOnSkillRangeButtonPressed != null && mSelectedFightActor != null)
		{
			EventOnSkillRangeButtonPressed(mSelectedFightActor.ActorId, _state);
		}
	}

	// Battle bonus items
	public void ShowWaveBonus(GameObject _enemyObj, bool _isBossDrop)
	{
		// The flying bonus is a child of centerGroup, so both its ends are expressed in
		// centerGroup space.
		PveBattleBonusAnimationController bonusCtrl = NGUITools.AddChild(centerGroup, battleBonusAnimPrefab).GetComponent<PveBattleBonusAnimationController>();
		
		// 位置要移动到CenterGroup
		Vector3 curEnemyPos = MainCamera.WorldToScreenPoint(_enemyObj.transform.position);
		// Re-centres the enemy's screen pixels and lifts the start 50 pixels; unlike
		// AddSkillBallOnKill no scale factor is applied.
		curEnemyPos += new Vector3(-Screen.width * 0.5f, -Screen.height * 0.5f + 50.0f, 0.0f);
		
		// The target is the next free slot in stageBonusGroup, converted into centerGroup local
		// space.
		Vector3 endPos = GetWaveBonusEndPosition();
		endPos = centerGroup.transform.InverseTransformPoint(stageBonusGroup.transform.TransformPoint(endPos));
		bonusCtrl.InitBonus(_isBossDrop, curEnemyPos, endPos);

		// Both handlers unsubscribe themselves after firing, so each bonus triggers them once.
		bonusCtrl.OnBonusSpecialEffectEvent += PlayBonusParticleEffect;
		bonusCtrl.OnBonusMoveEndEvent += AddBonus;
	}

	public void PlayBonusParticleEffect(PveBattleBonusAnimationController _bonusCtrl, Vector3 _pos)
	{
        // The star effect is parented to centerGroup and placed at z 1, then destroyed after 1.5
        // s.
        GameObject bonusEffect = Instantiate(bonusEffectPrefab) as GameObject;
        bonusEffect.transform.parent = centerGroup.transform;
        bonusEffect.transform.localPosition = new Vector3(_pos.x, _pos.y, 1.0f);
		Destroy(bonusEffect, 1.5f);
		
		_bonusCtrl.OnBonusSpecialEffectEvent -= PlayBonusParticleEffect;
	}
	
	public void AddBonus(PveBattleBonusAnimationController _bonusCtrl, bool _isBossDrop)
	{
		string bonusSpriteName = ClientDefine.GetBonusSpriteNameWithType(_isBossDrop);
		GameObject bonusItem = NGUITools.AddChild(stageBonusGroup.gameObject, battleBonusItemPrefab);
		bonusItem.GetComponent<PveBattleBonusItemController>().IsBossBonus = _isBossDrop;
		// The item lands at the current end position, then the counter advances so the next one
		// goes 45 units further right.
		bonusItem.transform.localPosition = GetWaveBonusEndPosition();
		
		mBonusCount++;

		_bonusCtrl.OnBonusMoveEndEvent -= AddBonus;
	}

	private Vector3 GetWaveBonusEndPosition()
	{
		// x = 23 + 45 * count, e.g. with 2 bonuses placed the next target is (113, 22, 0).
		return new Vector3(23 + mBonusCount * 45, 22, 0);
	}
	
	public void ShowDamage(PMCharacterController _charCtrl, EDamageType _type, int _count)
	{
		// Show damage count
		BJDamageCount damageCount = null;
		// Critical hits and active-skill hits use the larger critical prefab; its component is
		// stored as a BJDamageCount, so it derives from that type.
		if (_type == EDamageType.eCriticalStrike || _type == EDamageType.eHurtByActiveSkill)
		{
			damageCount = NGUITools.AddChild(damageCountGroup, criticalDamageCountPrefab).GetComponent<BJCriticalDamageCount>();
		}
		else
		{
			damageCount = NGUITools.AddChild(damageCountGroup, damageCountPrefab).GetComponent<BJDamageCount>();
		}
		// The number's settings are filled after spawning; it follows the character itself using
		// the camera and scale factor.
		damageCount.screenScaleFactor = uiroot.manualHeight * 1.0f / Screen.height;
		damageCount.mainCamera = MainCamera;
		damageCount.labelFont = GetDamageNumberFontWithType(_type);
		damageCount.character = _charCtrl;
		damageCount.count = _count;
	}

	private UIFont GetDamageNumberFontWithType(EDamageType _type)
	{
		// Critical strikes fall to the default and use ordinaryFont; only the listed types have
		// their own font.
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

	public void ShowBuffEffect(PMCharacterController _charCtrl, ConfBufInfo _buffInfo)
	{
		// Removes any marker already on this character; the break is needed because removing from
		// a List ends the foreach enumeration, which would throw on the next step.
		foreach (var item in mBuffUIControllerList)
		{
			if (item.CharController == _charCtrl)
			{
				mBuffUIControllerList.Remove(item);
				
				item.OnBuffUIDestroyEvent -= OnBuffEffectUIDestroy;
				item.gameObject.transform.parent = null;
				NGUITools.Destroy(item.gameObject);
				break;
			}
		}
		// A buff with no attach name only clears the old marker and shows nothing new.
		if (_buffInfo.BuffAttachName == null)
		{
			return;
		}
		
		// Show beff effect
		BuffEffectUIController buffUI = NGUITools.AddChild(damageCountGroup, buffEffectUIPrefab).GetComponent<BuffEffectUIController>();;
		// The marker follows the character with the camera and pixel-to-UI factor, like the damage
		// numbers.
		buffUI.ShowBuffEffectUI(MainCamera, uiroot.manualHeight * 1.0f / Screen.height, _charCtrl, _buffInfo);
		mBuffUIControllerList.Add(buffUI);

		// The marker reports its own end through this event so it can be dropped from the list and
		// destroyed.
		buffUI.OnBuffUIDestroyEvent += OnBuffEffectUIDestroy;
	}
	
	public void OnBuffEffectUIDestroy(BuffEffectUIController _buffUI)
	{
		// Markers already removed by ShowBuffEffect or ClearContext are not in the list, so the
		// index check avoids a bad removal.
		int index = mBuffUIControllerList.IndexOf(_buffUI);
		if (index != -1)
		{
			mBuffUIControllerList.RemoveAt(index);
		}

		_buffUI.OnBuffUIDestroyEvent -= OnBuffEffectUIDestroy;
		// Detached before destroy so damageCountGroup's child count falls at once.
		_buffUI.gameObject.transform.parent = null;
		NGUITools.Destroy(_buffUI.gameObject);
	}

	public void UpdateBattleSpeed(BattleTask.BATTLE_SPEED _spd)
	{
		// Speeds not listed leave the label unchanged.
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

	public void UpdateAutoFightButtonState(bool _auto)
	{
		UIToggle bg = btnAuto.transform.Find("BGActive").GetComponent<UIToggle>();
		UIToggle label = btnAuto.transform.Find("LabelAuto").GetComponent<UIToggle>();
		// Toggle values follow the auto flag, while the active sprites are shown only when auto is
		// off.
		bg.value = _auto;
		label.value = _auto;
		NGUITools.SetActive(bg.gameObject, !_auto);
		NGUITools.SetActive(label.gameObject, !_auto);
	}

	public override void ClearContext()
	{
		// The field is cleared directly, so the UpdateSkillPoints call below skips the button
		// refresh.
		mSelectedFightActor = null;
		mSkillPointList.Clear();
		// Runs before the events are cleared, so current subscribers still receive one last update
		// with an empty row.
		UpdateSkillPoints();
		mSkillPointsGetInWave = 0;
		mSkillBallsStopped = 0;
		// Destroys balls still in flight; detaching lets the loop see the child count fall.
		while (skillBallBG.transform.childCount > 0)
		{
			Transform skillBall = skillBallBG.transform.GetChild(0);
			skillBall.parent = null;
			NGUITools.Destroy(skillBall.gameObject);
		}
		
		ClearAllStateBars();
		mBuffUIControllerList.Clear();

		while (damageCountGroup.transform.childCount > 0)
		{
			GameObject obj = damageCountGroup.transform.GetChild(0).gameObject;
			obj.transform.parent = null;
			NGUITools.Destroy(obj);
		}
		// stageBonusGroup is null-checked here, unlike the other groups.
		while (stageBonusGroup != null && stageBonusGroup.transform.childCount > 0)
		{
			Transform skillBall = stageBonusGroup.transform.GetChild(0);
			skillBall.parent = null;
			NGUITools.Destroy(skillBall.gameObject);
		}

		// Restarts bonus placement at x = 23.
		mBonusCount = 0;

		// dest boss skill ball
		NGUITools.SetActive(bossSkillBallGirl, false);
		NGUITools.SetActive(bossSkillBallItem.gameObject, false);

		// Dropping every subscriber keeps a reused controller from calling into a finished battle.
		EventOnBossSkillBallTouchEvent = null;
		EventOnCastActiveSkill = null;
		EventOnSkillRangeButtonPressed = null;
		eventOnUpdateActiveSkillStateEvent = null;
		OnBattleUIButtonEvent = null;
		EventOnGachaSkillBallMoveFinished = null;
		EventOnHeroIconDrag = null;
		EventOnApplicationPause = null;

		// Fonts and head sprites are supplied from outside and must be set again before the next
		// battle.
		ordinaryFont = null;
		healingFont = null;
		hurtBySkillFont = null;
		poisonFont = null;
		dodgeFont = null;
		charHeadSprites = null;
		
		// The base cleanup runs last, after this class's own state is reset.
		base.ClearContext();
	}
	
	public void BossSkillBallMoveStart()
	{
		NGUITools.SetActive(bossSkillBallGirl, true);
		
		TweenPosition skillBallGirlTween = bossSkillBallGirl.GetComponent<TweenPosition>();
		// The position is snapped to the tween's start before it replays.
		bossSkillBallGirl.transform.localPosition = skillBallGirlTween.from;
		skillBallGirlTween.ResetToBeginning();
		skillBallGirlTween.enabled = true;
	}
	
	public void OnSkillBallGirlMoveFinished()
	{
		// show skill ball item
		NGUITools.SetActive(bossSkillBallItem.gameObject, true);
		
		// shutdown wings
		bossSkillBallItem.ResetToBeginning();
		
		// shutdown skill ball girl
		NGUITools.SetActive(bossSkillBallGirl, false);
	}
	
	/// <summary>
	/// When the row is already full the boss ball just hides and no new ball is launched.
	/// </summary>
	public void BossSkillBallMoveEnd(ProfessionType _newColor, bool _isSkillBallFull)
	{
		NGUITools.SetActive(bossSkillBallItem.gameObject, false);
		
		if (!_isSkillBallFull)
		{
			// The boss ball forms its own one-ball wave, so its landing completes the wave.
			mSkillPointsGetInWave = 0;
			
			mSkillBallsStopped = 0;
			
			// Add skill ball based on boss color
			BJSkillBall skillBall = NGUITools.AddChild(skillBallBG.gameObject, skillBallPrefab).GetComponent<BJSkillBall>();
			skillBall.SkillType = ClientDefine.GetSkillBallTypeWithProfessionType(_newColor);
			
			// No in-flight term is added here, e.g. with 5 points held the ball aims at
			// SkillPointItem03.
			string itemPointName = string.Format("SkillPointItem{0:D2}", MAX_SKILLPOINTS - mSkillPointList.Count);
			GameObject skillPointObj = gridSkillPoints.transform.Find(itemPointName).gameObject;
			
			// The boss item lives under centerGroup, so its position goes through world space into
			// skillBallBG space.
			Vector3 bossSkillBallItemPosition = skillBallBG.transform.InverseTransformPoint(centerGroup.transform.TransformPoint(bossSkillBallItem.transform.localPosition));
			Vector3 gridEndPos = skillBallBG.transform.InverseTransformPoint(gridSkillPoints.transform.TransformPoint(skillPointObj.transform.localPosition));
			// The delay is zero here because the counter was just reset.
			skillBall.InitMoveTweener(bossSkillBallItemPosition, gridEndPos, mSkillPointsGetInWave * 0.3f);
			
			skillBall.animationFinishedEvent += SkillBallMoveFinished;
			
			mSkillPointsGetInWave++;
		}
	}
	
	public void BossSkillBallDisappear()
	{
		bossSkillBallItem.FlyOut();
	}
	
	public void BossSkillBallChangeColor(ProfessionType _newColor)
	{
		bossSkillBallItem.ChangeColor(_newColor);
	}
	
	public void OnBossSkillBallItemTouched(GameObject _obj)
	{
        if (mTouchBlock)
        {
            return;
        }
		if (EventOnBossSkillBallTouchEvent != null)
		{
			EventOnBossSkillBallTouchEvent();
		}
	}

	public void OnHeroIconDrag(GameObject _go, Vector2 _vec2)
	{
		if (mTouchBlock || ShiftCharacterBlock)
		{
			return;
		}

		// Only horizontal drags over 40 units per event count; the signed x is passed on so
		// listeners can choose a direction.
		if (Mathf.Abs(_vec2.x) > 40.0f && EventOnHeroIconDrag != null && !IsShiftingHero)
		{
			EventOnHeroIconDrag(_vec2.x);
		}
	}
	
	/// <summary>
	/// Swaps the hero portrait by squeezing one icon's x scale to zero while the other grows, with
	/// y held at scaleValue.
	/// </summary>
	public void ShiftingHeroIcon(CardFightActor _lastFightActor, bool _shiftRight = true)
	{
		IsShiftingHero = true;
		
		NGUITools.SetActive(spriteHeroIconRight.gameObject, true);

		TweenScale left = spriteHeroIconLeft.gameObject.GetComponent<TweenScale>();
		TweenScale right = spriteHeroIconRight.gameObject.GetComponent<TweenScale>();

		// The icon of _lastFightActor is resolved the same way as in SelectedFightActor, through
		// charHeadSprites by CardId.
		ConfCardInfo cardInfo = _lastFightActor.CardInfo.ConfCardInfo;
		ConfCardPictureInfo picInfo = LogicDataHelper.ConfigDataLoader.GetCardPictureInfo(cardInfo.CardPictureId);
		string atlaceName = string.Empty;
		string spriteName = string.Empty;
		PMCommonUtility.GetAtlasAndSpriteNameFromFullPath(picInfo.BattlePicRes, ref atlaceName, ref spriteName);
		
		// Shifting right puts the last actor's icon on the right sprite and collapses it while the
		// left sprite grows from zero with its current icon.
		if (_shiftRight)
		{
			spriteHeroIconRight.atlas = charHeadSprites[cardInfo.CardId].atlas;
			spriteHeroIconRight.spriteName = spriteName;

			left.from = new Vector3(0.0f, scaleValue, 1.0f);
			left.to = new Vector3(scaleValue, scaleValue, 1.0f);
			spriteHeroIconLeft.transform.localScale = left.from;
			left.enabled = true;
			left.ResetToBeginning();

			right.from = new Vector3(scaleValue, scaleValue, 1.0f);
			right.to = new Vector3(0.0f, scaleValue, 1.0f);
			spriteHeroIconRight.transform.localScale = right.from;
			right.enabled = true;
			right.ResetToBeginning();
		}
		else
		{
			// Shifting left moves the current left icon to the right sprite, which grows, while
			// the left sprite shows the last actor's icon and collapses.
			spriteHeroIconRight.atlas = spriteHeroIconLeft.atlas;
			spriteHeroIconRight.spriteName = spriteHeroIconLeft.spriteName;

			spriteHeroIconLeft.atlas = charHeadSprites[cardInfo.CardId].atlas;
			spriteHeroIconLeft.spriteName = spriteName;

			left.from = new Vector3(scaleValue, scaleValue, 1.0f);
			left.to = new Vector3(0.0f, scaleValue, 1.0f);
			spriteHeroIconLeft.transform.localScale = left.from;
			left.enabled = true;
			left.ResetToBeginning();

			right.from = new Vector3(0.0f, scaleValue, 1.0f);
			right.to = new Vector3(scaleValue, scaleValue, 1.0f);
			spriteHeroIconRight.transform.localScale = right.from;
			right.enabled = true;
			right.ResetToBeginning();
		}

		// Only the left tween reports completion; both tweens have no delay set here, so they run
		// side by side.
		left.SetOnFinished(OnLeftHeroIconTweenFinished);
	}
	
	public void OnLeftHeroIconTweenFinished()
	{
		IsShiftingHero = false;
		
		// A collapsed left icon means a left shift: it takes the right sprite's icon, the one it
		// showed before the swap, and returns to full scale.
		if (Mathf.Abs(spriteHeroIconLeft.transform.localScale.x) <= float.Epsilon)
		{
			spriteHeroIconLeft.atlas = spriteHeroIconRight.atlas;
			spriteHeroIconLeft.spriteName = spriteHeroIconRight.spriteName;
		  	spriteHeroIconLeft.transform.localScale = Vector3.one;
		}
		// The right icon is collapsed and hidden in either case, ready for the next swap.
		spriteHeroIconRight.transform.localScale = new Vector3(0.0f, scaleValue, 1.0f);
		
		NGUITools.SetActive(spriteHeroIconRight.gameObject, false);
	}
	// 定义枚举：暂停，速度，自动
	///////////////////////////////////////////////////////////
	public enum EButtonType
	{
		/// <summary>
		/// Values carried by OnBattleUIButtonEvent: the pause, speed and auto buttons each send
		/// their own.
		/// </summary>
		Pause,
		Speed,
		Auto,
	}
}
