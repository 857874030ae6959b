/*
 * Drives the treasure-dungeon screen for two activity instances, id 1 for money and id 2 for exp.
 * SetupForStart stores the server ack and return callback, and UpdateDynamicDataCacheImpl joins
 * that ack with config tables into per-activity level lists and a per-level deduplicated drop
 * list. CollectAllSpriteForLoadDynamicRes requests each drop icon, and OnLoadResComplete finds the
 * controller, wires its events once, refreshes the view and selects a default tab. Tab and level
 * handlers then push level, lock and drop data into the controller. The play button pauses this
 * task and starts a PveBattleTask for the selected activity and level.
 */
using System;
using System.Collections.Generic;
using Quaterex.ProjectM.Config;
using Quaterex.ProjectM.CommonUtility;
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.LogicData;
using Quaterex.ProjectM.Protocol;

namespace Quaterex.ProjectM.Tasks
{
    /// <summary>
    /// 创王宝藏副本UI
    /// </summary>
    public class ChuangWangBaoZangUITask : UITaskBase
    {
        /// <summary>
        /// Display data for one distinct drop of a level, filled by
        /// PlayerContext.GetDetailFromItemIdAndType. iconPath is checked for null or empty before
        /// any sprite is requested or shown.
        /// </summary>
        public class DropItemInfo
        {
            public string itemName;
            public string iconPath;
            public bool isFragment;
        }
        /// <summary>
        /// A typed view over the base _uiCtrl. The as-cast yields null until OnLoadResComplete
        /// assigns a controller, which is how that method detects the first load.
        /// </summary>
        private ChuangWangBaoZangBaseUIController _baseController
        {
            get { return _uiCtrl as ChuangWangBaoZangBaseUIController; }
            set { _uiCtrl = value; }
        }
        //ui数据源
        private Quaterex.ProjectM.Protocol.ActiveInstanceInfoAck _msg;
        /// <summary>
        /// Money-activity levels in config order, each paired with the player level needed to
        /// unlock it; the list is rebuilt on every cache update.
        /// </summary>
        private List<KeyValuePair<ConfPveLevelInfo,int>> _moneyInstanceLevelList = new List<KeyValuePair<ConfPveLevelInfo,int>>();               //关卡及解锁等级
        private List<KeyValuePair<ConfPveLevelInfo, int>> _expInstanceLevelList = new List<KeyValuePair<ConfPveLevelInfo, int>>();               //关卡及解锁等级
        private Quaterex.ProjectM.Protocol.ProPVEActiveInstanceInfo _moneyInstanceInfo;
        private Quaterex.ProjectM.Protocol.ProPVEActiveInstanceInfo _expInstanceInfo;
        /// <summary>
        /// Drop lists per level, shared by both activities. A level already present is not rebuilt,
        /// so a level found in both activity lists keeps the entry built by the money loop.
        /// </summary>
        private Dictionary<ConfPveLevelInfo, List<DropItemInfo>> _levelDropItemDict = new Dictionary<ConfPveLevelInfo, List<DropItemInfo>>();

        //其他输入数据
        private System.Action _returnAction = null;

        //中间数据
        private event Action eventOnUserGuideEnd;
        /// <summary>
        /// Set to 1 while the money tab is active and 2 for exp. It stays 0 until a tab click
        /// succeeds, and while it is 0 neither challenge-count check in OnPlayButtonClick applies.
        /// </summary>
        private int _currActiveInstanceId;

        public ChuangWangBaoZangUITask()
            : base(typeof(ChuangWangBaoZangUITask).Name)
        {
        }

        #region 供外部调用的函数
        protected override void OnPause()
        {
            // Dropping pending guide-end handlers on pause and stop keeps a handler added during
            // this showing from running after the screen is left.
            eventOnUserGuideEnd = null;
            base.OnPause();
        }

        protected override void OnStop()
        {
            eventOnUserGuideEnd = null;
            base.OnStop();
        }

        /// <summary>
        /// 开始使用这个UITask的函数
        /// </summary>
        /// <param name="msg">公共活动信息应答</param>
        /// <param name="returnAction">返回点击的回掉</param>
        public void SetupForStart(Quaterex.ProjectM.Protocol.ActiveInstanceInfoAck msg, System.Action returnAction = null)
        {
            // _msg must be set before UpdateDynamicDataCacheImpl runs, since that method reads
            // _msg.InstanceInfo directly.
            _msg = msg;
            _returnAction = returnAction;
        }
        #endregion

