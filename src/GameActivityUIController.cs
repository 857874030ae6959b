/*
 * Drives a tabbed NGUI activity screen with six pages: meal times, accumulated recharge, first
 * recharge, a time-limited gacha, a month card and BiaoJu profit. ShowGameActivityUI decides which
 * tab buttons are visible from GameClient.instance.playerContext. ShowEventRoot then activates
 * exactly one page root and calls that page's refresh method, which reads player state and
 * LogicDataHelper.ConfigDataLoader and writes labels, buttons and generated child objects. Awake
 * registers NGUI click callbacks, and most of them are re-raised as C# events for an outside
 * handler to act on. Gacha results play in a lazily created cut-scene controller whose confirm
 * buttons return to the current tab. Update polls timers for meal states, the gacha countdown and
 * client-side free-draw grants.
 */
using System;
using System.Collections.Generic;
using Quaterex.ProjectM.ClientLogicData;
using Quaterex.ProjectM.CommonUtility;
using Quaterex.ProjectM.Config;
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.LogicData;
using Quaterex.ProjectM.Protocol;
using UnityEngine;


/// <summary>
/// Each public field carries an AutoBind path under this object's hierarchy. Awake and the refresh
/// methods dereference these fields directly, so every bound object must exist before Awake runs.
/// </summary>
public class GameActivityUIController : UIControllerBase
{
    /// <summary>
    /// Footer and header are hidden while a gacha cut scene plays, and ShowEventRoot turns them
    /// back on.
    /// </summary>
    [AutoBind("Root/Footer")]
    public GameObject footer;

    [AutoBind("Root/Header")]
    public GameObject header;


    [AutoBind("Root/Header/MainSceneButton")]
    public UIButton mainSceneButton;

    [AutoBind("Root/Header/Title/LabelTitle")]
    public UILabel gameActivityLabelTitle;


    /// <summary>
    /// OnEventTabItemClick tells the six tab items apart by comparing the clicked GameObject with
    /// each of their gameObjects.
    /// </summary>
    [AutoBind("Root/Footer/ScrollViewRoot/Grid/MesshallTabItem")]
    public GameActivityTabItemController messhallTabItem;

    [AutoBind("Root/Footer/ScrollViewRoot/Grid/AccumulatedTabItem")]
    public GameActivityTabItemController accumulatedTabItem;

    [AutoBind("Root/Footer/ScrollViewRoot/Grid/FirstRechargeTabItem")]
    public GameActivityTabItemController firstRechargeTabItem;

    [AutoBind("Root/Footer/ScrollViewRoot/Grid/TimeLimitedGachaTabItem")]
    public GameActivityTabItemController timeLimitedGachaTabItem;

    [AutoBind("Root/Footer/ScrollViewRoot/Grid/MonthCardTabItem")]
    public GameActivityTabItemController monthCardTabItem;

    [AutoBind("Root/Footer/ScrollViewRoot/Grid/BiaoJuProfitTabItem")]
    public GameActivityTabItemController BiaoJuProfitTabItem;



    [AutoBind("Root/MesshallRoot")]
    public GameObject MesshallRoot;

    /// <summary>
    /// Each meal has an enabled and a disabled button. UpdateLunchState and UpdateSupperState show
    /// exactly one of each pair, and both buttons of a pair route to OnHaveMealButtonClick.
    /// </summary>
    [AutoBind("Root/MesshallRoot/EatButtonRoot/EatButton1")]
    public UIButton eatButton1;

    [AutoBind("Root/MesshallRoot/EatButtonRoot/EatButton1/Label")]
    public UILabel eatButton1Label;

    [AutoBind("Root/MesshallRoot/EatButtonRoot/EatDisableButton1")]
    public UIButton eatDisableButton1;

    [AutoBind("Root/MesshallRoot/EatButtonRoot/EatDisableButton1/Label")]
    public UILabel eatDisableButton1Label;


    [AutoBind("Root/MesshallRoot/EatButtonRoot/EatButton2")]
    public UIButton eatButton2;

    [AutoBind("Root/MesshallRoot/EatButtonRoot/EatButton2/Label")]
    public UILabel eatButton2Label;

    [AutoBind("Root/MesshallRoot/EatButtonRoot/EatDisableButton2")]
    public UIButton eatDisableButton2;

    [AutoBind("Root/MesshallRoot/EatButtonRoot/EatDisableButton2/Label")]
    public UILabel eatDisableButton2Label;


    [AutoBind("Root/MesshallRoot/InfoBGRoot/LabelInfo")]
    public UILabel labelInfo;

    [AutoBind("Root/MesshallRoot/InfoBGRoot/MesshallRoot1/LabelLunch")]
    public UILabel labelLunch;

    [AutoBind("Root/MesshallRoot/InfoBGRoot/MesshallRoot1/LabelLunchTime")]
    public UILabel labelLunchTime;

    [AutoBind("Root/MesshallRoot/ValueLabelRoot/LunchStateLabel")]
    public UILabel labelLunchState;

    [AutoBind("Root/MesshallRoot/InfoBGRoot/MesshallRoot2/LabelSupper")]
    public UILabel labelSuppper;

    [AutoBind("Root/MesshallRoot/InfoBGRoot/MesshallRoot2/LabelSupperTime")]
    public UILabel labelSupperTime;

    [AutoBind("Root/MesshallRoot/ValueLabelRoot/SupperStateLabel")]
    public UILabel labelSupperState;

    
    [AutoBind("Root/AccumulatedRechargeRoot")]
    public GameObject AccumulatedRechargeRoot;

    [AutoBind("Root/AccumulatedRechargeRoot/BGRoot/MoneyLabel")]
    public UILabel labelCurrentGoldMoney;

    [AutoBind("Root/AccumulatedRechargeRoot/ValueLabelRoot/MoneyNumValueLabel")]
    public UILabel labelGoldMoneyNum;

    [AutoBind("Root/AccumulatedRechargeRoot/GoToRechargeButton")]
    public UIButton btnGoToRecharge;

    [AutoBind("Root/AccumulatedRechargeRoot/GoToRechargeButton/Label")]
    public UILabel labelGoToRecharge;


    [AutoBind("Root/AccumulatedRechargeRoot/BGRoot/LabelTimeCountDownTitle")]
    public UILabel labelTimeCountDownTitle;

    [AutoBind("Root/AccumulatedRechargeRoot/BGRoot/LabelDay")]
    public UILabel labelDay;

    [AutoBind("Root/AccumulatedRechargeRoot/ValueLabelRoot/CountdownLabel")]
    public UILabel labelTimeCountDown;

    [AutoBind("Root/AccumulatedRechargeRoot/BGRoot/LabelAccumulatedTitle")]
    public UILabel labelAccumulatedTitle;

    [AutoBind("Root/AccumulatedRechargeRoot/ValueLabelRoot/AccumulatedRechargeLabel")]
    public UILabel labelAccumulatedValue;

    [AutoBind("Root/AccumulatedRechargeRoot/BGRoot/LabelHint")]
    public UILabel labelActiveHint;

    /// <summary>
    /// Awake gives these four controllers BoxIndex 0 to 3 in field order.
    /// RegRechargeBonusBoxClickEvent attaches the outside preview and get handlers to all four.
    /// </summary>
    [AutoBind("Root/AccumulatedRechargeRoot/LibaoRoot1")]
    public RechargeBonusItemController rechargeBonusItemCtrl01;

    [AutoBind("Root/AccumulatedRechargeRoot/LibaoRoot2")]
    public RechargeBonusItemController rechargeBonusItemCtrl02;

    [AutoBind("Root/AccumulatedRechargeRoot/LibaoRoot3")]
    public RechargeBonusItemController rechargeBonusItemCtrl03;

    [AutoBind("Root/AccumulatedRechargeRoot/LibaoRoot4")]
    public RechargeBonusItemController rechargeBonusItemCtrl04;

    [AutoBind("Root/FirstRechargeRoot")]
    public GameObject FirstRechargeRoot;

    [AutoBind("Root/FirstRechargeRoot/BGRoot/LabelGiftValue")]
    public UILabel labelGiftValue;

    /// <summary>
    /// A click on one of these four gift slots is reported as index 0 to 3 in field order.
    /// UpdateFirstRechargeInfo fills the slots in the enumeration order of the first-recharge gift
    /// box map.
    /// </summary>
    [AutoBind("Root/FirstRechargeRoot/Item1")]
    public GetItemUIItemController giftItemController01;

    [AutoBind("Root/FirstRechargeRoot/Item2")]
    public GetItemUIItemController giftItemController02;

    [AutoBind("Root/FirstRechargeRoot/Item3")]
    public GetItemUIItemController giftItemController03;

    [AutoBind("Root/FirstRechargeRoot/Item4")]
    public GetItemUIItemController giftItemController04;

    [AutoBind("Root/FirstRechargeRoot/BGRoot/MoneyLabel")]
    public UILabel labelFirstRechargeCurrentGoldTitle;

    [AutoBind("Root/FirstRechargeRoot/ValueLabelRoot/MoneyNumValueLabel")]
    public UILabel labelFirstRechargeCurrentGoldNum;

    [AutoBind("Root/FirstRechargeRoot/RechargeButton")]
    public UIButton btnFirstRechargeGoToToRecharge;

    [AutoBind("Root/FirstRechargeRoot/RechargeButton/Label")]
    public UILabel labelFirstRechargeGoToRecharge;


    /// <summary>
    /// The info panel is opened and closed only by the two handlers that toggle it. ShowEventRoot
    /// does not touch it.
    /// </summary>
    [AutoBind("Root/TimeLimitedGachaInfoRoot")]
    public GameObject timeLimitedGachaInfoRoot;

    [AutoBind("Root/TimeLimitedGachaInfoRoot/BGRoot/LabelTitle")]
    public UILabel labelTLGInfoTitle;

    [AutoBind("Root/TimeLimitedGachaInfoRoot/InfoLabel")]
    public UILabel labelTLGInfo;

    [AutoBind("Root/TimeLimitedGachaInfoRoot/CloseButton")]
    public UIButton btnTLGInfoClose;


    [AutoBind("Root/TimeLimitedGachaRoot")]
    public GameObject timeLimitedGachaRoot;

    /// <summary>
    /// Parent of the generated card sprites. Its GameObject also holds the UICenterOnChild that
    /// Awake hooks, and its parent holds the UIPanel that CenterCardListOnObject moves.
    /// </summary>
    [AutoBind("Root/TimeLimitedGachaRoot/CardScrollView/Grid")]
    public UIGrid cardListGrid;

    /// <summary>
    /// Template for every card sprite. It is briefly activated while being cloned so the clones
    /// come out active, then hidden again.
    /// </summary>
    [AutoBind("Root/TimeLimitedGachaRoot/CardScrollView/Grid/CardSpriteSource")]
    public UISprite cardSpriteSource;

    [AutoBind("Root/TimeLimitedGachaRoot/BGRoot/LabelTimeCountDownTitle")]
    public UILabel labelTLGCountDownTitle;

    [AutoBind("Root/TimeLimitedGachaRoot/ValueLabelRoot/TimeCountDownLabel")]
    public UILabel labelTLGTimeCountDown;

    [AutoBind("Root/TimeLimitedGachaRoot/BGRoot/LabelActivityTime")]
    public UILabel labelTLGAcitivityTimeTitle;

    [AutoBind("Root/TimeLimitedGachaRoot/ValueLabelRoot/StartTimeLabel")]
    public UILabel labelTLGFromTime;

    [AutoBind("Root/TimeLimitedGachaRoot/ValueLabelRoot/EndTimeLabel")]
    public UILabel labelTLGEndTIme;

