/*
 * Runs the recharge and VIP-privilege screen. It loads the MallRechargeUI layer, collects sprite
 * atlases for first-recharge and VIP gift items, hooks the controller's button events to handlers,
 * and redraws the view for the current mode, "Recharge" or "VIPPrivilege". A recharge goes one of
 * two ways, chosen by preferences.WorkWithPlatformSDK. On the SDK path it queries an order id,
 * then runs the SDK payment, then waits for the server ack on a player-context event. Otherwise it
 * sends a MallRechargeReqNetTask directly. Event handlers added in OnStart are removed in OnStop
 * under the same flag test. The two small network tasks at the end listen for their ack event only
 * while their transaction runs, and stop themselves when the ack arrives.
 */
using System.Collections.Generic;
using System;
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.LogicData;
using Quaterex.ProjectM.Config;
using UnityEngine;
using Quaterex.ProjectM.CommonUtility;
using Quaterex.ProjectM.Protocol;
using Quaterex.ProjectM.SDK;

namespace Quaterex.ProjectM.Tasks
{
    public class RechargeUITask : UITaskBaseWithLoading 
    {
        /// <summary>
        /// The controller is stored in the base field _uiCtrl and read back with an `as` cast, so
        /// this is null until OnLoadResComplete assigns it; the null check there depends on that.
        /// </summary>
        protected RechargeUIController _rechargeUIController
        {
            get { return _uiCtrl as RechargeUIController; }
            private set { _uiCtrl = value; }
        }
        /// <summary>
        /// Recharge row picked in OnRechargeButtonClick on the SDK path. It is kept until the
        /// order-id query returns, because OnQueryGameServerRechargeOrderIdEnd reads its ID, gold
        /// amount and RMB cost.
        /// </summary>
        ConfMallRecharge _currRechargeInfo;
        
        /// <summary>
        /// Selects which list UpdateDynamicDataToViewImpl fills. Any value other than "Recharge" or
        /// "VIPPrivilege" only refreshes the VIP level and gold labels.
        /// </summary>
        private string _mode;
        /// <summary>
        /// Optional callback that the return button runs in place of opening the mall. It is
        /// cleared after one use, so a later press falls back to the mall.
        /// </summary>
        private System.Action _returnAction;
        public RechargeUITask() : base(typeof(RechargeUITask).Name)
        {
            
        }

        /// <summary>
        /// Only stores the values. They take effect at the next redraw, since
        /// UpdateDynamicDataToViewImpl reads _mode each time it runs.
        /// </summary>
        public void SetupForStart(string mode,System.Action returnAction = null)
        {
            _mode = mode;
            _returnAction = returnAction;
        }

        protected override bool OnStart()
        {
            Debug.Log("RechargeUITask::OnStart");
            // The SDK events are hooked whatever the preference says. The ack event is hooked only
            // on the SDK path, because on the direct path MallRechargeReqNetTask receives that ack
            // and its onStop handler shows the result dialog itself.
            SDKManager.instance.EventOnQueryGameServerRechargeOrderIdEnd += OnQueryGameServerRechargeOrderIdEnd;
            SDKManager.instance.EventOnSDKRechargeEnd += OnSDKRechargeEnd;
            if (GameClient.instance.preferences.WorkWithPlatformSDK)
            {
                GameClient.instance.playerContext.EventOnMallRechargeAck += OnMallRechargeAck;
            }
            return base.OnStart();
        }

        protected override void OnStop()
        {
            Debug.Log("RechargeUITask::OnStop");
            // Mirrors OnStart, with the same flag test, so none of these handlers keep firing
            // after the task has stopped.
            SDKManager.instance.EventOnQueryGameServerRechargeOrderIdEnd -= OnQueryGameServerRechargeOrderIdEnd;
            SDKManager.instance.EventOnSDKRechargeEnd -= OnSDKRechargeEnd;
            if (GameClient.instance.preferences.WorkWithPlatformSDK)
            {
                GameClient.instance.playerContext.EventOnMallRechargeAck -= OnMallRechargeAck;
            }
            base.OnStop();
        }