        #region 重载基类虚函数
        //开始加载资源文件
        // 调用回掉函数OnLoadResComplete或者OnLoadResFailed
        protected override void StartLoadLayerRes(ScreenLayerDelegate OnLayerLoadFinished)
        {
            var sceneMgr = SceneManager.instance;
            // The layer name and the resource key are the same string. The finish callback is
            // attached to the layer's events rather than called here, so the layer reports
            // completion.
            _uiLayer = sceneMgr.FindOrCreateLayer
                (
                "ChuangWangBaoZangUIPrefab",
                ScreenLayerType.UI,
                Core.ResourcePathHelper.GetResPath("ChuangWangBaoZangUIPrefab")
                );
            _uiLayer.events += OnLayerLoadFinished;
        }

        #region 更新成员变量_levelDropItemDict
        //从数据中心，逻辑数据表中，更新信息
        protected override void UpdateDynamicDataCacheImpl()
        {
            // Everything is cleared first, so repeated updates rebuild from scratch instead of
            // appending to old entries.
            _expInstanceLevelList.Clear();
            _moneyInstanceLevelList.Clear();
            _levelDropItemDict.Clear();
            _moneyInstanceInfo = null;
            _expInstanceInfo = null;

            // List.Find returns null when no entry matches, so the ack is expected to carry
            // entries for ids 1 and 2; later code reads IsOpen on both.
            _moneyInstanceInfo = _msg.InstanceInfo.Find(
                (ProPVEActiveInstanceInfo elem) => 
                {
                    return elem.ActiveInstanceId == 1; 
                } );
            _expInstanceInfo = _msg.InstanceInfo.Find(
                (ProPVEActiveInstanceInfo elem) =>
                {
                    return elem.ActiveInstanceId == 2;
                });

            //拿到金币副本活动
            var monenyInstance = LogicDataHelper.ConfigDataLoader.GetActiveInstanceInfo(1);
            // SortLevelList order is kept, and that is the order SetPveLevels later receives.
            foreach (var elem in monenyInstance.SortLevelList)
            {
                var v = LogicDataHelper.ConfigDataLoader.GetPveLevelInfo(elem.LevelId);
                _moneyInstanceLevelList.Add( new KeyValuePair<ConfPveLevelInfo, int>(v, elem.UnlockPlayerLevel));
            }

            //拿到经验副本活动
            var expInstance = LogicDataHelper.ConfigDataLoader.GetActiveInstanceInfo(2);
            foreach (var elem in expInstance.SortLevelList)
            {
                var v = LogicDataHelper.ConfigDataLoader.GetPveLevelInfo(elem.LevelId);
                _expInstanceLevelList.Add(new KeyValuePair<ConfPveLevelInfo, int>(v, elem.UnlockPlayerLevel));
            }

            #region 更新金币关卡的掉落信息
            //对关卡掉落信息进行过滤，相同的掉落去掉
            foreach (var level in _moneyInstanceLevelList)
            {
                // KeyValuePair compares by type and id, so an item listed several times, or in
                // both the normal and boss lists, collapses to one entry. For example, normal
                // (A,5),(A,5) plus boss (A,5),(B,7) yield two DropItemInfo. HashSet enumeration
                // order is unspecified, so the displayed drop order is not tied to config order.
                var TreeSet = new HashSet<KeyValuePair<ItemType, int>>();

                var levelInfo = level.Key;
                foreach (var itemList in levelInfo.ItemDropList)
                {
                    TreeSet.Add(new KeyValuePair<ItemType, int>(itemList.Type, itemList.Id));
                }
                foreach (var itemList in levelInfo.BossItemDropList)
                {
                    TreeSet.Add(new KeyValuePair<ItemType, int>(itemList.Type, itemList.Id));
                }

                //如果没有这个关卡，那么把他加进去
                if (!_levelDropItemDict.ContainsKey(level.Key))
                {
                    _levelDropItemDict.Add(level.Key, new List<DropItemInfo>());

                    //根据去除相同物品后的Dic获取物品信息
                    foreach (var dropItem in TreeSet)
                    {
                        DropItemInfo dropItemInfo = new DropItemInfo();
                        // Icon path, name and fragment flag are written straight into the new
                        // object's fields through the out and ref arguments.
                        PlayerContext.GetDetailFromItemIdAndType(dropItem.Key, dropItem.Value,out dropItemInfo.iconPath,out dropItemInfo.itemName,ref dropItemInfo.isFragment);
                        _levelDropItemDict[level.Key].Add(dropItemInfo);
                    }
                }
            }
            #endregion

            #region 更新经验关卡的掉落信息
            //对关卡掉落信息进行过滤，相同的掉落去掉
            foreach (var level in _expInstanceLevelList)
            {
                // Uses the same dedup and fill as the money levels; levels already added by the
                // money loop are skipped.
                var TreeSet = new HashSet<KeyValuePair<ItemType, int>>();

                var levelInfo = level.Key;
                foreach (var itemList in levelInfo.ItemDropList)
                {
                    TreeSet.Add(new KeyValuePair<ItemType, int>(itemList.Type, itemList.Id));
                }
                foreach (var itemList in levelInfo.BossItemDropList)
                {
                    TreeSet.Add(new KeyValuePair<ItemType, int>(itemList.Type, itemList.Id));
                }

                //如果没有这个关卡，那么把他加进去
                if (!_levelDropItemDict.ContainsKey(level.Key))
                {
                    _levelDropItemDict.Add(level.Key, new List<DropItemInfo>());

                    //根据去除相同物品后的Dic获取物品信息
                    foreach (var dropItem in TreeSet)
                    {
                        DropItemInfo dropItemInfo = new DropItemInfo();
                        PlayerContext.GetDetailFromItemIdAndType(dropItem.Key, dropItem.Value, out dropItemInfo.iconPath, out dropItemInfo.itemName, ref dropItemInfo.isFragment);
                        _levelDropItemDict[level.Key].Add(dropItemInfo);
                    }
                }
            }
            #endregion
        }
        #endregion