    [AutoBind("Root/TimeLimitedGachaRoot/BGRoot/LabelTo")]
    public UILabel labelTLGTo;

    [AutoBind("Root/TimeLimitedGachaRoot/BGRoot/LabelPreview")]
    public UILabel labelPreview;

    [AutoBind("Root/TimeLimitedGachaRoot/ScoreRankScrollViewRoot/BGRoot/LabelScoreRank")]
    public UILabel labelScoreRank;

    [AutoBind("Root/TimeLimitedGachaRoot/ScoreRankScrollViewRoot/RankListScrollView/Grid")]
    public UIGrid rankListGrid;

    /// <summary>
    /// Template for score-rank rows. It is activated while cloning in the same way as the card
    /// template.
    /// </summary>
    [AutoBind("Root/TimeLimitedGachaRoot/ScoreRankScrollViewRoot/RankListScrollView/Grid/ScoreRankItemSource")]
    public GameActivityScoreRankItemController rankItemSource;

    [AutoBind("Root/TimeLimitedGachaRoot/RankRewardScrollViewRoot/BGRoot/LabelRankReward")]
    public UILabel labelRankRewardTitle;

    [AutoBind("Root/TimeLimitedGachaRoot/RankRewardScrollViewRoot/ScrollView/RewardInfoLabel")]
    public UILabel labelRankRewardInfo;

    [AutoBind("Root/TimeLimitedGachaRoot/BGRoot/LabelPossibility")]
    public UILabel labelPossibility;

    [AutoBind("Root/TimeLimitedGachaRoot/BGRoot/LabelTimeLimitedGacha")]
    public UILabel labelTLGSR;

    /// <summary>
    /// Although this is a UISprite, it works as a button through UIEventListener and opens
    /// SRGachaDlg.
    /// </summary>
    [AutoBind("Root/TimeLimitedGachaRoot/GachaRoot/GachaButton")]
    public UISprite btnTLGSRGacha;

    [AutoBind("Root/TimeLimitedGachaRoot/GachaRoot/GachaButton/Label")]
    public UILabel labelTLGSRGacha;

    /// <summary>
    /// Shown only when no free draws are left and a next-free time is scheduled, meaning it is not
    /// DateTime.MaxValue.
    /// </summary>
    [AutoBind("Root/TimeLimitedGachaRoot/GachaRoot/CountDownRoot")]
    public GameObject SRGachaCountDownRoot;

    [AutoBind("Root/TimeLimitedGachaRoot/GachaRoot/CountDownRoot/FreeGachaCountDownLabel")]
    public UILabel labelSRGachaCountDownTime;

    [AutoBind("Root/TimeLimitedGachaRoot/GachaRoot/CountDownRoot/FreeLabel")]
    public UILabel labelFreeSRGachaAfter;

    [AutoBind("Root/TimeLimitedGachaRoot/GachaRoot/FreeLabel")]
    public UILabel labelFreeSRGachaThisTime;

    [AutoBind("Root/TimeLimitedGachaRoot/GachaRoot/PriceRoot")]
    public GameObject SRGachaPriceRoot;

    [AutoBind("Root/TimeLimitedGachaRoot/GachaRoot/PriceRoot/LabelPrice")]
    public UILabel labelSRGachaPrice;

    [AutoBind("Root/TimeLimitedGachaRoot/PlayerRankRoot/Label")]
    public UILabel labelMyRankTitle;

    [AutoBind("Root/TimeLimitedGachaRoot/PlayerRankRoot/RankNumLabel")]
    public UILabel labelMyRank;

    [AutoBind("Root/TimeLimitedGachaRoot/PlayerScoreRoot/Label")]
    public UILabel labelMyScoreTitle;

    [AutoBind("Root/TimeLimitedGachaRoot/PlayerScoreRoot/ScoreValueLabel")]
    public UILabel labelMyScore;

    [AutoBind("Root/TimeLimitedGachaRoot/BGRoot/MoneyLabel")]
    public UILabel labelTLGCurrentGoldTitle;

    [AutoBind("Root/TimeLimitedGachaRoot/ValueLabelRoot/MoneyNumValueLabel")]
    public UILabel labelTLGCurrentGoldNum;

    [AutoBind("Root/TimeLimitedGachaRoot/InfoButton")]
    public UISprite btnTLGInfo;

    /// <summary>
    /// Three score-reward boxes. Awake gives them indexes 0 to 2, and UpdateTimeLimitedGachaState
    /// fills them from TimeLimitedGachaScoreRewardList in list order.
    /// </summary>
    [AutoBind("Root/TimeLimitedGachaRoot/ScoreProgressRoot/ItemBox1")]
    public PveInstanceLevelsBoxItemController boxCtrl01;

    [AutoBind("Root/TimeLimitedGachaRoot/ScoreProgressRoot/ItemBox2")]
    public PveInstanceLevelsBoxItemController boxCtrl02;

    [AutoBind("Root/TimeLimitedGachaRoot/ScoreProgressRoot/ItemBox3")]
    public PveInstanceLevelsBoxItemController boxCtrl03;

    /// <summary>
    /// Its value is the player's score divided by the third reward box's score, so it reads full
    /// when the last threshold is reached.
    /// </summary>
    [AutoBind("Root/TimeLimitedGachaRoot/ScoreProgressRoot/ScoreProgressBar")]
    public UIProgressBar progressBarScore;

    /// <summary>
    /// Parent for the cut-scene UI created by CutSceneCtrl. The ShowOneGet, ShowOneGetQuick and
    /// ShowTenGet methods activate it, and ShowEventRoot hides it.
    /// </summary>
    [AutoBind("Root/GachaCutSceneRoot")]
    public GameObject GachaCutSceneRoot;


    
    /// <summary>
    /// Draw dialog opened by the gacha button. Its contents are filled in
    /// OnTimeLimitedGachaButtonClick each time it opens.
    /// </summary>
    [AutoBind("Root/TimeLimitedGachaRoot/SuperRareGachaDlg")]
    public GameObject SRGachaDlg;

    [AutoBind("Root/TimeLimitedGachaRoot/SuperRareGachaDlg/FrameRoot/LabelTitle")]
    public UILabel labelSuperRareGachaDlgTitle;

    [AutoBind("Root/TimeLimitedGachaRoot/SuperRareGachaDlg/FrameRoot/LabelSRGachaHint")]
    public UILabel labelSuperRareGachaHint;

    [AutoBind("Root/TimeLimitedGachaRoot/SuperRareGachaDlg/FrameRoot/LabelFreeGacha")]
    public UILabel labelFreeThisTime;

    [AutoBind("Root/TimeLimitedGachaRoot/SuperRareGachaDlg/FrameRoot/LabelCost01")]
    public UILabel labelSuperRareGachaOneGetCost;

    [AutoBind("Root/TimeLimitedGachaRoot/SuperRareGachaDlg/FrameRoot/LabelCost02")]
    public UILabel labelSuperRareGachaTenGetCost;

    /// <summary>
    /// Shares its AutoBind path with labelFreeThisTime. Awake sets that label's text, and
    /// OnTimeLimitedGachaButtonClick toggles this field's visibility.
    /// </summary>
    [AutoBind("Root/TimeLimitedGachaRoot/SuperRareGachaDlg/FrameRoot/LabelFreeGacha")]
    public UILabel labelSuperRareGachaFreeGacha;

    [AutoBind("Root/TimeLimitedGachaRoot/SuperRareGachaDlg/FrameRoot/IconGold01")]
    public UISprite iconSuperRareGachaCostIconGold;

    [AutoBind("Root/TimeLimitedGachaRoot/SuperRareGachaDlg/FrameRoot/IconNeedItem")]
    public UISprite iconSuperRareGachaCostIconNeedItem;

    [AutoBind("Root/TimeLimitedGachaRoot/SuperRareGachaDlg/1GachaButton")]
    public UIButton btnSuperRareGachaOneGet;

    [AutoBind("Root/TimeLimitedGachaRoot/SuperRareGachaDlg/1GachaButton/Label")]
    public UILabel labelSuperRareGachaOneGet;

    [AutoBind("Root/TimeLimitedGachaRoot/SuperRareGachaDlg/10GachaButton")]
    public UIButton btnSuperRareGachaTenGet;

    [AutoBind("Root/TimeLimitedGachaRoot/SuperRareGachaDlg/10GachaButton/Label")]
    public UILabel labelSuperRareGachaTenGet;

    [AutoBind("Root/TimeLimitedGachaRoot/SuperRareGachaDlg/CloseButton")]
    public UIButton btnSuperRareGachaClose;



    [AutoBind("Root/MonthCardRoot")]
    public GameObject monthCardRoot;

    [AutoBind("Root/MonthCardRoot/Slogan/LabelSlogan")]
    public UILabel labelMCSlogan;

    [AutoBind("Root/MonthCardRoot/Slogan/LabelTotalValueTitle")]
    public UILabel labelMCTotalValueTitle;

    [AutoBind("Root/MonthCardRoot/ShopButton")]
    public UIButton btnMCGoToBuy;

    [AutoBind("Root/MonthCardRoot/ShopButton/Label")]
    public UILabel labelMCGoToBuy;

    /// <summary>
    /// UpdateMonthCardInfo shows exactly one of the get and already-got buttons. Both raise
    /// EventOnMonthVIPGetBonus when clicked.
    /// </summary>
    [AutoBind("Root/MonthCardRoot/GetButton")]
    public UIButton btnMCGetBonus;

    [AutoBind("Root/MonthCardRoot/GetButton/Label")]
    public UILabel labelMCGetBonus;

    [AutoBind("Root/MonthCardRoot/AlreadyGotButton")]
    public UIButton btnMCAlreadyGotBonus;

    [AutoBind("Root/MonthCardRoot/AlreadyGotButton/Label")]
    public UILabel labelMCAlreadyGotBonus;

    [AutoBind("Root/MonthCardRoot/BoardRoot/LabelDailyBonus")]
    public UILabel labelMCDailyBonus;

    [AutoBind("Root/MonthCardRoot/AvailableDays/LabelAvailableDaysTitle")]
    public UILabel labelMCAvailableDaysTitle;

    [AutoBind("Root/MonthCardRoot/AvailableDays/LabelAvailableDays")]
    public UILabel labelMCAvailableDays;

    [AutoBind("Root/MonthCardRoot/ValueLabelRoot/LabelCurrGoldTitle")]
    public UILabel labelMCCurrGoldTitle;

    [AutoBind("Root/MonthCardRoot/ValueLabelRoot/LabelCurrGoldValue")]
    public UILabel labelMCCurrGold;

    /// <summary>
    /// Four slots for the month card daily bonus, filled from MonthVIPDailyBonus in order.
    /// </summary>
    [AutoBind("Root/MonthCardRoot/Item1")]
    public GetItemUIItemController MCBonusItem01;


    [AutoBind("Root/MonthCardRoot/Item2")]
    public GetItemUIItemController MCBonusItem02;

    [AutoBind("Root/MonthCardRoot/Item3")]
    public GetItemUIItemController MCBonusItem03;

    [AutoBind("Root/MonthCardRoot/Item4")]
    public GetItemUIItemController MCBonusItem04;



    //标局累充
    [AutoBind("Root/BiaoJuProfitRoot")]
    public GameObject BiaoJuProfitRoot;

    /// <summary>
    /// Template for BiaoJu profit entries. It is kept for the controller's whole life, activated
    /// only while clones are made, and hidden again at the end of each refresh.
    /// </summary>
    [AutoBind("Root/BiaoJuProfitRoot/BGRoot/BGRoot02")]
    public GameActivityBiaoJuProfitItemController BiaoJuProfitItem;