        protected override bool OnResume()
        {
            Debug.Log("RechargeUITask::OnResume");
            return base.OnResume();
        }

        protected override void OnPause()
        {
            Debug.Log("RechargeUITask::OnPause");
            base.OnPause();
        }

        protected override void StartLoadLayerRes(ScreenLayerDelegate OnLayerLoadFinished)
        {
            Debug.Log("RechargeUITask::StartLoadLayerRes");
            // preload ScreenLayer resource
            var sceneManager = SceneManager.instance;
            // Finds or creates the "MallRechargeUI" UI layer from its resource path. The base
            // callback is attached to the layer's events, so completion arrives through
            // OnLayerLoadFinished.
            _uiLayer = sceneManager.FindOrCreateLayer("MallRechargeUI", ScreenLayerType.UI, new string[] { ResourcePathHelper.GetResPath("MallRechargeUI") });
            _uiLayer.events += OnLayerLoadFinished;
        }

        protected override void OnLayerLoadFinished(string layerName, string eventName, string param)
        {
            Debug.Log("RechargeUITask::OnLayerLoadFinished");
            base.OnLayerLoadFinished(layerName, eventName, param);
        }

        protected override bool IsNeedUpdateDynamicDataCache()
        {
            return false;
        }

        protected override bool IsNeedReloadDynamicRes()
        {
            return false;
        }

        /// <summary>
        /// Left empty; the drawing code reads player data straight from
        /// GameClient.instance.playerContext.
        /// </summary>
        protected override void UpdateDynamicDataCacheImpl()
        {
        }

        /// <summary>
        /// Fills spriteDict with atlas names keyed by themselves, from three sources: the
        /// first-recharge gift boxes, each VIP level's gift item icon, and the contents of the
        /// static box that each gift item's UseParam names. Empty names are skipped, and
        /// ContainsKey keeps duplicates out, so an atlas shared by many items is added once.
        /// </summary>
        protected override void CollectAllSpriteForLoadDynamicRes(Dictionary<string, SpriteInfo> spriteDict)
        {
            //collect first recharge item sprite info
            foreach(ConfFirstRechargeGiftBox confFirstRechargeGiftBox in GameClient.instance.playerContext.FirstConfRechargeGiftBoxList)
            {
                string atlasName;
                string spriteName;
                bool isItemCard = false;
                // Only atlasName is used; spriteName and isItemCard exist only to satisfy the
                // helper's out and ref parameters.
                PlayerContext.GetDetailFromItemIdAndType(confFirstRechargeGiftBox.ItemType, confFirstRechargeGiftBox.ItemId, out atlasName, out spriteName, ref isItemCard);
                if (!string.IsNullOrEmpty(atlasName) && !spriteDict.ContainsKey(atlasName))
                {
                    spriteDict.Add(atlasName, new SpriteInfo(atlasName));
                }
            }
            //collect all vip gift item sprite info
            List<StaticBoxContent> staticBoxContentList = new List<StaticBoxContent>();
            foreach (KeyValuePair<int, ConfVIPPrivilege> pair in LogicDataHelper.ConfigDataLoader.GetVIPPrivilegeMap())
            {
                // Each VIP level's VIPGiftBoxID must resolve to an item, and that item's UseParam
                // to a static box, because both results are used without a null check.
                ConfItem confGiftItem = LogicDataHelper.ConfigDataLoader.GetItemInfo(pair.Value.VIPGiftBoxID);
                if (!string.IsNullOrEmpty(confGiftItem.Icon) && !spriteDict.ContainsKey(confGiftItem.Icon))
                {
                    spriteDict.Add(confGiftItem.Icon, new SpriteInfo(confGiftItem.Icon));
                }
                //collect drop item sprite info
                ConfStaticBox dropBox = LogicDataHelper.ConfigDataLoader.GetStaticBoxInfo(confGiftItem.UseParam);
                // Contents from all levels are gathered first and resolved in the loop below. An
                // item that appears at several levels still yields its atlas once.
                staticBoxContentList.AddRange(dropBox.Content);
            }
            foreach (StaticBoxContent staticBoxContent in staticBoxContentList)
            {
                string atlasName;
                string spriteName;
                bool isItemCard = false;
                PlayerContext.GetDetailFromItemIdAndType(staticBoxContent.Type, staticBoxContent.Id, out atlasName, out spriteName, ref isItemCard);
                if (!string.IsNullOrEmpty(atlasName) && !spriteDict.ContainsKey(atlasName))
                {
                    spriteDict.Add(atlasName, new SpriteInfo(atlasName));
                }
            }
           
        }

