/*
 * Runs the PvP arena screen as a UI task, from the server's arena info to a filled-in screen, and
 * answers the buttons on it. The task is set up with an arena info message, and the cache step
 * turns its nearby players into challenger entries. It also gathers every icon and picture path
 * the challengers and the player's own team need. Those paths are loaded as sprites, the two
 * screen layers are pushed and bound to their controllers, and the view is filled. Button
 * callbacks are ignored while the task is not running or input is blocked. Most of them start a
 * network task and, on success, pause this task and open another screen.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Quaterex.ProjectM;
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.LogicData;
using Quaterex.ProjectM.Config;
using Quaterex.ProjectM.CommonUtility;
using Quaterex.ProjectM.Protocol;

namespace Quaterex.ProjectM.Tasks
{
    /// <summary>
    /// Drives two layers: the main arena layer, whose controller is reached through
    /// _baseController, and a popup layer for a new historical best rank.
    /// </summary>
    public class PvpArenaUITask : UITaskBaseWithLoading
    {
        #region properties
        /// <summary>
        /// Reads and writes the base class's _uiLayer field, so whatever the base class does with
        /// its layer applies to the main arena layer.
        /// </summary>
        LavaScreenLayer _mainPvpArenaUILayer
        {
            get
            {
                return this._uiLayer;
            }
            set
            {
                this._uiLayer = value;
            }
        }

        /// <summary>
        /// Stores into the base _uiCtrl field, and reads it back with an 'as' cast, so it returns
        /// null when _uiCtrl holds some other controller type.
        /// </summary>
        private PvpArenaUIController _baseController
        {
            get
            {
                return this._uiCtrl as PvpArenaUIController;
            }
            set
            {
                this._uiCtrl = value;
            }
        }
        #endregion

        #region variable
        /// <summary>
        /// Set by SetupForStart and read by UpdateDynamicDataCacheImpl, which walks its
        /// PlayerNearby list. It must therefore be set before the cache is built, both on first
        /// start and after a refresh.
        /// </summary>
        ArenaInfoAck _areanInfoAck;
        /// <summary>
        /// Rebuilt from _areanInfoAck on every cache update; the view's challenger rows are made
        /// from this list.
        /// </summary>
        List<ArenaEnemyInfo> _currentArenaEnemys = new List<ArenaEnemyInfo>();

        /// <summary>
        /// These three maps are keyed by each challenger's EnemyRank, which SelectGroupItem uses to
        /// find the clicked row's sprites.
        /// </summary>
        Dictionary<int, string> _arenaEnemyIcons = new Dictionary<int, string>();
        Dictionary<int, string> _arenaEnemyPictures = new Dictionary<int, string>();
        Dictionary<int, List<string>> _arenaEnemyTeamIcons = new Dictionary<int, List<string>>();
        /// <summary>
        /// Resource path of the player's own large card picture. It is taken from card picture info
        /// index 0, so it can be null or empty.
        /// </summary>
        string _selfPicture = null;

        /// <summary>
        /// Paths to load as sprites. CollectAllSpriteForLoadDynamicRes turns these into load
        /// requests, and the view later looks sprites up by these same path strings.
        /// </summary>
        HashSet<string> _needLoadResPathList = new HashSet<string>();

        /// <summary>
        /// Icon paths of the player's fighting team, in battle team list order. The view keeps that
        /// order, with a null where a sprite is missing.
        /// </summary>
        List<string> _selfTeamIcons = new List<string>();
        
        /// <summary>
        /// Set by the refresh button and consumed by the next view fill, which passes it to
        /// SetSelfLeaderSprite and then clears it.
        /// </summary>
        bool _isRefresh = false;

        /// <summary>
        /// Popup layer for a new best-rank reward; its controller is bound once in
        /// OnLoadResComplete.
        /// </summary>
        LavaScreenLayer _historyHighestRewardUILayer;
        PvpHistoryBestRecordUIController _historyBestRecordController;
        #endregion

        #region method
        /// <summary>
        /// Registers the task under its own type name, the same name other code passes to
        /// StartUITask to reopen it.
        /// </summary>
        public PvpArenaUITask()
            : base(typeof(PvpArenaUITask).Name)
        {
        }

        /// <summary>
        /// One-shot listener: it fires after the first successful load-and-fill and is then
        /// cleared, so later loads do not call it again.
        /// </summary>
        public event System.Action<PvpArenaUITask> eventOnDynamicDataToViewFinished;
        /// <summary>
        /// Holds the action to run when the current user guide step ends. OnUserGuideEnd calls it
        /// once and clears it.
        /// </summary>
        private event System.Action eventOnUserGuideEnd;

        /// <summary>
        /// Only stores the message; the cache and view use it the next time they are built.
        /// </summary>
        public void SetupForStart(ArenaInfoAck msg)
        {
            _areanInfoAck = msg;
        }

        /// <summary>
        /// Fully tears the screen down: it drops both controllers after ClearContext and destroys
        /// both layers. A later start must find the controllers again and bind their events afresh.
        /// </summary>
        protected override void OnStop()
        {
            AudioManager.Instance.StopBackGroundMusic();

            if (_historyBestRecordController != null)
            {
                _historyBestRecordController.ClearContext();
                _historyBestRecordController = null;
            }

            if (_baseController != null)
            {
                _baseController.ClearContext();
                _baseController = null;
            }

            // Both layers are destroyed; OnPause only takes them off the stack.
            SceneManager.instance.DestroyLayer(_mainPvpArenaUILayer);
            SceneManager.instance.DestroyLayer(_historyHighestRewardUILayer);
            eventOnUserGuideEnd = null;
        }

        /// <summary>
        /// Unlike OnStop, keeps the layers and controllers alive. When the task resumes, the null
        /// checks in OnLoadResComplete skip binding again, so button handlers are not added twice.
        /// </summary>
        protected override void OnPause()
        {
            AudioManager.Instance.StopBackGroundMusic();

            SceneManager.instance.RemoveFromStack(_mainPvpArenaUILayer);
            SceneManager.instance.RemoveFromStack(_historyHighestRewardUILayer);

            eventOnUserGuideEnd = null;
            base.OnPause();
        }

        /// <summary>
        /// Finds or creates both layers and hooks the same load callback to each.
        /// CheckLoadResComplete waits for the popup layer as well as the base check.
        /// </summary>
        protected override void StartLoadLayerRes(ScreenLayerDelegate OnLayerLoadFinished)
        {
            SceneManager sceneMgr = SceneManager.instance;

            _mainPvpArenaUILayer = sceneMgr.FindOrCreateLayer("PvpArenaUI", ScreenLayerType.UI, ResourcePathHelper.GetResPath("PvpArenaUI"));
            _mainPvpArenaUILayer.events += OnLayerLoadFinished;

            _historyHighestRewardUILayer = sceneMgr.FindOrCreateLayer("HistoryBestRecordPrefab", ScreenLayerType.UI, ResourcePathHelper.GetResPath("HistoryBestRecordPrefab"));
            _historyHighestRewardUILayer.events += OnLayerLoadFinished;
        }

        /// <summary>
        /// Rebuilds every per-load cache from the current arena message and player context. The
        /// steps are: clear the maps and lists, wrap each nearby player as an ArenaEnemyInfo,
        /// record each challenger's icon, picture and team icons under its rank, then add the
        /// player's own picture and fighting team icons. Every non-empty path is also put in
        /// _needLoadResPathList for loading.
        /// </summary>
        protected override void UpdateDynamicDataCacheImpl()
        {
            _arenaEnemyIcons.Clear();
            _arenaEnemyPictures.Clear();
            _arenaEnemyTeamIcons.Clear();
            _selfPicture = null;
            _selfTeamIcons.Clear();
            _currentArenaEnemys.Clear();

            // Reads _areanInfoAck, so SetupForStart must have run first.
            foreach (ProArenaPlayerRankInfo item in _areanInfoAck.PlayerNearby)
            {
                _currentArenaEnemys.Add(new ArenaEnemyInfo(item));
            }

            //requesting heros' main pictures
            _selfPicture = GameClient.instance.playerContext.GetCardPictureInfo(0).BattleCutInRes;

            foreach (var item in _currentArenaEnemys)
            {
                // Dictionary.Add throws ArgumentException if two nearby players share an
                // EnemyRank, so ranks are expected to be unique within one message.
                _arenaEnemyIcons.Add(item.EnemyRank, item.EnemyIconPath);

                if (!string.IsNullOrEmpty(item.EnemyIconPath) && !_needLoadResPathList.Contains(item.EnemyIconPath))
                {
                    _needLoadResPathList.Add(item.EnemyIconPath);
                }

                // Empty or null paths are still recorded here, but they are not queued for
                // loading, so the view lookup later finds no sprite for them.
                _arenaEnemyPictures.Add(item.EnemyRank, item.EnemyMainPicturePath);

                if (!string.IsNullOrEmpty(item.EnemyMainPicturePath) && !_needLoadResPathList.Contains(item.EnemyMainPicturePath))
                {
                    _needLoadResPathList.Add(item.EnemyMainPicturePath);
                }

                // The list for a rank is created only when its first team icon is seen. A
                // challenger with no team icons therefore gets no entry in _arenaEnemyTeamIcons.
                foreach (var teamItem in item.EnemyTeamIconsPath)
                {
                    if (!_arenaEnemyTeamIcons.ContainsKey(item.EnemyRank))
                    {
                        _arenaEnemyTeamIcons.Add(item.EnemyRank, new List<string>());
                    }
                    _arenaEnemyTeamIcons[item.EnemyRank].Add(teamItem);
                    if (!string.IsNullOrEmpty(teamItem) && !_needLoadResPathList.Contains(teamItem))
                    {
                        _needLoadResPathList.Add(teamItem);
                    }
                }
            }

            // The player's own large picture always comes from card picture info index 0.
            _selfPicture = GameClient.instance.playerContext.GetCardPictureInfo(0).BattleCutInRes;
            if (!string.IsNullOrEmpty(_selfPicture) && !_needLoadResPathList.Contains(_selfPicture))
            {
                _needLoadResPathList.Add(_selfPicture);
            }

            // Only cards whose BattleTeamSlotIndex is below ConstDefine.BattleTeamFightingCount
            // are shown. For example, if the limit were 3, cards in slots 0, 1 and 2 would be
            // included and a card in slot 3 skipped. The picture info is fetched by the list
            // position i, not by the slot index.
            for (int i = 0; i < GameClient.instance.playerContext.battleTeamCardList.Count; i++)
            {
                if (GameClient.instance.playerContext.battleTeamCardList[i].BattleTeamSlotIndex < ConstDefine.BattleTeamFightingCount)
                {
                    string cardIcon = GameClient.instance.playerContext.GetCardPictureInfo(i).IconRes;
                    _selfTeamIcons.Add(cardIcon);
                    if (!string.IsNullOrEmpty(cardIcon) && !_needLoadResPathList.Contains(cardIcon))
                    {
                        _needLoadResPathList.Add(cardIcon);
                    }
                }
            }
        }

        /// <summary>
        /// Builds one SpriteInfo per queued path, keyed by the path string. Dictionary.Add throws
        /// if spriteDict already holds that path.
        /// </summary>
        protected override void CollectAllSpriteForLoadDynamicRes(Dictionary<string, SpriteInfo> spriteDict)
        {
            foreach (var item in _needLoadResPathList)
            {
                spriteDict.Add(item, new SpriteInfo(item));
            }
        }

        /// <summary>
        /// Runs once the layers and sprites are ready. It pushes the main layer and binds both
        /// controllers on first use, fills the view and re-enables input. It then fires the
        /// one-shot finished event and starts the arena background music.
        /// </summary>
        protected override void OnLoadResComplete()
        {
            SceneManager.instance.PushStack(_mainPvpArenaUILayer);

            if (_baseController == null)
            {
                // Searches inactive children too (the true argument); a layer prefab without this
                // controller makes the load fail with an exception.
                PvpArenaUIController[] ctrlArray = _mainPvpArenaUILayer.GetComponentsInChildren<PvpArenaUIController>(true);
                if (ctrlArray.Length == 0)
                {
                    throw new System.Exception("PvpArenaUIController can not find");
                }
                _baseController = ctrlArray[0];

                // Bound only when the controller was null, which after a pause it is not, so each
                // handler is added once per controller instance.
                _baseController.eventOnButtonBounsClick += this.OnButtonBounsClick;
                _baseController.eventOnHomeButtonClick += this.OnHomeButtonClick;
                _baseController.eventOnRecordButtonClick += this.OnRecordButtonClick;
                _baseController.eventOnRefreshButtonClick += this.OnRefreshButtonClick;
                _baseController.eventOnTabExchangeClick += this.OnTabExchangeClick;
                _baseController.eventOnTabFightingClick += this.OnTabFightingClick;
                _baseController.eventOnTabRankClick += this.OnTabRankClick;
                _baseController.eventOnButtonFightClick += this.OnButtonFightClick;
            }

            if (_historyBestRecordController == null)
            {
                // Same lookup on the popup layer; the popup controller is required even when no
                // reward is pending.
                PvpHistoryBestRecordUIController[] ctrlArray = _historyHighestRewardUILayer.GetComponentsInChildren<PvpHistoryBestRecordUIController>(true);
                if (ctrlArray.Length == 0)
                {
                    throw new System.Exception("PvpHistoryBestRecordUIController can not find");
                }
                _historyBestRecordController = ctrlArray[0];
                _historyBestRecordController.eventOnConfirmButtonClick += this.OnHistoryBestRecordUIConfirmButtonClick;
            }

            // Fills the view before input is unblocked, so no click can reach a handler while the
            // controllers are still empty.
            this.UpdateDynamicDataToView(string.Empty);

            UnblockUIInput();

            if (eventOnDynamicDataToViewFinished != null)
            {
                eventOnDynamicDataToViewFinished(this);
                eventOnDynamicDataToViewFinished = null;
            }

            PMCommonUtility.PlayBackgroundMusicWithID("PVPBattleReadyBG");
        }

        /// <summary>
        /// Pushes data into the controllers. It sets the player's rank, record tag and fight power,
        /// then the own team and picture sprites and the challenger rows with their icons. It then
        /// selects a default challenger, shows the best-rank popup if a reward is pending, and
        /// starts the user guide for this screen if one is configured.
        /// </summary>
        protected override void UpdateDynamicDataToViewImpl(string param = "")
        {
            // fill in data
            PlayerContext data = GameClient.instance.playerContext;
            _baseController.SetLabelRank(data.currentArenaRank);
            _baseController.UpdateArenaRecordEventTag(data.HasNewTag_PVP());
            _baseController.SetSelfFightPower(data.fightPower);

            List<SpriteInfo> spriteInfos = new List<SpriteInfo>();
            // A missing sprite becomes a null entry rather than being skipped, so entry k always
            // matches team icon k.
            foreach (var item in _selfTeamIcons)
            {
                SpriteInfo spriteInfo;
                if (_spriteDict.TryGetValue(item, out spriteInfo))
                {
                    spriteInfos.Add(spriteInfo);
                }
                else
                {
                    spriteInfos.Add(null);
                }
            }

            _baseController.SetSelfDetailInfo(data.bjName, spriteInfos);

            SpriteInfo playerSprite = null;
            // Guarded because Dictionary.TryGetValue throws on a null key; with no picture,
            // playerSprite stays null.
            if (_selfPicture != null)
                _spriteDict.TryGetValue(_selfPicture, out playerSprite);

            _baseController.SetSelfLeaderSprite(playerSprite, _isRefresh);
            // Cleared here so only the fill that follows a refresh sees true.
            _isRefresh = false;

            Dictionary<int, SpriteInfo> iconSprites = new Dictionary<int, SpriteInfo>();
            // Same null-filling rule as the own team: every challenger rank gets an entry, with
            // null where the icon sprite is missing.
            foreach (var item in _arenaEnemyIcons)
            {
                SpriteInfo spriteInfo;
                if (_spriteDict.TryGetValue(item.Value, out spriteInfo))
                {
                    iconSprites.Add(item.Key, spriteInfo);
                }
                else
                {
                    iconSprites.Add(item.Key, null);
                }
            }

            _baseController.UpdateChallengers(_currentArenaEnemys, iconSprites);
            _baseController.SetChallengerTimesLabel(data.arenaRemainChallengeCount, data.arenaMaxChallengeCount);

            // Hooks row clicks to OnArenaGroupItemClick for each row the controller holds after
            // UpdateChallengers.
            foreach (var item in _baseController.challengerList)
            {
                item.eventOnArenaGroupItemClick += this.OnArenaGroupItemClick;
            }

            // With challengers, the last row in challengerList is selected by default. This uses
            // the team icon list for its rank, which exists only if that challenger had at least
            // one team icon. With no challengers, the player's own team and picture fill the
            // challenger detail area instead.
            if (_currentArenaEnemys.Count != 0)
            {
                PvpArenaUIBottomGroupItemController item = _baseController.challengerList[_baseController.challengerList.Count - 1];
                SelectGroupItem(item);
            }
            else
            {
                _baseController.SetChallengerDetailInfo(null, spriteInfos, data.fightPower);
                _baseController.SetEnemyLeaderSprite(playerSprite, false);
            }

            var sceneManager = SceneManager.instance;
            sceneManager.PushStack(_mainPvpArenaUILayer);

            PlayerContext context = GameClient.instance.playerContext;
            // Shows the best-rank popup once per pending reward, then clears the flag. The change
            // shown is oldHighestRank minus newRank; for example, an old best of 50 and a new rank
            // of 30 give 20.
            if (context.isExistHighestRankReward == true)
            {
                _historyBestRecordController.SetCurrentRankValue(context.newRank);
                _historyBestRecordController.SetHistoryBestRecordValue(context.oldHighestRank);
                _historyBestRecordController.SetRankChangeValueLabel(context.oldHighestRank - context.newRank);
                _historyBestRecordController.SetRewardValue(context.highestRankAward);
                sceneManager.PushStack(_historyHighestRewardUILayer);
                context.isExistHighestRankReward = false;
            }

            // Looks up a guide for this screen's location. If one exists, it runs with callbacks
            // that block and unblock this task's input, and it leaves an action that pauses
            // UserGuideUITask when the guide step ends.
            ConfUserGuideData userGuideData = UserGuideUITask.QueryUserGuide(
                                                  UserGuideUITask.GetLocationByUITaskName(typeof(PvpArenaUITask).Name));
            if (userGuideData != null)
            {
                UserGuideUITask.LaunchUserGuide(
                    userGuideData,
                    null,
                    () => { this.BlockUIInput(); },
                    () => { this.UnblockUIInput(); });

                eventOnUserGuideEnd += () =>
                {
                    UITaskManager.Instance.PauseUITask(typeof(UserGuideUITask).Name);
                };
            }
        }

        /// <summary>
        /// Returning true reloads sprites on every show, so the player's card art picked up by the
        /// cache is loaded fresh.
        /// </summary>
        protected override bool IsNeedReloadDynamicRes()
        {
            // Pvp界面需要主角卡牌而已，因此要更新
            return true;
        }

        /// <summary>
        /// Always true, so the cache is rebuilt from _areanInfoAck on every show, including after a
        /// pause and resume.
        /// </summary>
        protected override bool IsNeedUpdateDynamicDataCache()
        {
            return true;
        }

        /// <summary>
        /// Adds the popup layer to the base readiness check, because OnLoadResComplete reads that
        /// layer's controller.
        /// </summary>
        protected override bool CheckLoadResComplete()
        {
            return base.CheckLoadResComplete() && _historyHighestRewardUILayer.isLoaded;
        }

        #region callback
        /// <summary>
        /// Opens the reward check screen on top without pausing this task.
        /// </summary>
        void OnButtonBounsClick()
        {
            Debug.Log("PvpArenaUITask::OnButtonBounsClick");

            // This guard opens every handler: clicks count only while the task runs and input is
            // not blocked, which also drops clicks made while a network request is pending.
            if (this.state != TaskState.Running
                || this._blockUIInput)
            {
                return;
            }

            PMCommonUtility.PlaySoundWithID("CommonButton");

            // Ends any running guide step before acting, which may start the next guide step for
            // this screen.
            OnUserGuideEnd();

            UITaskManager.Instance.StartUITask<PvpRewardCheckUITask>(typeof(PvpRewardCheckUITask).Name);
        }

        void OnHomeButtonClick()
        {
            Debug.Log("PvpArenaUITask::OnHomeButtonClick");

            if (this.state != TaskState.Running
                || this._blockUIInput)
            {
                return;
            }

            PMCommonUtility.PlaySoundWithID("CommonButton");

            OnUserGuideEnd();

            // Pauses before starting the main scene, so the arena layers leave the stack but stay
            // loaded.
            this.Pause();
            UITaskManager.Instance.StartUITask<MainSceneUITask>(typeof(MainSceneUITask).Name);
        }

        public void OnRecordButtonClick()
        {
            Debug.Log("PvpArenaUITask::OnRecordButtonClick");

            if (this.state != TaskState.Running
                || this._blockUIInput)
            {
                return;
            }

            PMCommonUtility.PlaySoundWithID("CommonButton");

            OnUserGuideEnd();

            // Input stays blocked until the request's onStop runs, which unblocks it whether the
            // request succeeded or failed.
            this.BlockUIInput();
            PVPRecordListReqNetTask netTask = new PVPRecordListReqNetTask(PVPFightType.Arena);
            
            netTask.onStop += (task) =>
            {
                // Uses the captured netTask rather than casting the task argument; both refer to
                // the request just started.
                var returnTask = netTask;
                this.UnblockUIInput();

                if (returnTask.isSuccess == true)
                {
                    // Refreshes the new-record tag first, since fetching the list may change what
                    // HasNewTag_PVP reports.
                    _baseController.UpdateArenaRecordEventTag(GameClient.instance.playerContext.HasNewTag_PVP());

                    // Does not pause this task; the replay list opens with the fetched message.
                    UITaskManager.Instance.StartUITask<PvpArenaRelplayListUITask>(typeof(PvpArenaRelplayListUITask).Name, (newTask) =>
                    {
                        newTask.SetupForStart(returnTask.Msg);
                    });
                }
                else
                {
                    // Relogin failures and other failures show different tip strings, each for 2
                    // (units as TipsBoxTask takes them).
                    if (returnTask.isRelogin == true)
                    {
                        TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFailRelogin", string.Empty).Value, 2);
                    }
                    else
                    {
                        TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFail", string.Empty).Value, 2);
                    }
                }
            };

            netTask.Start();
        }

        void OnRefreshButtonClick()
        {
            Debug.Log("PvpArenaUITask::OnRefreshButtonClick");

            if (this.state != TaskState.Running
                || this._blockUIInput)
            {
                return;
            }

            PMCommonUtility.PlaySoundWithID("CommonButton");

            OnUserGuideEnd();

            // Set before the request so the next view fill passes true to SetSelfLeaderSprite; a
            // failed request leaves it set for whichever fill comes next.
            _isRefresh = true;

            this.BlockUIInput();
            PVPArenaInfoReqNetTask infoNetTask = new PVPArenaInfoReqNetTask();

            infoNetTask.onStop += (task) =>
            {
                this.UnblockUIInput();
                var returnTask = task as PVPArenaInfoReqNetTask;

                if (returnTask.isSuccess == true)
                {
                    // Replaces the stored arena message with the fresh one, then rebuilds the
                    // cache and reloads sprites, ending in OnDynamicResLoadFinished.
                    SetupForStart(returnTask.Msg);

                    //刷新当前数据
                    this.UpdateDynamicDataCache();
                    this.StartLoadDynamicRes(OnDynamicResLoadFinished);
                }
                else
                {
                    if (returnTask.isRelogin == true)
                    {
                        TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFailRelogin", string.Empty).Value, 2);
                    }
                    else
                    {
                        TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFail", string.Empty).Value, 2);
                    }
                }
            };

            infoNetTask.Start();
        }

        void OnTabExchangeClick()
        {
            Debug.Log("PvpArenaUITask::OnTabExchangeClick");

            if (this.state != TaskState.Running
                || this._blockUIInput)
            {
                return;
            }

            PMCommonUtility.PlaySoundWithID("CommonButton");

            OnUserGuideEnd();

            //竞技积分商店界面
            if (GameClient.instance.playerContext.NeedSendPvpCreditShopListReq())
            {
                this.BlockUIInput();

                PvpCreditShopListReqNetTask netTask = new PvpCreditShopListReqNetTask();

                netTask.onStop += (task) =>
                {
                    this.UnblockUIInput();

                    var returnTask = task as PvpCreditShopListReqNetTask;

                    if (returnTask.isSuccess == true)
                    {
                        // Pauses only after a successful shop list request; on failure the arena
                        // stays active.
                        this.Pause();

                        UITaskManager.Instance.StartUITask<ShopListUITask>(typeof(ShopListUITask).Name, (shopTask) =>
                        {
                            shopTask.SetupForStart("PvpCreditShop");
                        });
                    }
                    else
                    {
                        if (returnTask.isRelogin == true)
                        {
                            TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFailRelogin", string.Empty).Value, 2);
                        }
                        else
                        {
                            TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFail", string.Empty).Value, 2);
                        }
                    }
                };

                netTask.Start();
            }
            else
            {
                this.Pause();

                UITaskManager.Instance.StartUITask<ShopListUITask>(typeof(ShopListUITask).Name, (shopTask) =>
                {
                    shopTask.SetupForStart("PvpCreditShop");
                });
            }
        }

        void OnTabFightingClick()
        {
            Debug.Log("PvpArenaUITask::OnTabFightingClick");

            // Only logs and applies the guard; this tab has no action of its own here.
            if (this.state != TaskState.Running
                || this._blockUIInput)
            {
                return;
            }
        }

        void OnTabRankClick()
        {
            Debug.Log("PvpArenaUITask::OnTabRankClick");

            if (this.state != TaskState.Running
                || this._blockUIInput)
            {
                return;
            }

            // No button sound plays here, unlike the other tabs.
            OnUserGuideEnd();

            this.BlockUIInput();
            ArenaTopRankReqNetTask netTask = new ArenaTopRankReqNetTask();

            netTask.onStop += (task) =>
            {
                this.UnblockUIInput();

                var returnTask = task as ArenaTopRankReqNetTask;

                if (returnTask.isSuccess == true)
                {
                    this.Pause();

                    // Passes the player's current rank and the top player list from the reply to
                    // the rank screen.
                    UITaskManager.Instance.StartUITask<PvpRankUITask>(typeof(PvpRankUITask).Name, (newTask) =>
                    {
                        newTask.SetupForStart(GameClient.instance.playerContext.currentArenaRank, returnTask.Msg.TopPlayers);
                    });
                }
                else
                {
                    if (returnTask.isRelogin == true)
                    {
                        TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFailRelogin", string.Empty).Value, 2);
                    }
                    else
                    {
                        TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFail", string.Empty).Value, 2);
                    }
                }
            };

            netTask.Start();
        }

        void OnButtonFightClick()
        {
            Debug.Log("PvpArenaUITask::OnButtonFightClick");

            if (this.state != TaskState.Running
                || this._blockUIInput)
            {
                return;
            }

            // Needs a selected challenger row; with no challengers shown, nothing is selected and
            // the click is ignored.
            if (_baseController.currentSelectedItem == null)
            {
                return;
            }

            PMCommonUtility.PlaySoundWithID("BattleButton");

            OnUserGuideEnd();

            //剩余次数为0
            if (GameClient.instance.playerContext.arenaRemainChallengeCount <= 0)
            {
                UITaskManager.Instance.StartUITask<TipsWindowUITask>(typeof(TipsWindowUITask).Name, (task) =>
                {
                    task.SetupForStartByPvpCountRefresh(
                                 GameClient.instance.playerContext.GetReleaseArenaRefreshCount(),
                                 GameClient.instance.playerContext.GetArenaRefreshCost());
                    // Removing the handler before adding it keeps exactly one
                    // OnPvpCountRefreshConfirm subscription on that window's task.
                    task.EventOnConfirm -= this.OnPvpCountRefreshConfirm;
                    task.EventOnConfirm += this.OnPvpCountRefreshConfirm;
                });
            }
            else
            {
                this.BlockUIInput();
                // The fight request names the selected challenger by EnemyId and EnemyRank.
                ArenaPVPFightNetTask netTask = new ArenaPVPFightNetTask(_baseController.currentSelectedItem.arenaInfo.EnemyId, _baseController.currentSelectedItem.arenaInfo.EnemyRank);

                netTask.onStop += (task) =>
                {
                    this.UnblockUIInput();

                    var returnTask = task as ArenaPVPFightNetTask;

                    if (returnTask.isSuccess == true)
                    {
                        // The battle task gets this task's type so that, after the battle, it has
                        // something to return to.
                        this.Pause();

                        var fightInfo = returnTask.Msg.FightInfo;
                        var dropInfo = returnTask.Msg.DropInfo;

                        string name0 = GameClient.instance.playerContext.bjName;
                        string name1 = _baseController.currentSelectedItem.arenaInfo.EnemyName;

                        // The player's side is always passed as team index 0.
                        int selfTeamIndex = 0;

                        UITaskManager.Instance.StartUITask<PvpBattleTask>(typeof(PvpBattleTask).Name, (battleTask) =>
                        {
                            battleTask.SetupForStart(fightInfo, dropInfo, name0, name1, selfTeamIndex, typeof(PvpArenaUITask));
                        });
                    }
                    else
                    {
                        if (returnTask.isRelogin == true)
                        {
                            TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFailRelogin", string.Empty).Value, 2);
                        }
                        else
                        {
                            TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFail", string.Empty).Value, 2);
                        }
                        // After a failed fight request, input is already unblocked, so this call
                        // passes the guard and requests fresh arena info to redraw the challenger
                        // list.
                        this.OnRefreshButtonClick();
                    }
                };

                netTask.Start();
            }
        }

        /// <summary>
        /// Handles the confirm on the refresh tip window. It refuses when no refreshes are left,
        /// opens the lack-of-money box when gold is below the refresh cost, and otherwise buys a
        /// refresh from the server.
        /// </summary>
        void OnPvpCountRefreshConfirm()
        {
            Debug.Log("PvpArenaUITask::OnPvpCountRefreshConfirm");

            if (this.state != TaskState.Running
                || this._blockUIInput)
            {
                return;
            }

            // A count of 0 means no refreshes remain; the fallback string is the key itself.
            if (GameClient.instance.playerContext.GetReleaseArenaRefreshCount() == 0)
            {
                TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("PvpCountRefreshCountMax", "PvpCountRefreshCountMax").Value, 2);
            }
            else
            {
                // Strict less-than, so gold exactly equal to the cost is enough to proceed.
                if (GameClient.instance.playerContext.goldMoney < GameClient.instance.playerContext.GetArenaRefreshCost())
                {
                    UITaskManager.Instance.StartUITask<LackMoneyMsgBoxUITask>(typeof(LackMoneyMsgBoxUITask).Name, (task) =>
                    {
                        // First callback: restart this task from the stored arena message. Second
                        // callback: pause this task.
                        task.SetupForStart(() =>
                        {
                            //返回本界面时的回调
                            UITaskManager.Instance.StartUITask<PvpArenaUITask>(typeof(PvpArenaUITask).Name, (arenaTask) =>
                            {
                                arenaTask.SetupForStart(_areanInfoAck);
                            });
                        }, () =>
                        {
                            this.Pause();
                        });

                    });
                }
                else
                {
                    this.BlockUIInput();
                    ArenaChallengeNumRefreshReqNetTask netTask = new ArenaChallengeNumRefreshReqNetTask();

                    netTask.onStop += (task) =>
                    {
                        this.UnblockUIInput();

                        var returnTask = task as ArenaChallengeNumRefreshReqNetTask;

                        if (returnTask.isSuccess == true)
                        {
                            // On success only the challenge count label is redrawn, from the
                            // updated player context.
                            _baseController.SetChallengerTimesLabel(GameClient.instance.playerContext.arenaRemainChallengeCount, GameClient.instance.playerContext.arenaMaxChallengeCount);
                        }
                        else
                        {
                            if (returnTask.isRelogin == true)
                            {
                                TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFailRelogin", string.Empty).Value, 2);
                            }
                            else
                            {
                                TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFail", string.Empty).Value, 2);
                            }
                        }
                    };

                    netTask.Start();
                }
            }
        }

        /// <summary>
        /// Row clicks share the guard, sound and guide handling of the buttons, then make the
        /// clicked row the selected challenger.
        /// </summary>
        void OnArenaGroupItemClick(PvpArenaUIBottomGroupItemController sender)
        {
            Debug.Log("PvpArenaUITask::OnArenaGroupItemClick");

            if (this.state != TaskState.Running
                || this._blockUIInput)
            {
                return;
            }

            PMCommonUtility.PlaySoundWithID("CommonButton");

            OnUserGuideEnd();

            SelectGroupItem(sender);
        }

        /// <summary>
        /// Shows one challenger's team sprites and large picture, looked up by its EnemyRank.
        /// _arenaEnemyTeamIcons must hold that rank, which is true only if the challenger had a
        /// team icon; a missing key throws KeyNotFoundException.
        /// </summary>
        void SelectGroupItem(PvpArenaUIBottomGroupItemController sender)
        {
            List<SpriteInfo> spriteInfos = new List<SpriteInfo>();

            foreach (var item in _arenaEnemyTeamIcons[sender.arenaInfo.EnemyRank])
            {
                SpriteInfo spriteInfo;
                if (_spriteDict.TryGetValue(item, out spriteInfo))
                {
                    spriteInfos.Add(spriteInfo);
                }
                else
                {
                    spriteInfos.Add(null);
                }
            }

            _baseController.SetChallengerSelected(sender, spriteInfos);

            SpriteInfo spriteInfo1 = null;
            // The picture path exists for every challenger rank, but a sprite is found only if
            // that path was queued and loaded; otherwise spriteInfo1 stays null.
            _spriteDict.TryGetValue(_arenaEnemyPictures[sender.arenaInfo.EnemyRank], out spriteInfo1);

            _baseController.SetEnemyLeaderSprite(spriteInfo1, false);
        }

        /// <summary>
        /// Closes the best-rank popup.
        /// </summary>
        void OnHistoryBestRecordUIConfirmButtonClick()
        {
            Debug.Log("PvpArenaUITask::OnHistoryBestRecordUIConfirmButtonClick");

            if (this.state != TaskState.Running
                || this._blockUIInput)
            {
                return;
            }

            // Closing the popup does not depend on a selected challenger, only on the screen
            // controller being present.
            if (_baseController == null)
            {
                return;
            }

            PMCommonUtility.PlaySoundWithID("CommonButton");

            OnUserGuideEnd();

            // Pops the top layer, which here is the popup pushed during the view fill.
            SceneManager.instance.PopStack(false);
        }

        #endregion

        /// <summary>
        /// Ends the current guide step and looks for the next one. It runs the stored end action
        /// once, which pauses UserGuideUITask, and clears it. It then queries this screen's guide
        /// again and, if one is returned, launches it and stores a new end action, so each click by
        /// the player can advance the guide.
        /// </summary>
        protected override void OnUserGuideEnd()
        {
            if (eventOnUserGuideEnd != null)
            {
                eventOnUserGuideEnd();
                eventOnUserGuideEnd = null;
            }

            ConfUserGuideData userGuideData = UserGuideUITask.QueryUserGuide(
                                                  UserGuideUITask.GetLocationByUITaskName(typeof(PvpArenaUITask).Name));
            if (userGuideData != null)
            {
                UserGuideUITask.LaunchUserGuide(
                    userGuideData,
                    null,
                    () => { this.BlockUIInput(); },
                    () => { this.UnblockUIInput(); });

                eventOnUserGuideEnd += () =>
                {
                    UITaskManager.Instance.PauseUITask(typeof(UserGuideUITask).Name);
                };
            }
        }
        #endregion
    }
}