    [AutoBind("Root/BiaoJuProfitRoot/BGRoot/ScrollView")]
    public UIScrollView BiaoJuProfitScrollView;

    /// <summary>
    /// Gap in local units added between neighbouring profit entries along x. With an item width of
    /// 200 and a gap of 20, entry 2 sits 440 units to the right of the template.
    /// </summary>
    public int DistanceBetweenBiaoJuProfitItem;



    /// <summary>
    /// Invalid is the default argument of ShowGameActivityUI and means keep the last tab. If it
    /// reaches ShowEventRoot, every page root is hidden and no title or refresh runs.
    /// </summary>
    public enum ActivityTabType
    {
        Invalid = 0,
        Messhall = 1,
        AccumulatedRecharge = 2,
        FirstRecharge = 3,
        TimeLimitedGacha = 4,
        MonthCard = 5,
        BiaoJuProfit = 6,
    }


    /// <summary>
    /// Set only by UpdateLunchState and UpdateSupperState. Packed still leaves the enabled meal
    /// button showing.
    /// </summary>
    public enum MealState
    {
        NonArrival = 0, //未到
        Arrive = 1, //可以领取
        Eated = 2, //已领取
        Packed = 3, //过点未领取
    }

    /// <summary>
    /// cardSpriteList and cardInfoList are parallel: the same index gives a sprite and its card
    /// data. With two or more cards, both end with copies of the first two entries.
    /// </summary>
    List<UISprite> cardSpriteList = new List<UISprite>();
    List<ConfCardInfo> cardInfoList = new List<ConfCardInfo>();
    /// <summary>
    /// Holds real rank rows plus any invisible padding rows, and is destroyed and rebuilt on every
    /// gacha refresh.
    /// </summary>
    List<GameActivityScoreRankItemController> rankItemList = new List<GameActivityScoreRankItemController>();

    /// <summary>
    /// Pool of BiaoJu profit entries. It only grows while refreshes run, reuses entries by
    /// position, hides the extras, and is destroyed only in ClearContext.
    /// </summary>
    List<GameActivityBiaoJuProfitItemController> BiaoJuProfitItemList = new List<GameActivityBiaoJuProfitItemController>();

    /// <summary>
    /// Handed to every pooled profit entry on each refresh. It must be assigned before
    /// UpdateBiaoJuProfitInfo runs for entries to pick it up.
    /// </summary>
    [HideInInspector]
    public Action<GameActivityBiaoJuProfitItemController> OnBiaoJuProfitGetItemAction;

    /// <summary>
    /// Project prefab for the cut scene. It is not instantiated until CutSceneCtrl is first read.
    /// </summary>
    [AutoBind("Assets/ArtistAssets/Prefabs/UI/GachaCutSceneUI.prefab", AutoBindAttribute.BindRange.InProject)]
    [UnbindDependence]
    public GameObject GachaCutSceneUIPrefab;

    private MallUICutSceneController mCutSceneCtrl;
    /// <summary>
    /// Creates the cut-scene controller on first access, parents it under GachaCutSceneRoot with
    /// unit scale and zero local position, and subscribes to its three buttons. The subscription
    /// sits inside the null branch, so the handlers are attached only once per instance.
    /// </summary>
    public MallUICutSceneController CutSceneCtrl
    {
        get
        {
            if (mCutSceneCtrl == null)
            {
                mCutSceneCtrl = (Instantiate(GachaCutSceneUIPrefab) as GameObject).GetComponent<MallUICutSceneController>();
                mCutSceneCtrl.transform.parent = GachaCutSceneRoot.transform;
                mCutSceneCtrl.gameObject.transform.localScale = Vector3.one;
                mCutSceneCtrl.gameObject.transform.localPosition = Vector3.zero;

                mCutSceneCtrl.EventOnOneGetAgainButtonClick += OnGachaOneGetAgainButtonClick;
                mCutSceneCtrl.EventOnOneGetConfirmButtonClick += OnGachaOneGetConfirmButtonClick;
                mCutSceneCtrl.EventOnTenGetConfirmButtonClick += OnGachaTenGetConfirmButtonClick;
            }

            return mCutSceneCtrl;
        }
    }

    /// <summary>
    /// Sprite lookup keyed by resource name. It is set each time ShowGameActivityUI shows the
    /// screen and read by the card, first-recharge and month-card refreshes, and ClearContext sets
    /// it back to null.
    /// </summary>
    Dictionary<string, SpriteInfo> mSpriteInfoDic = null;
    /// <summary>
    /// Starts at Messhall and keeps its value while the screen is hidden, so showing again with
    /// Invalid reopens the last tab. Update also switches on it to pick which timers to service.
    /// </summary>
    ActivityTabType mCurrTabType = ActivityTabType.Messhall;

    /// <summary>
    /// Meal states are public so outside click handlers can read what the last refresh computed.
    /// </summary>
    public MealState LunchState { get; private set; }

    public MealState SupperState { get; private set; }

    #region 按钮事件

    public event Action EventOnButtonMainSceneClick;

    public event Action EventOnButtonHaveLunchClick;

    public event Action EventOnButtonHaveSupperClick;

    public void OnMainSceneButtonClick(UnityEngine.GameObject _obj)
    {
        if (EventOnButtonMainSceneClick != null)
        {
            EventOnButtonMainSceneClick();
        }
    }

    /// <summary>
    /// Enabled and disabled buttons raise the same lunch or supper event. A subscriber has to check
    /// LunchState or SupperState to decide what the click means.
    /// </summary>
    public void OnHaveMealButtonClick(UnityEngine.GameObject _btnObj)
    {
        if (_btnObj == eatButton1.gameObject || _btnObj == eatDisableButton1.gameObject)
        {
            if (EventOnButtonHaveLunchClick != null)
            {
                EventOnButtonHaveLunchClick();
            }
        }
        else if (_btnObj == eatButton2.gameObject || _btnObj == eatDisableButton2.gameObject)
        {
            if (EventOnButtonHaveSupperClick != null)
            {
                EventOnButtonHaveSupperClick();
            }
        }
    }

    /// <summary>
    /// The click sound plays before the checks, so clicking the current tab plays a sound but
    /// returns without refreshing its page.
    /// </summary>
    public void OnEventTabItemClick(GameObject _tabItem)
    {
        PMCommonUtility.PlaySoundWithID("CommonButton");
        if (_tabItem == messhallTabItem.gameObject)
        {
            if (mCurrTabType == ActivityTabType.Messhall)
            {
                return;
            }

            ShowEventRoot(ActivityTabType.Messhall);
        }
        else if (_tabItem == accumulatedTabItem.gameObject)
        {
            if (mCurrTabType == ActivityTabType.AccumulatedRecharge)
            {
                return;
            }

            ShowEventRoot(ActivityTabType.AccumulatedRecharge);
        }
        else if (_tabItem == firstRechargeTabItem.gameObject)
        {
            if (mCurrTabType == ActivityTabType.FirstRecharge)
            {
                return;
            }

            ShowEventRoot(ActivityTabType.FirstRecharge);
        }
        else if (_tabItem == timeLimitedGachaTabItem.gameObject)
        {
            if (mCurrTabType == ActivityTabType.TimeLimitedGacha)
            {
                return;
            }

            ShowEventRoot(ActivityTabType.TimeLimitedGacha);
        }
        else if (_tabItem == monthCardTabItem.gameObject)
        {
            if (mCurrTabType == ActivityTabType.MonthCard)
            {
                return;
            }

            ShowEventRoot(ActivityTabType.MonthCard);
        }
        else if (_tabItem == BiaoJuProfitTabItem.gameObject)
        {
            if (mCurrTabType == ActivityTabType.BiaoJuProfit)
            {
                return;
            }

            ShowEventRoot(ActivityTabType.BiaoJuProfit);
        }
    }

    /// <summary>
    /// Raised by three buttons that Awake wires to OnGoToRechargeButtonClick: the
    /// accumulated-recharge, first-recharge and month-card shop buttons.
    /// </summary>
    public event Action EventOnButtonGoToRechargeClick;
    public void OnGoToRechargeButtonClick(UnityEngine.GameObject _obj)
    {
        if (EventOnButtonGoToRechargeClick != null)
        {
            EventOnButtonGoToRechargeClick();
        }
    }

    public event Action EventOnFirstRechargeGoToRechargeClick;

    public event Action<int> EventOnFirstRechargeBonusItemClick;
    /// <summary>
    /// Nothing happens unless a handler is subscribed. Otherwise the clicked slot maps to 0 to 3,
    /// and a GameObject that matches no slot is ignored.
    /// </summary>
    public void OnFirstRechargeBonusItemClick(UnityEngine.GameObject _obj)
    {
        if (EventOnFirstRechargeBonusItemClick != null)
        {
            if (_obj == (giftItemController01.gameObject))
            {
                EventOnFirstRechargeBonusItemClick(0);
            }
            else if (_obj == (giftItemController02.gameObject))
            {
                EventOnFirstRechargeBonusItemClick(1);
            }
            else if (_obj == (giftItemController03.gameObject))
            {
                EventOnFirstRechargeBonusItemClick(2);
            }
            else if (_obj == (giftItemController04.gameObject))
            {
                EventOnFirstRechargeBonusItemClick(3);
            }
        }
    }

    /// <summary>
    /// Opens the draw dialog and fills it from current state each time it opens, so cost and hint
    /// reflect the latest free-draw count and burst count.
    /// </summary>
    public void OnTimeLimitedGachaButtonClick(UnityEngine.GameObject _obj)
    {
        NGUITools.SetActive(SRGachaDlg, true);
        PlayerContext context = GameClient.instance.playerContext;
        // With free draws left, the free label replaces the one-draw cost and both cost icons are
        // hidden.
        if (context.TimeLimitedGachaCountLeft > 0)
        {
            NGUITools.SetActive(labelSuperRareGachaFreeGacha.gameObject, true);
            NGUITools.SetActive(iconSuperRareGachaCostIconGold.gameObject, false);
            NGUITools.SetActive(iconSuperRareGachaCostIconNeedItem.gameObject, false);
            NGUITools.SetActive(labelSuperRareGachaOneGetCost.gameObject, false);
        }
        else
        {
            NGUITools.SetActive(labelSuperRareGachaFreeGacha.gameObject, false);
            NGUITools.SetActive(labelSuperRareGachaOneGetCost.gameObject, true);
            NGUITools.SetActive(iconSuperRareGachaCostIconGold.gameObject, true);
            NGUITools.SetActive(iconSuperRareGachaCostIconNeedItem.gameObject, false);
            // Paid one-draw price comes from the SuperRare gacha config's NeedGold.
            var superRaregachaInfo = GameClient.instance.configLoader.GetGachaInfo(GachaType.SuperRare);
            labelSuperRareGachaOneGetCost.text = superRaregachaInfo.NeedGold.ToString();
        }
        // The ten-draw cost is always set from the configurable constant, whether or not a free
        // draw is available.
        labelSuperRareGachaTenGetCost.text = LogicDataHelper.ConfigDataLoader.GetConfigableConst(ConfigableConstId.SRGachaTenDrawGoldCost).Value.ToString();

        // The burst threshold drives the countdown in the hint. For example, with a threshold of
        // 10 and a burst count of 23, the remainder is 3 and the hint shows 10 - 3 = 7.
        var burstThreshold = LogicDataHelper.ConfigDataLoader.GetConfigableConst(ConfigableConstId.SRGachaOutBurstThreshold).Value;
        if (context.TimeLimitedGachaSRBurstCount != 0)
        {
            // A count that is an exact multiple of the threshold, such as 20 with a threshold of
            // 10, leaves a remainder of 0 and takes the CurrentSuperRare wording instead of a
            // countdown.
            var leftCount = context.TimeLimitedGachaSRBurstCount % burstThreshold;
            if (leftCount == 0)
            {
                labelSuperRareGachaHint.text = LogicDataHelper.ConfigDataLoader.GetStringTableInfo("SuperRareGachaDlg_CurrentSuperRare").Value
                    + "[FFFF00]4" + LogicDataHelper.ConfigDataLoader.GetStringTableInfo("SuperRareGachaDlg_TimeLeftInfo03").Value;
            }
            else
            {
                // The hint is string-table pieces joined with NGUI colour markup, where [-] ends
                // the preceding colour.
                labelSuperRareGachaHint.text = LogicDataHelper.ConfigDataLoader.GetStringTableInfo("SuperRareGachaDlg_TimeLeftInfo01").Value
                    + "[FF0000]" + (burstThreshold - leftCount).ToString() + "[-]"
                    + LogicDataHelper.ConfigDataLoader.GetStringTableInfo("SuperRareGachaDlg_TimeLeftInfo02").Value
                    + "[FFFF00]4" + LogicDataHelper.ConfigDataLoader.GetStringTableInfo("SuperRareGachaDlg_TimeLeftInfo03").Value;
            }
        }
        else
        {
            // A burst count of 0 shows the full threshold as the number of draws remaining.
            labelSuperRareGachaHint.text = LogicDataHelper.ConfigDataLoader.GetStringTableInfo("SuperRareGachaDlg_TimeLeftInfo01").Value
                + "[FF0000]" + burstThreshold.ToString() + "[-]"
                + LogicDataHelper.ConfigDataLoader.GetStringTableInfo("SuperRareGachaDlg_TimeLeftInfo02").Value
                + "[FFFF00]4" + LogicDataHelper.ConfigDataLoader.GetStringTableInfo("SuperRareGachaDlg_TimeLeftInfo03").Value;
        }
    }

