/*
 * Runs the PvP battle result screen from fight and drop data that SetupForStart stores before the
 * task starts. Starting loads the result UI layer, an optional player level-up layer and the
 * atlases for drop item icons. Each load callback calls CheckLoadResComplete, and once everything
 * is loaded the UI controllers are wired up and the screen is filled. Player actions return
 * through controller events: the first card flip sends a drop choice request, and a close button
 * records its type, may flip a random card first, then hands over to another UI task. A pending
 * user guide handler is shared across these paths and dropped on pause and stop.
 */
using System;
using System.Collections.Generic;
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.Protocol;
using Quaterex.ProjectM.CommonUtility;
using Quaterex.ProjectM.LogicData;
using Quaterex.ProjectM.Config;

namespace Quaterex.ProjectM.Tasks {
    /// <summary>
    /// 战斗结算
    /// </summary>
    public class PvpBattleResultTask : Task {
        /// <summary>
        /// Registers the task under its class name with UI priority.
        /// </summary>
        public PvpBattleResultTask() : 
            base(typeof(PvpBattleResultTask).Name, (int)(TaskPriority.UI)) {
        }

        /// <summary>
        /// Holds the handler that pauses UserGuideUITask; OnUserGuideEnd invokes it once and clears
        /// it, while OnPause and OnStop drop it without invoking it.
        /// </summary>
        private event Action eventOnUserGuideEnd;

        public void SetupForStart(ProPVPFightInfo fightInfo, ProPVPFightDropInfo dropInfo, string name0, string name1, int selfTeamIndex, bool isReplayResult = false) {
            _fightInfo = fightInfo;
            _dropInfo = dropInfo;
            _team0Name = name0;
            _team1Name = name1;
            _selfTeamIndex = selfTeamIndex;
            _isReplayResult = isReplayResult;
            // A replayed result counts as already flipped, so closing it skips the random card
            // flip and leaves at once.
            _flippingCardTouched = isReplayResult;
        }

        protected override bool OnStart() {
            StartLoadRes();
            return true;
        }

        protected override void OnStop() {
            // Releases both controllers and layers; the level-up layer exists only when the drop
            // info reported a player level-up.
            _dropItemIconDic.Clear();
            _mainBattleResultUICtrl.ClearContext();
            _mainBattleResultUICtrl = null;
            SceneManager.instance.DestroyLayer(_mainBattleResultUILayer);
            if (_expressLevelUpLayer != null) {
                _expressLevelUpUICtrl.ClearContext();
                _expressLevelUpUICtrl = null;
                SceneManager.instance.DestroyLayer(_expressLevelUpLayer);
            }
            // Drops any pending guide handler without running it, so the guide is not paused after
            // this task ends.
            eventOnUserGuideEnd = null;
        }

        protected override bool OnResume() {
            // Puts back the layers that OnPause took off the stack, then shows the result UI
            // again.
            SceneManager.instance.PushStack(_mainBattleResultUILayer);
            if (_expressLevelUpLayer != null) {
                SceneManager.instance.PushStack(_expressLevelUpLayer);
            }
            _mainBattleResultUICtrl.gameObject.SetActive(true);
            return true;
        }

        protected override void OnPause() {
            SceneManager.instance.RemoveFromStack(_mainBattleResultUILayer);
            if (_expressLevelUpLayer != null) {
                SceneManager.instance.RemoveFromStack(_expressLevelUpLayer);
            }
            eventOnUserGuideEnd = null;
        }

