/*
 * Drives the recharge screen's widgets and relays its clicks as events. Rows for recharge choices,
 * gift items and VIP levels are cloned from hidden template children under their grids. The Init
 * methods build rows and the Update methods refresh the existing ones in place. SwithMode picks
 * which half is visible. ClearContext drops outside subscribers; the cloned rows stay wired to
 * this controller.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Quaterex.ProjectM.ClientLogicData;
using Quaterex.ProjectM.Config;
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.LogicData;

/// <summary>
/// Recharge screen. Mode "Recharge" lists the recharge choices with the first-recharge gift (or
/// the VIP level's gift); mode "VIPPrivilege" lists the VIP levels with their gift boxes.
/// </summary>
public class RechargeUIController : UIControllerBase
{
    /// <summary>
    /// One VIP level's row: its gift box, which may be previewed and bought.
    /// </summary>
    public class VIPPrivilegeItemController : UIControllerBase
    {
        [AutoBind("VipLevelLabel")] public UILabel VipLevelLabel;
        [AutoBind("GiftIconSprite")] public UISprite GiftIconSprite;
        [AutoBind("PriceLabel")] public UILabel PriceLabel;
        [AutoBind("BuyButton")] public UIButton BuyButton;

        /// <summary>
        /// Set by SetVIPPrivilege. The buy and preview click handlers read its VIPLevel, so a row
        /// must be filled before it is clicked.
        /// </summary>
        public ConfVIPPrivilege VIPPrivilege { get; private set; }

        public void SetVIPPrivilege(ConfVIPPrivilege privilege, Dictionary<string, SpriteInfo> spriteDict)
        {
            VIPPrivilege = privilege;
            VipLevelLabel.text = privilege.VIPLevel.ToString();
            ConfItem giftItem = LogicDataHelper.ConfigDataLoader.GetItemInfo(privilege.VIPGiftBoxID);
            SpriteInfo icon;
            // The icon changes only when a sprite table is given, the item config exists and its
            // icon key is in the table; otherwise the sprite keeps what it showed before.
            if (spriteDict != null && giftItem != null && spriteDict.TryGetValue(giftItem.Icon, out icon))
            {
                GiftIconSprite.atlas = icon.atlas;
                GiftIconSprite.spriteName = icon.spriteName;
            }
            ClientMallItemInfo mallItem = GameClient.instance.playerContext.GetVIPGiftBoxMallItem(privilege.VIPLevel);
            // Buy shows when a mall item exists and either the cap is 0 (no cap) or the count
            // bought is below it. For example, a cap of 1 with 1 bought hides the button, and a
            // cap of 0 always shows it.
            BuyButton.gameObject.SetActive(mallItem != null && (mallItem.TotalBuyCountMax == 0 || mallItem.TotalBuyCount < mallItem.TotalBuyCountMax));
            // The price is blank when the level has no mall item.
            PriceLabel.text = mallItem != null ? mallItem.CurrentGoldPrice.ToString() : string.Empty;
        }
    }

    [AutoBind("MainUIButton")] public UIButton MainUIButton;
    [AutoBind("ReturnButton")] public UIButton ReturnButton;
    [AutoBind("CheckVIPWndButton")] public UIButton CheckVIPWndButton;
    [AutoBind("RechargeWndButton")] public UIButton RechargeWndButton;
    [AutoBind("VipLevelLabel")] public UILabel VipLevelLabel;
    [AutoBind("NextVipNeedLabel")] public UILabel NextVipNeedLabel;
    [AutoBind("VipProgressBar")] public UIProgressBar VipProgressBar;
    [AutoBind("TotalGoldValueLabel")] public UILabel TotalGoldValueLabel;

    [AutoBind("Recharge")] public GameObject RechargeRoot;
    [AutoBind("Recharge/Grid")] public UIGrid RechargeGrid;
    /// <summary>
    /// A template row under the grid; clones of it form the list.
    /// </summary>
    [AutoBind("Recharge/Grid/InfoSource")] public RechargeInfoUIController RechargeInfoSource;
    [AutoBind("Recharge/Gift/TitleLabel")] public UILabel GiftTitleLabel;
    [AutoBind("Recharge/Gift/Grid")] public UIGrid GiftGrid;
    [AutoBind("Recharge/Gift/Grid/ItemSource")] public RechargeItemUIController GiftItemSource;

    [AutoBind("VIPPrivilege")] public GameObject VIPPrivilegeRoot;
    [AutoBind("VIPPrivilege/ScrollView/Grid")] public UIGrid VIPPrivilegeGrid;
    [AutoBind("VIPPrivilege/ScrollView/Grid/ItemSource")] public VIPPrivilegeItemController VIPPrivilegeItemSource;

    public event Action EventOnMainUIButtonClick;
    public event Action EventOnReturnButtonClick;
    public event Action EventOnCheckVIPWndButtonClick;
    public event Action EventOnRechargeWndButtonClick;
    public event Action<RechargeInfoUIController> EventOnRechargeButtonClick;
    public event Action<RechargeItemUIController> EventOnRechargeBonusItemClick;

    /// <summary>
    /// Raised with the gift box's mall item id, its price in gold and the VIP level it needs.
    /// </summary>
    public event Action<int, int, int> EventOnVIPGiftBoxBuyButtonClick;
    public event Action<List<StaticBoxContent>> EventOnVIPGiftBoxItemSpriteClick;

    /// <summary>
    /// The mode last switched to.
    /// </summary>
    public string Mode { get; private set; }

    /// <summary>
    /// True once at least one row exists, so an empty config list leaves it false.
    /// </summary>
    public bool IsRechargeInfoListInited { get { return _rechargeInfos.Count > 0; } }
    public bool IsVIPPrivilegeListInited { get { return _vipPrivilegeItems.Count > 0; } }

    private List<RechargeInfoUIController> _rechargeInfos = new List<RechargeInfoUIController>();
    private List<RechargeItemUIController> _giftItems = new List<RechargeItemUIController>();
    private List<VIPPrivilegeItemController> _vipPrivilegeItems = new List<VIPPrivilegeItemController>();
    /// <summary>
    /// Kept from InitVIPPrivilegeList so UpdateVIPPrivilegeList can refill the icons without the
    /// caller passing the table again.
    /// </summary>
    private Dictionary<string, SpriteInfo> _vipSpriteDict;

    private void Awake()
    {
        // The templates are hidden so that only their clones appear in the grids.
        RechargeInfoSource.gameObject.SetActive(false);
        GiftItemSource.gameObject.SetActive(false);
        VIPPrivilegeItemSource.gameObject.SetActive(false);
        // The lambda reads the event when the click happens, so subscribers added after Awake are
        // still reached.
        UIEventListener.Get(MainUIButton.gameObject).onClick += go => Raise(EventOnMainUIButtonClick);
        UIEventListener.Get(ReturnButton.gameObject).onClick += go => Raise(EventOnReturnButtonClick);
        UIEventListener.Get(CheckVIPWndButton.gameObject).onClick += go => Raise(EventOnCheckVIPWndButtonClick);
        UIEventListener.Get(RechargeWndButton.gameObject).onClick += go => Raise(EventOnRechargeWndButtonClick);
    }

    private static void Raise(Action action)
    {
        if (action != null) action();
    }

    private static T Clone<T>(UIGrid grid, T source) where T : Component
    {
        // NGUITools.AddChild instantiates the template under the grid. The copy of an inactive
        // template is inactive, so it is switched on here.
        var go = NGUITools.AddChild(grid.gameObject, source.gameObject);
        go.SetActive(true);
        return go.GetComponent<T>();
    }

    /// <summary>
    /// The two known modes each show one root and the button that leads to the other mode. Any
    /// other string hides both roots and both switch buttons.
    /// </summary>
    public void SwithMode(string mode)
    {
        Mode = mode;
        RechargeRoot.SetActive(mode == "Recharge");
        VIPPrivilegeRoot.SetActive(mode == "VIPPrivilege");
        CheckVIPWndButton.gameObject.SetActive(mode == "Recharge");
        RechargeWndButton.gameObject.SetActive(mode == "VIPPrivilege");
    }

    /// <summary>
    /// Shows the VIP level and how much more recharge the next level needs.
    /// </summary>
    public void SetVipLevel(int vipLevel, ConfVIPPrivilege privilege, int rechargeTotal)
    {
        VipLevelLabel.text = vipLevel.ToString();
        // With no privilege, need is 0. The label then shows 0 and the bar is full.
        int need = privilege != null ? privilege.LevelUpRechargeNum : 0;
        NextVipNeedLabel.text = Math.Max(0, need - rechargeTotal).ToString();
        // For example, need 1000 and total 400 gives a label of 600 and a bar at 0.4, while a
        // total of 1500 gives 0 and a full bar.
        VipProgressBar.value = need > 0 ? Mathf.Clamp01((float)rechargeTotal / need) : 1f;
    }

    public void SetTotalGoldValueLabel(int goldMoney)
    {
        TotalGoldValueLabel.text = goldMoney.ToString();
    }

    /// <summary>
    /// Each call adds rows to any that exist. IsRechargeInfoListInited tells whether it has already
    /// run.
    /// </summary>
    public void InitRechargeInfoList(List<ConfMallRecharge> rechargeInfos)
    {
        foreach (var info in rechargeInfos)
        {
            var item = Clone(RechargeGrid, RechargeInfoSource);
            item.SetRechargeInfo(info);
            item.EventOnRechargeButtonClick += c => { if (EventOnRechargeButtonClick != null) EventOnRechargeButtonClick(c); };
            _rechargeInfos.Add(item);
        }
        // NGUI lays out the new children on the grid's next update.
        RechargeGrid.repositionNow = true;
    }

    /// <summary>
    /// Refreshes the first-recharge marks.
    /// </summary>
    public void UpdateRechargeInfoList()
    {
        foreach (var item in _rechargeInfos)
        {
            item.UpdateFirstRechargeTag();
        }
    }

    public void SetFirstRechargeGiftItemList(List<ConfFirstRechargeGiftBox> giftBoxes, Dictionary<string, SpriteInfo> spriteDict)
    {
        GiftTitleLabel.text = string.Empty;
        // Old gift items are removed before the new set is added, so switching between the
        // first-recharge and VIP gifts does not stack them.
        ClearGiftItems();
        foreach (var giftBox in giftBoxes)
        {
            AddGiftItem().SetFirstRechargeGiftItem(giftBox, spriteDict);
        }
        GiftGrid.repositionNow = true;
    }

    public void SetVIPGiftItemList(int vipLevel, List<StaticBoxContent> contents, Dictionary<string, SpriteInfo> spriteDict)
    {
        // For example, VIP level 3 shows "VIP3", while the first-recharge list above leaves the
        // title empty.
        GiftTitleLabel.text = string.Format("VIP{0}", vipLevel);
        ClearGiftItems();
        foreach (var content in contents)
        {
            AddGiftItem().SetVIPGiftItem(content, spriteDict);
        }
        GiftGrid.repositionNow = true;
    }

    private RechargeItemUIController AddGiftItem()
    {
        var item = Clone(GiftGrid, GiftItemSource);
        item.EventOnItemClick += c => { if (EventOnRechargeBonusItemClick != null) EventOnRechargeBonusItemClick(c); };
        _giftItems.Add(item);
        return item;
    }

    private void ClearGiftItems()
    {
        foreach (var item in _giftItems)
        {
            // Subscribers are dropped before Destroy. Unity destroys the object only at the end of
            // the frame.
            item.ClearContext();
            Destroy(item.gameObject);
        }
        _giftItems.Clear();
    }

    public void InitVIPPrivilegeList(List<ConfVIPPrivilege> privileges, Dictionary<string, SpriteInfo> spriteDict)
    {
        _vipSpriteDict = spriteDict;
        foreach (var privilege in privileges)
        {
            var item = Clone(VIPPrivilegeGrid, VIPPrivilegeItemSource);
            // The clicks are wired to this controller's handlers instead of to events on the row.
            UIEventListener.Get(item.BuyButton.gameObject).onClick += go => OnVIPGiftBoxBuyButtonClick(item);
            UIEventListener.Get(item.GiftIconSprite.gameObject).onClick += go => OnVIPGiftBoxItemSpriteClick(item);
            item.SetVIPPrivilege(privilege, spriteDict);
            _vipPrivilegeItems.Add(item);
        }
        VIPPrivilegeGrid.repositionNow = true;
    }

    /// <summary>
    /// Refreshes the rows in order, from the same VIP levels.
    /// </summary>
    public void UpdateVIPPrivilegeList(List<ConfVIPPrivilege> privileges)
    {
        // Rows and privileges are paired by index and the loop stops at the shorter list, so the
        // list must be in the order given to InitVIPPrivilegeList.
        for (int i = 0; i < _vipPrivilegeItems.Count && i < privileges.Count; i++)
        {
            _vipPrivilegeItems[i].SetVIPPrivilege(privileges[i], _vipSpriteDict);
        }
    }

    private void OnVIPGiftBoxBuyButtonClick(VIPPrivilegeItemController item)
    {
        int vipLevel = item.VIPPrivilege.VIPLevel;
        // The mall item is looked up again when the click happens, so the event carries the
        // current id and price. Without a mall item, nothing is raised.
        ClientMallItemInfo mallItem = GameClient.instance.playerContext.GetVIPGiftBoxMallItem(vipLevel);
        if (mallItem != null && EventOnVIPGiftBoxBuyButtonClick != null)
        {
            EventOnVIPGiftBoxBuyButtonClick(mallItem.MallItemID, mallItem.CurrentGoldPrice, vipLevel);
        }
    }

    private void OnVIPGiftBoxItemSpriteClick(VIPPrivilegeItemController item)
    {
        // Without a gift box config for the level, no preview event is raised.
        ConfStaticBox box = GameClient.instance.playerContext.GetVIPPrivilegeGiftBox(item.VIPPrivilege.VIPLevel);
        if (box != null && EventOnVIPGiftBoxItemSpriteClick != null)
        {
            EventOnVIPGiftBoxItemSpriteClick(box.Content);
        }
    }

    /// <summary>
    /// Only this controller's events are cleared. The rows' handlers stay in place and find null
    /// events until someone subscribes again.
    /// </summary>
    public override void ClearContext()
    {
        EventOnMainUIButtonClick = null;
        EventOnReturnButtonClick = null;
        EventOnCheckVIPWndButtonClick = null;
        EventOnRechargeWndButtonClick = null;
        EventOnRechargeButtonClick = null;
        EventOnRechargeBonusItemClick = null;
        EventOnVIPGiftBoxBuyButtonClick = null;
        EventOnVIPGiftBoxItemSpriteClick = null;
    }
}