        protected override void OnLoadResComplete()
        {
            Debug.Log("RechargeUITask::OnLoadResComplete");
            // The layer is pushed onto the scene stack before the controller is looked up inside
            // it.
            SceneManager.instance.PushStack(_uiLayer);

            // Handlers are attached only when no controller is held yet. If this runs again with
            // the controller already set, the events are not subscribed a second time.
            if (_rechargeUIController == null)
            {
                var uiController = _uiLayer.GetComponentsInChildren<RechargeUIController>(true);
                if (uiController.Length == 0)
                    throw new System.Exception("ShopUIController can not find");
                _rechargeUIController = uiController[0];
                _rechargeUIController.EventOnMainUIButtonClick += OnUIMainUIButtonClick;
                _rechargeUIController.EventOnReturnButtonClick += OnReturnButtonClick;
                _rechargeUIController.EventOnCheckVIPWndButtonClick += OnCheckVIPWndButtonClick;
                _rechargeUIController.EventOnRechargeWndButtonClick += OnRechargeWndButtonClick;
                _rechargeUIController.EventOnRechargeButtonClick += OnRechargeButtonClick;
                _rechargeUIController.EventOnRechargeBonusItemClick += OnRechargeBonusItemClick;
                _rechargeUIController.EventOnVIPGiftBoxBuyButtonClick += OnVIPGiftBoxBuyButtonClick;
                _rechargeUIController.EventOnVIPGiftBoxItemSpriteClick += OnVIPGiftBoxItemSpriteClick;
            }

            // First draw of the loaded layer. UI input stays blocked until this has finished.
            UpdateDynamicDataToView(string.Empty);

            UnblockUIInput();
        }