        private void StartLoadRes() {
            SceneManager sm = SceneManager.instance;

            _mainBattleResultUILayer = sm.FindOrCreateLayer(
                "PvPBattleResultUI",
                ScreenLayerType.UI,
                new string[] {
                    ResourcePathHelper.GetResPath("PVPBattleResultUI")
                });
            // The same handler serves both layers and tells them apart by layer name.
            _mainBattleResultUILayer.events += OnLayerLoadFinished;

            _dropItemIconDic.Clear();

            if (_dropInfo != null) {
                HashSet<string> atlaspathSet = new HashSet<string>();

                // Keeps one SpriteInfo per distinct drop item id, and the set keeps each atlas
                // path once, so the load task gets no duplicate paths.
                foreach (ProDropItemInfo dropItemInfo in _dropInfo.RandomDrop) {
                    string dropItemId;
                    string dropItemSpriteName;
                    bool isGrowable = false;
                    if (PlayerContext.GetDetailFromDropItemInfo(dropItemInfo, out dropItemId, out dropItemSpriteName, ref isGrowable)) {
                        if (dropItemId != null) {
                            SpriteInfo spInfo = new SpriteInfo(dropItemId);
                            if (!_dropItemIconDic.ContainsKey(dropItemId)) {
                                _dropItemIconDic.Add(dropItemId, spInfo);
                                atlaspathSet.Add(spInfo.atlasPath);
                            }
                        }
                    }
                }

                // The level-up layer is created only on a level-up, and CheckLoadResComplete then
                // waits for it as well.
                if (_dropInfo.IsPlayerLevelUp) {
                    _expressLevelUpLayer = null;
                    _expressLevelUpLayer = sm.FindOrCreateLayer(
                        "ExpressLevelUpUI",
                        ScreenLayerType.UI,
                        new string[] {
                            ResourcePathHelper.GetResPath("ExpressLevelUpUI")
                        });
                    _expressLevelUpLayer.events += OnLayerLoadFinished;
                }

                // Blocks completion until the atlas load reports back; without drop info the flag
                // keeps its default of true.
                _isDynamicResLoaded = false;
                Dictionary<string, UnityEngine.Object> loadedAssets = new Dictionary<string, UnityEngine.Object>();
                LoadAssetsTask task = new LoadAssetsTask("loadBattleResultUITask", atlaspathSet, loadedAssets);
                // The loaded assets are read back from the task in OnDropItemResLoadFinisehd.
                task.onStop += OnDropItemResLoadFinisehd;
            }
        }

        private void OnDropItemResLoadFinisehd(Task task)
        {
            LoadAssetsTask loadAssetsTask = task as LoadAssetsTask;
            // Without a LoadAssetsTask the flag stays false, so the screen never finishes loading.
            if (loadAssetsTask == null)
            {
                Debug.LogError("Unexpected task");
                return;
            }
            foreach (var pair in _dropItemIconDic) {
                // Each icon gets its atlas before the flag is set, so InitBattleResultUI receives
                // filled SpriteInfo entries.
                FillUIAtlasFromSpriteInfo(loadAssetsTask, pair.Value);
            }
            _isDynamicResLoaded = true;
            if (CheckLoadResComplete()) {
                OnLoadResComplete();
            }
        }

        private void OnLayerLoadFinished(string layerName, string eventName, string param) {
            // The main layer unsubscribes only on a successful load while the task is not stopped;
            // other events still reach the completion check below.
            if (layerName == _mainBattleResultUILayer.name && eventName == ScreenLayerEvent.LoadOk && state != TaskState.Stopped) {
                _mainBattleResultUILayer.events -= OnLayerLoadFinished;
            } else if (_expressLevelUpLayer != null && layerName == _expressLevelUpLayer.name) {
                if (eventName != ScreenLayerEvent.LoadOk) {
                    // A failed level-up layer load throws instead of waiting for a layer that will
                    // never be ready.
                    throw new Exception("_expressLevelUpLayer load failed");
                }
                _expressLevelUpLayer.events -= OnLayerLoadFinished;
            }
            // Checked after every layer event, because the layers and the atlas load can finish in
            // any order.
            if (CheckLoadResComplete()) {
                OnLoadResComplete();
            }
        }

