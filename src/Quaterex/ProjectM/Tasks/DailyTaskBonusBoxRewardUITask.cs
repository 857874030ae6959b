/*
 * Shows the reward popup for one daily task bonus box, using the PVE instance levels box reward
 * prefab and controller. SetupForStart stores the box index, the required task count and the box
 * state that the later steps read. The data cache step turns the box's configured rewards into
 * icon/count pairs. The sprite step queues each distinct icon, and on load completion the layer is
 * pushed and the controller is found, wired up and filled. The Get button blocks input and sends
 * the claim request. On success the popup closes and GetItemUITask opens with the dropped items;
 * on failure a tip box is shown.
 */
using Quaterex.ProjectM.CommonUtility;
using Quaterex.ProjectM.Config;
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.LogicData;
using Quaterex.ProjectM.Protocol;
using System.Collections.Generic;
using System;

namespace Quaterex.ProjectM.Tasks
{
    class DailyTaskBonusBoxRewardUITask : UITaskBase
    {
        #region Properties
        /// <summary>
        /// Wraps the base _uiCtrl field. It reads as null while no controller is set or when the
        /// stored controller is of another type.
        /// </summary>
        PveInstanceLevelsBoxRewardUIController _baseController
        {
            get { return _uiCtrl as PveInstanceLevelsBoxRewardUIController; }
            set { _uiCtrl = value; }
        }
        #endregion Properties

        #region Defines
        #endregion Defines

        #region Methods
        public DailyTaskBonusBoxRewardUITask() : base(typeof(DailyTaskBonusBoxRewardUITask).Name) { }


        /// <summary>
        /// Call this before starting the task. The config lookup and the view update both read
        /// _boxIndex, and boxState is passed on to the controller unchanged.
        /// </summary>
        public void SetupForStart(int boxIndex, byte boxState)
        {
            _boxIndex = boxIndex;
            _needTasksNum = LogicData.LogicDataHelper.ConfigDataLoader.GetDailyTaskBonusBox(_boxIndex).AchieveNum;
            _boxState = boxState;
        }
        #endregion Methods


        #region Overrides

        protected override void StartLoadLayerRes(ScreenLayerDelegate OnLayerLoadFinished)
        {
            SceneManager sceneManager = SceneManager.instance;
            _uiLayer = sceneManager.FindOrCreateLayer
            (
                "PveInstanceLevelsBoxRewardPrefab",
                ScreenLayerType.UI,
                new string[]
                {
                    ResourcePathHelper.GetResPath("PveInstanceLevelsBoxRewardPrefab"),
                }
            );
            _uiLayer.events += OnLayerLoadFinished;
        }

        protected override void UpdateDynamicDataCacheImpl()
        {
            ConfDailyTaskBonusBox confDailyTaskBonusBox = LogicData.LogicDataHelper.ConfigDataLoader.GetDailyTaskBonusBox(_boxIndex);

            // The list is cleared first, so each run rebuilds the entries from the config.
            _rewardItemList.Clear();
            foreach (DailyTaskBonusBoxReward reward in confDailyTaskBonusBox.Reward)
            {
                string icon = null;
                string name = null;
                bool isShowPointMaxLevel = false;

                // Only the icon is kept with reward.Num; the name and the max-level flag are not
                // used. The icon may come back null or empty, and the sprite and view steps allow
                // for that.
                PlayerContext.GetDetailFromItemIdAndType(reward.Type, reward.Id, out icon, out name, ref isShowPointMaxLevel);

                _rewardItemList.Add(new KeyValuePair<string, uint>(icon, reward.Num));
            }
        }

        protected override void CollectAllSpriteForLoadDynamicRes(Dictionary<string, SpriteInfo> spriteDict)
        {
            foreach (var item in _rewardItemList)
            {
                // Empty keys are skipped, and a key already present is not added again. For
                // example, two rewards with the same icon share one SpriteInfo, so Dictionary.Add
                // never sees a duplicate key.
                if (!string.IsNullOrEmpty(item.Key) && !spriteDict.ContainsKey(item.Key))
                {
                    spriteDict.Add(item.Key, new SpriteInfo(item.Key));
                }
            }
        }