        #region 收集图片资源
        protected override void CollectAllSpriteForLoadDynamicRes(Dictionary<string, SpriteInfo> spriteDict)
        {
            // Each non-empty icon path is requested once, even when several levels drop the same
            // item, because the key is checked before adding.
            foreach (var levelReward in _levelDropItemDict)
            {
                foreach (var reward in levelReward.Value)
                {
                    if(!string.IsNullOrEmpty(reward.iconPath) && !spriteDict.ContainsKey(reward.iconPath))
                    {
                        spriteDict.Add(reward.iconPath,new SpriteInfo(reward.iconPath));
                    }
                }
            }
        }
        #endregion

        //资源加载完毕, 这个时候xml数据缓存完毕, 动态数据缓存完毕, 界面可以弹出
        //第一次显示的动态数据由OnShowUI管理, 动态资源由OnLoadResComplete管理
        protected override void OnLoadResComplete()
        {
            Debug.Log("ChuangWangBaoZangUITask::OnLoadResComplete");

            var sceneMgr = SceneManager.instance;
            // The layer is pushed on every load completion. The controller lookup and event wiring
            // below run only while no controller is cached, so handlers are not subscribed twice
            // on a later showing.
            sceneMgr.PushStack(_uiLayer);

            if (_baseController == null)
            {
                var controllers = _uiLayer.GetComponentsInChildren<ChuangWangBaoZangBaseUIController>(true);
                // The search includes inactive children. If none is found, the exception stops the
                // rest of the setup.
                if (controllers.Length == 0) //注意退出副本的时候，要把UILayer关闭
                {
                    throw new Exception("ChuangWangBaoZangBaseUIController can not find");
                }

                _baseController = controllers[0];

                //注册事件
                _baseController.eventOnMainUIButtonClick += this.OnUIMainUIButtonClick;
                _baseController.eventOnPlayButtonClick += this.OnPlayButtonClick;

                _baseController.eventOnPveEventTabClick += this.OnPveEventTabClick;
                _baseController.eventOnPveMoneyTabClick += this.OnPveMoneyTabClick;

                _baseController.eventOnReturnButtonClick += this.OnReturnButtonClick;

                _baseController.RegPveLevelItemClickEvent(this.OnPveLevelItemClick);
            }

            //刷新界面
            UpdateDynamicDataToView();
            // Input is unblocked before the default selection because every tab and level handler
            // returns early while _blockUIInput is set.
            UnblockUIInput();

            //设置初始状态
            SetDefaultSelectedState();
            SetDefaultSelectedState();
        }


        /// <summary>
        /// When true, the tab, level, play and return handlers call OnUserGuideEnd first.
        /// SetDefaultSelectedState clears it around its simulated clicks so that those clicks do
        /// not end the guide.
        /// </summary>
        private bool _isTriggerUserGuideEndOnClick = true;