        /// <summary>
        /// 从LoadAssetsTask获取Load到的资源, 并结合SpriteInfo的文件名和小图的url, 更新spInfo.spriteComponent中的sprite为对应资源
        /// </summary>
        private bool FillUIAtlasFromSpriteInfo(LoadAssetsTask task, SpriteInfo spInfo) {
            UnityEngine.Object assetObj = null;
            if (!task.loadedAssets.TryGetValue(spInfo.atlasPath, out assetObj)) {
                Debug.LogError("Can't get gameobject from asset" + spInfo.atlasPath);
                return false;
            }
            
            UIAtlas atlas = (assetObj as UnityEngine.GameObject).GetComponent<UIAtlas>();
            if (atlas == null) {
                Debug.LogError("Can't get UIAtlas from gameobject" + spInfo.atlasPath);
                return false;
            }

            // Only spInfo.atlas is assigned here; a missing asset or a missing UIAtlas component
            // is logged and returns false, which the caller ignores.
            spInfo.atlas = atlas;
            return true;
        }

        private bool CheckLoadResComplete() {
            // The level-up layer is required only when the drop info reports a level-up, matching
            // where StartLoadRes created it.
            if (_dropInfo != null && _dropInfo.IsPlayerLevelUp) {
                return _isDynamicResLoaded && _mainBattleResultUILayer.isLoaded &&
                    _expressLevelUpLayer.isLoaded;
            }
            else {
                return _isDynamicResLoaded && _mainBattleResultUILayer.isLoaded;
            }
        }

        private void OnLoadResComplete() {
            // The controller is looked up and its events subscribed only while it is null, so a
            // repeated call does not subscribe twice.
            if (_mainBattleResultUICtrl == null) {
                PvpBattleResultUIController[] results = _mainBattleResultUILayer.GetComponentsInChildren<PvpBattleResultUIController>(true);
                if (results.Length == 0) {
                    throw new Exception("PvpBattleResultUIController can not find");
                }
                _mainBattleResultUICtrl = results[0];
                _mainBattleResultUICtrl.CloseResultUIEvent += OnBattleResultUIClose;
                _mainBattleResultUICtrl.EventFlippingCardOnClick += OnFlippingCardClick;
            }

            SceneManager.instance.PushStack(_mainBattleResultUILayer);

            // Waits for the win pattern tween before showing the level-up panel; the null check
            // stops a repeated call from subscribing again.
            if (_dropInfo != null && _dropInfo.IsPlayerLevelUp && _expressLevelUpUICtrl == null) {
                _mainBattleResultUICtrl.OnWinPatternTweenFinishedEvent += OnUIWinPatternTweenFinished;
                ExpressLevelUpUIController[] results = _expressLevelUpLayer.GetComponentsInChildren<ExpressLevelUpUIController>(true);
                if (results.Length == 0)
                {
                    throw new Exception("ExpressLevelUpUIController can not find");
                }
                _expressLevelUpUICtrl = results[0];
                SceneManager.instance.PushStack(_expressLevelUpLayer);
            }

            ConfUserGuideData confData = UserGuideUITask.QueryUserGuide(
                    UserGuideUITask.GetLocationByUITaskName(typeof(PvpBattleResultTask).Name)
                    );
            // A guide that activates on UI loading starts now and leaves a handler that pauses the
            // guide task when OnUserGuideEnd next runs.
            if (confData != null && confData.IsActivateByUILoading) {
                UserGuideUITask.LaunchUserGuide(confData, null, null, null);
                eventOnUserGuideEnd += () => {
                    UITaskManager.Instance.PauseUITask("UserGuideUITask");
                };
            }

            // The self team wins when the fight result equals its index; for example, Result 1 and
            // _selfTeamIndex 1 shows a win.
            _mainBattleResultUICtrl.InitBattleResultUI(_fightInfo.Result == _selfTeamIndex, _dropInfo, _dropItemIconDic, _isReplayResult);
        }

