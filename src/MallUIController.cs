/*
 * Drives the mall screen: it shows the draw page, the top-tier draw dialog and the draw result cut
 * scene, and forwards clicks outward as events. Awake fills the dialog's fixed labels from the
 * string table, subscribes to every button, and builds the cut scene controller from a prefab. The
 * gacha tab button handlers store a draw type in gachaType before raising their events, and the
 * ShowOneGet methods later pass that stored type to the cut scene. ShowGacha and the Show*Get
 * methods switch between the page roots through TurnRootList, so only one root group is visible at
 * a time. Result buttons in the cut scene are relayed back out through this controller's own
 * events.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.ClientLogicData;
using Quaterex.ProjectM.LogicData;
using Quaterex.ProjectM.Config;


// 此Class遵循MVC模式
// 为MallUI的表现逻辑Controller View是MallUIs.prefab
public class MallUIController : UIControllerBase
{
    ////////////////////////////////////////////////////////////////
    //视图成员 对应MallUIs.prefab中需自动绑定的
    
    [AutoBind]
    public UIButton MainUIButton;
    [AutoBind]
    public UIButton RechargeButton;
    [AutoBind]
    public UILabel GoldMoneyLabel;
    [AutoBind("GachaTab")]
    public UIButton GachaButton;
    [AutoBind("GiftTab")]
    public UIButton GiftButton;
    [AutoBind("ItemTab")]
    public UIButton ItemButton;
    [AutoBind]
    public GameObject GachaRoot;
    [AutoBind]
    public GameObject TopPartRoot;

    #region AutoBind SupperRareGacha

        /// <summary>
        /// Besides hosting the dialog, its parent transform is where CreateGachaCutSceneUI attaches
        /// the cut scene instance, so the result UI sits beside this dialog.
        /// </summary>
        [AutoBind("Root/BodyRoot/SuperRareGachaDlgRoot")]
        public GameObject SuperRareGachaDlgRoot;

        [AutoBind("Root/BodyRoot/SuperRareGachaDlgRoot/FameRoot/LabelTitle")]
        public UILabel labelSuperRareGachaDlgTitle;

        [AutoBind("Root/BodyRoot/SuperRareGachaDlgRoot/FameRoot/NeedMoreGachaLabelGroup")]
        public GameObject NeedMoreGachaLabelGroup;

        [AutoBind("Root/BodyRoot/SuperRareGachaDlgRoot/FameRoot/NeedMoreGachaLabelGroup/GachaRemainNumLabel")]
        public UILabel labelSuperRareGachaBurstTimeLeft;

        [AutoBind("Root/BodyRoot/SuperRareGachaDlgRoot/FameRoot/NeedMoreGachaLabelGroup/Label02")]
        public UILabel labelSuperRareGachaTimeLeft02;

        [AutoBind("Root/BodyRoot/SuperRareGachaDlgRoot/FameRoot/LastLabelGroup/Label03")]
        public UILabel labelSuperRareGachaTimeLeft03;

        [AutoBind("Root/BodyRoot/SuperRareGachaDlgRoot/FameRoot/LastLabelGroup")]
        public GameObject LastLabelGroup;

        [AutoBind("Root/BodyRoot/SuperRareGachaDlgRoot/FameRoot/LabelCurrentSuperRare")]
        public UILabel labelCurrentSuperRare;

        [AutoBind("Root/BodyRoot/SuperRareGachaDlgRoot/FameRoot/LabelFreeGacha")]
        public UILabel labelFreeThisTime;

        [AutoBind("Root/BodyRoot/SuperRareGachaDlgRoot/FameRoot/LabelCost01")]
        public UILabel labelSuperRareGachaOneGetCost;

        [AutoBind("Root/BodyRoot/SuperRareGachaDlgRoot/FameRoot/LabelCost02")]
        public UILabel labelSuperRareGachaTenGetCost;

        [AutoBind("Root/BodyRoot/SuperRareGachaDlgRoot/FameRoot/LabelFreeGacha")]
        public UILabel labelSuperRareGachaFreeGacha;

        [AutoBind("Root/BodyRoot/SuperRareGachaDlgRoot/FameRoot/IconGold01")]
        public UISprite iconSuperRareGachaCostIconGold;

        [AutoBind("Root/BodyRoot/SuperRareGachaDlgRoot/FameRoot/IconNeedItem")]
        public UISprite iconSuperRareGachaCostIconNeedItem;

        [AutoBind("Root/BodyRoot/SuperRareGachaDlgRoot/1GachaButton")]
        public UIButton btnSuperRareGachaOneGet;

        [AutoBind("Root/BodyRoot/SuperRareGachaDlgRoot/1GachaButton/Label")]
        public UILabel labelSuperRareGachaOneGet;

        [AutoBind("Root/BodyRoot/SuperRareGachaDlgRoot/10GachaButton")]
        public UIButton btnSuperRareGachaTenGet;

        [AutoBind("Root/BodyRoot/SuperRareGachaDlgRoot/10GachaButton/Label")]
        public UILabel labelSuperRareGachaTenGet;

        [AutoBind("Root/BodyRoot/SuperRareGachaDlgRoot/CloseButton")]
        public UIButton btnSuperRareGachaClose;

    #endregion
    
    /// <summary>
    /// Each of these three controllers exposes a GachaButton that Awake hooks to its own handler,
    /// and that handler stores a different gachaType value.
    /// </summary>
    [AutoBind("CommonGachaRoot")]
    public MallGachaRootUIController CommonGachaRootCtrl;
    [AutoBind("RareGachaRoot")]
    public MallGachaRootUIController RareGachaRootCtrl;
    [AutoBind("SuperRareGachaRoot")]
    public MallGachaRootUIController SuperRareGachaRootCtrl;

    /// <summary>
    /// The prefab is instantiated once, in Awake, and the resulting component is kept in
    /// CutSceneCtrl, which is assigned in code rather than bound.
    /// </summary>
    [AutoBind("Assets/ArtistAssets/Prefabs/UI/GachaCutSceneUI.prefab", BindRange.InProject)]
    [UnbindDependence]
    public GameObject GachaCutSceneUIPrefab;
    public MallUICutSceneController CutSceneCtrl;

    ////////////////////////////////////////////////////////////////
    // Context
    
    // 点击返回主城
    [HideInInspector]
    public event Action EventOnMainUIButtonClick;
    // 点击充值按钮
    [HideInInspector]
    public event Action EventOnRechargeButtonClick;
    // 点击Tabbar【招募】
    [HideInInspector]
    public event Action EventOnGachaButtonClick;
    // 点击Tabbar【礼包】
    [HideInInspector]
    public event Action EventOnGiftButtonClick;
    // 点击Tabbar【道具】
    [HideInInspector]
    public event Action EventOnItemButtonClick;

    // 点击 普招
    [HideInInspector]
    public event Action EventOnCommonGachaButtonClick;
    // 点击 稀有招
    [HideInInspector]
    public event Action EventOnRareGachaButtonClick;
    // 点击 神将招
    [HideInInspector]
    public event Action EventOnSuperRareGachaButtonClick;

    //点击 神将检阅单抽
    [HideInInspector]
    public event Action EventOnSuperRareGachaOneGetButtonClick;
    //点击 神将检阅十连抽
    [HideInInspector]
    public event Action EventOnSuperRareGachaTenGetButtonClick;

    // 点击10连抽确认
    [HideInInspector]
    public event Action EventOnTenGetConfirmButtonClick;
    // 点击1连抽确认
    [HideInInspector]
    public event Action EventOnOneGetConfirmButtonClick;
    // 点击1连抽再来一次
    [HideInInspector]
    public event Action EventOnOneGetAgainButtonClick;
    // 抽卡动画结束
    [HideInInspector]
    public event Action EventOnCutSceneEnd;

    
    // 抽卡类型
    private int gachaType;

    ////////////////////////////////////////////////////////////////
    
	void Awake () {
        // Each fixed dialog label is looked up by key in the string table and assigned once here,
        // so later refreshes only touch the counts and costs.
        labelSuperRareGachaDlgTitle.text = LogicDataHelper.ConfigDataLoader.GetStringTableInfo("SuperRareGachaDlg_Title", string.Empty).Value;
        labelSuperRareGachaTimeLeft02.text = LogicDataHelper.ConfigDataLoader.GetStringTableInfo("SuperRareGachaDlg_TimeLeftInfo02", string.Empty).Value;
        labelSuperRareGachaTimeLeft03.text = LogicDataHelper.ConfigDataLoader.GetStringTableInfo("SuperRareGachaDlg_TimeLeftInfo03", string.Empty).Value;
        labelCurrentSuperRare.text = LogicDataHelper.ConfigDataLoader.GetStringTableInfo("SuperRareGachaDlg_CurrentSuperRare", string.Empty).Value;
        labelFreeThisTime.text = LogicDataHelper.ConfigDataLoader.GetStringTableInfo("SuperRareGachaDlg_FreeThisTime", string.Empty).Value;

        labelSuperRareGachaOneGet.text = LogicDataHelper.ConfigDataLoader.GetStringTableInfo("SuperRareGachaDlg_OneGet", string.Empty).Value;
        labelSuperRareGachaTenGet.text = LogicDataHelper.ConfigDataLoader.GetStringTableInfo("SuperRareGachaDlg_TenGet", string.Empty).Value;

        // Handlers are added with +=, and nothing in this class removes them, so they stay
        // attached for the life of the button objects.
        UIEventListener.Get(MainUIButton.gameObject).onClick += OnMainUIButtonClick;
        UIEventListener.Get(RechargeButton.gameObject).onClick += OnRechargeButtonClick;
        UIEventListener.Get(GachaButton.gameObject).onClick += OnGachaButtonClick;
        UIEventListener.Get(GiftButton.gameObject).onClick += OnGiftButtonClick;
        UIEventListener.Get(ItemButton.gameObject).onClick += OnItemButtonClick;
        UIEventListener.Get(CommonGachaRootCtrl.GachaButton.gameObject).onClick += OnCommonGachaButtonClick;
        UIEventListener.Get(RareGachaRootCtrl.GachaButton.gameObject).onClick += OnRareGachaButtonClick;
        UIEventListener.Get(SuperRareGachaRootCtrl.GachaButton.gameObject).onClick += OnSuperRareGachaButtonClick;
        
        UIEventListener.Get(btnSuperRareGachaOneGet.gameObject).onClick += OnSuperRareGachaOneGetButtonClick;
        UIEventListener.Get(btnSuperRareGachaTenGet.gameObject).onClick += OnSuperRareGachaTenGetButtonClick;
        UIEventListener.Get(btnSuperRareGachaClose.gameObject).onClick += OnSuperRareGachaCloseButtononClick;

        // The cut scene must be created before its events are subscribed below and before RootList
        // is first read, because both use CutSceneCtrl.
        CreateGachaCutSceneUI();
        // These subscriptions relay the cut scene buttons through the public On* methods at the
        // end of the class, which raise this controller's matching events.
        CutSceneCtrl.EventOnOneGetAgainButtonClick += OnOneGetAgainButtonClick;
        CutSceneCtrl.EventOnOneGetConfirmButtonClick += OnOneGetConfirmButtonClick;
        CutSceneCtrl.EventOnTenGetConfirmButtonClick += OnTenGetConfirmButtonClick;
        CutSceneCtrl.EventOnCutSceneEnd += OnCutSceneEnd;
	}

    /// <summary>
    /// Drops the subscribers of the outward events so a reused controller does not call into an old
    /// context. The gacha button events and the top-tier single and ten draw events are cleared
    /// here as well.
    /// </summary>
    public override void ClearContext()
    {
        EventOnMainUIButtonClick = null;
        EventOnRechargeButtonClick = null;
        EventOnGachaButtonClick = null;
        EventOnGiftButtonClick = null;
        EventOnItemButtonClick = null;
        EventOnCommonGachaButtonClick = null;
        EventOnRareGachaButtonClick = null;
        EventOnSuperRareGachaButtonClick = null;
        EventOnSuperRareGachaOneGetButtonClick = null;
        EventOnSuperRareGachaTenGetButtonClick = null;
        EventOnOneGetAgainButtonClick = null;
        EventOnOneGetConfirmButtonClick = null;
        EventOnTenGetConfirmButtonClick = null;
        EventOnCutSceneEnd = null;
    }

    //设置玩家金币数
    public void SetGoldMoney(Int32 Num)
    {
        GoldMoneyLabel.text = Num.ToString();
    }

    //显示抽卡页
    public void ShowGacha()
    {
        // With no argument, TurnRootList hides every root, including the cut scene, and the two
        // lines below then show only the draw page and its top bar.
        TurnRootList();
        GachaRoot.SetActive(true);
        TopPartRoot.SetActive(true);
    }

    //显示单抽结果
    public void ShowOneGet(ClientCardInfo cardInfo, SpriteInfo normalSpriteInfo, SpriteInfo cardSpriteInfo)
    {
        // The top-tier dialog is closed first so it is not left open behind the result cut scene.
        ShowSuperRareGachDlg(false);

        TurnRootList(CutSceneCtrl.gameObject);
        // gachaType holds the value from the last gacha tab button click: 1, 2 or 3. Before any
        // click it is 0, because nothing else writes it. The value is narrowed to byte and then
        // cast to the cut scene's enum.
        CutSceneCtrl.InitGachaCutScene((MallUICutSceneController.GachaType)(byte)gachaType, cardInfo,
            normalSpriteInfo, cardSpriteInfo);

    }

    /// <summary>
    /// This runs the same setup as ShowOneGet and then asks the cut scene for its quick single-draw
    /// display, with the same card and normal sprite.
    /// </summary>
    public void ShowOneGetQuick(ClientCardInfo cardInfo, SpriteInfo normalSpriteInfo, SpriteInfo cardSpriteInfo)
    {
        ShowSuperRareGachDlg(false);

        TurnRootList(CutSceneCtrl.gameObject);
        CutSceneCtrl.InitGachaCutScene((MallUICutSceneController.GachaType)(byte)gachaType, cardInfo,
            normalSpriteInfo, cardSpriteInfo);

        CutSceneCtrl.ShowOneGachaGetQuick(cardInfo, normalSpriteInfo);
    }

    //显示10连抽结果
    public void ShowTenGet(List<ClientCardInfo> CardInfoList, Dictionary<String, SpriteInfo> spriteInfoDic)
    {
        // A ten draw passes the whole card list and a sprite lookup by string key, and no draw
        // type is given for this path.
        ShowSuperRareGachDlg(false);

        TurnRootList(CutSceneCtrl.gameObject);
        CutSceneCtrl.InitGachaCutScene(CardInfoList, spriteInfoDic);
    }

    /// <summary>
    /// Root objects toggled by TurnRootList: the draw page, the top bar and the cut scene.
    /// </summary>
    private List<GameObject> _rootList = new List<GameObject>();

    private List<GameObject> RootList
    {
        get
        {
            // The list is filled lazily on first read and only while empty, so it is built once,
            // after Awake has created CutSceneCtrl.
            if (_rootList.Count == 0)
            {
                _rootList.Add(GachaRoot);
                _rootList.Add(TopPartRoot);
                _rootList.Add(CutSceneCtrl.gameObject);
            }

            return _rootList;
        }
    }

    private void TurnRootList(GameObject go = null)
    {
        // Every root is hidden first, so calling this with a root shows exactly that one and
        // leaves the other two hidden.
        for (int i = 0; i < RootList.Count; i++)
        {
            RootList[i].SetActive(false);
        }

        if (go != null)
        {
            go.SetActive(true);
        }
    }

    // 代码创建动画结果UI
    private void CreateGachaCutSceneUI()
    {
        // The instantiated object must carry a MallUICutSceneController. GetComponent returns null
        // otherwise, and the event subscriptions in Awake would then fail.
        CutSceneCtrl = (Instantiate(GachaCutSceneUIPrefab) as GameObject).GetComponent<MallUICutSceneController>();
        // Assigning transform.parent keeps the world transform, so local scale and position are
        // reset right after to place the instance at its new parent's origin at unit scale.
        CutSceneCtrl.gameObject.transform.parent = SuperRareGachaDlgRoot.gameObject.transform.parent;
        CutSceneCtrl.gameObject.transform.localScale = Vector3.one;
        CutSceneCtrl.gameObject.transform.localPosition = Vector3.zero;
    }

    // 显示/关闭 神将招募对话框
    public void ShowSuperRareGachDlg(bool _show)
    {
        // Passing false only deactivates the root and skips every refresh below. Passing true
        // rebuilds all the cost and counter text from the current player state each time.
        NGUITools.SetActive(SuperRareGachaDlgRoot, _show);

        if (_show)
        {
            MallInfo mallInfo = GameClient.instance.playerContext.MallInfo;
            // While free top-tier draws remain, the free label replaces the whole single-draw cost
            // display: both icons and the cost text are hidden.
            if (mallInfo.SuperRareGachaCountLeft > 0)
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

                // The super rare gacha is the top-tier draw, the same value OnSuperRareGachaButtonClick
                // stores in gachaType.
                ConfGachaInfo gachaInfo = GameClient.instance.configLoader.GetGachaInfo((int)GachaType.SuperRareGacha);
                uint tmpItemCount = GameClient.instance.playerContext.GetItemCountById(gachaInfo.NeedItemId);
                // A held item takes priority over gold. If the player owns at least one of the
                // configured needed item, the cost shows the item icon with a count of 1.
                // Otherwise it shows the gold icon with the configured gold cost.
                if (tmpItemCount > 0)
                {
                    NGUITools.SetActive(iconSuperRareGachaCostIconGold.gameObject, false);
                    NGUITools.SetActive(iconSuperRareGachaCostIconNeedItem.gameObject, true);
                    labelSuperRareGachaOneGetCost.text = "1";
                }
                else
                {
                    NGUITools.SetActive(iconSuperRareGachaCostIconGold.gameObject, true);
                    NGUITools.SetActive(iconSuperRareGachaCostIconNeedItem.gameObject, false);
                    ConfGachaInfo actual_gachaInfo = LogicDataHelper.ConfigDataLoader.GetGachaInfo((int)GachaType.SuperRareGacha);
                    labelSuperRareGachaOneGetCost.text = actual_gachaInfo.NeedGold.ToString();
                }
            }
            //神将招募10连抽消耗
            labelSuperRareGachaTenGetCost.text = LogicDataHelper.ConfigDataLoader.GetConfigableConst(ConfigableConstId.SRGachaTenDrawGoldCost).Value.ToString();
            // The counter treats the burst count in cycles of this threshold. The threshold must
            // be nonzero whenever the count is nonzero, because the modulo below divides by it.
            int burstThreshold = LogicDataHelper.ConfigDataLoader.GetConfigableConst(ConfigableConstId.SRGachaOutBurstThreshold).Value;
            if (GameClient.instance.playerContext.SuperRareGachaOutBurstCount != 0)
            {
                // Example with threshold 10: a count of 23 gives 3, so the label below shows 7
                // draws left. A count of 20 gives 0, which takes the branch that shows the
                // current-top-tier label instead.
                int tmpCount = GameClient.instance.playerContext.SuperRareGachaOutBurstCount % burstThreshold;
                if (tmpCount == 0)
                {
                    NGUITools.SetActive(NeedMoreGachaLabelGroup, false);
                    NGUITools.SetActive(labelCurrentSuperRare.gameObject, true);
                    LastLabelGroup.transform.localPosition = new Vector3(-112.6f, 0, 0);
                }
                else
                {
                    NGUITools.SetActive(NeedMoreGachaLabelGroup, true);
                    NGUITools.SetActive(labelCurrentSuperRare.gameObject, false);
                    LastLabelGroup.transform.localPosition = new Vector3(-27, 0, 0);
                    // Remaining draws in the current cycle are the threshold minus the progress,
                    // so the value falls between 1 and threshold minus 1 here.
                    labelSuperRareGachaBurstTimeLeft.text = (burstThreshold - tmpCount).ToString();
                    labelSuperRareGachaBurstTimeLeft.transform.localPosition = new Vector3(-50, 3, 0);
                }
            }
            else
            {
                // With a count of zero, no cycle has started yet, so the full threshold is shown
                // as remaining. The label is placed slightly differently from the mid-cycle
                // branch.
                NGUITools.SetActive(NeedMoreGachaLabelGroup, true);
                NGUITools.SetActive(labelCurrentSuperRare.gameObject, false);
                LastLabelGroup.transform.localPosition = new Vector3(-27, 0, 0);
                labelSuperRareGachaBurstTimeLeft.text = burstThreshold.ToString();
                labelSuperRareGachaBurstTimeLeft.transform.localPosition = new Vector3(-58, 3, 0);
            }
        }
    }

    ////////////////////////////////////////////////////////////////
    // 事件
    
    private void OnMainUIButtonClick(GameObject go)
    {
        // A C# event with no subscribers is null, so each handler checks before invoking. After
        // ClearContext, every click becomes a no-op until new subscribers are added.
        if (EventOnMainUIButtonClick != null)
            EventOnMainUIButtonClick();
    }
    
    private void OnRechargeButtonClick(GameObject go)
    {
        if (EventOnRechargeButtonClick != null)
            EventOnRechargeButtonClick();
    }

    private void OnGachaButtonClick(GameObject go)
    {
        if (EventOnGachaButtonClick != null)
            EventOnGachaButtonClick();
    }

    private void OnGiftButtonClick(GameObject go)
    {
        if (EventOnGiftButtonClick != null)
            EventOnGiftButtonClick();
    }

    private void OnItemButtonClick(GameObject go)
    {
        if (EventOnItemButtonClick != null)
            EventOnItemButtonClick();
    }

    private void OnCommonGachaButtonClick(GameObject go)
    {
        // Common draw stores 1 before the event is raised, so a handler that then requests a draw
        // finds the type already set for a later ShowOneGet.
        gachaType = 1;
        if (EventOnCommonGachaButtonClick != null)
            EventOnCommonGachaButtonClick();
    }

    private void OnRareGachaButtonClick(GameObject go)
    {
        // Rare draw stores 2, which the single-draw result methods hand to the cut scene.
        gachaType = 2;
        if (EventOnRareGachaButtonClick != null)
            EventOnRareGachaButtonClick();
    }

    private void OnSuperRareGachaButtonClick(GameObject go)
    {
        // Top-tier draw stores 3. This button raises an event rather than opening the dialog
        // itself, so the dialog appears only if a subscriber calls ShowSuperRareGachDlg(true).
        gachaType = 3;
        if (EventOnSuperRareGachaButtonClick != null)
            EventOnSuperRareGachaButtonClick();
    }

    private void OnSuperRareGachaOneGetButtonClick(GameObject go)
    {
        if (EventOnSuperRareGachaOneGetButtonClick != null)
            EventOnSuperRareGachaOneGetButtonClick();
    }

    private void OnSuperRareGachaTenGetButtonClick(GameObject go)
    {
        if (EventOnSuperRareGachaTenGetButtonClick != null)
            EventOnSuperRareGachaTenGetButtonClick();
    }

    private void OnSuperRareGachaCloseButtononClick(GameObject go)
    {
        // Closing raises no outward event. It only hides the dialog through the same method used
        // to show it.
        ShowSuperRareGachDlg(false);
    }

    /// <summary>
    /// These public methods are subscribed to the cut scene's events in Awake and forward each one
    /// unchanged through the matching event on this controller.
    /// </summary>
    public void OnTenGetConfirmButtonClick()
    {
        if (EventOnTenGetConfirmButtonClick != null)
            EventOnTenGetConfirmButtonClick();
    }

    public void OnOneGetConfirmButtonClick()
    {
        if (EventOnOneGetConfirmButtonClick != null)
            EventOnOneGetConfirmButtonClick();
    }

    public void OnOneGetAgainButtonClick()
    {
        if (EventOnOneGetAgainButtonClick != null)
            EventOnOneGetAgainButtonClick();
    }

    /// <summary>
    /// Raised when the cut scene reports that its animation has finished. This controller does not
    /// switch roots itself at that point, so a subscriber decides what is shown next.
    /// </summary>
    public void OnCutSceneEnd()
    {
        if (EventOnCutSceneEnd != null)
            EventOnCutSceneEnd();
    }
}