        //设置一开始的选中关卡
        private void SetDefaultSelectedState()
        {
            //默认的点击不算做新用户引导
            _isTriggerUserGuideEndOnClick = false;

            //优先黄金副本选中
            if (_moneyInstanceInfo.IsOpen)
            {
                // The money tab wins when both activities are open. When neither is open, no tab
                // is selected and _currActiveInstanceId keeps its previous value.
                OnPveMoneyTabClick();
            }
            //如果黄金副本未开启，经验副本开启，选中经验副本
            else if (_expInstanceInfo.IsOpen)
            {
                OnPveEventTabClick();
            }

            _isTriggerUserGuideEndOnClick = true;
        }

        //设置金币副本信息
        private void UpdateMoneyInstanceInfo()
        {
            //如果活动关闭，则不刷新信息
            if(!_moneyInstanceInfo.IsOpen)
            {
                return;
            }

            // Three parallel lists hold one entry per level at the same index and are handed to
            // SetPveLevels together.
            List<ConfPveLevelInfo> levelList = new List<ConfPveLevelInfo>();
            List<bool> isLockedList = new List<bool>();
            List<int> openInstanceLevelList = new List<int>();

            //获取本地数据的关卡信息
            foreach (var level in _moneyInstanceLevelList)
            {
                levelList.Add(level.Key);
                // A level is locked when its unlock level is greater than bjLevel. With bjLevel
                // 25, an unlock level of 30 is locked and an unlock level of 25 is open.
                isLockedList.Add((level.Value > GameClient.instance.playerContext.bjLevel));
                openInstanceLevelList.Add(level.Value);
            }

            //先把基本的信息传递进去，
            _baseController.SetPveLevels(levelList, isLockedList, openInstanceLevelList);

            //由服务器下发的信息获取当前关卡剩余挑战次数
            _baseController.SetRemainChallengeCount(_moneyInstanceInfo.ChallengeCountLeft);
        }

        //设置经验副本信息
        private void UpdateExpInstanceInfo()
        {
            //如果活动关闭，则不刷新信息
            if (!_expInstanceInfo.IsOpen)
            {
                return;
            }

            // Mirrors UpdateMoneyInstanceInfo, using the exp level list and the exp ack entry.
            List<ConfPveLevelInfo> levelList = new List<ConfPveLevelInfo>();
            List<bool> isLockedList = new List<bool>();
            List<int> openInstanceLevelList = new List<int>();

            //获取本地数据的关卡信息
            foreach (var level in _expInstanceLevelList)
            {
                levelList.Add(level.Key);
                isLockedList.Add((level.Value > GameClient.instance.playerContext.bjLevel));
                openInstanceLevelList.Add(level.Value);
            }

            //先把基本的信息传递进去，
            _baseController.SetPveLevels(levelList, isLockedList, openInstanceLevelList);

            //由服务器下发的信息获取当前关卡剩余挑战次数
            _baseController.SetRemainChallengeCount(_expInstanceInfo.ChallengeCountLeft);
        }

        /// <summary>
        /// The level controller last marked as selected; the play button sends its LevelInfo to the
        /// battle.
        /// </summary>
        private ChuangWangBaoZangLevelItemController _currSelectedLevel;
        //设置右边，关卡的信息
        private void UpdateSelectedLevelInfo(ChuangWangBaoZangLevelItemController level)
        {
            // A null level clears the controller's dynamic state and leaves _currSelectedLevel as
            // it was.
            if (level == null)
            {
                _baseController.ClearDynamicState();
                return;
            }

            // Only one level shows as selected: the previous one is unmarked before the new one is
            // marked.
            if (_currSelectedLevel != null)
            {
                _currSelectedLevel.SetSelectedState(false);
            }
            _currSelectedLevel = level;
            level.SetSelectedState(true);

            List<string> dropItemNameList = new List<string>();
            List<SpriteInfo> dropItemSpriteList = new List<SpriteInfo>();
            List<bool> dropItemIsFragmentList = new List<bool>();
            // The indexer throws if level.LevelInfo does not match a key built by the last cache
            // update, so level controllers must carry config objects from that update.
            foreach (DropItemInfo dropItemInfo in _levelDropItemDict[level.LevelInfo])
            {
                dropItemNameList.Add(dropItemInfo.itemName);
                if (!string.IsNullOrEmpty(dropItemInfo.iconPath) && _spriteDict.ContainsKey(dropItemInfo.iconPath))
                {
                    dropItemSpriteList.Add(_spriteDict[dropItemInfo.iconPath]);
                }
                else
                {
                    // A null placeholder keeps the three lists index-aligned when an icon path is
                    // empty or has no loaded sprite.
                    dropItemSpriteList.Add(null);
                }
                dropItemIsFragmentList.Add(dropItemInfo.isFragment);
            }

            _baseController.SetDropItems(dropItemNameList, dropItemSpriteList, dropItemIsFragmentList);
            _baseController.SetLevelDescription(level.LevelInfo.Desc);
        }