        private void OnBattleResultUIClose(PvpBattleResultUIController.EButtonType _btnType) {
            // The click sound plays even when the click is ignored below.
            PMCommonUtility.PlaySoundWithID("CommonButton");
            // Ignores repeated clicks while a close is in progress, and any click once the task is
            // paused or stopped.
            if (_blockUIInput || state != TaskState.Running) {
                return;
            }
            OnUserGuideEnd();

            _blockUIInput = true;
            // Recorded so that the deferred close after the card rotation still knows which button
            // was pressed.
            _closeBtnType = _btnType;
            // A loss, an earlier flip or a replay leaves at once; a winner who has not flipped
            // gets a random card flipped, and leaving waits until it has rotated.
            if (_fightInfo.Result != _selfTeamIndex || _flippingCardTouched) {
                OnBattleResultUICloseImpl();
            } else {
                List<FlippingCardController> flippingCards = _mainBattleResultUICtrl.FlippingCards;
                FlippingCardController flippingCardCtrl = flippingCards[ThreadSafeRandom.ThisThreadsRandom.Next(flippingCards.Count)];
                _mainBattleResultUICtrl.OnNextFlippingCardRotateFinished += OnNextFlippingCardRotationFinished;
                _mainBattleResultUICtrl.OnFlippingCardTouched(flippingCardCtrl.gameObject);
            }
        }

        private void OnUIWinPatternTweenFinished() {
            if (_dropInfo != null && _dropInfo.IsPlayerLevelUp) {
                // Shows the level change from the original level to the new level stored in the
                // drop info.
                _expressLevelUpUICtrl.ShowExpressLevelUpUI(_dropInfo.OrgPlayerLevel, _dropInfo.NewPlayerLevel);
            }
        }

        private void OnFlippingCardClick(int _idx) {
            // Only the first flip sends the drop choice request; any later card click is ignored.
            if (!_flippingCardTouched) {
                _flippingCardTouched = true;
                GameClient.instance.playerContext.OnPvpFightChooseDropItemReq(_idx);
                OnUserGuideEnd();
            }
        }

        private void OnNextFlippingCardRotationFinished() {
            OnBattleResultUICloseImpl();
        }

        protected void OnUserGuideEnd() {
            // Runs the pending handler once and clears it, so the guide task is paused only once
            // per guide step.
            if (eventOnUserGuideEnd != null) {
                eventOnUserGuideEnd();
                eventOnUserGuideEnd = null;
            }
            ConfUserGuideData confData = UserGuideUITask.QueryUserGuide(
                        UserGuideUITask.GetLocationByUITaskName(typeof(PvpBattleResultTask).Name)
                        );
            // A guide that activates on UI clicks is started here and queues its own pause handler
            // for the next call.
            if (confData != null && confData.IsActivateByUIClicked) {
                UserGuideUITask.LaunchUserGuide(confData, null, null, null);
                eventOnUserGuideEnd += () => {
                    UITaskManager.Instance.PauseUITask("UserGuideUITask");
                };
            }
        }

