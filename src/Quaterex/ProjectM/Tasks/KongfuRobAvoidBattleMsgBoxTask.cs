/*
 * Shows a confirmation box for avoiding a kongfu rob fight, paid with one item or a configured
 * gold amount according to the mode string from SetupForStart; without that call the mode is null
 * and every switch takes its default. On layer load the task binds the UI controller, fills the
 * box with the player's current item or gold count and unblocks input. Confirm checks gold when
 * needed, blocks input and runs KongfuRobAvoidingFightReqNetTask. On success it calls the supplied
 * callback and pauses; on failure it shows a tip. Cancel just pauses.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Quaterex.ProjectM.CommonUtility;
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.Config;
using Quaterex.ProjectM.LogicData;

namespace Quaterex.ProjectM.Tasks
{
    public class KongfuRobAvoidBattleMsgBoxTask : UITaskBase
    {
        public KongfuRobAvoidBattleMsgBoxTask() : base(typeof(KongfuRobAvoidBattleMsgBoxTask).Name)
        {//构造函数

        }

        /// <summary>
        /// Any mode other than "CostByItem" or "CostByGold" gives zero counts and leaves the box
        /// text unset, yet Confirm still sends the request; the callback may be null.
        /// </summary>
        public void SetupForStart(string mode, Action onGetAvoidBattleTime)//action是委托
        {
            _mode = mode;
            _onGetAvoidBattleTime = onGetAvoidBattleTime;
        }

        protected override void StartLoadLayerRes(ScreenLayerDelegate OnLayerLoadFinished)
        {
            SceneManager scene = SceneManager.instance;

            _uiLayer = scene.FindOrCreateLayer("AvoidBattleMsgBoxPrefab", ScreenLayerType.UI, new string[] { ResourcePathHelper.GetResPath("AvoidBattleMsgBoxPrefab") });

            _uiLayer.events += OnLayerLoadFinished;
        }

        protected override void ClearDynamicRes()
        {
           
        }

        protected override void UpdateDynamicDataCacheImpl()
        {
            switch(_mode)
            {
                case "CostByItem":
                    // The config constant serves as the item id whose count is looked up; the
                    // count is narrowed to int, and one item is always needed.
                    _currItemOrGoldNum = (int)GameClient.instance.playerContext.GetItemCountById(LogicDataHelper.ConfigDataLoader.GetConfigableConst(ConfigableConstId.KongfuRobAvoidFightItemCost).Value);
                    _needItemOrGoldNum = 1;
                    break;
                case "CostByGold":
                    _currItemOrGoldNum = GameClient.instance.playerContext.goldMoney;
                    // Gold needed comes from config; Confirm compares live gold against it, not
                    // this cached count.
                    _needItemOrGoldNum = LogicDataHelper.ConfigDataLoader.GetConfigableConst(ConfigableConstId.KongfuRobAvoidFightGoldCost).Value;
                    break;
                default:
                    _currItemOrGoldNum = 0;
                    _needItemOrGoldNum = 0;
                    break;
            }
        }

        protected override void CollectAllSpriteForLoadDynamicRes(Dictionary<string, SpriteInfo> spriteDict)
        {
 
        }

        protected override void OnLoadResComplete()
        {
            Debug.Log("KongfuRobAvoidBattleMsgBoxTask::OnLoadResComplete");
            SceneManager scene = SceneManager.instance;
            scene.PushStack(_uiLayer);

            // The controller is found and its button events are wired only on the first load, so
            // reloading the layer adds no duplicate handlers.
            if (_baseController == null)
            {
                KongfuRobAvoidBattleMsgBoxUIController[] controllers = _uiLayer.GetComponentsInChildren<KongfuRobAvoidBattleMsgBoxUIController>(true);
                if (controllers.Length == 0)
                {
                    throw new Exception("KongfuRobAvoidBattleMsgBoxUIController can not find");
                }
                _baseController = controllers[0];
                _baseController.eventOnCancelButtonClick += OnCancelButtonClick;
                _baseController.eventOnConfirmButtonClick += OnConfirmButtonClick;
            }

            UpdateDynamicDataToView();

            // Input is unblocked only after the view is filled, so clicks cannot act before the
            // counts are shown.
            UnblockUIInput();
        }

        protected override void UpdateDynamicDataToViewImpl(string param = "")
        {
            ClearDynamicRes();

            switch (_mode)
            {
                case "CostByItem":
                    _baseController.SetMsgBoxInfoByItem(_currItemOrGoldNum);
                    break;
                case "CostByGold":
                    _baseController.SetMsgBoxInfoByGold(_currItemOrGoldNum);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// This and the next override return true unconditionally, so whenever the base checks, the
        /// resources and cached counts are treated as stale.
        /// </summary>
        protected override bool IsNeedReloadDynamicRes()
        {
            return true;
        }

        protected override bool IsNeedUpdateDynamicDataCache()
        {
            return true;
        }

        void OnCancelButtonClick()
        {
            // Clicks are ignored unless the task is running and input is unblocked, so a click
            // cannot close the box while a request is pending.
            if (state != TaskState.Running)
                return;

            if (_blockUIInput)
                return;
            
            PMCommonUtility.PlaySoundWithID("CancelButton");

            Pause();
        }

        void OnConfirmButtonClick()
        {
            if (state != TaskState.Running)
                return;

            if (_blockUIInput)
                return;
            
            PMCommonUtility.PlaySoundWithID("CommonButton");

            switch(_mode)
            {
                case "CostByItem":
                    break;
                case "CostByGold":
                    // Uses live gold rather than the cached count; if it is short, a tip is shown
                    // and nothing is sent. Item mode does no check here.
                    if (GameClient.instance.playerContext.goldMoney < _needItemOrGoldNum)
                    {
                        TipsBoxTask.Show("元宝不足, 不能进行操作, 后面要替换为统一对话框", 2);
                        return;
                    }
                    break;
                default:
                    break;
            }
    
            // Pairs with UnblockUIInput at the start of onStop, which runs on every outcome, so no
            // second request can be sent until the reply arrives.
            BlockUIInput();

            KongfuRobAvoidingFightReqNetTask task = new KongfuRobAvoidingFightReqNetTask();
            task.onStop += (Task t) => 
            {
                UnblockUIInput();

                KongfuRobAvoidingFightReqNetTask reqTask = t as KongfuRobAvoidingFightReqNetTask;
                if(reqTask.isSuccess)
                {
                    if(_onGetAvoidBattleTime != null)
                    {
                        _onGetAvoidBattleTime();
                    }

                    Pause();
                }
                else
                {
                    // isRelogin selects the relogin message from the string table instead of the
                    // generic failure text.
                    if (reqTask.isRelogin)
                    {
                        TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFailRelogin").Value, 2);
                    }
                    else
                    {
                        TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFail").Value, 2);
                    }
                }
            };
            task.Start();
        }

        /// <summary>
        /// Stored in the base _uiCtrl field; the getter yields null if that field holds another
        /// controller type.
        /// </summary>
        KongfuRobAvoidBattleMsgBoxUIController _baseController
        {
            get
            {
                return _uiCtrl as KongfuRobAvoidBattleMsgBoxUIController;
            }
            set
            {
                _uiCtrl = value;
            }
        }

        private int _currItemOrGoldNum;
        private int _needItemOrGoldNum;
        Action _onGetAvoidBattleTime;
        string _mode;
    }
}