    public void OnTimeLimitedGachaInfoButtonClick(UnityEngine.GameObject _obj)
    {
        NGUITools.SetActive(timeLimitedGachaInfoRoot, true);
    }

    public void OnTimeLimitedGachaInfoCloseClick(UnityEngine.GameObject _obj)
    {
        NGUITools.SetActive(timeLimitedGachaInfoRoot, false);
    }

    public void OnTimeLimitedGachaCardItemClick(UnityEngine.GameObject _obj)
    {

    }


    public event Action EventOnSuperRareGachaOneGetButtonClick;

    public void OnSuperRareGachaOneGetButtonClick(UnityEngine.GameObject _obj)
    {
        if (EventOnSuperRareGachaOneGetButtonClick != null)
        {
            EventOnSuperRareGachaOneGetButtonClick();
        }
    }

    public event Action EventOnSuperRareGachaTenGetButtonClick;
    public void OnSuperRareGachaTenGetButtonClick(UnityEngine.GameObject _obj)
    {
        if (EventOnSuperRareGachaTenGetButtonClick != null)
        {
            EventOnSuperRareGachaTenGetButtonClick();
        }
    }

    public event Action EventOnOneGetAgainButtonClick;
    public void OnGachaOneGetAgainButtonClick()
    {
        if (EventOnOneGetAgainButtonClick != null)
        {
            EventOnOneGetAgainButtonClick();
        }
    }

    /// <summary>
    /// Confirm returns to the current tab through ShowEventRoot, which hides the cut-scene root,
    /// brings back header and footer, and for the gacha tab rebuilds its whole page.
    /// </summary>
    public void OnGachaOneGetConfirmButtonClick()
    {
        ShowEventRoot(mCurrTabType);
    }

    public void OnGachaTenGetConfirmButtonClick()
    {
        ShowEventRoot(mCurrTabType);
    }

    /// <summary>
    /// Only the dialog is hidden. The page behind it is not refreshed.
    /// </summary>
    public void OnSuperRareGachaCloseButtonClick(UnityEngine.GameObject _obj)
    {
        ShowSuperRareGachaDlg(false);
    }

    public event Action EventOnMonthVIPGetBonus;
    /// <summary>
    /// Both the get and already-got month card buttons land here.
    /// </summary>
    public void OnMonthVIPGetBonusButtonClick(UnityEngine.GameObject _obj)
    {
        if (EventOnMonthVIPGetBonus != null)
        {
            EventOnMonthVIPGetBonus();
        }
    }

    /// <summary>
    /// Keeps the card carousel looping. The list ends with copies of its first two cards, so
    /// landing on the first card or the template jumps to the copy of the first card (second to
    /// last), and landing on the last entry jumps to the real second card. For example, with cards
    /// A, B, C the list is A, B, C, A', B'. Centering on A jumps to A' at index 3, and centering on
    /// B' jumps to B at index 1.
    /// </summary>
    public void OnCardListSpringFinished()
    {
        // Fewer than two sprites means no wraparound copies were added, so there is nothing to
        // jump between.
        if (cardSpriteList.Count < 2)
        {
            return;
        }


        var centerOnChild = cardListGrid.gameObject.GetComponent<UICenterOnChild>();
        if (centerOnChild.centeredObject == cardSpriteList[0].gameObject
            || centerOnChild.centeredObject == cardSpriteSource.gameObject)
        {
            CenterCardListOnObject(cardSpriteList[cardSpriteList.Count - 2].gameObject);
        }
        else if (centerOnChild.centeredObject == cardSpriteList[cardSpriteList.Count - 1].gameObject)
        {
            CenterCardListOnObject(cardSpriteList[1].gameObject);
        }
    }

    /// <summary>
    /// Receives the ConfCardInfo of the clicked carousel card. A wraparound copy reports the same
    /// card as its original.
    /// </summary>
    public event Action<ConfCardInfo> EventOnSuperCardSpriteClick;
    #endregion //.按钮事件终

    #region 数据刷新

    protected void ShowSuperRareGachaDlg(bool _show)
    {
        NGUITools.SetActive(SRGachaDlg, _show);
    }

    /// <summary>
    /// Hides the draw dialog, header, footer and gacha page before showing the cut-scene root.
    /// Reading CutSceneCtrl may create the cut-scene instance at this point.
    /// </summary>
    public void ShowOneGet(ClientCardInfo cardInfo, SpriteInfo normalSpriteInfo, SpriteInfo cardSpriteInfo)
    {
        ShowSuperRareGachaDlg(false);
        NGUITools.SetActive(footer, false);
        NGUITools.SetActive(header, false);
        NGUITools.SetActive(timeLimitedGachaRoot, false);
        NGUITools.SetActive(GachaCutSceneRoot.gameObject, true, false);
        CutSceneCtrl.InitGachaCutScene(MallUICutSceneController.GachaType.SuperRare, cardInfo, normalSpriteInfo, cardSpriteInfo);
    }

    /// <summary>
    /// Same setup as ShowOneGet, then asks the cut scene to show the result directly after
    /// initialising it.
    /// </summary>
    public void ShowOneGetQuick(ClientCardInfo cardInfo, SpriteInfo normalSpriteInfo, SpriteInfo cardSpriteInfo)
    {
        ShowSuperRareGachaDlg(false);
        NGUITools.SetActive(footer, false);
        NGUITools.SetActive(header, false);
        NGUITools.SetActive(timeLimitedGachaRoot, false);
        NGUITools.SetActive(GachaCutSceneRoot.gameObject, true, false);
        CutSceneCtrl.InitGachaCutScene(MallUICutSceneController.GachaType.SuperRare, cardInfo, normalSpriteInfo, cardSpriteInfo);
        CutSceneCtrl.ShowOneGachaGetQuick(cardInfo, normalSpriteInfo);
    }

    /// <summary>
    /// Ten-draw results pass the whole card list and a sprite dictionary, not single sprite infos.
    /// </summary>
    public void ShowTenGet(List<ClientCardInfo> CardInfoList, Dictionary<string, SpriteInfo> spriteInfoDic)
    {
        ShowSuperRareGachaDlg(false);
        NGUITools.SetActive(footer, false);
        NGUITools.SetActive(header, false);
        NGUITools.SetActive(timeLimitedGachaRoot, false);
        NGUITools.SetActive(GachaCutSceneRoot.gameObject, true, false);
        CutSceneCtrl.InitGachaCutScene(CardInfoList, spriteInfoDic);
    }
    #endregion

    #region 初始化
    /// <summary>
    /// This destroys the generated cards and rank rows and drops every external subscriber.
    /// Level-profit items are destroyed as well, but the template item itself is kept.
    /// </summary>
    public override void ClearContext()
    {
        base.ClearContext();
        // The sprite dictionary is dropped here, so the next ShowGameActivityUI call must supply
        // it again before cards or bonus items are drawn.
        mSpriteInfoDic = null;

        foreach (var item in cardSpriteList)
        {
            // Each object is detached before Destroy because Unity destroys objects only at the
            // end of the frame; detaching takes it out of its grid at once.
            item.gameObject.transform.parent = null;
            GameObject.Destroy(item.gameObject);
        }
        cardSpriteList.Clear();

        foreach (var item in rankItemList)
        {
            item.gameObject.transform.parent = null;
            GameObject.Destroy(item.gameObject);
        }
        rankItemList.Clear();

        EventOnButtonMainSceneClick = null;
        EventOnButtonHaveLunchClick = null;
        EventOnButtonHaveSupperClick = null;
        EventOnButtonGoToRechargeClick = null;
        EventOnFirstRechargeGoToRechargeClick = null;
        EventOnButtonGoToRechargeClick = null;
        EventOnSuperRareGachaOneGetButtonClick = null;
        EventOnSuperRareGachaTenGetButtonClick = null;
        EventOnOneGetAgainButtonClick = null;
        EventOnMonthVIPGetBonus = null;
        EventOnSuperCardSpriteClick = null;


        OnBiaoJuProfitGetItemAction = null;
        
        rechargeBonusItemCtrl01.ClearContext();
        rechargeBonusItemCtrl02.ClearContext();
        rechargeBonusItemCtrl03.ClearContext();
        rechargeBonusItemCtrl04.ClearContext();

        // The cut scene is cleared only if it was ever created, which avoids instantiating it
        // through the CutSceneCtrl getter.
        if (mCutSceneCtrl != null)
        {
            mCutSceneCtrl.ClearContext();
        }

        boxCtrl01.ClearContext();
        boxCtrl02.ClearContext();
        boxCtrl03.ClearContext();
        // The profit template is only cleared, because the pool is cloned from it and it must
        // survive for later refreshes.
        BiaoJuProfitItem.ClearContext();
        foreach (var item in BiaoJuProfitItemList)
        {
            item.gameObject.transform.parent = null;
            GameObject.Destroy(item.gameObject);
        }
        BiaoJuProfitItemList.Clear();



    }