        private void OnBattleResultUICloseImpl() {
            switch(_closeBtnType) {
            case PvpBattleResultUIController.EButtonType.eConfirm: {
                //to arena

                _blockUIInput = true;
                PVPArenaInfoReqNetTask netTask = new PVPArenaInfoReqNetTask();
                netTask.onStop += (Task task) => {
                    _blockUIInput = false;
                    PVPArenaInfoReqNetTask returnTask = task as PVPArenaInfoReqNetTask;
                    if (returnTask.isSuccess) {
                        // Only a successful request stops this task and opens the arena UI with
                        // the returned message.
                        Stop();
                        UITaskManager.Instance.StartUITask<PvpArenaUITask>(
                            typeof(PvpArenaUITask).Name,
                            (PvpArenaUITask uiTask) => {
                                uiTask.SetupForStart(returnTask.Msg);
                            }
                        );
                    }
                    else if (returnTask.isRelogin) {
                        TipsBoxTask.Show(
                                LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFailRelogin", string.Empty).Value,
                                (int)TipsBoxTask.BoxType.Ok
                                );
                    }
                    else
                    {
                        TipsBoxTask.Show(
                                LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFail", string.Empty).Value,
                                (int)TipsBoxTask.BoxType.Ok
                                );
                    }
                };
                netTask.Start();
                break;
            }
            case PvpBattleResultUIController.EButtonType.eReplay: {
                //replay
                Stop();
                // Copies the stored data into locals that the lambda passes to the battle task,
                // together with this task's type.
                ProPVPFightInfo fightInfo = _fightInfo;
                ProPVPFightDropInfo dropInfo = _dropInfo;
                string name0 = _team0Name;
                string name1 = _team1Name;
                int selfTeamIndex = _selfTeamIndex;
                UITaskManager.Instance.StartUITask<PvpBattleTask>(
                    typeof(PvpBattleTask).Name,
                    (PvpBattleTask task) => {
                        task.SetupForStart(fightInfo, dropInfo, name0, name1, selfTeamIndex, typeof(PvpBattleResultTask));
                    }
                );
                break;
            }
            case PvpBattleResultUIController.EButtonType.eCheckFormation: {
                //check formation
                Pause();
                ProPVPFightInfo fightInfo = _fightInfo;
                BattleTeamUITask bTask = UITaskManager.Instance.StartUITask<BattleTeamUITask>(
                    typeof(BattleTeamUITask).Name,
                    (BattleTeamUITask task) => {
                        // Always shows Team1 of the fight, whatever _selfTeamIndex is.
                        task.SetupForStartByAnotherTeam(fightInfo.Team1, () => {
                            Resume();
                            // Input is unblocked only after Resume, so clicks are accepted again
                            // once the result screen is back.
                            _blockUIInput = false;
                        });
                    }
                );
                break;
            }
            case PvpBattleResultUIController.EButtonType.eRecruit: {
                Stop();
                UITaskManager.Instance.StartUITask<MallUITask>(typeof(MallUITask).Name,
                    (MallUITask uiTask) => {
                        uiTask.SetupForStart("GambleCharacter");
                    }
                );
                break;
            }
            case PvpBattleResultUIController.EButtonType.eEnhanceEquip: {
                Stop();
                UITaskManager.Instance.StartUITask<EquipListUITask>(typeof(EquipListUITask).Name,
                    (EquipListUITask task) => {
                        task.SetupForStart("EquipList", null, EquipSubType.Invalid, null);
                    }
                );
                break;
            }
            case PvpBattleResultUIController.EButtonType.eUpgradeArmy: {
                Stop();
                UITaskManager.Instance.StartUITask<CardListUITask>(typeof(CardListUITask).Name,
                    (CardListUITask task) => {
                        task.SetupForStart("CardList", 0, 0);
                    }
                );
                break;
            }
            case PvpBattleResultUIController.EButtonType.eUpgradeSkill: {
                Stop();
                UITaskManager.Instance.StartUITask<KongfuListUITask>(typeof(KongfuListUITask).Name,
                    (KongfuListUITask task) => {
                        task.SetupForStart("KongfuList", null, KongfuSubType.Invalid, null);
                    }
                );
                break;
            }
            // Any other button type does nothing, and _blockUIInput stays true, so later close
            // clicks are ignored.
            default: {
                break;
            }
            }
        }

        private LavaScreenLayer _mainBattleResultUILayer;
        private PvpBattleResultUIController _mainBattleResultUICtrl;
        private LavaScreenLayer _expressLevelUpLayer;
        private ExpressLevelUpUIController _expressLevelUpUICtrl;

        /// <summary>
        /// Starts true so that a result without drop info needs only the layers to load.
        /// </summary>
        private bool _isDynamicResLoaded = true;
        private ProPVPFightInfo _fightInfo;
        private ProPVPFightDropInfo _dropInfo;
        private string _team0Name;
        private string _team1Name;
        private int _selfTeamIndex;
        /// <summary>
        /// Keyed by drop item id and passed to the result UI for its drop icons.
        /// </summary>
        private Dictionary<string, SpriteInfo> _dropItemIconDic = new Dictionary<string, SpriteInfo>();
        /// <summary>
        /// Set when a close starts and cleared only by the arena request callback or the formation
        /// UI callback.
        /// </summary>
        private bool _blockUIInput;
        private PvpBattleResultUIController.EButtonType _closeBtnType;
        private bool _isReplayResult;

        /// <summary>
        /// Set once by the first card flip, or from the start for a replay; it decides whether
        /// closing flips a random card.
        /// </summary>
        private bool _flippingCardTouched;
    }
}
