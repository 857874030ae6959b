/*
 * Drives the instance selection screen: it loads the UI layer, builds a sorted instance list with
 * the first-clear drop items of each unlocked instance, and shows them through
 * PveInstanceUIController. On a data refresh, UpdateDynamicDataCacheImpl fills the list and the
 * drop table. CollectAllSpriteForLoadDynamicRes and IsNeedReloadDynamicRes then use the drop icon
 * paths to decide which sprites to load, and UpdateDynamicDataToViewImpl picks the selected entry
 * and may launch a user guide. Clicks move the selection, show a tip for locked entries or open
 * PveInstanceLevelsTask, and a queued guide-end action is fired or discarded along the way.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Quaterex.ProjectM;
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.Config;
using Quaterex.ProjectM.Tasks;
using Quaterex.ProjectM.LogicData;
using Quaterex.ProjectM.Protocol;
using Quaterex.ProjectM.ClientLogicData;
using Quaterex.ProjectM.CommonUtility;

namespace Quaterex.ProjectM.Tasks
{
	/// <summary>
	/// 根据副本信息，生成对应界面（区分普通与高级）
	/// </summary>
	public class PveInstanceTask : UITaskBaseWithLoading
	{
        /// <summary>
        /// Instances in the order GetSortedClientInstanceList gives them; the same indexes are used
        /// for the view items and for the index passed to OnChapterItemClick.
        /// </summary>
        private List<ClientPveInstanceInfo> _pveInstanceList = new List<ClientPveInstanceInfo>();

        /// <summary>
        /// 记录当前选中副本条目的位置
        /// </summary>
        private int? _currentSelectedItemIndex = null;

        /// <summary>
        /// 副本钥匙掉落数据
        /// </summary>
        public class PveInstanceDropItemInfo
        {
            public string ItemName { get; set; }
            public string ItemIconPath { get; set; }
            public bool IsFragment { get; set; }

            public PveInstanceDropItemInfo()
            {

            }
        }

        /// <summary>
        /// Drop items keyed by InstanceId and filled only for unlocked instances, so indexing it
        /// with a locked instance's id would throw KeyNotFoundException.
        /// </summary>
        private Dictionary<int, List<PveInstanceDropItemInfo>> _dropItemInfoDic = new Dictionary<int, List<PveInstanceDropItemInfo>>();

		public PveInstanceTask()
			: base(typeof(PveInstanceTask).Name)
		{

		}

        protected override bool OnResume()
        {
            PMCommonUtility.PlayBackgroundMusicWithID("PVEBattleReadyBG");
            return base.OnResume();
        }

        protected override void StartLoadLayerRes(ScreenLayerDelegate OnLayerLoadFinished)
		{
			SceneManager sceneManager = SceneManager.instance;

            _uiLayer = sceneManager.FindOrCreateLayer("PveInstanceUI", ScreenLayerType.UI, ResourcePathHelper.GetResPath("PveInstanceUI"));
			_uiLayer.events += OnLayerLoadFinished;
		}
        /// <summary>
        /// 每次任务开启时，更新副本掉落数据（界面上的掉落信息）
        /// </summary>
        protected override void UpdateDynamicDataCacheImpl()
        {
            // Both caches are rebuilt from scratch on each call; without clearing, Dictionary.Add
            // below would throw on an id that is already present.
            _pveInstanceList.Clear();
            _dropItemInfoDic.Clear();
            //准备界面显示的数据资源
            GameClient.instance.playerContext.GetSortedClientInstanceList(_pveInstanceList);
            //准备副本掉落信息
            foreach (var pveItem in _pveInstanceList)
            {
                //开启关卡的  才需录入数据
                if (pveItem.IsLock)
                {
                }
                else
                {
                    _dropItemInfoDic.Add(pveItem.InstanceId, new List<PveInstanceDropItemInfo>());
                    List<PveInstanceDropItemInfo> dropItemInfoList = _dropItemInfoDic[pveItem.InstanceId];

                    // The hell difficulty is used when it exists, otherwise the hard one, and the
                    // essence-level rewards are read from whichever is chosen.
                    ClientPveInstanceDifficultInfo clientDifficultInfo = pveItem.DifficultHellInfo != null ? pveItem.DifficultHellInfo : pveItem.DifficultHardInfo;
                    //获取精英关卡，精英关通关第一次奖励掉落
                    List<KeyValuePair<ItemType, int>> bossBonusItemList = new List<KeyValuePair<ItemType, int>>();
                    foreach (var levelItem in clientDifficultInfo.LevelList)
                    {
                        if (levelItem.IsEssenceLevel)
                        {
                            //终极关卡，没有碎片。第一次通关，最多可能掉落两种通行证
                            for (int i = 0; i < 2; i++)
                            {
                                // Exactly the first two entries of BossbonusItemList are taken for
                                // every essence level, so each such level must carry at least two;
                                // with two essence levels the list ends up with four items.
                                KeyValuePair<ItemType, int> item = levelItem.BossbonusItemList[i];

                                bossBonusItemList.Add(item);
                            }
                        }
                    }

                    //生成掉落信息
                    foreach (KeyValuePair<ItemType, int> item in bossBonusItemList)
                    {
                        // isFragment needs a value before the ref call. An item for which
                        // GetDetailFromItemIdAndType returns false gets no entry, so the drop list
                        // can be shorter than bossBonusItemList.
                        string itemName;
                        string itemIconPath;
                        bool isFragment = false;
                        //对通行证 & 碎片做处理
                        if (PlayerContext.GetDetailFromItemIdAndType(item.Key, item.Value, out itemIconPath, out itemName, ref isFragment))
                        {
                            PveInstanceDropItemInfo dropItemInfo = new PveInstanceDropItemInfo();

                            dropItemInfo.ItemIconPath = itemIconPath;
                            dropItemInfo.ItemName = itemName;
                            dropItemInfo.IsFragment = isFragment;

                            dropItemInfoList.Add(dropItemInfo);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 每次更新完动态资源后，再次加载动态资源
        /// </summary>
        /// <param name="spriteDict"></param>
        protected override void CollectAllSpriteForLoadDynamicRes(Dictionary<string, SpriteInfo> spriteDict)
        {
            //准备掉落图片资源
            foreach (var kv in _dropItemInfoDic)
            {
                foreach (PveInstanceDropItemInfo dropItem in kv.Value)
                {
                    // Empty paths are skipped and each path is added only once, since several drop
                    // items can share an icon and Dictionary.Add would throw on a repeated key.
                    if (!string.IsNullOrEmpty(dropItem.ItemIconPath) && !spriteDict.ContainsKey(dropItem.ItemIconPath))
                    {
                        spriteDict.Add(dropItem.ItemIconPath, new SpriteInfo(dropItem.ItemIconPath));
                    }
                }
            }
        }

		protected override void OnLoadResComplete()
		{
			SceneManager sceneManager = SceneManager.instance;
			sceneManager.PushStack(_uiLayer);

			// The controller is looked up and its button handlers attached only on the first load,
			// so later loads reuse it without adding the handlers twice.
			if (_baseController == null)
			{
				PveInstanceUIController[] items = _uiLayer.GetComponentsInChildren<PveInstanceUIController>(true);
				if (items.Length == 0)
					throw new Exception("PveInstanceUIController can not find");
                _baseController = items[0];
                //按钮点击触发
                _baseController.eventOnEnterChapterButtonClick += OnEnterChapterClick;
                _baseController.eventOnMainSceneButtonClick += OnMainSceneButtonClick;
			}

			UpdateDynamicDataToView(string.Empty);
            UnblockUIInput();

            PMCommonUtility.PlayBackgroundMusicWithID("PVEBattleReadyBG");
		}

        //更新动态数据到界面
        protected override void UpdateDynamicDataToViewImpl(string param = "")
        {
            // Scroll views are re-enabled on every refresh because a guide launched further down
            // disables them.
            _baseController.EnableAllScrollView();

            _baseController.UpdatePveInstanceInfo(_pveInstanceList, OnChapterItemClick);

            // Counts the leading unlocked entries. For IsLock values false, false, true, false,
            // the loop stops at 2, so entry 1 becomes the latest unlocked one and the fourth entry
            // is not considered.
            int latestUnlockedIndex = 0;
            for (; latestUnlockedIndex < _pveInstanceList.Count; latestUnlockedIndex++)
            {
                if (_pveInstanceList[latestUnlockedIndex].IsLock)
                {
                    break;
                }
            }
            //进来之后上一次解锁的关卡出现newsign
            _baseController.SetNewSignEffect(latestUnlockedIndex - 1);

            // Only whether this differs from -1 is used: any other value means a newly unlocked
            // instance is waiting to be highlighted.
            int nextUnlockIndex = GameClient.instance.playerContext.ReadNextUnlockInstanceInfo();

            //上次解锁的条目为选中条目
            if (null == _currentSelectedItemIndex || -1 != nextUnlockIndex)
            {
                // Reached on the first display, when nothing is selected yet, or when a new unlock
                // is pending; otherwise the selection made by earlier clicks is kept. It assumes
                // the first entry is unlocked, since index latestUnlockedIndex - 1 is used to read
                // both the list and the drop table.
                _baseController.SetSelectedInstanceItem(latestUnlockedIndex - 1, true);
                _baseController.SetDropItemInfo(_dropItemInfoDic[_pveInstanceList[latestUnlockedIndex - 1].InstanceId], _spriteDict);
                //开启flash效果
                _baseController.StartScrollViewEffect(latestUnlockedIndex - 1, true);
                _currentSelectedItemIndex = latestUnlockedIndex - 1;
                //说明还有数据 防止下次进入此界面再有此效果
                if (-1 != nextUnlockIndex)
                {
                    GameClient.instance.playerContext.DeleteNextUnlockInstanceInfo();
                }
            }

            //Prepare user guide if has
            ConfUserGuideData data = UserGuideUITask.QueryUserGuide(UserGuideUITask.GetLocationByUITaskName(typeof(PveInstanceTask).Name));
            // A guide flagged to start on UI loading disables the scroll views; its callbacks
            // block input while it runs and unblock it afterwards.
            if (null != data && data.IsActivateByUILoading)
            {
                _baseController.DisableAllScrollView();
                UserGuideUITask.LaunchUserGuide(data,
                    null,
                    () =>
                    {
                        BlockUIInput();
                    },
                    () =>
                    {
                        UnblockUIInput();
                    }
                );
                // The queued action pauses UserGuideUITask. OnUserGuideEnd fires and clears it on
                // the next button or item click, while OnPause and OnStop discard it.
                eventOnUserGuideEnd += () =>
                {
                    UITaskManager.Instance.PauseUITask(typeof(UserGuideUITask).Name);
                };
            }


        }

        /// <summary>
        /// Returns true as soon as any drop icon path is missing from _spriteDict, so sprites are
        /// reloaded only when refreshed drop data brings in a new icon.
        /// </summary>
        protected override bool IsNeedReloadDynamicRes()
        {
            //由于更新完动态数据后，需要加载动态数据的动态资源，因此存在强引用
            foreach (var kv in _dropItemInfoDic)
            {
                foreach (PveInstanceDropItemInfo dropItem in kv.Value)
                {
                    if (!string.IsNullOrEmpty(dropItem.ItemIconPath) && !_spriteDict.ContainsKey(dropItem.ItemIconPath))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// 获取关卡数据，需要加载动态资源
        /// </summary>
        /// <returns></returns>
        protected override bool IsNeedUpdateDynamicDataCache()
        {
            return true;
        }

        private void OnEnterChapterClick()
        {
            // Clicks are ignored while input is blocked or while the task is not Running.
            if (_blockUIInput)
                return;

            if (state != TaskState.Running)
                return;

            PMCommonUtility.PlaySoundWithID("CommonButton");

            Debug.Log("OnChapterSpriteClick by ChapterTask");
            _baseController.StopScrollViewEffect();

            // Any queued guide-end action runs before Pause, so UserGuideUITask is paused together
            // with this task.
            OnUserGuideEnd();
            Pause();

            PveInstanceLevelsTask task = UITaskManager.Instance.StartUITask<PveInstanceLevelsTask>(typeof(PveInstanceLevelsTask).Name, (PveInstanceLevelsTask taskTmp) =>
            {
                //检索上次 进入 的关卡
                ClientPveInstanceDifficultInfo difficultInfo;
                ClientPveLevelInfo levelInfo;
                // The levels task receives a level and a difficulty only when both the last
                // unfinished level and its difficulty are found; otherwise only the instance id is
                // passed. This relies on _currentSelectedItemIndex having a value.
                GameClient.instance.playerContext.GetLastUnFinishedLevelInfo(_pveInstanceList[_currentSelectedItemIndex.Value].InstanceId, out difficultInfo, out levelInfo);
                if (null != levelInfo && null != difficultInfo)
                {
                    taskTmp.SetupForStart(_pveInstanceList[_currentSelectedItemIndex.Value].InstanceId, levelInfo.LevelId, difficultInfo.diffcultType.ToString());
                }
                else
                {
                    taskTmp.SetupForStart(_pveInstanceList[_currentSelectedItemIndex.Value].InstanceId, null, null);
                }

            });
        }

        private void OnMainSceneButtonClick()
        {
            if (_blockUIInput)
                return;

            if (state != TaskState.Running)
                return;

            Debug.Log("OnMainSceneButtonSprite by ChapterTask");
            _baseController.StopScrollViewEffect();

            PMCommonUtility.PlaySoundWithID("CancelButton");
            
            OnUserGuideEnd();
            Pause();
            UITaskManager.Instance.StartUITask<MainSceneUITask>(typeof(MainSceneUITask).Name);
        }

        /// <summary>
        /// Handles three cases. A click on the selected entry opens its levels after the
        /// controller's click animation. A click on another unlocked entry moves the selection and
        /// the drop list to it. A click on a locked entry shows its unlock description.
        /// </summary>
        private void OnChapterItemClick(int index)
        {
            if (_blockUIInput)
                return;

            if (state != TaskState.Running)
                return;

            Debug.Log("OnChapterItemClick by ChapterTask");

            PMCommonUtility.PlaySoundWithID("PageButton");

            OnUserGuideEnd();
            //判断是否解锁 未解锁表现
            ClientPveInstanceInfo pveInstanceInfo = _pveInstanceList[index];

            //若当前副本是已经选中副本，直接进入关卡
            if (index == _currentSelectedItemIndex && null != _currentSelectedItemIndex)
            {
                BlockUIInput();
                if (!pveInstanceInfo.IsLock)
                {
                    // Input stays blocked until the controller calls back. That callback unblocks
                    // input, stops the flash, pauses this task and starts the levels task using
                    // the same lookup as OnEnterChapterClick.
                    _baseController.DoEventOnInstanceItemClick(index, () =>
                    {
                        UnblockUIInput();
                        _baseController.StopScrollViewEffect();

                        Pause();

                        PveInstanceLevelsTask task = UITaskManager.Instance.StartUITask<PveInstanceLevelsTask>(typeof(PveInstanceLevelsTask).Name, (PveInstanceLevelsTask taskTmp) =>
                        {
                            //检索上次 进入 的关卡
                            ClientPveInstanceDifficultInfo difficultInfo;
                            ClientPveLevelInfo levelInfo;
                            GameClient.instance.playerContext.GetLastUnFinishedLevelInfo(_pveInstanceList[_currentSelectedItemIndex.Value].InstanceId, out difficultInfo, out levelInfo);
                            if (null != levelInfo && null != difficultInfo)
                            {
                                taskTmp.SetupForStart(_pveInstanceList[_currentSelectedItemIndex.Value].InstanceId, levelInfo.LevelId, difficultInfo.diffcultType.ToString());
                            }
                            else
                            {
                                taskTmp.SetupForStart(_pveInstanceList[_currentSelectedItemIndex.Value].InstanceId, null, null);
                            }

                        });
                    });
                }
            }
            else if (!pveInstanceInfo.IsLock)
            {
                //不是选中条目  且开放 操作选择条目
                if (null != _currentSelectedItemIndex)
                {
                    _baseController.SetSelectedInstanceItem(_currentSelectedItemIndex.Value, false);
                }
                _baseController.SetSelectedInstanceItem(index, true);
                _baseController.SetDropItemInfo(_dropItemInfoDic[_pveInstanceList[index].InstanceId], _spriteDict);

                // Storing the index lets a second click on the same entry take the enter branch
                // above.
                _currentSelectedItemIndex = index;
            }
            else
            {
            }
            //点击时弹出未解锁的界面提示
            if (pveInstanceInfo.IsLock)
            {
                TipsBoxTask.Show(pveInstanceInfo.ConfPveInstanceInfo.UnlockDescribe, 2);
            }


        }

        /// <summary>
        /// Fires and clears any queued end action, which pauses UserGuideUITask. It then launches
        /// this screen's guide if that guide is flagged to start on a UI click, and queues a new
        /// end action for it.
        /// </summary>
        protected override void OnUserGuideEnd()
        {
            if (null != eventOnUserGuideEnd)
            {
                eventOnUserGuideEnd();
                eventOnUserGuideEnd = null;
            }

            //Prepare user guide if has
            ConfUserGuideData data = UserGuideUITask.QueryUserGuide(UserGuideUITask.GetLocationByUITaskName(typeof(PveInstanceTask).Name));
            if (null != data && data.IsActivateByUIClicked)
            {
                UserGuideUITask.LaunchUserGuide(data,
                    null,
                    () =>
                    {
                        BlockUIInput();
                    },
                    () =>
                    {
                        UnblockUIInput();
                    }
                );
                eventOnUserGuideEnd += () =>
                {
                    UITaskManager.Instance.PauseUITask(typeof(UserGuideUITask).Name);
                };
            }
        }

        /// <summary>
        /// Typed view of the base _uiCtrl field; the getter returns null while _uiCtrl is empty or
        /// holds a different controller type.
        /// </summary>
        private PveInstanceUIController _baseController
        {
            get
            {
                return _uiCtrl as PveInstanceUIController;
            }
            set
            {
                _uiCtrl = value;
            }
        }
        private event Action eventOnUserGuideEnd;
        /// <summary>
        /// Discarding queued end actions on pause and stop keeps a stale action from pausing
        /// UserGuideUITask after this screen has left.
        /// </summary>
        protected override void OnPause()
        {
            eventOnUserGuideEnd = null;
            base.OnPause();
        }
        protected override void OnStop()
        {
            eventOnUserGuideEnd = null;
            base.OnStop();
        }



    }
}