    /// <summary>
    /// Hiding only deactivates the root and leaves all state in place. Showing sets tab visibility:
    /// accumulated recharge appears only when CurrentActiveId is non-zero, first recharge only
    /// while TotalRechargeNum is 0, and the gacha tab only when IsTimeLimitedGachaOpen. The
    /// messhall, month card and BiaoJu profit tabs are not changed here.
    /// </summary>
    public void ShowGameActivityUI(bool _show, Dictionary<string, SpriteInfo> _spriteInfos = null, ActivityTabType showTabType = ActivityTabType.Invalid)
    {
        NGUITools.SetActive(gameObject, _show);
        if (_show)
        {
            mSpriteInfoDic = _spriteInfos;


            PlayerContext context = GameClient.instance.playerContext;
            //.根据活动的活动开关，控制页签
            if (context.CurrentActiveId != 0)
            {
                NGUITools.SetActive(accumulatedTabItem.gameObject, true);
            }
            else
            {
                NGUITools.SetActive(accumulatedTabItem.gameObject, false);
            }

            if (context.TotalRechargeNum == 0)
            {
                NGUITools.SetActive(firstRechargeTabItem.gameObject, true);
            }
            else
            {
                NGUITools.SetActive(firstRechargeTabItem.gameObject, false);
            }

            if (context.IsTimeLimitedGachaOpen)
            {
                NGUITools.SetActive(timeLimitedGachaTabItem.gameObject, true);
            }
            else
            {
                NGUITools.SetActive(timeLimitedGachaTabItem.gameObject, false);
            }

            // An explicit tab overrides the remembered one. Invalid keeps whichever tab was last
            // shown.
            if (showTabType != ActivityTabType.Invalid)
            {
                mCurrTabType = showTabType;
            }

            ShowEventRoot(mCurrTabType);
        }
    }

    /// <summary>
    /// Records the tab first so Update and later confirms use it. For every page it sets the root's
    /// visibility, the tab's selected flag and its new-event marker, then hides the cut-scene root
    /// and runs only the selected page's title and refresh.
    /// </summary>
    public void ShowEventRoot(ActivityTabType _tabType)
    {
        mCurrTabType = _tabType;

        NGUITools.SetActive(footer, true, false);
        NGUITools.SetActive(header, true, false);

        PlayerContext context = GameClient.instance.playerContext;


        NGUITools.SetActive(MesshallRoot, _tabType == ActivityTabType.Messhall);
        messhallTabItem.IsSelected = _tabType == ActivityTabType.Messhall;
        messhallTabItem.ShowNewEventTag(context.HasNewTag_Messhall());


        NGUITools.SetActive(AccumulatedRechargeRoot, _tabType == ActivityTabType.AccumulatedRecharge);
        accumulatedTabItem.IsSelected = _tabType == ActivityTabType.AccumulatedRecharge;
        accumulatedTabItem.ShowNewEventTag(context.HasNewTag_TotalRecharge());

        NGUITools.SetActive(FirstRechargeRoot, _tabType == ActivityTabType.FirstRecharge);
        firstRechargeTabItem.IsSelected = _tabType == ActivityTabType.FirstRecharge;
        // The first-recharge tab never shows the new-event marker.
        firstRechargeTabItem.ShowNewEventTag(false);

        NGUITools.SetActive(timeLimitedGachaRoot, _tabType == ActivityTabType.TimeLimitedGacha, false);
        timeLimitedGachaTabItem.IsSelected = _tabType == ActivityTabType.TimeLimitedGacha;
        // The gacha tab's marker shows whenever at least one free draw is left.
        timeLimitedGachaTabItem.ShowNewEventTag(context.TimeLimitedGachaCountLeft > 0);

        NGUITools.SetActive(monthCardRoot, _tabType == ActivityTabType.MonthCard, false);
        monthCardTabItem.IsSelected = _tabType == ActivityTabType.MonthCard;
        monthCardTabItem.ShowNewEventTag(context.HasNewTag_MonthVIP());

        NGUITools.SetActive(BiaoJuProfitRoot, _tabType == ActivityTabType.BiaoJuProfit);
        BiaoJuProfitTabItem.IsSelected = _tabType == ActivityTabType.BiaoJuProfit;
        BiaoJuProfitTabItem.ShowNewEventTag(context.HasNewTag_BiaoJuProfit());


        NGUITools.SetActive(GachaCutSceneRoot, false);


        switch (_tabType)
        {
            case ActivityTabType.Messhall:
                {
                    gameActivityLabelTitle.text = LogicDataHelper.ConfigDataLoader.GetStringTableInfo("GameActivityUI_Messhall").Value;
                    UpdateMesshallInfo();
                }
                break;
            case ActivityTabType.AccumulatedRecharge:
                {
                    gameActivityLabelTitle.text = LogicDataHelper.ConfigDataLoader.GetStringTableInfo("GameActivityUI_DurationTitle").Value;
                    UpdateRechargeInfo();
                }
                break;
            case ActivityTabType.FirstRecharge:
                {
                    gameActivityLabelTitle.text = LogicDataHelper.ConfigDataLoader.GetStringTableInfo("GameActivityUI_FirstRecharge").Value;
                    UpdateFirstRechargeInfo();
                }
                break;
            case ActivityTabType.TimeLimitedGacha:
                {
                    gameActivityLabelTitle.text = LogicDataHelper.ConfigDataLoader.GetStringTableInfo("GameActivityUI_TimeLimitedRecruitTitle").Value;
                    UpdateTimeLimitedGachaState();
                }
                break;
            case ActivityTabType.MonthCard:
                {
                    gameActivityLabelTitle.text = LogicDataHelper.ConfigDataLoader.GetStringTableInfo("GameActivityUI_MonthCard").Value;
                    UpdateMonthCardInfo();
                }
                break;
            case ActivityTabType.BiaoJuProfit:
                {
                    gameActivityLabelTitle.text = LogicDataHelper.ConfigDataLoader.GetStringTableInfo("GameActivityUI_BiaoJuProfit").Value;
                    // At most 10 profit entries are laid out on this page.
                    UpdateBiaoJuProfitInfo(10);
                }
                break;
        }
    }


    public void UpdateMesshallInfo()
    {
        UpdateLunchState();
        UpdateSupperState();
    }


    /// <summary>
    /// ActiveEndTime is read as DateTime ticks. The countdown shows whole days only: an end 2 days
    /// and 23 hours away shows 2, and an end already past gives a negative number.
    /// </summary>
    public void UpdateRechargeInfo()
    {
        var playerContext = GameClient.instance.playerContext;
        labelGoldMoneyNum.text = playerContext.goldMoney.ToString();
        var endTime = new DateTime(playerContext.ActiveEndTime);
        labelTimeCountDown.text = endTime.Subtract(playerContext.CurrentServerTime).Days.ToString();
        labelAccumulatedValue.text = playerContext.TotalRechargeNum.ToString();
        rechargeBonusItemCtrl01.UpdateRechargeBonusBoxItemState();
        rechargeBonusItemCtrl02.UpdateRechargeBonusBoxItemState();
        rechargeBonusItemCtrl03.UpdateRechargeBonusBoxItemState();
        rechargeBonusItemCtrl04.UpdateRechargeBonusBoxItemState();


        accumulatedTabItem.ShowNewEventTag(playerContext.HasNewTag_TotalRecharge());
    }


    /// <summary>
    /// Fills the four gift slots in the map's enumeration order, starting from slot 0. The map is
    /// expected to hold no more entries than there are slots.
    /// </summary>
    public void UpdateFirstRechargeInfo()
    {
        var playerContext = GameClient.instance.playerContext;
        labelFirstRechargeCurrentGoldNum.text = playerContext.goldMoney.ToString();

        List<GetItemUIItemController> getItemCtrlList = new List<GetItemUIItemController>(){
            giftItemController01,
            giftItemController02,
            giftItemController03,
            giftItemController04};

        int index = 0;
        var allFirstRechargeGiftBox = LogicDataHelper.ConfigDataLoader.GetFirstRechargeGfitBoxMap();
        foreach (var item in allFirstRechargeGiftBox)
        {
            getItemCtrlList[index].SetFirstRechargeGiftItem(item.Value, mSpriteInfoDic);
            ++index;
        }
    }