        protected override void OnLoadResComplete()
        {
            Debug.Log("PveInstanceLevelsBoxRewardUITask::OnLoadResComplete");

            SceneManager sceneManager = SceneManager.instance;
            sceneManager.PushStack(_uiLayer);

            // The controller lookup and the handler subscriptions run only while no controller is
            // set. A later reload reuses the controller, so each button handler is attached once.
            if (null == _baseController)
            {
                // Passing true includes inactive children. If the prefab has no such controller,
                // loading fails with an exception.
                PveInstanceLevelsBoxRewardUIController[] baseControllers = _uiLayer.GetComponentsInChildren<PveInstanceLevelsBoxRewardUIController>(true);
                if (baseControllers.Length == 0)
                {
                    throw new Exception("PveInstanceLevelsBoxRewardUIController can not find");
                }
                _baseController = baseControllers[0];

                _baseController.eventOnCloseButtonClick += OnCloseButtonClick;
                _baseController.eventOnConfirmButtonClick += OnConfirmButtonClick;
                _baseController.eventOnGetButtonClick += OnGetButtonClick;
            }

            UpdateDynamicDataToView();
            UnblockUIInput();
        }

        protected override void UpdateDynamicDataToViewImpl(string param = "")
        {
            _baseController.SetBaseInfo(_boxIndex, _boxState, PveInstanceLevelsBoxRewardUIController.BoxRewardUIType.DailyTaskBonusBox);
            _baseController.SetNeedNum(_needTasksNum);

            List<SpriteInfo> rewardIcons = new List<SpriteInfo>();
            List<uint> rewardNums = new List<uint>();

            foreach (var item in _rewardItemList)
            {
                // An entry without an icon gets null so the two lists stay index-aligned. For
                // example, three rewards where the second has no icon give [s1, null, s3] and
                // three counts.
                if (!string.IsNullOrEmpty(item.Key))
                {
                    // Indexes _spriteDict directly, so any non-empty icon key must already have a
                    // loaded sprite there.
                    rewardIcons.Add(_spriteDict[item.Key]);
                }
                else
                {
                    rewardIcons.Add(null);
                }
                rewardNums.Add(item.Value);
            }
            _baseController.UpdateRewardItems(rewardIcons, rewardNums);

        }

        /// <summary>
        /// Both checks return true, so every start rebuilds the reward list and reloads its
        /// sprites.
        /// </summary>
        protected override bool IsNeedReloadDynamicRes()
        {
            return true;
        }

        protected override bool IsNeedUpdateDynamicDataCache()
        {
            return true;
        }
        #endregion Overrides

        #region Event Handlers

        void OnCloseButtonClick()
        {
            // All three button handlers ignore clicks while input is blocked, for example while a
            // claim request is pending.
            if (_blockUIInput)
            {
                return;
            }
            PMCommonUtility.PlaySoundWithID("CancelButton");
            Stop();
        }

        void OnConfirmButtonClick()
        {
            if (_blockUIInput)
            {
                return;
            }
            PMCommonUtility.PlaySoundWithID("CommonButton");
            Stop();
        }

        void OnGetButtonClick(PveInstanceLevelsBoxRewardUIController sender)
        {
            if (_blockUIInput)
            {
                return;
            }
            PMCommonUtility.PlaySoundWithID("CommonButton");

            // Input is blocked before the request is sent so repeated Get clicks cannot start a
            // second request. The onStop callback unblocks input whatever the outcome.
            BlockUIInput();

            DailyTaskBonusBoxRewardReqNetTask task = new DailyTaskBonusBoxRewardReqNetTask(_boxIndex);
            task.onStop += (Task finishedTask) =>
            {
                UnblockUIInput();
                DailyTaskBonusBoxRewardReqNetTask returnTask = finishedTask as DailyTaskBonusBoxRewardReqNetTask;
                if (returnTask.isSuccess)
                {
                    // This popup is stopped first, then GetItemUITask starts and is set up with
                    // the drop items from the stored ack.
                    Stop();

                    UITaskManager.Instance.StartUITask<GetItemUITask>(typeof(GetItemUITask).Name, delegate (GetItemUITask getitemTask)
                    {
                        getitemTask.SetupForStart(returnTask.Msg.DropItem);
                    });
                }
                else if (returnTask.isRelogin)
                {
                    TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFailRelogin", string.Empty).Value, (int)TipsBoxTask.AutomatismType.Force_Close);
                }
                else
                {
                    TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFail", string.Empty).Value, (int)TipsBoxTask.AutomatismType.Force_Close);
                }
            };
            task.Start();

            return;
        }
        #endregion Event Handlers

        int _boxIndex;
        int _needTasksNum;
        byte _boxState;
        List<KeyValuePair<string, uint>> _rewardItemList = new List<KeyValuePair<string, uint>>();
    }
}
