/*
 * Shows a "not enough money" message box that pushes the player toward recharging. Each time data
 * is refreshed, it works out whether this is the first recharge. It then lists the gift items for
 * that case: the configured first-recharge gifts, or the contents of the next VIP level's gift
 * box. Icon paths from that list feed sprite loading. Once resources load, the layer is pushed,
 * the controller is bound, and the view is filled. Cancel simply pauses the task. Recharge runs
 * the caller's enter callback, opens RechargeUITask with the caller's return callback, and then
 * pauses.
 */
using System;
using System.Collections.Generic;


using Quaterex;
using Quaterex.ProjectM.Config;
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.Protocol;
using Quaterex.ProjectM.LogicData;
using Quaterex.ProjectM.CommonUtility;


namespace Quaterex.ProjectM.Tasks
{
    public class LackMoneyMsgBoxUITask : UITaskBase
    {

        public LackMoneyMsgBoxUITask() : base(typeof(LackMoneyMsgBoxUITask).Name) { }


        /// <summary>
        /// One display row of the gift list, filled from either config source. The icon, name and
        /// fragment flag come from PlayerContext.GetDetailFromItemIdAndType.
        /// </summary>
        public class GiftItemInfo
        {
            public ItemType itemType;
            public int itemId;
            public bool isFragment;
            public int itemNum;
            public string iconPath;
            public string itemName;
        }


        /// <summary>
        /// Stores both callbacks for OnRechargeButtonClick. The enter action runs before
        /// RechargeUITask starts, and the return action is handed on to RechargeUITask. Either may
        /// be null. The enter action is null-checked before it is called.
        /// </summary>
        public void SetupForStart(Action returnActionFromRechageUI, Action actionOnEnterRechargeUI)
        {
            _returnActionFromRechargeUI = returnActionFromRechageUI;
            _actionOnEnterRechargeUI = actionOnEnterRechargeUI;
        }


        protected override void StartLoadLayerRes(Core.ScreenLayerDelegate OnLayerLoadFinished)
        {
            SceneManager sceneMgr = SceneManager.instance;

            _uiLayer = sceneMgr.FindOrCreateLayer(
                "LackMoneyMsgBoxUIPrefab",
                ScreenLayerType.UI,
                new string[] { ResourcePathHelper.GetResPath("LackMoneyMsgBoxUIPrefab") });

            // OnLayerLoadFinished is hooked to the layer's events, so the base class learns when
            // the prefab has loaded.
            _uiLayer.events += OnLayerLoadFinished;
        }


        protected override void UpdateDynamicDataCacheImpl()
        {
            _giftItemList.Clear();

            // A lifetime recharge total of zero selects the first-recharge view and gift list; any
            // other total selects the next-VIP view.
            _isFirstRecharge = GameClient.instance.playerContext.MallRechargeNumTotal == 0;
            _currVIPLevel = GameClient.instance.playerContext.VIPLevel;

            var maxVipLevel = LogicDataHelper.ConfigDataLoader.GetMaxVipLevel();
            // The next level is capped at the maximum. With max 10, current 3 gives next 4, and
            // current 10 gives next 10. At the cap, the amount and gift box shown are therefore
            // the current level's.
            _nextVIPLevel = (_currVIPLevel == maxVipLevel) ? _currVIPLevel : _currVIPLevel + 1;

            // The amount shown is the recharge the next level's privilege config lists as needed
            // to level up.
            _moneyNum = LogicDataHelper.ConfigDataLoader.GetVIPPrivilege(_nextVIPLevel).LevelUpRechargeNum;

            if (GameClient.instance.playerContext.MallRechargeNumTotal == 0)
            {
                IEnumerable<KeyValuePair<int, ConfFirstRechargeGiftBox>> firstRechargeGiftBoxList = LogicDataHelper.ConfigDataLoader.GetFirstRechargeGfitBoxMap();

                foreach (var value in firstRechargeGiftBoxList)
                {
                    string iconPath;
                    string itemName;
                    // isFragment is reset for every entry because it is passed by ref and would
                    // otherwise carry over from the previous item.
                    bool isFragment = false;
                    // Only entries whose details resolve are added. Others are silently dropped
                    // from the list.
                    if (PlayerContext.GetDetailFromItemIdAndType(value.Value.ItemType, value.Value.ItemId, out iconPath, out itemName, ref isFragment))
                    {
                        GiftItemInfo giftItem = new GiftItemInfo()
                        {
                            iconPath = iconPath,
                            itemId = value.Value.ItemId,
                            isFragment = isFragment,
                            itemName = itemName,
                            itemNum = value.Value.ItemNum,
                            itemType = value.Value.ItemType,
                        };

                        _giftItemList.Add(giftItem);
                    }
                }
            }
            else
            {
                // The gift box is reached through a chain: VIP privilege, then the gift box item
                // by VIPGiftBoxID, then the static box whose id is that item's UseParam. The box's
                // Content supplies the items.
                var nextVipPrivilege = LogicDataHelper.ConfigDataLoader.GetVIPPrivilege(_nextVIPLevel);
                var vipGiftBox = LogicDataHelper.ConfigDataLoader.GetItemInfo(nextVipPrivilege.VIPGiftBoxID);
                var staticBox = LogicDataHelper.ConfigDataLoader.GetStaticBoxInfo(vipGiftBox.UseParam);

                foreach (var item in staticBox.Content)
                {
                    string iconPath;
                    string itemName;
                    bool isFragment = false;
                    if (PlayerContext.GetDetailFromItemIdAndType(item.Type, item.Id, out iconPath, out itemName, ref isFragment))
                    {
                        GiftItemInfo giftItem = new GiftItemInfo()
                        {
                            iconPath = iconPath,
                            itemId = item.Id,
                            isFragment = isFragment,
                            itemName = itemName,
                            itemNum = (int)item.Num,
                            itemType = item.Type,
                        };

                        _giftItemList.Add(giftItem);
                    }
                }
            }

        }