    /// <summary>
    /// Rebuilds the whole gacha page from player context: the time window, the card carousel, the
    /// rank list, the reward text, the draw button, the player's rank and score, and the score
    /// boxes. It finishes by closing the draw dialog and the cut scene.
    /// </summary>
    public void UpdateTimeLimitedGachaState()
    {
        var playerContext = GameClient.instance.playerContext;

        timeLimitedGachaTabItem.ShowNewEventTag(playerContext.TimeLimitedGachaCountLeft > 0);

        // Start and end times are stored as ticks and shown as yyyy-MM-dd HH:mm:ss.
        var startTime = new DateTime(playerContext.TimeLimitedGachaStartTime);
        var endTime = new DateTime(playerContext.TimeLimitedGachaEndTime);
        labelTLGFromTime.text = startTime.ToString("yyyy-MM-dd HH:mm:ss");
        labelTLGEndTIme.text = endTime.ToString("yyyy-MM-dd HH:mm:ss");

        // Old cards are detached and destroyed and both parallel lists emptied, so repeated
        // refreshes never stack duplicate cards.
        foreach (var item in cardSpriteList)
        {
            item.gameObject.transform.parent = null;
            GameObject.Destroy(item.gameObject);
        }
        cardSpriteList.Clear();
        cardInfoList.Clear();


        NGUITools.SetActive(cardSpriteSource.gameObject, true);
        foreach (var superRareId in playerContext.TimeLimitedGachaCardList)
        {
            // Each card id is resolved to card data, then to picture data, and its NormalPicRes
            // key selects an atlas and sprite from mSpriteInfoDic.
            ConfCardInfo superCardInfo = LogicDataHelper.ConfigDataLoader.GetCardInfo((int)superRareId);
            ConfCardPictureInfo superCardPicInfo = LogicDataHelper.ConfigDataLoader.GetCardPictureInfo(superCardInfo.CardPictureId);

            GameObject go = Instantiate(cardSpriteSource.gameObject) as GameObject;
            UISprite spCard = go.GetComponent<UISprite>();
            spCard.atlas = mSpriteInfoDic[superCardPicInfo.NormalPicRes].atlas;
            spCard.spriteName = mSpriteInfoDic[superCardPicInfo.NormalPicRes].spriteName;

            UILabel cardText = go.GetComponentInChildren<UILabel>();
            cardText.text = superCardInfo.CharacterName;

            cardSpriteList.Add(spCard);
            cardInfoList.Add(superCardInfo);
        }
        NGUITools.SetActive(cardSpriteSource.gameObject, false);
        // Appends clones of the first two built cards, along with their card data, so the carousel
        // has wraparound copies for OnCardListSpringFinished. With cards A, B, C the result is A,
        // B, C, A', B'.
        if (playerContext.TimeLimitedGachaCardList.Count >= 2)
        {
            GameObject go1 = Instantiate(cardSpriteList[0].gameObject) as GameObject;
            UISprite sp1 = go1.GetComponent<UISprite>();
            cardSpriteList.Add(sp1);
            cardInfoList.Add(cardInfoList[0]);

            GameObject go2 = Instantiate(cardSpriteList[1].gameObject) as GameObject;
            UISprite sp2 = go2.GetComponent<UISprite>();
            cardSpriteList.Add(sp2);
            cardInfoList.Add(cardInfoList[1]);
        }

        // The cards are renamed card0, card1 and so on in list order and parented to the grid with
        // unit scale.
        int index = 0;
        foreach (var item in cardSpriteList)
        {
            item.gameObject.name = "card" + index.ToString();
            item.transform.parent = cardListGrid.transform;
            item.transform.localScale = Vector3.one;
            ++index;
        }

        // Registration runs after the copies are added so they respond to clicks too.
        RegSuperCardSpriteClickAction();
        // Grid layout is queued through ExcuteNextUpdate instead of being run immediately. The old
        // cards were already detached above, so only the new children are laid out.
        ExcuteNextUpdate(() => { cardListGrid.Reposition(); }, 1);

        timeLimitedGachaTabItem.ShowNewEventTag(playerContext.TimeLimitedGachaCountLeft > 0);

        foreach (var item in rankItemList)
        {
            item.gameObject.transform.parent = null;
            GameObject.Destroy(item.gameObject);
        }
        rankItemList.Clear();
        NGUITools.SetActive(rankItemSource.gameObject, true);
        foreach (var rankInfo in playerContext.TimeLimitedGachaRankList)
        {
            GameObject go = Instantiate(rankItemSource.gameObject) as GameObject;
            GameActivityScoreRankItemController itemController = go.GetComponent<GameActivityScoreRankItemController>();
            itemController.InitRankItem(rankInfo.Rank, rankInfo.Name, rankInfo.Score);
            itemController.transform.parent = rankListGrid.transform;
            itemController.transform.localScale = Vector3.one;

            rankItemList.Add(itemController);
        }

        //为了让前六个ui条目的背景显示正常，做一个假的后续条目，抛光
        for (int i = playerContext.TimeLimitedGachaRankList.Count; i < 6; i++)
        {
            GameObject go = Instantiate(rankItemSource.gameObject) as GameObject;
            GameActivityScoreRankItemController itemController = go.GetComponent<GameActivityScoreRankItemController>();
            itemController.gameObject.GetComponent<UIWidget>().alpha = 0;
            itemController.transform.parent = rankListGrid.transform;
            itemController.transform.localScale = Vector3.one;

            rankItemList.Add(itemController);
        }
        NGUITools.SetActive(rankItemSource.gameObject, false);

        ExcuteNextUpdate(() => { rankListGrid.Reposition(); }, 1);


        labelRankRewardInfo.text = playerContext.TimeLimitedGachaRewardDesc;
        // The reward text's parent scroll view is clamped to bounds so new text of a different
        // length is not left scrolled out of view.
        labelRankRewardInfo.transform.parent.gameObject.GetComponent<UIScrollView>().RestrictWithinBounds(true);

        UpdateSRGachaButtonState();

        // ushort.MaxValue in TimeLimitedPlayerRank marks a player who is not on the rank list.
        if (playerContext.TimeLimitedPlayerRank == ushort.MaxValue)
        {
            labelMyRank.text = LogicDataHelper.ConfigDataLoader.GetStringTableInfo("GameActivityUI_NotOnRankList").Value;
        }
        else
        {
            labelMyRank.text = playerContext.TimeLimitedPlayerRank.ToString();
        }

        labelMyScore.text = playerContext.TimeLimitedPlayerScore.ToString();
        labelTLGCurrentGoldNum.text = playerContext.goldMoney.ToString();

        int boxIndex = 0;
        var boxInfoCtrlList = new PveInstanceLevelsBoxItemController[] { boxCtrl01, boxCtrl02, boxCtrl03 };
        // Box state 2 means taken, 1 means the score has reached the threshold but the reward is
        // not taken, and 0 means not reached. For example, with thresholds 100, 300 and 600, a
        // score of 350 and the first box already taken, the states are 2, 1, 0.
        foreach (var item in playerContext.TimeLimitedGachaScoreRewardList)
        {
            boxInfoCtrlList[boxIndex].SetBoxItemId(item.BoxId);
            boxInfoCtrlList[boxIndex].SetStarNum(item.Score);
            if (item.IsTaken)
            {
                boxInfoCtrlList[boxIndex].SetBoxState(2);
            }
            else if (playerContext.TimeLimitedPlayerScore >= item.Score)
            {
                boxInfoCtrlList[boxIndex].SetBoxState(1);
            }
            else
            {
                boxInfoCtrlList[boxIndex].SetBoxState(0);
            }
            ++boxIndex;
        }
        // Multiplying by 1.0f makes this a float division. A score of 350 against a last threshold
        // of 600 gives about 0.58, and the value always uses the entry at index 2.
        progressBarScore.value = playerContext.TimeLimitedPlayerScore * 1.0f / playerContext.TimeLimitedGachaScoreRewardList[2].Score;


        ShowSuperRareGachaDlg(false);

        NGUITools.SetActive(GachaCutSceneRoot, false);    
    }

    private void RegSuperCardSpriteClickAction()
    {
        for (int index = 0; index < cardSpriteList.Count; ++index)
        {
            GameObject go = cardSpriteList[index].gameObject;
            // onClick is assigned with = instead of +=, so rebuilding the carousel never stacks
            // duplicate handlers on an object.
            UIEventListener.Get(go).onClick = OnSuperCardSpriteClick;
        }
    }

    private void OnSuperCardSpriteClick(UnityEngine.GameObject go)
    {
        if (EventOnSuperCardSpriteClick == null)
        {
            return;
        }

        // The clicked object is matched by identity against the sprite list, and the same index in
        // cardInfoList gives its card data.
        for (int index = 0; index < cardSpriteList.Count; ++index)
        {
            if (cardSpriteList[index].gameObject == go)
            {
                EventOnSuperCardSpriteClick(cardInfoList[index]);
                return;
            }
        }
    }

    public void UpdateMonthCardInfo()
    {
        var rechargeCfg = GameClient.instance.configLoader.GetMallRechargeInfo(MallRechargeTypeId.MonthVIP);
        // The slogan is built as the RMB cost, a string-table piece, the gold amount, then a
        // second string-table piece, all from the month card recharge config.
        labelMCSlogan.text = rechargeCfg.RMBCostNum.ToString() + LogicDataHelper.ConfigDataLoader.GetStringTableInfo("GameActivityUI_MCSlogan01").Value
            + rechargeCfg.RechargeGoldNum.ToString() + LogicDataHelper.ConfigDataLoader.GetStringTableInfo("GameActivityUI_MCSlogan02").Value;



        var playerContext = GameClient.instance.playerContext;
        monthCardTabItem.ShowNewEventTag(playerContext.HasNewTag_MonthVIP());

        List<GetItemUIItemController> bonusItemCtrlList = new List<GetItemUIItemController>(){
            MCBonusItem01,
            MCBonusItem02,
            MCBonusItem03,
            MCBonusItem04};

        int index = 0;
        // Daily bonus entries fill the four slots in order. More than four entries would run past
        // the slot list.
        foreach (var item in playerContext.MonthVIPDailyBonus)
        {
            bonusItemCtrlList[index++].SetDropItem(item, mSpriteInfoDic);
        }

        labelMCCurrGold.text = playerContext.goldMoney.ToString();
        labelMCAvailableDays.text = playerContext.MonthVIPExpireDayNum.ToString();

        // Exactly one of the two bonus buttons is visible, chosen by whether today's bonus has
        // been taken.
        NGUITools.SetActive(btnMCGetBonus.gameObject, !playerContext.IsTodayMonthVIPBonusTaken);
        NGUITools.SetActive(btnMCAlreadyGotBonus.gameObject, playerContext.IsTodayMonthVIPBonusTaken);
    }


    /// <summary>
    /// Shows either the free-draw label, when draws are left, or the price row, when none are left.
    /// A next-free countdown is also shown, but only when the count is 0 and a time is scheduled.
    /// </summary>
    protected void UpdateSRGachaButtonState()
    {
        var playerContext = GameClient.instance.playerContext;
        NGUITools.SetActive(labelFreeSRGachaThisTime.gameObject, playerContext.TimeLimitedGachaCountLeft > 0);
        NGUITools.SetActive(SRGachaPriceRoot, playerContext.TimeLimitedGachaCountLeft == 0);
        if (playerContext.TimeLimitedGachaCountLeft == 0)
        {
            labelSRGachaPrice.text = LogicDataHelper.ConfigDataLoader.GetGachaInfo(GachaType.SuperRare).NeedGold.ToString();
            var nextFreeTimeAwardTime = new DateTime(playerContext.TimeLimitedGachaNextFreeCountAddTime);
            NGUITools.SetActive(SRGachaCountDownRoot.gameObject, nextFreeTimeAwardTime != DateTime.MaxValue);
            var countDownSpan = nextFreeTimeAwardTime.Subtract(playerContext.CurrentServerTime);
            // Hours are whole total hours, so a span of 26 hours and 5 minutes shows 26:05.
            labelSRGachaCountDownTime.text = string.Format("{0:D2}:{1:D2}", (int)countDownSpan.TotalHours, countDownSpan.Minutes);
        }
        else
        {
            NGUITools.SetActive(SRGachaCountDownRoot.gameObject, false);
        }
    }




    /// <summary>
    /// Lays out up to maxCount profit entries from BiaoJuProfitInfoList, skipping entries whose
    /// State is 1. It reuses pooled entries by position and clones the template only when the pool
    /// is too small.
    /// </summary>
    protected void UpdateBiaoJuProfitInfo(int maxCount)
    {

        // The template is activated so clones start active. It is hidden again at the end.
        BiaoJuProfitItem.gameObject.SetActive(true);

        int count = 0;
        // The loop stops at the end of the list or once count reaches maxCount. count advances
        // only for displayed entries, so skipped ones leave no gap.
        for (int i = 0; i < GameClient.instance.playerContext.BiaoJuProfitInfoList.Count && count < maxCount; ++i)
        {
            var playerLevelProfitInfo = GameClient.instance.playerContext.BiaoJuProfitInfoList[i];
            if (playerLevelProfitInfo.State == 1)
            {
                continue;
            }

            GameActivityBiaoJuProfitItemController temp = null;
            if (BiaoJuProfitItemList.Count <= count)
            {
                GameObject go = Instantiate(BiaoJuProfitItem.gameObject) as GameObject;
                go.transform.parent = BiaoJuProfitItem.transform.parent;
                go.transform.localScale = BiaoJuProfitItem.transform.localScale;
                go.transform.localRotation = BiaoJuProfitItem.transform.localRotation;
                // New entries are offset along x by count times item width plus gap. With a width
                // of 180 and a gap of 20, the third entry (count 2) sits 400 units right of the
                // template.
                go.transform.localPosition = BiaoJuProfitItem.transform.localPosition + new Vector3(BiaoJuProfitItem.GetItemWidth() * count + DistanceBetweenBiaoJuProfitItem * count, 0, 0);

                temp = go.GetComponent<GameActivityBiaoJuProfitItemController>();
                BiaoJuProfitItemList.Add(temp);
            }
            else
            {
                temp = BiaoJuProfitItemList[count];
                // A reused pooled entry may have been hidden by an earlier refresh, so it is
                // reactivated before being filled.
                temp.gameObject.SetActive(true);
            }

            temp.SetProfitConfigInfo(playerLevelProfitInfo.ProfitConfig);
            temp.SetTitleInfo(string.Format(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("BiaoJuProfitLevelLimit1").Value, playerLevelProfitInfo.ProfitConfig.NeedLevel.ToString()));
            temp.SetDetailInfo(string.Format(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("BiaoJuProfitLevelLimit2").Value, playerLevelProfitInfo.ProfitConfig.NeedLevel.ToString()));
            temp.SetGoldMoneyNum(playerLevelProfitInfo.ProfitConfig.GoldMoneyNum);
            temp.SetRewardGetState(playerLevelProfitInfo.State);

            ++count;
        }

        foreach (var item in BiaoJuProfitItemList)
        {
            // Every pooled entry, including ones about to be hidden, gets the current
            // OnBiaoJuProfitGetItemAction.
            item.SetGetItemButtonClickAction(OnBiaoJuProfitGetItemAction);
        }

        // Hides pooled entries left over from a longer earlier list. With five pooled entries and
        // three displayed now, indexes 3 and 4 are hidden.
        for (int i = count; i < Math.Min(BiaoJuProfitItemList.Count, maxCount); ++i)
        {
            BiaoJuProfitItemList[i].gameObject.SetActive(false);
        }





        // The scroll view is reset to its start after the contents change.
        BiaoJuProfitScrollView.SetDragAmount(0, 0, false);
        BiaoJuProfitItem.gameObject.SetActive(false);
    }
    #endregion

