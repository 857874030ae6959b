/*
 * Shows the reward contents of one star-count box in a PVE instance and lets the player claim it.
 * SetupForStart must run before the task starts, because the load and view steps read the box id,
 * instance, difficulty string, index and state it stores. Loading builds the reward list from the
 * static box config, collects its sprites, pushes the UI layer and binds the controller's buttons.
 * Claiming sends an InstanceChestRewardReqNetTask; on success it marks the box as got in the
 * cached instance data and on the list's box controller, then opens GetItemUITask with the
 * returned items. A user guide step may also start on load or after a click, and
 * eventOnUserGuideEnd holds the action that pauses the guide task.
 */
using System;
using System.Collections.Generic;
using Quaterex.ProjectM.Core;
using UnityEngine;
using Quaterex.ProjectM.LogicData;
using Quaterex.ProjectM.Config;
using Quaterex.ProjectM.ClientLogicData;
using Quaterex.ProjectM.Protocol;
using Quaterex.ProjectM.CommonUtility;

namespace Quaterex.ProjectM.Tasks
{
    class PveInstanceLevelsBoxRewardUITask : UITaskBase
    {
        private int _boxItemId;
        private int _pveInstanceId;
        private string _difficulty;
        private int _boxIndex;
        private int _needStarNum;
        private byte _boxState;
        private PveInstanceLevelsBoxItemController _boxController;
        /// <summary>
        /// Holds the pending guide cleanup action, which OnUserGuideEnd runs and clears. It is also
        /// discarded on stop or pause, so a handler from one showing never runs in a later one.
        /// </summary>
        private event Action eventOnUserGuideEnd;
        /// <summary>
        /// Each entry pairs an item's default sprite name, which can be null or empty, with its
        /// count, in the order the box config lists them.
        /// </summary>
        private List<KeyValuePair<string, uint>> _rewardItemList = new List<KeyValuePair<string, uint>>();

        public PveInstanceLevelsBoxRewardUITask()
            : base(typeof(PveInstanceLevelsBoxRewardUITask).Name)
        {
            
        }

        protected override void OnStop()
        {
            eventOnUserGuideEnd = null;
            base.OnStop();
        }

        protected override void OnPause()
        {
            eventOnUserGuideEnd = null;
            base.OnPause();
        }

        /// <summary>
        /// Only stores values; nothing is loaded or shown until the task is started. boxController
        /// is the caller's list entry, and this task updates it when a claim succeeds.
        /// </summary>
        public void SetupForStart(int boxItemId ,int pveInstanceId, string difficulty, int boxIndex, int needStarNum,byte boxState,PveInstanceLevelsBoxItemController boxController)
        {
            _boxItemId = boxItemId;
            _pveInstanceId = pveInstanceId;
            _difficulty = difficulty;
            _boxIndex = boxIndex;
            _needStarNum = needStarNum;
            _boxState = boxState;
            _boxController = boxController;
        }

        protected override void StartLoadLayerRes(ScreenLayerDelegate OnLayerLoadFinished)
        {
            var sceneMgr = SceneManager.instance;
            _uiLayer = sceneMgr.FindOrCreateLayer("PveInstanceLevelsBoxRewardPrefab", ScreenLayerType.UI, ResourcePathHelper.GetResPath("PveInstanceLevelsBoxRewardPrefab"));
		    _uiLayer.events += OnLayerLoadFinished;
        }

        protected override void UpdateDynamicDataCacheImpl()
        {
            // Cleared first because IsNeedUpdateDynamicDataCache always returns true, so this runs
            // on every refresh and would otherwise append duplicates.
            _rewardItemList.Clear();
            var _Info = LogicDataHelper.ConfigDataLoader.GetStaticBoxInfo(_boxItemId);
            foreach (var _itemInfo in _Info.Content)
            {
                string _itemDefaultSpriteName = null;
                string _itemCharacterEquipSpriteName = null;
                bool _hasGuardian = false;
                // Only the default sprite name is kept; the equipment sprite name and the guardian
                // flag are ignored.
                PlayerContext.GetDetailFromItemIdAndType(_itemInfo.Type, _itemInfo.Id, out _itemDefaultSpriteName, out _itemCharacterEquipSpriteName, ref _hasGuardian);
                _rewardItemList.Add(new KeyValuePair<string, uint>(_itemDefaultSpriteName, _itemInfo.Num));
            }
        }
        protected override void CollectAllSpriteForLoadDynamicRes(Dictionary<string, SpriteInfo> spriteDict)
        {
            foreach (var item in _rewardItemList)
            {
                // Empty names are skipped, and a name already present is not added again, because
                // Dictionary.Add throws on a duplicate key. For example, two rewards sharing one
                // sprite produce a single entry.
                if (!string.IsNullOrEmpty(item.Key) && !spriteDict.ContainsKey(item.Key))
                {
                    spriteDict.Add(item.Key, new SpriteInfo(item.Key));
                }
            }
        }
        protected override void OnLoadResComplete()
        {
            Debug.Log("PveInstanceLevelsBoxRewardUITask::OnLoadResComplete");
            var sceneMgr = SceneManager.instance;
            sceneMgr.PushStack(_uiLayer);
            // The controller is looked up and its buttons bound only the first time. Later loads
            // reuse the same controller, so the handlers are not attached twice. The search
            // includes inactive children.
            if (_baseController == null)
            {
                var controllers = _uiLayer.GetComponentsInChildren<PveInstanceLevelsBoxRewardUIController>(true);
                if (controllers.Length == 0)
                {
                    throw new Exception("PveInstanceLevelsBoxRewardUIController can not find");
                }
                _baseController = controllers[0];
                _baseController.eventOnCloseButtonClick += OnCloseButtonClick;
                _baseController.eventOnConfirmButtonClick += OnConfirmButtonClick;
                _baseController.eventOnGetButtonClick += OnGetButtonClick;
            }

            UpdateDynamicDataToView(string.Empty);
            UnblockUIInput();
        }