        // 用_cachedDynamicData中的数据刷新界面的显示
        protected override void UpdateDynamicDataToViewImpl(string param = "")
        {
            //清空各种信息
            _baseController.ClearDynamicState();

            //加处理挑战剩余的逻辑
            if (_moneyInstanceInfo.IsOpen)
            {
                // Only one activity's levels are shown, money first, which matches the tab that
                // SetDefaultSelectedState picks.
                UpdateMoneyInstanceInfo();
            }
            else if (_expInstanceInfo.IsOpen)
            {
                UpdateExpInstanceInfo();
            }

            // The guide entry is looked up by this task's type name. An entry activated by UI
            // loading is launched here with callbacks that block and unblock this screen's input.
            var userGuideData = UserGuideUITask.QueryUserGuide(UserGuideUITask.GetLocationByUITaskName(typeof(ChuangWangBaoZangUITask).Name));
            if (userGuideData != null)
            {
                if (userGuideData.IsActivateByUILoading)
                {
                    UserGuideUITask.LaunchUserGuide(
                        userGuideData,
                        null,
                        () => { this.BlockUIInput(); },
                        () => { this.UnblockUIInput(); });

                    // The added handler pauses the guide task the next time OnUserGuideEnd runs.
                    // That happens on the first tab, level, play or return click while the trigger
                    // flag is set.
                    eventOnUserGuideEnd += delegate ()
                    {
                        UITaskManager.Instance.PauseUITask("UserGuideUITask");
                    };
                }
            }
        }
        #endregion


        #region 消息处理函数

        //开始战斗
        private void OnPlayButtonClick()
        {
            if (_blockUIInput) return ;

            //播放战斗开始音效
            PMCommonUtility.PlaySoundWithID("BattleButton");

            // A zero challenge count for the current activity shows a 2-second tip and cancels the
            // start. The count is read from playerContext, not from the ack.
            if (_currActiveInstanceId == 1 && GameClient.instance.playerContext.MoneyInstanceChallengeCount == 0)
            {
                var tip = LogicDataHelper.ConfigDataLoader.GetStringTableInfo("ChuangWangBaoZang_ChallengeNumCountMax");
                TipsBoxTask.Show(tip.Value, 2.0f);
                return;
            }

            if (_currActiveInstanceId == 2 && GameClient.instance.playerContext.ExpInstanceChallengeCount == 0)
            {
                var tip = LogicDataHelper.ConfigDataLoader.GetStringTableInfo("ChuangWangBaoZang_ChallengeNumCountMax");
                TipsBoxTask.Show(tip.Value, 2.0f);
                return;
            }

            //用户引导
            if (_isTriggerUserGuideEndOnClick)
            {
                OnUserGuideEnd();
            }

            // This task is paused before the battle task starts. The setup callback passes the
            // activity id and the selected level's config.
            Pause();

            UITaskManager.Instance.StartUITask<PveBattleTask>(typeof(PveBattleTask).Name,
                (PveBattleTask task)=> 
                {
                    task.SetupForStartChuangWangBaoZang(_currActiveInstanceId,_currSelectedLevel.LevelInfo);
                });
        }

        //经验副本活动点击
        private void OnPveEventTabClick()
        {
            if (_blockUIInput) return ;
            //用户引导
            if (_isTriggerUserGuideEndOnClick)
            {
                OnUserGuideEnd();
            }

            //如果该活动未开
            if (!_expInstanceInfo.IsOpen)
            {
                // A closed activity shows its config unlock description for 2 seconds and leaves
                // the current tab and selection unchanged.
                var moneySelectedState = LogicDataHelper.ConfigDataLoader.GetActiveInstanceInfo(2);
                TipsBoxTask.Show(moneySelectedState.UnlockDescription,duration_s:2.0f);
                return;
            }

            // The id changes only once the activity is known to be open.
            _currActiveInstanceId = 2;

            //设置副本活动选中状态
            _baseController.SetPveEventTabSelected();

            //设置副本活动数据
            UpdateExpInstanceInfo();

            //设置默认状态,
            var level = _baseController.GetDefaultSelectedLevel();
            if (level != null)
            {
                //模拟点击关卡一次
                OnPveLevelItemClick(level);
            }
        }