    #region NGUI回调

    /// <summary>
    /// Each handler is removed before being added, so calling this repeatedly leaves exactly one
    /// subscription per controller.
    /// </summary>
    public void RegRechargeBonusBoxClickEvent(Action<RechargeBonusItemController> previewAction,
        Action<RechargeBonusItemController> getAction)
    {
        var ctrlList = new RechargeBonusItemController[]{
            rechargeBonusItemCtrl01,
            rechargeBonusItemCtrl02,
            rechargeBonusItemCtrl03,
            rechargeBonusItemCtrl04};
        foreach (var item in ctrlList)
        {
            item.EventOnBonusBoxPreviewClick -= previewAction;
            item.EventOnBonusBoxPreviewClick += previewAction;
            item.EventOnBonusBoxButtonClick -= getAction;
            item.EventOnBonusBoxButtonClick += getAction;
        }
    }

    /// <summary>
    /// The same remove-then-add pattern keeps one click subscription on each score box.
    /// </summary>
    public void RegScoreBonusBoxItemClickEvent(Action<PveInstanceLevelsBoxItemController> action)
    {
        var boxCtrlList = new PveInstanceLevelsBoxItemController[] { boxCtrl01, boxCtrl02, boxCtrl03 };
        foreach (var item in boxCtrlList)
        {
            item.eventOnBoxItemClick -= action;
            item.eventOnBoxItemClick += action;
        }
    }

    #endregion

    #region 辅助

    /// <summary>
    /// Moves the card panel so the given object sits at the horizontal centre of the panel's clip
    /// area, without an animation. The offset is measured in panel space between the object and the
    /// centre of the panel's corners. The panel then moves by minus that offset while clipOffset
    /// moves by plus it, so the visible window stays in place and the content slides. For example,
    /// an object at x 300 with the centre at x 100 gives an offset of 200.
    /// </summary>
    protected void CenterCardListOnObject(GameObject _obj)
    {
        UIPanel panel = cardListGrid.transform.parent.gameObject.GetComponent<UIPanel>();
        Transform myTrans = panel.transform;
        Vector3[] corners = panel.worldCorners;
        Vector3 cornerCenter = (corners[2] + corners[0]) * 0.5f;

        Vector3 nowPosInPanel = myTrans.InverseTransformPoint(_obj.transform.position); //选中项目在panel的位置
        Vector3 startPosInPanel = myTrans.InverseTransformPoint(cornerCenter);        //panel中点位置
        Vector3 needDistance = nowPosInPanel - startPosInPanel;                          //需要移动的距离
        // Only the horizontal offset is applied, because the carousel scrolls only along x.
        needDistance.y = 0.0f;
        needDistance.z = 0.0f;


        panel.transform.localPosition -= needDistance;
        panel.clipOffset += new Vector2(needDistance.x, 0);
    }

    #endregion

    #region unity消息循环

    /// <summary>
    /// Runs once. It sets every fixed label from the string table, writes meal hours into their
    /// labels, registers NGUI click callbacks with +=, and gives the reward boxes their indexes.
    /// </summary>
    void Awake()
    {
        messhallTabItem.TabText = LogicDataHelper.ConfigDataLoader.GetStringTableInfo("GameActivityUI_Messhall").Value;
        accumulatedTabItem.TabText = LogicDataHelper.ConfigDataLoader.GetStringTableInfo("GameActivityUI_DurationRecharge").Value;
        firstRechargeTabItem.TabText = LogicDataHelper.ConfigDataLoader.GetStringTableInfo("GameActivityUI_FirstRecharge").Value;
        timeLimitedGachaTabItem.TabText = LogicDataHelper.ConfigDataLoader.GetStringTableInfo("GameActivityUI_TimeLimitedRecruit").Value;
        monthCardTabItem.TabText = LogicDataHelper.ConfigDataLoader.GetStringTableInfo("GameActivityUI_MonthCard").Value;
        BiaoJuProfitTabItem.TabText = LogicDataHelper.ConfigDataLoader.GetStringTableInfo("GameActivityUI_BiaoJuProfit").Value;

        //Root/MesshallRoot
        eatButton1Label.text = LogicDataHelper.ConfigDataLoader.GetStringTableInfo("GameActivityUI_HaveMeal").Value;
        // All four meal buttons share the same caption.
        eatDisableButton1Label.text = eatButton1Label.text;
        eatButton2Label.text = eatButton1Label.text;
        eatDisableButton2Label.text = eatButton1Label.text;

        labelCurrentGoldMoney.text = LogicDataHelper.ConfigDataLoader.GetStringTableInfo("GameActivityUI_CurrentGoldMoney").Value;
        labelGoToRecharge.text = LogicDataHelper.ConfigDataLoader.GetStringTableInfo("GameActivityUI_GoToRecharge").Value;

        labelTimeCountDownTitle.text = LogicDataHelper.ConfigDataLoader.GetStringTableInfo("GameActivityUI_EventCountDown").Value;
        labelDay.text = LogicDataHelper.ConfigDataLoader.GetStringTableInfo("Day").Value;
        labelAccumulatedTitle.text = LogicDataHelper.ConfigDataLoader.GetStringTableInfo("GameActivityUI_AccumulatedRecharge").Value;
        labelActiveHint.text = LogicDataHelper.ConfigDataLoader.GetStringTableInfo("GameActivityUI_EventHint").Value;


        labelFirstRechargeCurrentGoldTitle.text = LogicDataHelper.ConfigDataLoader.GetStringTableInfo("GameActivityUI_CurrentGoldMoney").Value;
        labelFirstRechargeGoToRecharge.text = LogicDataHelper.ConfigDataLoader.GetStringTableInfo("GameActivityUI_GoToRecharge").Value;


        labelTLGCountDownTitle.text = LogicDataHelper.ConfigDataLoader.GetStringTableInfo("GameActivityUI_EventCountDown").Value;
        labelTLGAcitivityTimeTitle.text = LogicDataHelper.ConfigDataLoader.GetStringTableInfo("GameActivityUI_ActivityTime").Value;
        labelTLGTo.text = LogicDataHelper.ConfigDataLoader.GetStringTableInfo("GameActivityUI_To").Value;
        labelPreview.text = LogicDataHelper.ConfigDataLoader.GetStringTableInfo("GameActivityUI_SRPreview").Value;
        labelScoreRank.text = LogicDataHelper.ConfigDataLoader.GetStringTableInfo("GameActivityUI_ScoreRank").Value;
        labelRankRewardTitle.text = LogicDataHelper.ConfigDataLoader.GetStringTableInfo("GameActivityUI_RankReward").Value;
        labelPossibility.text = LogicDataHelper.ConfigDataLoader.GetStringTableInfo("GameActivityUI_PossibilityGet").Value;
        labelTLGSR.text = LogicDataHelper.ConfigDataLoader.GetStringTableInfo("GameActivityUI_TimeLimitedSR").Value;
        labelTLGSRGacha.text = LogicDataHelper.ConfigDataLoader.GetStringTableInfo("GameActivityUI_Recruit").Value;
        labelFreeSRGachaAfter.text = LogicDataHelper.ConfigDataLoader.GetStringTableInfo("GameActivityUI_FreeGachaAfter").Value;
        labelFreeSRGachaThisTime.text = LogicDataHelper.ConfigDataLoader.GetStringTableInfo("SuperRareGachaDlg_FreeThisTime").Value;
        labelMyRankTitle.text = LogicDataHelper.ConfigDataLoader.GetStringTableInfo("GameActivityUI_MyRank").Value;
        labelMyScoreTitle.text = LogicDataHelper.ConfigDataLoader.GetStringTableInfo("GameActivityUI_MyScore").Value;
        labelTLGCurrentGoldTitle.text = LogicDataHelper.ConfigDataLoader.GetStringTableInfo("GameActivityUI_CurrentGoldMoney").Value;

        boxCtrl01.SetNumUnit(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("GameActivityUI_Score").Value);
        boxCtrl02.SetNumUnit(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("GameActivityUI_Score").Value);
        boxCtrl03.SetNumUnit(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("GameActivityUI_Score").Value);


        labelTLGInfoTitle.text = LogicDataHelper.ConfigDataLoader.GetStringTableInfo("GameActivityUI_CurrentGoldMoney").Value;


        labelSuperRareGachaDlgTitle.text = LogicDataHelper.ConfigDataLoader.GetStringTableInfo("SuperRareGachaDlg_Title").Value;
        labelFreeThisTime.text = LogicDataHelper.ConfigDataLoader.GetStringTableInfo("SuperRareGachaDlg_FreeThisTime").Value;
        labelSuperRareGachaOneGet.text = LogicDataHelper.ConfigDataLoader.GetStringTableInfo("SuperRareGachaDlg_OneGet").Value;
        labelSuperRareGachaTenGet.text = LogicDataHelper.ConfigDataLoader.GetStringTableInfo("SuperRareGachaDlg_TenGet").Value;



        labelMCTotalValueTitle.text = LogicDataHelper.ConfigDataLoader.GetStringTableInfo("GameActivityUI_MCTotalValue").Value;
        labelMCGoToBuy.text = LogicDataHelper.ConfigDataLoader.GetStringTableInfo("GameActivityUI_MCGoBuy").Value;
        labelMCDailyBonus.text = LogicDataHelper.ConfigDataLoader.GetStringTableInfo("GameActivityUI_DailyBonus").Value;
        labelMCAvailableDaysTitle.text = LogicDataHelper.ConfigDataLoader.GetStringTableInfo("GameActivityUI_AvailableDays").Value;
        labelMCGetBonus.text = LogicDataHelper.ConfigDataLoader.GetStringTableInfo("MailDetailUI_GetAward").Value;
        labelMCAlreadyGotBonus.text = LogicDataHelper.ConfigDataLoader.GetStringTableInfo("MailDetailUI_GotAward").Value;
        labelMCCurrGoldTitle.text = LogicDataHelper.ConfigDataLoader.GetStringTableInfo("GameActivityUI_CurrentGoldMoney").Value;



        // Meal hours come from configurable constants and are shown as whole hours. With 11 and
        // 13, the label reads 11:00-13:00.
        labelLunchTime.text = string.Format("{0}:00-{1}:00", LogicDataHelper.ConfigDataLoader.GetConfigableConst(ConfigableConstId.MessHallLunchStartTime).Value, LogicDataHelper.ConfigDataLoader.GetConfigableConst(ConfigableConstId.MessHallLunchEndTime).Value);
        labelSupperTime.text = string.Format("{0}:00-{1}:00", LogicDataHelper.ConfigDataLoader.GetConfigableConst(ConfigableConstId.MessHallSupperStartTime).Value, LogicDataHelper.ConfigDataLoader.GetConfigableConst(ConfigableConstId.MessHallSupperEndTime).Value);


        //注册NGUI回调
        UIEventListener.Get(mainSceneButton.gameObject).onClick += OnMainSceneButtonClick;

        // Enabled and disabled meal buttons both call OnHaveMealButtonClick.
        UIEventListener.Get(eatButton1.gameObject).onClick += OnHaveMealButtonClick;
        UIEventListener.Get(eatDisableButton1.gameObject).onClick += OnHaveMealButtonClick;
        UIEventListener.Get(eatButton2.gameObject).onClick += OnHaveMealButtonClick;
        UIEventListener.Get(eatDisableButton2.gameObject).onClick += OnHaveMealButtonClick;

        UIEventListener.Get(messhallTabItem.gameObject).onClick += OnEventTabItemClick;
        UIEventListener.Get(accumulatedTabItem.gameObject).onClick += OnEventTabItemClick;
        UIEventListener.Get(firstRechargeTabItem.gameObject).onClick += OnEventTabItemClick;
        UIEventListener.Get(timeLimitedGachaTabItem.gameObject).onClick += OnEventTabItemClick;
        UIEventListener.Get(monthCardTabItem.gameObject).onClick += OnEventTabItemClick;
        UIEventListener.Get(BiaoJuProfitTabItem.gameObject).onClick += OnEventTabItemClick;

        UIEventListener.Get(btnGoToRecharge.gameObject).onClick += OnGoToRechargeButtonClick;
        // The first-recharge button uses the same handler and event as the accumulated-recharge
        // button.
        UIEventListener.Get(btnFirstRechargeGoToToRecharge.gameObject).onClick += OnGoToRechargeButtonClick;

        UIEventListener.Get(giftItemController01.gameObject).onClick += OnFirstRechargeBonusItemClick;
        UIEventListener.Get(giftItemController02.gameObject).onClick += OnFirstRechargeBonusItemClick;
        UIEventListener.Get(giftItemController03.gameObject).onClick += OnFirstRechargeBonusItemClick;
        UIEventListener.Get(giftItemController04.gameObject).onClick += OnFirstRechargeBonusItemClick;

        UIEventListener.Get(btnTLGSRGacha.gameObject).onClick += OnTimeLimitedGachaButtonClick;
        UIEventListener.Get(btnTLGInfo.gameObject).onClick += OnTimeLimitedGachaInfoButtonClick;
        UIEventListener.Get(btnTLGInfoClose.gameObject).onClick += OnTimeLimitedGachaInfoCloseClick;

        // The month card shop button also raises EventOnButtonGoToRechargeClick.
        UIEventListener.Get(btnMCGoToBuy.gameObject).onClick += OnGoToRechargeButtonClick;
        UIEventListener.Get(btnMCGetBonus.gameObject).onClick += OnMonthVIPGetBonusButtonClick;
        // The already-got button raises the same event as the get button.
        UIEventListener.Get(btnMCAlreadyGotBonus.gameObject).onClick += OnMonthVIPGetBonusButtonClick;

        UIEventListener.Get(btnSuperRareGachaOneGet.gameObject).onClick += OnSuperRareGachaOneGetButtonClick;
        UIEventListener.Get(btnSuperRareGachaTenGet.gameObject).onClick += OnSuperRareGachaTenGetButtonClick;
        UIEventListener.Get(btnSuperRareGachaClose.gameObject).onClick += OnSuperRareGachaCloseButtonClick;

        // When the carousel's centering spring finishes, OnCardListSpringFinished runs to do the
        // wraparound jump.
        UICenterOnChild centerCardListItem = cardListGrid.gameObject.GetComponent<UICenterOnChild>();
        centerCardListItem.onFinished += OnCardListSpringFinished;


        rechargeBonusItemCtrl01.BoxIndex = 0;
        rechargeBonusItemCtrl02.BoxIndex = 1;
        rechargeBonusItemCtrl03.BoxIndex = 2;
        rechargeBonusItemCtrl04.BoxIndex = 3;

        boxCtrl01.SetBoxIndex(0);
        boxCtrl02.SetBoxIndex(1);
        boxCtrl03.SetBoxIndex(2);
    }