        protected override void UpdateDynamicDataToViewImpl(string param = "")
        {
            var instanceInfo = GameClient.instance.playerContext.GetInstanceInfoById(_pveInstanceId);
            var difficultInfo = instanceInfo.GetDifficultInfo(_difficulty);

            _baseController.SetBaseInfo(_boxIndex,_boxState, PveInstanceLevelsBoxRewardUIController.BoxRewardUIType.InstanceLevelBox);
            _baseController.SetNeedNum(_needStarNum);

            // Both lists stay the same length as _rewardItemList and line up with it index by
            // index. An item with no sprite gets a null placeholder instead of being dropped, so a
            // count never shifts onto the wrong icon.
            var spriteInfoList = new List<SpriteInfo>();
            var itemNumList = new List<uint>();
            foreach (var item in _rewardItemList)
            {
                // Only non-empty names are looked up, matching the names
                // CollectAllSpriteForLoadDynamicRes registered for loading.
                if (!string.IsNullOrEmpty(item.Key))
                {
                    spriteInfoList.Add(_spriteDict[item.Key]);
                }
                else
                {
                    spriteInfoList.Add(null);
                }
                itemNumList.Add(item.Value);
            }
            _baseController.UpdateRewardItems(spriteInfoList, itemNumList);

            var userGuideConfData = UserGuideUITask.QueryUserGuide(UserGuideUITask.GetLocationByUITaskName(typeof(PveInstanceLevelsBoxRewardUITask).Name));
            // When a guide step is set to trigger on this UI loading, it is launched with
            // callbacks that block and unblock UI input. A cleanup that pauses the guide task is
            // then queued for the next OnUserGuideEnd.
            if (null != userGuideConfData && userGuideConfData.IsActivateByUILoading)
            {
                UserGuideUITask.LaunchUserGuide(userGuideConfData, null,
                    delegate()
                    {
                        BlockUIInput();
                    },
                    delegate()
                    {
                        UnblockUIInput();
                    });
                eventOnUserGuideEnd += delegate
                {
                    UITaskManager.Instance.PauseUITask(typeof(UserGuideUITask).Name);
                };
            }
        }

        protected override bool IsNeedReloadDynamicRes()
        {
            return true;
        }

        protected override bool IsNeedUpdateDynamicDataCache()
        {
            return true;
        }

        /// <summary>
        /// Typed view over the base _uiCtrl field. The getter yields null when _uiCtrl is empty or
        /// holds another controller type, so the null test in OnLoadResComplete also catches the
        /// first load.
        /// </summary>
        private PveInstanceLevelsBoxRewardUIController _baseController
        {
            get
            {
                return _uiCtrl as PveInstanceLevelsBoxRewardUIController;
            }
            set
            {
                _uiCtrl = value;
            }
        }

        private void OnCloseButtonClick()
        {
            // Clicks are ignored while input is blocked, for instance during a guide step or while
            // a claim request is pending.
            if (_blockUIInput)
            {
                return;
            }

            PMCommonUtility.PlaySoundWithID("CancelButton");
            OnUserGuideEnd();
            Pause();
        }

        private void OnConfirmButtonClick()
        {
            if (_blockUIInput)
            {
                return;
            }

            PMCommonUtility.PlaySoundWithID("CommonButton");
            OnUserGuideEnd();
            Pause();
        }
        