        protected override void CollectAllSpriteForLoadDynamicRes(Dictionary<string, SpriteInfo> spriteDict)
        {
            foreach (var item in _giftItemList)
            {
                // Empty icon paths are skipped, and items sharing an icon add just one SpriteInfo,
                // since Dictionary.Add would throw on a duplicate key.
                if (!string.IsNullOrEmpty(item.iconPath) && !spriteDict.ContainsKey(item.iconPath))
                    spriteDict.Add(item.iconPath, new SpriteInfo(item.iconPath));
            }
        }


        protected override void OnLoadResComplete()
        {
            Debug.Log("CardInfoUITask::OnLoadResComplete");

            SceneManager sceneMgr = SceneManager.instance;
            sceneMgr.PushStack(_uiLayer);

            // The controller is looked up and its button events are subscribed only while none is
            // bound. A later load reuses it, so the handlers are not attached twice.
            if (_baseController == null)
            {
                // Passing true includes inactive children in the search.
                LackMoneyMsgBoxUIController[] controllers = _uiLayer.GetComponentsInChildren<LackMoneyMsgBoxUIController>(true);
                if (controllers.Length == 0)
                {
                    throw new Exception("LackMoneyMsgBoxUIController can not find");
                }

                _baseController = controllers[0];

                _baseController.eventOnCancelButtonClick += OnCancelButtonClick;
                _baseController.eventOnRechargeButtonClick += OnRechargeButtonClick;
            }

            // The view is filled before input is unblocked, so the buttons cannot act on a
            // half-filled box.
            UpdateDynamicDataToView(string.Empty);

            UnblockUIInput();
        }


        protected override void UpdateDynamicDataToViewImpl(string param = "")
        {
            if (_isFirstRecharge)
            {
                _baseController.SetFirstRecharge();
            }
            else
            {
                _baseController.SetNextRecharge(_currVIPLevel, _nextVIPLevel, _moneyNum);
            }

            // The same list and sprite dictionary are passed in both cases. Only the header
            // differs between first recharge and next VIP.
            _baseController.SetGiftItems(_giftItemList, _spriteDict);
        }


        /// <summary>
        /// Both checks return true unconditionally, so the gift list and its sprites are rebuilt on
        /// every refresh rather than reused.
        /// </summary>
        protected override bool IsNeedReloadDynamicRes()
        {
            return true;
        }

        protected override bool IsNeedUpdateDynamicDataCache()
        {
            return true;
        }


        private void OnCancelButtonClick()
        {
            // Clicks are ignored unless the task is running and UI input is unblocked. This guards
            // against input arriving during loading or after a pause.
            if (state != TaskState.Running) return;

            if (_blockUIInput) return;

            PMCommonUtility.PlaySoundWithID("CancelButton");

            Pause();
        }


        private void OnRechargeButtonClick()
        {
            if (state != TaskState.Running) return;

            if (_blockUIInput) return;

            PMCommonUtility.PlaySoundWithID("CommonButton");

            if (_actionOnEnterRechargeUI != null)
            {
                _actionOnEnterRechargeUI();
            }

            // The recharge screen is configured in its start callback with the "Recharge"
            // parameter and the stored return action. That action is how control comes back after
            // recharging.
            UITaskManager.Instance.StartUITask<RechargeUITask>(typeof(RechargeUITask).Name, task =>
            {
                task.SetupForStart("Recharge", _returnActionFromRechargeUI);
            });

            // This box pauses rather than stops, leaving RechargeUITask in front.
            Pause();
        }


        /// <summary>
        /// This is a typed view over the base _uiCtrl. The as cast yields null if _uiCtrl holds
        /// some other controller type.
        /// </summary>
        private LackMoneyMsgBoxUIController _baseController
        {
            get { return _uiCtrl as LackMoneyMsgBoxUIController; }
            set { _uiCtrl = value; }
        }

        private bool _isFirstRecharge;
        private int _currVIPLevel;
        private int _nextVIPLevel;
        private int _moneyNum;

        /// <summary>
        /// The list is reused across refreshes. UpdateDynamicDataCacheImpl clears it before
        /// refilling.
        /// </summary>
        private List<GiftItemInfo> _giftItemList = new List<GiftItemInfo>();

        private Action _returnActionFromRechargeUI;

        private Action _actionOnEnterRechargeUI;
    }

}