    // Use this for initialization
    void Start()
    {

    }

    /// <summary>
    /// Both timers grow on every frame in every tab, but only the matching case subtracts from
    /// them. After a switch, the fixed step taken per frame lets checks run on consecutive frames
    /// until the backlog drops below the threshold. MinuteCheckTimer starts at 60, so the free-draw
    /// check runs on the first gacha frame.
    /// </summary>
    private float SecondCheckTimer = 0f;
    private float MinuteCheckTimer = 60f;
    /// <summary>
    /// Remembers the scheduled free-draw time already counted, so one scheduled time adds only one
    /// draw.
    /// </summary>
    private DateTime mLastFreeCountAwardTime = DateTime.MinValue;
    protected override void Update()
    {
        SecondCheckTimer += Time.deltaTime;
        MinuteCheckTimer += Time.deltaTime;

        switch (mCurrTabType)
        {
            case ActivityTabType.Messhall:
                // Meal states are re-evaluated about once per second while the meal page is
                // current.
                if (SecondCheckTimer > 1)
                {
                    UpdateLunchState();
                    UpdateSupperState();
                    SecondCheckTimer -= 1;
                }
                break;
            case ActivityTabType.TimeLimitedGacha:
                {
                    var playerContext = GameClient.instance.playerContext;
                    // The end countdown updates twice per second and shows total hours. A span of
                    // 1 day, 2 hours, 3 minutes and 4 seconds reads 26:03:04.
                    if (SecondCheckTimer > 0.5f)
                    {
                        var endTime = new DateTime(playerContext.TimeLimitedGachaEndTime);
                        var countDownSpan = endTime.Subtract(playerContext.CurrentServerTime);
                        labelTLGTimeCountDown.text = string.Format("{0:D2}:{1:D2}:{2:D2}", (int)countDownSpan.TotalHours, countDownSpan.Minutes, countDownSpan.Seconds);
                        SecondCheckTimer -= 0.5f;
                    }
                    // The free-draw check runs about once per minute.
                    if (MinuteCheckTimer > 60)
                    {
                        var nextFreeTimeAwardTime = new DateTime(playerContext.TimeLimitedGachaNextFreeCountAddTime);
                        // This adds a free draw to the shared player context on the client side
                        // once the scheduled time passes. It does not move
                        // TimeLimitedGachaNextFreeCountAddTime forward; the scheduled time already
                        // counted is remembered so it adds only one draw.
                        if (playerContext.CurrentServerTime >= nextFreeTimeAwardTime)
                        {
                            if (nextFreeTimeAwardTime != mLastFreeCountAwardTime)
                            {
                                mLastFreeCountAwardTime = nextFreeTimeAwardTime;
                                ++playerContext.TimeLimitedGachaCountLeft;
                            }

                            // The button state is refreshed every minute after the scheduled time,
                            // even when the draw was already counted.
                            UpdateSRGachaButtonState();
                        }
                        else
                        {
                            var countDownSpan = nextFreeTimeAwardTime.Subtract(playerContext.CurrentServerTime);
                            // Before the scheduled time, only the hours:minutes countdown text is
                            // refreshed.
                            labelSRGachaCountDownTime.text = string.Format("{0:D2}:{1:D2}", (int)countDownSpan.TotalHours, countDownSpan.Minutes);
                        }
                        MinuteCheckTimer -= 60;
                    }
                }
                break;
        }
        // The base update runs after this class's timers each frame.
        base.Update();
    }

    /// <summary>
    /// Checks in order: already eaten, before the start hour, before the end hour, otherwise past.
    /// Only the server hour is compared, so with start 11 and end 14, 10:59 gives NonArrival, 11:00
    /// to 13:59 gives Arrive, and 14:00 onward gives Packed.
    /// </summary>
    public void UpdateLunchState()
    {
        var playerContext = GameClient.instance.playerContext;

        // The messhall tab's new-event marker is refreshed on every call, so the once-per-second
        // poll keeps it current.
        messhallTabItem.ShowNewEventTag(GameClient.instance.playerContext.HasNewTag_Messhall());

        if (playerContext.IsLunchFinished)
        {
            NGUITools.SetActive(eatButton1.gameObject, false);
            NGUITools.SetActive(eatDisableButton1.gameObject, true);
            labelLunchState.text = LogicDataHelper.ConfigDataLoader.GetStringTableInfo("GameActivityUI_Eated").Value;
            LunchState = MealState.Eated;
        }
        else if (playerContext.CurrentServerTime.Hour < LogicDataHelper.ConfigDataLoader.GetConfigableConst(ConfigableConstId.MessHallLunchStartTime).Value)
        {
            //还未到时间
            NGUITools.SetActive(eatButton1.gameObject, false);
            NGUITools.SetActive(eatDisableButton1.gameObject, true);
            labelLunchState.text = LogicDataHelper.ConfigDataLoader.GetStringTableInfo("GameActivityUI_NonArrival").Value;
            LunchState = MealState.NonArrival;
        }
        else if (playerContext.CurrentServerTime.Hour < LogicDataHelper.ConfigDataLoader.GetConfigableConst(ConfigableConstId.MessHallLunchEndTime).Value)
        {
            //领取时间
            NGUITools.SetActive(eatButton1.gameObject, true);
            NGUITools.SetActive(eatDisableButton1.gameObject, false);
            labelLunchState.text = LogicDataHelper.ConfigDataLoader.GetStringTableInfo("GameActivityUI_Arrive").Value;
            LunchState = MealState.Arrive;
        }
        else
        {
            //过了时间
            NGUITools.SetActive(eatButton1.gameObject, true);
            NGUITools.SetActive(eatDisableButton1.gameObject, false);
            labelLunchState.text = LogicDataHelper.ConfigDataLoader.GetStringTableInfo("GameActivityUI_MealTimeOver").Value;
            LunchState = MealState.Packed;
        }
    }

    /// <summary>
    /// Uses the same order and hour-only comparisons as UpdateLunchState, with the supper constants
    /// and the second button pair.
    /// </summary>
    public void UpdateSupperState()
    {
        var playerContext = GameClient.instance.playerContext;

        messhallTabItem.ShowNewEventTag(GameClient.instance.playerContext.HasNewTag_Messhall());

        if (playerContext.IsSupperFinished)
        {
            NGUITools.SetActive(eatButton2.gameObject, false);
            NGUITools.SetActive(eatDisableButton2.gameObject, true);
            labelSupperState.text = LogicDataHelper.ConfigDataLoader.GetStringTableInfo("GameActivityUI_Eated").Value;
            SupperState = MealState.Eated;
        }
        else if (playerContext.CurrentServerTime.Hour < LogicDataHelper.ConfigDataLoader.GetConfigableConst(ConfigableConstId.MessHallSupperStartTime).Value)
        {
            NGUITools.SetActive(eatButton2.gameObject, false);
            NGUITools.SetActive(eatDisableButton2.gameObject, true);
            labelSupperState.text = LogicDataHelper.ConfigDataLoader.GetStringTableInfo("GameActivityUI_NonArrival").Value;
            SupperState = MealState.NonArrival;
        }
        else if (playerContext.CurrentServerTime.Hour < LogicDataHelper.ConfigDataLoader.GetConfigableConst(ConfigableConstId.MessHallSupperEndTime).Value)
        {
            NGUITools.SetActive(eatButton2.gameObject, true);
            NGUITools.SetActive(eatDisableButton2.gameObject, false);
            labelSupperState.text = LogicDataHelper.ConfigDataLoader.GetStringTableInfo("GameActivityUI_Arrive").Value;
            SupperState = MealState.Arrive;
        }
        else
        {
            NGUITools.SetActive(eatButton2.gameObject, true);
            NGUITools.SetActive(eatDisableButton2.gameObject, false);
            labelSupperState.text = LogicDataHelper.ConfigDataLoader.GetStringTableInfo("GameActivityUI_MealTimeOver").Value;
            SupperState = MealState.Packed;
        }
    }


    #endregion
}