        //金币副本活动点击
        private void OnPveMoneyTabClick()
        {
            if (_blockUIInput) return ;
            //用户引导
            if (_isTriggerUserGuideEndOnClick)
            {
                OnUserGuideEnd();
            }

            //如果该活动未开
            if (!_moneyInstanceInfo.IsOpen)
            {
                var moneySelectedState = LogicDataHelper.ConfigDataLoader.GetActiveInstanceInfo(1);
                TipsBoxTask.Show(moneySelectedState.UnlockDescription, duration_s: 2.0f);
                return;
            }

            // Mirrors OnPveEventTabClick with activity id 1 and the money level data.
            _currActiveInstanceId = 1;

            //设置副本活动选中状态
            _baseController.SetPveMoneyTabSelected();

            //设置副本活动数据
            UpdateMoneyInstanceInfo();

            //设置默认状态,
            var level = _baseController.GetDefaultSelectedLevel();
            if (level != null)
            {
                //模拟点击关卡一次
                OnPveLevelItemClick(level);
            }
        }

        // 关闭界面
        private void OnReturnButtonClick()
        {
            if (_blockUIInput) return ;

            //播放取消音效
            PMCommonUtility.PlaySoundWithID("CancelButton");

            //用户引导
            if (_isTriggerUserGuideEndOnClick)
            {
                OnUserGuideEnd();
            }

            // Without a return callback, the click only plays the sound and ends the guide, and
            // the screen stays up.
            if (_returnAction != null)
            {
                // Pause runs before the callback, so this task is paused before whatever the
                // callback opens.
                Pause();
                _returnAction();
            }
        }

        // 选中关卡
        private void OnPveLevelItemClick(ChuangWangBaoZangLevelItemController sender)
        {
            if (_blockUIInput) return ;
            //用户引导
            if (_isTriggerUserGuideEndOnClick)
            {
                OnUserGuideEnd();
            }

            //如果关卡上锁提示
            if (sender.IsLocked)
            {
                // The string table entry is formatted with the level's required bjLevel as its
                // only format argument.
                var tip = string.Format(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("ActiveInstance_NeedBjLevel").Value, sender.NeedBjLevel.ToString());
                TipsBoxTask.Show(tip,2.0f);
                return;
            }

            //选中关卡
            UpdateSelectedLevelInfo(sender);
        }

        /// <summary>
        /// Runs and clears any pending end handlers at most once. It then checks for a
        /// click-activated guide entry and, if one exists, launches it and queues a fresh end
        /// handler for the next call.
        /// </summary>
        protected override void OnUserGuideEnd()
        {
            if (eventOnUserGuideEnd != null)
            {
                eventOnUserGuideEnd?.Invoke();
                eventOnUserGuideEnd = null;
            }
            var userGuideData = UserGuideUITask.QueryUserGuide(UserGuideUITask.GetLocationByUITaskName(typeof(ChuangWangBaoZangUITask).Name));
            if (userGuideData != null)
            {
                if (userGuideData.IsActivateByUIClicked)
                {
                    UserGuideUITask.LaunchUserGuide(
                        userGuideData,
                        null,
                        () => { this.BlockUIInput(); },
                        () => { this.UnblockUIInput(); });

                    eventOnUserGuideEnd += delegate ()
                    {
                        UITaskManager.Instance.PauseUITask("UserGuideUITask");
                    };
                }
            }
        }
        #endregion


        #region 重载基类虚函数来初始化动态更新标记
        //是否重新加资源
        protected override bool IsNeedReloadDynamicRes()
        {
            // Always true, so icons are reloaded on every start instead of reusing an earlier
            // load.
            return true;    
        }
        // 是否重新刷新动态数据缓存
        protected override bool IsNeedUpdateDynamicDataCache()
        {
            // Always true, so the level lists and drop dictionary are rebuilt from _msg and config
            // every time.
            return true;
        }
        #endregion
    }
}
