/*
 * Runs a shop screen that lists either purchasable items or gift packs from the player context,
 * and switches between the two modes. MallItemGiftListUITask loads two layers: the main screen and
 * a quantity picker. Once both are loaded it wires the controller events and fills the list with
 * sorted entries and their icons. A buy click opens the picker, where the count is stepped within
 * purchase limits or the gold balance. Confirm sends a MallItemBuyReqNetTask, which sends the
 * request, waits for the matching ack, marks success when the result is 0 and stops. Switching
 * tabs sends a list request, and the mode changes only if that request succeeds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaterex;
using Quaterex.ProjectM.ClientLogicData;
using Quaterex.ProjectM.CommonUtility;
using Quaterex.ProjectM.Config;
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.LogicData;
using Quaterex.ProjectM.Protocol;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Quaterex.ProjectM.Tasks
{
    // 商城道具列表界面
    internal class MallItemGiftListUITask : UITaskBaseWithLoading
    {
        /// <summary>
        /// Picker controller currently in use, taken from the factory each time the buy window
        /// opens; its confirm, cancel and step events go to this task's handlers.
        /// </summary>
        public SelectMultiItemUIController _selectBuyUICtrl { get; set; }

        /// <summary>
        /// Entry whose buy button was pressed last. The picker handlers read its MallItemInfo, so
        /// they depend on OnMallItemBuyButtonClick having set it first.
        /// </summary>
        private MallListItemUIController currentMallItemUIController;

        /// <summary>
        /// Layer holding the quantity picker. It loads with the main layer, is pushed on a buy
        /// click, is removed on confirm or cancel, and is destroyed in OnStop.
        /// </summary>
        private QuaterexScreenLayer _selectMultiItemUILayer;
        private SelectMultiItemFactoryController _selectUIFactoryCtrl;
        /// <summary>
        /// Quantity chosen in the picker. It is reset to 1 each time the picker opens, and the step
        /// handler keeps it at no less than 1.
        /// </summary>
        private int selectBuyNum = 1;

        //模式分为 "Item","Gift"
        public string _mode = "Item";

        public MallItemGiftListUITask()
            : base(typeof (MallItemGiftListUITask).Name)
        {
        }

        /// <summary>
        /// Typed view of the base _uiCtrl. The getter returns null when no controller of this type
        /// is stored, and OnLoadResComplete uses that to detect the first load.
        /// </summary>
        public MallItemGiftUIController _mallItemGiftUIController
        {
            get { return _uiCtrl as MallItemGiftUIController; }
            set { _uiCtrl = value; }
        }

        /// <summary>
        /// Call this before the task starts, for example in the StartUITask setup callback, so the
        /// first refresh shows the requested mode. A value other than "Item" or "Gift" matches
        /// neither case of the list-filling switch.
        /// </summary>
        public void SetupForStart(string mode)
        {
            _mode = mode;
        }

        protected override bool OnStart()
        {
            Debug.Log("MallItemGiftUITask::OnStart");
            return base.OnStart();
        }

        /// <summary>
        /// The picker layer was created by this task, so it is destroyed here before the base stop
        /// runs.
        /// </summary>
        protected override void OnStop()
        {
            Debug.Log("MallItemGiftUITask::OnStop");
            SceneManager.instance.DestroyLayer(_selectMultiItemUILayer);
            base.OnStop();
        }

        protected override bool OnResume()
        {
            Debug.Log("MallItemGiftUITask::OnResume");
            return base.OnResume();
        }

        protected override void OnPause()
        {
            Debug.Log("ShopListUITask::OnPause");
            base.OnPause();
        }

        /// <summary>
        /// Runs once loading is judged complete. It pushes the main layer, then on the first run
        /// finds the controllers and subscribes the handlers. The null checks stop a later run from
        /// subscribing twice. It throws if a prefab has no controller of the expected type.
        /// </summary>
        protected override void OnLoadResComplete()
        {
            SceneManager.instance.PushStack(_uiLayer);

            if (_mallItemGiftUIController == null)
            {
                var ctrlList = _uiLayer.GetComponentsInChildren<MallItemGiftUIController>(true);

                if (ctrlList.Length == 0)
                {
                    throw new Exception("MallItemGiftUIController can not find");
                }

                _mallItemGiftUIController = ctrlList[0];
                _mallItemGiftUIController.EventOnMainUIButtonClick += OnUIMainUIButtonClick;
                _mallItemGiftUIController.EventOnRechargeButtonClick += OnRechargeButtonClick;
                _mallItemGiftUIController.EventOnGachaButtonClick += OnGachaButtonClick;
                _mallItemGiftUIController.EventOnGiftButtonClick += OnGiftButtonClick;
                _mallItemGiftUIController.EventOnItemButtonClick += OnItemButtonClick;
                
                _mallItemGiftUIController.anyItemListPrefabUIController.EventOnMallItemIconSpriteClick += OnMallItemIconSpriteClick;
                _mallItemGiftUIController.anyItemListPrefabUIController.EventOnMallItemBuyButtonClick += OnMallItemBuyButtonClick;
            }

            if (_selectUIFactoryCtrl == null)
            {
                // The picker factory sits in the second layer, which CheckLoadResComplete has
                // already required to be loaded.
                var ctrlList = _selectMultiItemUILayer.GetComponentsInChildren<SelectMultiItemFactoryController>(true);
                if (ctrlList.Length == 0)
                {
                    throw new Exception("SelectMultiItemFactoryController can not find");
                }
                _selectUIFactoryCtrl = ctrlList[0];
            }


            // An empty param does not contain "NoUpdateList", so this first refresh fills the
            // list.
            UpdateDynamicDataToView(string.Empty);

            // Input is unblocked only after the view has been filled, so the click handlers never
            // act on an empty view.
            UnblockUIInput();
        }

        protected override void StartLoadLayerRes(ScreenLayerDelegate OnLayerLoadFinished)
        {
            var sceneMgr = SceneManager.instance;

            //UI模型资源
            _uiLayer = sceneMgr.FindOrCreateLayer("MallItemGiftUI", ScreenLayerType.UI,
                ResourcePathHelper.GetResPath("MallItemGiftUI"));
            // Both layers report to the same callback, so OnLayerLoadFinished receives events from
            // each of them.
            _uiLayer.events += OnLayerLoadFinished;

            _selectMultiItemUILayer = sceneMgr.FindOrCreateLayer("SelectItemNumPrefab", ScreenLayerType.UI,
                ResourcePathHelper.GetResPath("SelectItemNumPrefab"));
            _selectMultiItemUILayer.events += OnLayerLoadFinished;
        }

        /// <summary>
        /// After a successful load of the picker layer, and unless the task is stopped, the handler
        /// is detached from that layer. Every event, including this one, is still passed on to the
        /// base.
        /// </summary>
        protected override void OnLayerLoadFinished(string layerName, string eventName, string param)
        {
            if (layerName == _selectMultiItemUILayer.name && eventName == ScreenLayerEvent.LoadOk
                && state != TaskState.Stopped)
            {
                _selectMultiItemUILayer.events -= OnLayerLoadFinished;
            }
            base.OnLayerLoadFinished(layerName, eventName, param);
        }

        protected override bool CheckLoadResComplete()
        {
            // Loading counts as complete only when the picker layer is also loaded, in addition to
            // whatever the base checks.
            return _selectMultiItemUILayer.isLoaded && base.CheckLoadResComplete();
        }

        protected override bool IsNeedReloadDynamicRes()
        {
            return true;
        }

        protected override bool IsNeedUpdateDynamicDataCache()
        {
            return true;
        }

        //需要把用到的所有图片注册到图片管理器中
        protected override void CollectAllSpriteForLoadDynamicRes(
            Dictionary<string, SpriteInfo> spriteDict)
        {
            foreach (var itemInfo in GameClient.instance.playerContext.MallItemList)
            {
                if (!spriteDict.ContainsKey(itemInfo.IconRes))
                {
                    SpriteInfo spriteInfo = new SpriteInfo(itemInfo.IconRes);
                    spriteDict.Add(itemInfo.IconRes, spriteInfo);
                }
            }

            foreach (var giftInfo in GameClient.instance.playerContext.MallGiftList)
            {
                if (!spriteDict.ContainsKey(giftInfo.IconRes))
                {
                    SpriteInfo giftSpriteInfo = new SpriteInfo(giftInfo.IconRes);
                    spriteDict.Add(giftInfo.IconRes, giftSpriteInfo);
                }
            }
        }

        /// <summary>
        /// Switches the controller's mode only when it differs from _mode. The list is rebuilt
        /// unless param contains "NoUpdateList", and the gold label is updated in every case.
        /// </summary>
        protected override void UpdateDynamicDataToViewImpl(string param = "")
        {
            if (_mallItemGiftUIController.Mode != _mode)
            {
                _mallItemGiftUIController.SwitchMode(_mode);
            }
            if (!param.Contains("NoUpdateList"))
            {
                switch (_mode)
                {
                    case "Item":

                        // Sorts the shared player-context list in place, so other readers of the
                        // list also see the new order. The predicate is true when TotalBuyCountMax
                        // is 0 or the bought count is below it: with max 5 and 5 bought it is
                        // false.
                        GameClient.instance.playerContext.MallItemList.Sort(SortComparisons.MallItemComparisons);
                        _mallItemGiftUIController.anyItemListPrefabUIController.InitWithList<ClientMallItemInfo>(
                            GameClient.instance.playerContext.MallItemList, _spriteDict, string.Empty, false,
                            itemInfo => itemInfo.TotalBuyCountMax == 0 || itemInfo.TotalBuyCount < itemInfo.TotalBuyCountMax);
                        break;

                        //gift
                    case "Gift":
                        // The gift list uses the same comparison and the same predicate as the
                        // item list.
                        GameClient.instance.playerContext.MallGiftList.Sort(SortComparisons.MallItemComparisons);
                        //跟背包界面置灰显示规则相同先做这一种,以后再区分为2张表来做
                        _mallItemGiftUIController.anyItemListPrefabUIController.InitWithList<ClientMallItemInfo>(
                            GameClient.instance.playerContext.MallGiftList,
                            _spriteDict, string.Empty, false,
                            itemInfo => itemInfo.TotalBuyCountMax == 0 || itemInfo.TotalBuyCount < itemInfo.TotalBuyCountMax);
                        break;
                }
            }

            //钻石数量
            _mallItemGiftUIController.SetGoldMoney(GameClient.instance.playerContext.goldMoney);
        }

        /// <summary>
        /// Shows total-limit progress when the entry has a total cap, and today's counts otherwise.
        /// The cost label is selectBuyNum times CurrentGoldPrice: for example, 3 × 40 = 120.
        /// </summary>
        private void UpdateSelectBuyNumWnd()
        {
            if (currentMallItemUIController.MallItemInfo.TotalBuyCountMax != 0)
            {
                _selectBuyUICtrl.SetReleaseTimesValueLabel(
                    currentMallItemUIController.MallItemInfo.TotalBuyCount,
                    currentMallItemUIController.MallItemInfo.TotalBuyCountMax);
            }
            else
            {
                _selectBuyUICtrl.SetReleaseTimesValueLabel(
                    currentMallItemUIController.MallItemInfo.TodayBuyCount,
                    currentMallItemUIController.MallItemInfo.TodayBuyCountMax);
            }
            _selectBuyUICtrl.SetNumberValueLabel(selectBuyNum);
            _selectBuyUICtrl.SetTotalCostGoldValueLabel(selectBuyNum *
                                                        currentMallItemUIController.MallItemInfo
                                                                                   .CurrentGoldPrice);
        }

        /// <summary>
        /// Looks up the picker controller for the operation type and subscribes the three handlers
        /// to it. It is called on every buy click.
        /// </summary>
        private void ResetSelectItemUIInfo(SelectMultiItemFactoryController.OperationType type)
        {
            _selectBuyUICtrl = _selectUIFactoryCtrl.GetSelectUIControllerByType(type);
            _selectBuyUICtrl.EventOnConfirmButtonClick += OnBuyNumConfirmButtonClick;
            _selectBuyUICtrl.EventOnCancelButtonClick += OnBuyNumCancelButtonClick;
            _selectBuyUICtrl.EventOnUpdateBuyNumButtonClick += OnUpdateSelectBuyNumButtonClick;
        }

        private void OnRechargeButtonClick()
        {
            Debug.Log("MallItemGiftListUITask::OnRechargeButtonClick");
            // Like every handler here, this ignores clicks while input is blocked or the task is
            // not running.
            if (_blockUIInput || state != TaskState.Running)
            {
                return;
            }

            PMCommonUtility.PlaySoundWithID("CommonButton");
            OnUserGuideEnd();
            // This task is paused before the recharge task starts, and the recharge task is set up
            // in the start callback.
            Pause();
            UITaskManager.Instance.StartUITask<RechargeUITask>(typeof (RechargeUITask).Name, uiTask => {
                var task = uiTask as RechargeUITask;
                task.SetupForStart("Recharge", null);
            });
        }

        private void OnGachaButtonClick()
        {
            Debug.Log("MallItemGiftListUITask :: OnGachaButtonClick");

            if (_blockUIInput || state != TaskState.Running)
            {
                return;
            }
            PMCommonUtility.PlaySoundWithID("CommonButton");
            // Pauses this task and opens MallUITask on its "GambleCharacter" page.
            Pause();
            UITaskManager.Instance.StartUITask<MallUITask>(typeof (MallUITask).Name, uiTask => {
                var task = uiTask as MallUITask;
                task.SetupForStart("GambleCharacter");
            });
        }

        private void OnGiftButtonClick()
        {
            OnMallItemListButtonClick(MallItemType.GIFT);
        }

        private void OnItemButtonClick()
        {
            OnMallItemListButtonClick(MallItemType.ITEM);
        }

        /// <summary>
        /// Tab switch: does nothing if the requested type is already the current mode. Otherwise it
        /// blocks input, requests the list from the server and unblocks when the request stops.
        /// _mode changes only on success, so a failed request keeps the old tab and shows either
        /// the relogin message or the generic failure message.
        /// </summary>
        internal void OnMallItemListButtonClick(MallItemType type)
        {
            Debug.Log("MallItemGiftListUITask::OnMallItemListButtonClick");

            if (_blockUIInput || state != TaskState.Running)
            {
                return;
            }

            // Mode不变化则不处理
            if (((type == MallItemType.ITEM && _mode == "Item")
                || (type == MallItemType.GIFT && _mode == "Gift")))
            {
                return;
            }
                
            PMCommonUtility.PlaySoundWithID("CommonButton");
            BlockUIInput();
            MallItemListReqNetTask task = new MallItemListReqNetTask(type);

            task.onStop += (stopTask) =>
            {
                UnblockUIInput();
                var mallItemListReqNetTask = stopTask as MallItemListReqNetTask;
                if (mallItemListReqNetTask.isSuccess)
                {
                    if (type == MallItemType.ITEM)
                    {
                        _mode = "Item";
                    }
                    if (type == MallItemType.GIFT)
                    {
                        _mode = "Gift";
                    }
                    UpdateDynamicDataAndView();
                }
                else
                {
                    if (mallItemListReqNetTask.isRelogin)
                    {
                        TipsBoxTask.Show(
                            LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFailRelogin").Value,
                            2);
                    }
                    else
                    {
                        TipsBoxTask.Show(
                            LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFail")
                                           .Value, 2);
                    }
                }
            };
            task.Start();
        }

        /// <summary>
        /// Entries that are not of type Item get a temporary ConfItem built from the mall entry's
        /// icon, name and description; Item entries look up their configuration by ItemID. A static
        /// box opens a preview of its contents, and anything else opens item info with the entry's
        /// ItemCount.
        /// </summary>
        private void OnMallItemIconSpriteClick(MallListItemUIController ctrl)
        {
            Debug.Log("MallItemGiftListUITask :: OnMallItemIconSpriteClick");

            if (_blockUIInput || state != TaskState.Running)
            {
                return;
            }

            PMCommonUtility.PlaySoundWithID("CommonButton");
            ConfItem confItemTemp;

            if (ctrl.MallItemInfo.ItemType != ItemType.Item)
            {
                confItemTemp = new ConfItem();
                confItemTemp.Icon = ctrl.MallItemInfo.IconRes;
                confItemTemp.Name = ctrl.MallItemInfo.Name;
                confItemTemp.DetailDesc = ctrl.MallItemInfo.DetailDesc;
            }
            else
            {
                confItemTemp = LogicDataHelper.ConfigDataLoader.GetItemInfo(ctrl.MallItemInfo.ItemID);
            }

            if (confItemTemp.UseFunId == ItemUseFunctionType.StaticBox)
            {
                UITaskManager.Instance.StartUITask<GiftPreviewUITask>(typeof (GiftPreviewUITask).Name, task => {
                    List<ProDropItemInfo> items = new List<ProDropItemInfo>();
                    ConfStaticBox confStaticBox =
                        LogicDataHelper.ConfigDataLoader.GetStaticBoxInfo(confItemTemp.UseParam);
                    List<StaticBoxContent> content = confStaticBox.Content;
                    foreach (StaticBoxContent staticBoxContent in content)
                    {
                        // Each static box content row is copied into a drop-item record, with its
                        // type cast to int, for the preview task.
                        items.Add(new ProDropItemInfo
                        {
                            Type = (int) staticBoxContent.Type,
                            Id = staticBoxContent.Id,
                            Num = staticBoxContent.Num
                        });
                    }
                    task.SetupForStart(items);
                });
            }
            else
            {
                UITaskManager.Instance.StartUITask<ItemInfoUITask>(typeof (ItemInfoUITask).Name, task => {
                    task.SetupForStart(confItemTemp, ctrl.MallItemInfo.ItemCount);
                });
            }
        }

        /// <summary>
        /// The order matters: the entry is stored and the picker controller fetched before
        /// UpdateSelectBuyNumWnd reads them. The picker layer is pushed and the count is reset to 1
        /// before the labels are refreshed.
        /// </summary>
        private void OnMallItemBuyButtonClick(MallListItemUIController ctrl)
        {
            Debug.Log("MallItemGiftListUITask::OnMallItemBuyButtonClick");

            if (_blockUIInput || state != TaskState.Running)
            {
                return;
            }

            PMCommonUtility.PlaySoundWithID("CommonButton");
            currentMallItemUIController = ctrl;

            ResetSelectItemUIInfo(SelectMultiItemFactoryController.OperationType.BuyItem);
            SceneManager.instance.PushStack(_selectMultiItemUILayer);
            selectBuyNum = 1;
            UpdateSelectBuyNumWnd();
        }

        /// <summary>
        /// The picker is closed first. The purchase is sent only if gold covers price × count: with
        /// price 40 and a count of 3, a balance of 100 is below 120, so the lack-money box opens
        /// instead.
        /// </summary>
        private void OnBuyNumConfirmButtonClick()
        {
            Debug.Log("MallItemGiftListUITask::OnBuyNumConfirmButtonClick");

            if (_blockUIInput || state != TaskState.Running)
            {
                return;
            }

            PMCommonUtility.PlaySoundWithID("CommonButton");
            SceneManager.instance.RemoveFromStack(_selectMultiItemUILayer);

            if (GameClient.instance.playerContext.goldMoney >=
                currentMallItemUIController.MallItemInfo.CurrentGoldPrice*selectBuyNum
                )
            {
                MallItemBuyReqNetTask req = new MallItemBuyReqNetTask();
                req.MallItemID = currentMallItemUIController.MallItemInfo.MallItemID;
                req.PurchaseCount = selectBuyNum;
                req.onStop += task => {
                    var ntask = task as MallItemBuyReqNetTask;
                    if (ntask.isSuccess)
                    {
                        // The success tip appears only when the ack's Result is 0. A success with
                        // any other Result shows no tip.
                        if ((task as MallItemBuyReqNetTask).Result == 0)
                        {
                            TipsBoxTask.Show(
                                LogicDataHelper.ConfigDataLoader.GetStringTableInfo("MallItemGiftBuySucceed").Value, 2);
                        }
                    }
                    else
                    {
                        if (ntask.isRelogin)
                        {
                            TipsBoxTask.Show(
                                LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFailRelogin").Value,
                                2);
                        }
                        else
                        {
                            TipsBoxTask.Show(
                                LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFail").Value,
                                2);
                        }
                    }
                    // 更新MallItem
                            UpdateDynamicDataToViewImpl(_mode);
                };
                req.Start();
            }
            else
            {
                // The lack-money box gets two callbacks. The first starts this task type again
                // with the current mode, and the second pauses this task.
                UITaskManager.Instance.StartUITask<LackMoneyMsgBoxUITask>(typeof (LackMoneyMsgBoxUITask).Name, task =>
                {
                    task.SetupForStart(() =>
                    {
                        UITaskManager.Instance.StartUITask<MallItemGiftListUITask>(typeof (MallItemGiftListUITask).Name, uiTask =>
                        {
                            uiTask.SetupForStart(_mode);
                        });
                    },
                        () =>
                        {
                            Pause();
                        });
                });
            }
        }

        private void OnBuyNumCancelButtonClick()
        {
            Debug.Log("MallItemGiftListUITask::OnBuyNumCancelButtonClick");

            if (_blockUIInput || state != TaskState.Running)
            {
                return;
            }

            PMCommonUtility.PlaySoundWithID("CancelButton");
            SceneManager.instance.RemoveFromStack(_selectMultiItemUILayer);
        }

        /// <summary>
        /// num is a signed step. A total cap is checked first, then a daily cap, and otherwise the
        /// gold balance. Example: total max 10 with 7 bought leaves 3; stepping +1 from 3 shows the
        /// tip and clamps the count back to 3. With no cap, gold 100 and price 30, stepping to 4
        /// costs 120, so the count becomes 100/30 = 3.
        /// </summary>
        private void OnUpdateSelectBuyNumButtonClick(int num)
        {
            Debug.Log("MallItemGiftListUITask::OnUpdateBuyNumButtonClick");

            if (_blockUIInput || state != TaskState.Running)
            {
                return;
            }

            PMCommonUtility.PlaySoundWithID("CommonButton");

            if (currentMallItemUIController.MallItemInfo.TotalBuyCountMax != 0)
            {
                int remainCount = currentMallItemUIController.MallItemInfo.TotalBuyCountMax -
                                  currentMallItemUIController.MallItemInfo.TotalBuyCount;
                if (selectBuyNum >= remainCount && num > 0)
                {
                    TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("TotalPurchaseOut").Value,
                        2);
                }
                selectBuyNum += num;
                if (selectBuyNum > remainCount)
                {
                    selectBuyNum = remainCount;
                }
            }
            else if (currentMallItemUIController.MallItemInfo.TodayBuyCountMax != 0)
            {
                int remainCount = currentMallItemUIController.MallItemInfo.TodayBuyCountMax -
                                  currentMallItemUIController.MallItemInfo.TodayBuyCount;
                if (selectBuyNum >= remainCount && num > 0)
                {
                    TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("TotalPurchaseOut").Value,
                        2);
                }
                selectBuyNum += num;
                if (selectBuyNum > remainCount)
                {
                    selectBuyNum = remainCount;
                }
            }
            else
            {
                selectBuyNum += num;
                //余额买不到
                if (GameClient.instance.playerContext.goldMoney < selectBuyNum*currentMallItemUIController.MallItemInfo.CurrentGoldPrice)
                {
                    selectBuyNum = GameClient.instance.playerContext.goldMoney/currentMallItemUIController.MallItemInfo.CurrentGoldPrice;
                }
            }

            // The count never goes below 1, even when the remaining count is 0 or gold is below
            // one unit price.
            if (selectBuyNum < 1)
            {
                selectBuyNum = 1;
            }
            UpdateSelectBuyNumWnd();
        }
    }

    /// <summary>
    /// Purchase request. It subscribes to the purchase-ack event at register time, sends MallItemID
    /// and PurchaseCount when networking starts, and on the ack records the result and stops, which
    /// runs the onStop callbacks.
    /// </summary>
    internal class MallItemBuyReqNetTask : NetworkTransactionTask
    {
        public MallItemBuyReqNetTask()
            : base(typeof (MallItemBuyReqNetTask).Name)
        {
        }

        /// <summary>
        /// Copy of the ack's Result; 0 is the value treated as success.
        /// </summary>
        public int Result { get; set; }
        public MallItemPurchaseAck Ack { get; private set; }

        public int MallItemID { get; set; }
        public int PurchaseCount { get; set; }

        /// <summary>
        /// The ack handler is attached here and detached in UnregisterNetworkEvent, so it receives
        /// acks only while the task is registered.
        /// </summary>
        protected override void RegisterNetworkEvent()
        {
            base.RegisterNetworkEvent();
            GameClient.instance.playerContext.EventOnMallItemBuyAck +=
                OnMallItemBuyAck;
        }

        protected override void UnregisterNetworkEvent()
        {
            GameClient.instance.playerContext.EventOnMallItemBuyAck -=
                OnMallItemBuyAck;
            base.UnregisterNetworkEvent();
        }

        protected override void StartNetWorking()
        {
            base.StartNetWorking();
            GameClient.instance.playerContext.OnMallItemPurchaseReq(MallItemID, PurchaseCount);
        }

        /// <summary>
        /// An ack with a nonzero Result still stops the task, but isSuccess is false.
        /// </summary>
        private void OnMallItemBuyAck(MallItemPurchaseAck ack)
        {
            Ack = ack;
            Result = ack.Result;
            isSuccess = ack.Result == 0;
            Stop();
        }
    }
}
