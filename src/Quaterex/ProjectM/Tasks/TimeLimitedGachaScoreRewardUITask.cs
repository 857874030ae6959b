/*
 * Shows the reward box for one score tier of a limited-time gacha, reusing the PVE level box
 * reward prefab, and lets the player claim it. SetupForStart takes the tier index and the box item
 * that opened the dialog. The cache step turns that tier's box config into atlas/count pairs, the
 * sprite step collects their atlases, and the view step hands both lists to the controller.
 * Claiming runs TimeLimitedScoreRewardReqNetTask, which marks the tier taken in the player context
 * on a zero result; on success this task stops, the box item is updated and a GetItemUITask shows
 * the items.
 */
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.CommonUtility;
using Quaterex.ProjectM.LogicData;
using Quaterex.ProjectM.Protocol;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Quaterex.ProjectM.Tasks
{
    class TimeLimitedGachaScoreRewardUITask : UITaskBase
    {
        private PveInstanceLevelsBoxRewardUIController _baseController
        {
            get { return _uiCtrl as PveInstanceLevelsBoxRewardUIController; }
            set { _uiCtrl = value; }
        }

        private int _boxIndex;
        private int _needScoresNum;
        /// <summary>
        /// Passed through unchanged to SetBaseInfo.
        /// </summary>
        private byte _boxState;
        /// <summary>
        /// Box item that opened the dialog; its state is updated after a successful claim.
        /// </summary>
        private PveInstanceLevelsBoxItemController _boxController;
        private List<KeyValuePair<string, uint>> _rewardItemList = new List<KeyValuePair<string, uint>>();
        public TimeLimitedGachaScoreRewardUITask()
            : base(typeof(TimeLimitedGachaScoreRewardUITask).Name)
        {

        }

        /// <summary>
        /// boxIndex must be a valid index into the player's score reward list, which is read here
        /// for the required score and again in the cache step.
        /// </summary>
        public void SetupForStart(int boxIndex, byte boxState, PveInstanceLevelsBoxItemController boxController)
        {
            _boxIndex = boxIndex;
            _needScoresNum = GameClient.instance.playerContext.TimeLimitedGachaScoreRewardList[boxIndex].Score;
            _boxState = boxState;
            _boxController = boxController;
        }


        protected override void StartLoadLayerRes(ScreenLayerDelegate OnLayerLoadFinished)
        {
            SceneManager sceneManager = SceneManager.instance;

            _uiLayer = sceneManager.FindOrCreateLayer(
                "PveInstanceLevelsBoxRewardPrefab",
                ScreenLayerType.UI,
                ResourcePathHelper.GetResPath("PveInstanceLevelsBoxRewardPrefab"));
            _uiLayer.events += OnLayerLoadFinished;
        }

        /// <summary>
        /// Builds one (atlas, count) pair for each item in the box's config. The list is
        /// cleared first, so each refresh of the cache rebuilds the items.
        /// </summary>
        protected override void UpdateDynamicDataCacheImpl()
        {
            _rewardItemList.Clear();
            TimeLimitedGachaInfoAck.ScoreReward scoreReward = GameClient.instance.playerContext.TimeLimitedGachaScoreRewardList[_boxIndex];
            Config.ConfStaticBox boxConfig = LogicDataHelper.ConfigDataLoader.GetStaticBoxInfo(scoreReward.BoxId);
            foreach (Config.StaticBoxContent currConfig in boxConfig.Content)
            {
                string atlas = null, spName = null;
                bool isFragment = false;
                PlayerContext.GetDetailFromItemIdAndType(currConfig.Type, currConfig.Id, out atlas, out spName, ref isFragment);
                // Items whose atlas comes back null are still added, so each entry stays at the
                // same position as its config line and count.
                _rewardItemList.Add(new KeyValuePair<string, uint>(atlas, currConfig.Num));
            }

        }

        protected override void CollectAllSpriteForLoadDynamicRes(Dictionary<string, SpriteInfo> spriteDict)
        {
            foreach (var item in _rewardItemList)
            {
				// Null or empty atlases are skipped, and an atlas is added only once however many
				// items use it.
				if (!string.IsNullOrEmpty(item.Key)) 
				{
					if (!spriteDict.ContainsKey(item.Key))
					{
						spriteDict.Add(item.Key, new SpriteInfo(item.Key));
					}
				}
            }
        }

        protected override void OnLoadResComplete()
        {
            Debug.Log("PveInstanceLevelsBoxRewardUITask::OnLoadResComplete");

            SceneManager sceneManager = SceneManager.instance;

            sceneManager.PushStack(_uiLayer);

            // The controller lookup and event wiring happen only on the first load; later starts
            // reuse them.
            if (_baseController == null)
            {
                PveInstanceLevelsBoxRewardUIController[] ctrls = _uiLayer.GetComponentsInChildren<PveInstanceLevelsBoxRewardUIController>(true);
                if (ctrls.Length == 0)
                {
                    throw new System.Exception("PveInstanceLevelsBoxRewardUIController can not find");
                }
                _baseController = ctrls[0];
                _baseController.eventOnCloseButtonClick += OnCloseButtonClick;
                _baseController.eventOnConfirmButtonClick += OnConfirmButtonClick;
                _baseController.eventOnGetButtonClick += OnGetButtonClick;
            }

            UpdateDynamicDataToView();
            UnblockUIInput();
        }

        protected override void UpdateDynamicDataToViewImpl(string param = "")
        {
            _baseController.SetBaseInfo(_boxIndex, _boxState, PveInstanceLevelsBoxRewardUIController.BoxRewardUIType.TimeLimitedGachaRewardBox);
            _baseController.SetNeedNum(_needScoresNum);

            // Two parallel lists: entry i of each describes config item i, with a null sprite
            // where no atlas was found. Every non-empty key must already be in the sprite
            // dictionary from CollectAllSpriteForLoadDynamicRes, otherwise the lookup throws.
            List<SpriteInfo> SpriteInfos = new List<SpriteInfo>();
            List<uint> nums = new List<uint>();
            foreach (var item in _rewardItemList)
            {
				if (!string.IsNullOrEmpty(item.Key)) 
				{
					SpriteInfos.Add(_spriteDict[item.Key]);
				}
				else
				{
					SpriteInfos.Add(null);
				}
                nums.Add(item.Value);
            }
            _baseController.UpdateRewardItems(SpriteInfos, nums);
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
        /// Close and confirm both only stop the task; they differ in the sound played.
        /// </summary>
        private void OnCloseButtonClick()
        {
            if (_blockUIInput)
                return;

            PMCommonUtility.PlaySoundWithID("CancelButton");
            Stop();
        }

        private void OnConfirmButtonClick()
        {
            if (_blockUIInput)
                return;
            PMCommonUtility.PlaySoundWithID("CommonButton");
            Stop();
        }

        private void OnGetButtonClick(PveInstanceLevelsBoxRewardUIController sender)
        {
            if (_blockUIInput)
                return;

            PMCommonUtility.PlaySoundWithID("CommonButton");

            // Input stays blocked until the request task stops, so repeated clicks cannot send a
            // second request.
            BlockUIInput();
            TimeLimitedScoreRewardReqNetTask task = new TimeLimitedScoreRewardReqNetTask();
            // The index comes from the controller that raised the event, not from _boxIndex.
            task.BoxIndex = sender.BoxIndex;
            task.onStop += delegate(Task t)
            {
                UnblockUIInput();

                TimeLimitedScoreRewardReqNetTask returnTask = t as TimeLimitedScoreRewardReqNetTask;
                // On success this task stops, the box item is set to state 2, and the item popup
                // starts with the ack's item list.
                if (returnTask.isSuccess)
                {
                    Stop();
                    _boxController.SetBoxState(2);
                    UITaskManager.Instance.StartUITask<GetItemUITask>(typeof(GetItemUITask).Name, delegate(GetItemUITask getitemTask)
                    {
                        getitemTask.SetupForStart(returnTask.Msg.ItemList);
                    });
                    
                }
                else if (returnTask.isRelogin)
                {
                    // Failures show a localized tip for two seconds and leave the dialog open.
                    TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFailRelogin", string.Empty).Value, 2);
                }
                else
                {
                    TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFail", string.Empty).Value, 2);
                }
            };
            task.Start();
        }

    }

    /// <summary>
    /// Sends one claim request for BoxIndex and stops when the matching ack arrives, which runs the
    /// onStop handlers of the caller.
    /// </summary>
    internal class TimeLimitedScoreRewardReqNetTask : NetworkTransactionTask
    {
        public int BoxIndex { get; set; }
        public TimeLimitedScoreRewardAck Msg { get; private set; }

        public TimeLimitedScoreRewardReqNetTask()
            : base(typeof(TimeLimitedScoreRewardReqNetTask).Name)
        {
        }

        protected override void RegisterNetworkEvent()
        {
            base.RegisterNetworkEvent();
            // The ack handler stays attached for the life of the transaction and is detached
            // before the base teardown.
            GameClient.instance.playerContext.EventOnTimeLimitedScoreRewardAck += OnTimeLimitedScoreRewardAck;
        }

        protected override void UnregisterNetworkEvent()
        {
            GameClient.instance.playerContext.EventOnTimeLimitedScoreRewardAck -= OnTimeLimitedScoreRewardAck;
            base.UnregisterNetworkEvent();
        }

        protected override void StartNetWorking()
        {
            base.StartNetWorking();
            GameClient.instance.playerContext.OnTimeLimitedScoreRewardReq(BoxIndex);
        }

        private void OnTimeLimitedScoreRewardAck(TimeLimitedScoreRewardAck _msg)
        {
            Msg = _msg;
            // Only a result of 0 counts as success. Msg is stored either way so callers can read
            // the ack, and Stop runs in both cases.
            if (_msg.Result == 0)
            {
                GameClient.instance.playerContext.TimeLimitedGachaScoreRewardList[BoxIndex].IsTaken = true;
                isSuccess = true;
            }
            Stop();
        }
    }
}