        protected override void UpdateDynamicDataToViewImpl(string param = "")
        {

            // SwithMode is called only when the controller's current Mode differs from the
            // requested one, so a plain refresh does not switch panels.
            if (_rechargeUIController.Mode != _mode)
            {
                _rechargeUIController.SwithMode(_mode);
            }
            ConfVIPPrivilege confVIPPrivilege = GameClient.instance.configLoader.GetVIPPrivilege(GameClient.instance.playerContext.VIPLevel);
            _rechargeUIController.SetVipLevel(GameClient.instance.playerContext.VIPLevel,confVIPPrivilege, GameClient.instance.playerContext.MallRechargeNumTotal);
            _rechargeUIController.SetTotalGoldValueLabel(GameClient.instance.playerContext.goldMoney);
            switch (_mode)
            {
                case "Recharge":
                    // The first draw builds the rows from MallRechargeInfoList; later draws only
                    // update the rows that already exist.
                    if (!_rechargeUIController.IsRechargeInfoListInited)
                    {
                       _rechargeUIController.InitRechargeInfoList(GameClient.instance.playerContext.MallRechargeInfoList);
                    }
                    else
                    {
                        _rechargeUIController.UpdateRechargeInfoList();
                    }
                    // A total of zero or less means the player has never recharged, so
                    // first-recharge gifts are shown. For example, total 0 shows
                    // FirstConfRechargeGiftBoxList, while total 30 shows the contents of the gift
                    // box for the player's current VIPLevel.
                    if (GameClient.instance.playerContext.MallRechargeNumTotal <= 0)
                    {
                        _rechargeUIController.SetFirstRechargeGiftItemList(GameClient.instance.playerContext.FirstConfRechargeGiftBoxList, _spriteDict);
                    }
                    else
                    {
                        ConfStaticBox vipPrivilegeBox = GameClient.instance.playerContext.GetVIPPrivilegeGiftBox(GameClient.instance.playerContext.VIPLevel);
                        _rechargeUIController.SetVIPGiftItemList(GameClient.instance.playerContext.VIPLevel, vipPrivilegeBox.Content, _spriteDict);
                    }
                    break;
                case "VIPPrivilege":
                    if (!_rechargeUIController.IsVIPPrivilegeListInited)
                    {
                        // The gift-list request is sent only on this first build. The redraw it
                        // triggers then takes the else branch and just updates the rows.
                        _rechargeUIController.InitVIPPrivilegeList(GameClient.instance.playerContext.VIPPrivilageList,_spriteDict);
                        // The rows' prices and Buy buttons come from the mall's gift list, so it
                        // is asked for here and the rows are redrawn when it arrives.
                        MallItemListReqNetTask giftListTask = new MallItemListReqNetTask(MallItemType.GIFT);
                        giftListTask.onStop += (task) =>
                        {
                            // The redraw happens only when the request succeeded and this task is
                            // still Running. A reply that arrives after a pause or stop changes
                            // nothing on screen.
                            if (giftListTask.isSuccess && state == TaskState.Running)
                            {
                                UpdateDynamicDataToView(string.Empty);
                            }
                        };
                        giftListTask.Start();
                    }
                    else
                    {
                        _rechargeUIController.UpdateVIPPrivilegeList(GameClient.instance.playerContext.VIPPrivilageList);
                    }
                    break;
                default:
                    break;
            }
        }

        protected override void OnUIMainUIButtonClick()
        {
            Debug.Log("RechargeUiTaks :: OnUIMainUIButtonClick");
            if (this._blockUIInput || state != TaskState.Running)
                return;

            if (state != TaskState.Running)
                return;

            PMCommonUtility.PlaySoundWithID("CommonButton");

            // Pauses this task before starting the main scene task.
            Pause();
            UITaskManager.Instance.StartUITask<MainSceneUITask>(typeof(MainSceneUITask).Name, null);
        }

        #region 返回商场
        private void OnReturnButtonClick()
        {
            Debug.Log("RechargeUiTaks :: OnReturnButtonClick");
            if (this._blockUIInput || state != TaskState.Running)
                return;

            PMCommonUtility.PlaySoundWithID("CancelButton");

            // With a callback, the task pauses and hands control to the caller. Without one, it
            // opens the mall set to "GambleCharacter".
            if (_returnAction != null)
            {
                Pause();
                _returnAction();
                _returnAction = null;
            }
            else
            {
                Pause();
                UITaskManager.Instance.StartUITask<MallUITask>(typeof(MallUITask).Name, (uiTask) =>
                {
                    MallUITask mallUITask = uiTask as MallUITask;
                    mallUITask.SetupForStart("GambleCharacter");
                    
                });
            }
            
        }
        #endregion

        #region 切换VIP特权列表
        private void OnCheckVIPWndButtonClick()
        {
            Debug.Log("RechargeUiTaks :: OnCheckVIPWndButtonClick");
            if (this._blockUIInput || state != TaskState.Running)
                return;

            PMCommonUtility.PlaySoundWithID("CommonButton");

            // Changing _mode and redrawing makes UpdateDynamicDataToViewImpl call SwithMode and
            // fill the VIP list, building it on the first visit.
            _mode = "VIPPrivilege";
            UpdateDynamicDataAndView();
        }
        #endregion