        /// <summary>
        /// Input is blocked before the request is sent, so repeated taps cannot send a second
        /// claim; the stop handler unblocks it whatever the outcome.
        /// </summary>
        private void OnGetButtonClick(PveInstanceLevelsBoxRewardUIController sender)
        {
            if (_blockUIInput)
            {
                return;
            }

            PMCommonUtility.PlaySoundWithID("CommonButton");
            OnUserGuideEnd();
            BlockUIInput();

            int _Difficulty = 0;
            // Maps the difficulty string to the enum value the request expects. For example,
            // "Hard" sends (int)InstanceDifficult_Hard, and any string other than the three listed
            // leaves 0.
            switch (_difficulty)
            {
                case "Easy":
                    _Difficulty = (int)InstanceDifficultType.InstanceDifficult_Easy;
                    break;
                case "Hard":
                    _Difficulty = (int)InstanceDifficultType.InstanceDifficult_Hard;
                    break;
                case "Hell":
                    _Difficulty = (int)InstanceDifficultType.InstanceDifficult_Hell;
                    break;
                default:
                    break;
            }
            
            var instanceChestRewardReqTask = new InstanceChestRewardReqNetTask(_pveInstanceId, _Difficulty, _boxIndex);
            instanceChestRewardReqTask.onStop += delegate(Task task)
            {
                UnblockUIInput();
                var returnTask = task as InstanceChestRewardReqNetTask;
                if (returnTask.isSuccess)
                {
                    Pause();
                    
                    // The cached state is changed locally, so the instance data and the list entry
                    // show the box as got right away.
                    var instanceInfo = GameClient.instance.playerContext.GetInstanceInfoById(_pveInstanceId);
                    var difficultInfo = instanceInfo.GetDifficultInfo(_difficulty);

                    // boxState is indexed directly by _boxIndex, so the index must lie within that
                    // difficulty's box array.
                    difficultInfo.boxState[_boxIndex] = (byte)BoxState.BoxState_Got;
                    _boxController.SetBoxState((byte)BoxState.BoxState_Got);

                    UITaskManager.Instance.StartUITask<GetItemUITask>(typeof(GetItemUITask).Name, delegate(GetItemUITask getItemTask)
                    {
                        getItemTask.SetupForStart(returnTask.Msg.ItemList);
                    });
                }
                else if (returnTask.isRelogin)
                {
                    // A failure flagged for relogin shows the relogin tip. Any other failure,
                    // including a reply whose result code is not success, shows the generic
                    // network-failure tip.
                    TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFailRelogin", string.Empty).Value, (int)TipsBoxTask.TipsLayerRoleType.NetworkTaskFail);
                }
                else
                {
                    TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFail", string.Empty).Value, (int)TipsBoxTask.TipsLayerRoleType.NetworkTaskFail);
                }
            };

            instanceChestRewardReqTask.Start();

        }

        /// <summary>
        /// Runs any queued cleanup once, which pauses the previous guide task. It then looks for a
        /// guide step triggered by a UI click and, if one exists, launches it and queues a new
        /// cleanup the same way loading does.
        /// </summary>
        protected override void OnUserGuideEnd()
        {
            if (eventOnUserGuideEnd != null)
            {
                eventOnUserGuideEnd();
                eventOnUserGuideEnd = null;
            }
            var userGuideConfData = UserGuideUITask.QueryUserGuide(UserGuideUITask.GetLocationByUITaskName(typeof(PveInstanceLevelsBoxRewardUITask).Name));
            if (null != userGuideConfData && userGuideConfData.IsActivateByUIClicked)
            {
                UserGuideUITask.LaunchUserGuide(userGuideConfData, null,
                    delegate()
                    {
                        BlockUIInput();
                    },
                    delegate()
                    {
                        UnblockUIInput();
                    });
                eventOnUserGuideEnd += delegate
                {
                    UITaskManager.Instance.PauseUITask(typeof(UserGuideUITask).Name);
                };
            }
        }
    }

    class InstanceChestRewardReqNetTask : NetworkTransactionTask
    {
        private int _pveInstanceId;
        private int _difficulty;
        private int _boxIndex;

        public InstanceChestRewardReqNetTask(int pveInstanceId, int difficulty, int boxIndex)
            : base(typeof(InstanceChestRewardReqNetTask).Name, 0, 10f, false, null)
        {
            _pveInstanceId = pveInstanceId;
            _difficulty = difficulty;
            _boxIndex = boxIndex;
        }

        protected override void RegisterNetworkEvent()
        {
            base.RegisterNetworkEvent();
            GameClient.instance.playerContext.EventOnInstanceChestRewardAck += OnInstanceChestRewardAck;
        }

        protected override void UnregisterNetworkEvent()
        {
            GameClient.instance.playerContext.EventOnInstanceChestRewardAck -= OnInstanceChestRewardAck;
            base.UnregisterNetworkEvent();
        }

        protected override void StartNetWorking()
        {
            base.StartNetWorking();
            GameClient.instance.playerContext.OnInstanceChestRewardReq(_pveInstanceId, _difficulty, _boxIndex);
        }

        public InstanceChestRewardAck Msg
        {
            get;
            private set;
        }
        void OnInstanceChestRewardAck(InstanceChestRewardAck msg)
        {
            // Success requires the reply's result code to equal RES_SUCCESS. The message is stored
            // and Stop is called either way, so isSuccess is what tells a failed reply apart from
            // a successful one.
            isSuccess = (msg.Result == (int)ResultCode.RES_SUCCESS);
            Msg = msg;
            Stop();
        }

    }
}