        #region 切换充值列表
        private void OnRechargeWndButtonClick()
        {
            Debug.Log("RechargeUiTaks :: OnRechargeWndButtonClick");
            if (this._blockUIInput || state != TaskState.Running)
                return;

            PMCommonUtility.PlaySoundWithID("CommonButton");

            _mode = "Recharge";
            UpdateDynamicDataAndView();
        }
        #endregion

        private void OnRechargeBonusItemClick(RechargeItemUIController ctrl)
        {
            if (this._blockUIInput || state != TaskState.Running)
                return;
            PMCommonUtility.PlaySoundWithID("CommonButton");

            // Shows the drop-item details stored on the clicked bonus row.
            UITaskManager.ShowProDropItem( ctrl.VipGiftItemInfo);
        }

        #region VIP特权充值按钮界面响应
        private void OnRechargeButtonClick(RechargeInfoUIController ctrl)
        {
            Debug.Log("RechargeUITask :: OnRechargeButtonClick");

            if (this._blockUIInput || state != TaskState.Running)
                return;
            PMCommonUtility.PlaySoundWithID("CommonButton");

            ConfMallRecharge confMallRecharge = ctrl.ConfRechargeInfo;
            // Input is blocked before the branch. It is unblocked by the net task's onStop on the
            // direct path, and on the SDK path either when the order-id query fails or in
            // OnSDKRechargeEnd.
            this.BlockUIInput();
            if (GameClient.instance.preferences.WorkWithPlatformSDK)
            {
                // Kept for OnQueryGameServerRechargeOrderIdEnd, which starts the SDK payment once
                // the server returns an order id.
                _currRechargeInfo = ctrl.ConfRechargeInfo;
                SDKManager.instance.StartQueryGameServerRechargeOrderId();
            }
            else
            {
                MallRechargeReqNetTask task = new MallRechargeReqNetTask();
                task.onStop += delegate (Task task_)
                {
                    MallRechargeReqNetTask theTask = task_ as MallRechargeReqNetTask;

                    // Input is unblocked before any result is shown, whether the request succeeded
                    // or failed.
                    this.UnblockUIInput();
                    if (theTask.isSuccess)
                    {
                        UpdateDynamicDataToView(string.Empty);

                        Dictionary<string, string> labelName2TextDic = new Dictionary<string, string>();
                        // The first-recharge flag is cleared before the dialog opens, so the
                        // special message appears once. Its ConfirmButton pauses this task and
                        // opens the main scene prepared for the first-recharge mail.
                        if (GameClient.instance.playerContext.IsNextRechargeFirstRecharge)
                        {
                            GameClient.instance.playerContext.IsNextRechargeFirstRecharge = false;
                            labelName2TextDic["RechargeInfoLabel"] = LogicDataHelper.ConfigDataLoader.GetStringTableInfo("FirstRechargeSucceed").Value;
                            //first recharge dlg
                            UITaskManager.Instance.StartUITask<SimpleFunctionalDlgUITask>(typeof(SimpleFunctionalDlgUITask).Name, (dlgTask) =>
                            {
                                dlgTask.SetupForStart(SimpleFunctionalDlgUITask.FunctionalDlgType.RechargeSuccessDlg, (buttonName) =>
                                {
                                    switch (buttonName)
                                    {
                                        case "ConfirmButton":
                                            {
                                                Pause();
                                                UITaskManager.Instance.StartUITask<MainSceneUITask>(typeof(MainSceneUITask).Name, (mainUITask) =>
                                                {
                                                    mainUITask.SetupForStartFromGettingFirstRechargeMail();
                                                });
                                            }
                                            break;
                                        default:
                                            break;
                                    }
                                }, labelName2TextDic);
                            });
                        }
                        else
                        {
                            labelName2TextDic["RechargeInfoLabel"] = LogicDataHelper.ConfigDataLoader.GetStringTableInfo("RechargeSucceed").Value;
                            UITaskManager.Instance.StartUITask<SimpleFunctionalDlgUITask>(typeof(SimpleFunctionalDlgUITask).Name, (dlgTask) =>
                            {
                                dlgTask.SetupForStart(SimpleFunctionalDlgUITask.FunctionalDlgType.RechargeSuccessDlg, null, labelName2TextDic);
                            });
                        }
                    }
                    else
                    {
                        // A relogin failure gets its own tip; every other failure shows the
                        // generic recharge-failed text.
                        if (theTask.isRelogin)
                        {
                            TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFailRelogin").Value, 2);
                        }
                        else
                        {
                            TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("RechargeFail").Value, 2);
                        }
                    }
                };

                // RechargeID must be set before Start, because StartNetWorking sends it with the
                // request.
                task.RechargeID = confMallRecharge.ID;
                task.Start();
            }
        }
        #endregion

        #region VIP礼包购买按钮界面响应
        /// <summary>
        /// Checks run in order: VIP level, then gold, then the purchase. For example, VIPLevel 2
        /// buying a box that requires level 3 stops at the first check with a tip.
        /// </summary>
        private void OnVIPGiftBoxBuyButtonClick(int mallID, int gold,int vipLevel)
        {
            Debug.Log("RechargeUITask :: OnVIPGiftBoxBuyButtonClick");
            if (this._blockUIInput)
                return;
            PMCommonUtility.PlaySoundWithID("CommonButton");

            if(GameClient.instance.playerContext.VIPLevel < vipLevel)
            {
                TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NotEnoughVIPLevel").Value, 2);
                return;
            }

            // Not enough gold opens the lack-of-money box with two callbacks. The first switches
            // this screen to "Recharge", opens the gift list and redraws at once; the second only
            // pauses this task.
            if (GameClient.instance.playerContext.goldMoney < gold)
            {
                UITaskManager.Instance.StartUITask<LackMoneyMsgBoxUITask>(typeof(LackMoneyMsgBoxUITask).Name, (task) =>
                {
                    task.SetupForStart(() =>
                    {
                        _mode = "Recharge";
                        UITaskManager.Instance.StartUITask<MallItemGiftListUITask>(typeof(MallItemGiftListUITask).Name, (uiTask) =>
                        {
                            uiTask.SetupForStart(_mode);
                        });
                        // The argument is not read by UpdateDynamicDataToViewImpl; the redraw
                        // follows the _mode set just above.
                        UpdateDynamicDataToViewImpl("Recharge");
                    }, () =>
                    {
                        Pause();
                    });
                });
                return;
            }
            this.BlockUIInput();
            MallItemBuyReqNetTask task1 = new MallItemBuyReqNetTask();
            task1.MallItemID = mallID;
            // Buys exactly one unit of the chosen mall item.
            task1.PurchaseCount = 1;
            task1.onStop += delegate (Task task_)
            {
                this.UnblockUIInput();
                MallItemBuyReqNetTask theTask = task_ as MallItemBuyReqNetTask;
                if (theTask.isSuccess)
                {
                    TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("MallItemGiftBuySucceed").Value, 2);
                    ///执行刷新
                    UpdateDynamicDataAndView();
                }
                else if (theTask.isRelogin)
                {
                    TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFailRelogin").Value, 2);
                }
                else
                {
                    TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFail").Value, 2);
                }
                // Runs on every outcome, so the gold label and list are redrawn from current
                // player data after a failure as well.
                UpdateDynamicDataAndView();
            };
            task1.Start();
        }
        #endregion

        #region VIP礼包物品预览
        private void OnVIPGiftBoxItemSpriteClick(List<StaticBoxContent> staticBoxList)
        {
            Debug.Log("RechargeUITask :: OnVIPGiftBoxItemSpriteClick");
            if (this._blockUIInput)
                return;

            PMCommonUtility.PlaySoundWithID("CommonButton");

            // Each StaticBoxContent is converted to a ProDropItemInfo, with its Type cast to int,
            // inside the setup callback of the preview task.
            UITaskManager.Instance.StartUITask<GiftPreviewUITask>(typeof(GiftPreviewUITask).Name, (task) =>
            {
                List<ProDropItemInfo> proDropItemInfoList = new List<ProDropItemInfo>();
                foreach (StaticBoxContent staticBoxConten in staticBoxList)
                {
                    proDropItemInfoList.Add(new ProDropItemInfo() { Type = (int)staticBoxConten.Type, Id = staticBoxConten.Id, Num = staticBoxConten.Num });
                }
                task.SetupForStart(proDropItemInfoList);
            });
        }
        #endregion

        /// <summary>
        /// A ret of 0 starts the SDK payment with the returned order id, and input stays blocked
        /// until OnSDKRechargeEnd. Any other value unblocks input and shows a failure tip.
        /// </summary>
        private void OnQueryGameServerRechargeOrderIdEnd(int ret, string gameOrderId)
        {
            if (ret == 0)
            {
                Debug.Log(string.Format("OnQueryGameServerRechargeOrderIdEnd ok {0} {1}", ret, gameOrderId));
                SDKManager.instance.StartSDKRecharge(_currRechargeInfo.ID, _currRechargeInfo.RechargeGoldNum, _currRechargeInfo.RMBCostNum, gameOrderId);
            }
            else
            {
                this.UnblockUIInput();
                Debug.LogError(string.Format("OnQueryGameServerRechargeOrderIdEnd fail {0} {1}", ret, gameOrderId));
                TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("OnQueryGameServerRechargeOrderIdEndFail", "OnQueryGameServerRechargeOrderIdEndFail").Value, 2);
            }
        }

        /// <summary>
        /// Input is unblocked for every result. Ok does not refresh here, because success is
        /// handled when OnMallRechargeAck arrives. Only the three error results are logged as
        /// errors; cancel and Submitted pass silently.
        /// </summary>
        private void OnSDKRechargeEnd(SDKManager.SDKRechargeRet ret)
        {
            Debug.Log(string.Format("OnSDKRechargeEnd {0}", ret));
            this.UnblockUIInput();
            switch (ret)
            {
                case SDKManager.SDKRechargeRet.Ok:
                    //通过回调OnMallRechargeAck处理
                    break;
                case SDKManager.SDKRechargeRet.CancelByPlayer:
                    break;
                case SDKManager.SDKRechargeRet.NetworkError:
                case SDKManager.SDKRechargeRet.ServerReturnError:
                case SDKManager.SDKRechargeRet.OthersError:
                    {
                        Debug.LogError(string.Format("OnSDKRechargeEnd {0}", ret));
                    }
                    break;
                case SDKManager.SDKRechargeRet.Submitted:
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Hooked only on the SDK path. The view is redrawn only while the task is Running, but the
        /// success dialog and the first-recharge flag change happen in any state.
        /// </summary>
        private void OnMallRechargeAck(MallRechargeAck msg)
        {
            Debug.Log(string.Format("OnMallRechargeAck {0}", msg.Result, msg.VIPLevel, msg.RechargeNum));
            if (msg.Result == 0)
            {
                if (state == TaskState.Running)
                {
                    UpdateDynamicDataToView(string.Empty);

                }

                Dictionary<string, string> labelName2TextDic = new Dictionary<string, string>();
                if (GameClient.instance.playerContext.IsNextRechargeFirstRecharge)
                {
                    GameClient.instance.playerContext.IsNextRechargeFirstRecharge = false;
                    labelName2TextDic["RechargeInfoLabel"] = LogicDataHelper.ConfigDataLoader.GetStringTableInfo("FirstRechargeSucceed").Value;
                    //first recharge dlg
                    UITaskManager.Instance.StartUITask<SimpleFunctionalDlgUITask>(typeof(SimpleFunctionalDlgUITask).Name, (dlgTask) =>
                    {
                        dlgTask.SetupForStart(SimpleFunctionalDlgUITask.FunctionalDlgType.RechargeSuccessDlg, (buttonName) =>
                        {
                            switch (buttonName)
                            {
                                case "ConfirmButton":
                                    {
                                        Pause();
                                        UITaskManager.Instance.StartUITask<MainSceneUITask>(typeof(MainSceneUITask).Name, (mainUITask) =>
                                        {
                                            mainUITask.SetupForStartFromGettingFirstRechargeMail();
                                        });
                                    }
                                    break;
                                default:
                                    break;
                            }
                        },labelName2TextDic);
                    });
                }
                else
                {
                    labelName2TextDic["RechargeInfoLabel"] = LogicDataHelper.ConfigDataLoader.GetStringTableInfo("RechargeSucceed").Value;
                    UITaskManager.Instance.StartUITask<SimpleFunctionalDlgUITask>(typeof(SimpleFunctionalDlgUITask).Name, (dlgTask) =>
                    {
                        dlgTask.SetupForStart(SimpleFunctionalDlgUITask.FunctionalDlgType.RechargeSuccessDlg,null, labelName2TextDic);
                    });
                }
            }
            else
            {
                // Any non-zero Result shows the recharge-failed tip and leaves the view as it is.
                TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("RechargeFail").Value, 2);
            }
        }
    }

    /// <summary>
    /// One recharge request. RegisterNetworkEvent starts listening for the ack, StartNetWorking
    /// sends RechargeID, and the ack handler records the reply and ends the task, after which
    /// RechargeUITask's onStop handler reads isSuccess.
    /// </summary>
    class MallRechargeReqNetTask : NetworkTransactionTask
    {
        public int RechargeID { get; set; }
        public MallRechargeAck Ack { get; private set; }

        public MallRechargeReqNetTask() : base(typeof(MallRechargeReqNetTask).Name)
        { }

        protected override void RegisterNetworkEvent()
        {
            base.RegisterNetworkEvent();
            // Subscribes after the base registration; UnregisterNetworkEvent reverses that order.
            GameClient.instance.playerContext.EventOnMallRechargeAck += OnMallRechargeAck;
        }

        protected override void UnregisterNetworkEvent()
        {
            GameClient.instance.playerContext.EventOnMallRechargeAck -= OnMallRechargeAck;
            base.UnregisterNetworkEvent();
        }

        protected override void StartNetWorking()
        {
            
            base.StartNetWorking();
            // Sent after base.StartNetWorking, with whatever RechargeID was set before Start.
            GameClient.instance.playerContext.OnMallRechargeReq(RechargeID);
        }

        private void OnMallRechargeAck(MallRechargeAck ack)
        {
            Ack = ack;
            // Only Result 0 counts as success; any other value leaves isSuccess false.
            isSuccess = (Ack.Result == 0);
            Stop();
        }
    }
    
    /// <summary>
    /// One request for the mall item list of the given type. It follows the same register, send and
    /// stop-on-ack pattern as MallRechargeReqNetTask.
    /// </summary>
    class MallItemListReqNetTask : NetworkTransactionTask
    {
        public MallItemType Type { get; private set; }
        public MallItemListAck Ack { get; private set; }

        public MallItemListReqNetTask(MallItemType type) : base(typeof(MallItemListReqNetTask).Name)
        {
            Type = type;
        }
        
        protected override void RegisterNetworkEvent()
        {
            base.RegisterNetworkEvent();
            GameClient.instance.playerContext.EventOnMallItemListAck += OnMallItemListAck;
        }

        protected override void UnregisterNetworkEvent()
        {
            GameClient.instance.playerContext.EventOnMallItemListAck -= OnMallItemListAck;
            base.UnregisterNetworkEvent();
        }

        protected override void StartNetWorking()
        {
            base.StartNetWorking();
            GameClient.instance.playerContext.OnMallItemListReq(Type);
        }

        private void OnMallItemListAck(MallItemListAck ack)
        {
            Ack = ack;
            // Every ack on this event is taken as success, and its payload is kept in Ack.
            isSuccess = true;
            Stop();
        }
    }
}
