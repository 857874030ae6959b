/*
 * Shows the end-of-battle result screens for three PVE modes and then routes the player to the
 * next screen. One of the three SetupForStart overloads stores the server's verified result and
 * sets _mode, and the _battleResult and _dropInfo properties read from whichever ack that mode
 * selected. When the task starts, StartLoadRes requests the screen layers. On defeat it requests
 * only the main result UI; on victory it also requests the fighter-model scene, the experience bar
 * UI and, after a level-up, the level-up UI, plus the drop-item atlases and the fighter model
 * prefabs. The layer load events and the asset load callback both call CheckLoadResComplete, so
 * whichever finishes last runs OnLoadResComplete, which binds the controllers, pushes the layers
 * and plays a sound. After that, UI events chain the animations, and the close button stops the
 * task and starts the follow-up task.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.Config;
using Quaterex.ProjectM.ClientLogicData;
using Quaterex.ProjectM.Protocol;
using Quaterex.ProjectM.CommonUtility;
using Quaterex.ProjectM.LogicData;

namespace Quaterex.ProjectM.Tasks
{
    /// <summary>
    /// One of the SetupForStart overloads must be called before the task starts, because
    /// StartLoadRes reads _battleResult and _dropInfo, and both depend on _mode.
    /// </summary>
    public class PveBattleResultTask : Task
    {
        #region member variables

        // UI Control layers
        private LavaScreenLayer _fightersModelLayer;
        /// <summary>
        /// _mainBattleResultUILayer is requested for every outcome. The other three layers stay
        /// null on defeat, and _expressLevelUpLayer also stays null unless the player levelled up.
        /// </summary>
        private LavaScreenLayer _mainBattleResultUILayer;
        private LavaScreenLayer _battleResultExpPBLayer;
        private LavaScreenLayer _expressLevelUpLayer;

        // House the UI layers
        private PveBattleResultUIController _mainBattleResultUICtrl;
        /// <summary>
        /// Controllers are taken from the loaded layers in OnLoadResComplete and cleared and nulled
        /// in OnStop. The null checks in OnLoadResComplete skip re-binding a controller that is
        /// already held.
        /// </summary>
        private PveBattleResultExpUIController _battleResultExpPBUICtrl;
        private PveBattleResultSceneController _battleResultFightersSceneCtrl;
        private ExpressLevelUpUIController _expressLevelUpUICtrl;
        /// <summary>
        /// Starts true so that a defeat, which loads no extra assets, does not hold back
        /// CheckLoadResComplete. StartLoadRes sets it to false on victory, and
        /// OnDropItemResLoadFinisehd sets it back to true.
        /// </summary>
        private bool _isDynamicResLoaded = true;
        /// <summary>
        /// Holds one SpriteInfo per distinct atlas name. The same dictionary instance is given to
        /// the main UI controller as dropItemsSpriteInfo, so atlases filled in after loading are
        /// reachable through it.
        /// </summary>
        private Dictionary<string, SpriteInfo> _dropItemIconDic = new Dictionary<string, SpriteInfo>();
        /// <summary>
        /// Instantiated fighter models, keyed by card instance id. A second model for the same id
        /// replaces the entry, and StartLoadRes destroys every stored object before loading again.
        /// </summary>
        private Dictionary<ulong, GameObject> _fighterModels = new Dictionary<ulong, GameObject>();

        // Battle result part
        private PVECommonFightResultVerifyAck _battleRst;
        /// <summary>
        /// Only the ack matching _mode is set by its SetupForStart overload, and the properties
        /// below read only that one.
        /// </summary>
        private PVEActiveFightResultVerifyAck _activeInstanceBattleRst;
        private JuxianzhuangFightResultVerifyAck _juXianZhuangBattleRst;
        /// <summary>
        /// _pveLevel, _battleDifficultType and _starNum are set only by the normal PVE overload and
        /// are read only in that mode.
        /// </summary>
        private int _pveLevel;
        private string _battleDifficultType;
        private uint _starNum;

        /// <summary>
        /// Holds one of three literal strings that are compared in several switches and ifs. Any
        /// other value makes the properties below return 0 and null.
        /// </summary>
        private string _mode;

        #endregion

        public PveBattleResultTask() : base(typeof(PveBattleResultTask).Name, 2)
        {
        }

        /// <summary>
        /// Result code from the active ack. Throughout this class, 0 is handled as victory and any
        /// other value as defeat.
        /// </summary>
        private int _battleResult
        {
            get
            {
                switch (_mode)
                {
                    case "NormalPveBattle":
                        return _battleRst.Result;
                    case "ChuangWangBaoZang":
                        return _activeInstanceBattleRst.Result;
                    case "JuXianZhuang":
                        return _juXianZhuangBattleRst.Result;
                    default:
                        return 0;
                }
            }
        }

        /// <summary>
        /// Drop info from the active ack. On victory, StartLoadRes, CheckLoadResComplete and the UI
        /// handlers read IsPlayerLevelUp, ItemDrop, CardExp and the player levels from it.
        /// </summary>
        public ProFightDropInfo _dropInfo
        {
            get
            {
                switch (_mode)
                {
                    case "NormalPveBattle":
                        return _battleRst.DropInfo;
                    case "ChuangWangBaoZang":
                        return _activeInstanceBattleRst.DropInfo;
                    case "JuXianZhuang":
                        return _juXianZhuangBattleRst.DropInfo;
                    default:
                        return null;
                }
            }
        }

        // 开始普通PVE副本战斗后
        public void SetupForStart(PVECommonFightResultVerifyAck _msg, int _level, string _difficult)
        {
            // The level and difficulty are kept so that the confirm button can reopen the level
            // list at the next level.
            _battleRst = _msg;
            _pveLevel = _level;
            _battleDifficultType = _difficult;
            _mode = "NormalPveBattle";
            // The star count is passed to the main UI only in this mode; the other modes pass null
            // instead.
            _starNum = _msg.StarNum;
        }

        // 开始闯王宝藏战斗后
        public void SetupForStart(PVEActiveFightResultVerifyAck _msg)
        {
            // Level, difficulty and stars keep whatever values they had earlier, because they are
            // not read in this mode.
            _activeInstanceBattleRst = _msg;
            _mode = "ChuangWangBaoZang";
        }

        // 开始句仙庄战斗后
        public void SetupForStart(JuxianzhuangFightResultVerifyAck _msg)
        {
            _juXianZhuangBattleRst = _msg;
            _mode = "JuXianZhuang";
        }

        #region Lava Task overrides
        /// <summary>
        /// Only starts loading here; the screens are shown later from the load callbacks.
        /// </summary>
        protected override bool OnStart()
        {
            StartLoadRes();

            return true;
        }

        protected override void OnStop()
        {
            // This dictionary is the same instance the main UI controller holds, so clearing it
            // also empties that controller's reference.
            _dropItemIconDic.Clear();

            // The three optional controllers and layers are null-checked because they exist only
            // after a victory, and the level-up ones only after a level-up.
            if (_battleResultExpPBUICtrl != null)
            {
                _battleResultExpPBUICtrl.ClearContext();
                _battleResultExpPBUICtrl = null;
            }
            if (_battleResultFightersSceneCtrl != null)
            {
                _battleResultFightersSceneCtrl.ClearContext();
                _battleResultFightersSceneCtrl = null;
            }
            if (_expressLevelUpUICtrl != null)
            {
                _expressLevelUpUICtrl.ClearContext();
                _expressLevelUpUICtrl = null;
            }
            _mainBattleResultUICtrl.ClearContext();
            _mainBattleResultUICtrl = null;

            //销毁战斗结果UI
            if (_fightersModelLayer != null)
                Quaterex.ProjectM.Core.SceneManager.instance.DestroyLayer(_fightersModelLayer);
            if (_battleResultExpPBLayer != null)
                Quaterex.ProjectM.Core.SceneManager.instance.DestroyLayer(_battleResultExpPBLayer);
            if (_expressLevelUpLayer != null)
                Quaterex.ProjectM.Core.SceneManager.instance.DestroyLayer(_expressLevelUpLayer);

            //最后销毁战斗结果提示，因为点开"确定"后，会继续打开别的界面
            Quaterex.ProjectM.Core.SceneManager.instance.DestroyLayer(_mainBattleResultUILayer);

        }

        protected override bool OnResume()
        {
            return true;
        }

        protected override void OnPause()
        {

        }
        #endregion

        #region callbacks

        // 开始加载资源
        private void StartLoadRes()
        {
            var sceneManager = Quaterex.ProjectM.Core.SceneManager.instance;

            // load 场景 and 打开战斗结果界面
            _fightersModelLayer = null;
            _battleResultExpPBLayer = null;
            _mainBattleResultUILayer = null;
            _expressLevelUpLayer = null;
            if (_battleResult == 0)     //当战斗结果为胜利时，需要打开其他显示层
            {
                // Each requested layer subscribes OnLayerLoadFinished, and the handler
                // unsubscribes once that layer reports LoadOk.
                _fightersModelLayer = sceneManager.FindOrCreateLayer("PveBattleResultModelScenne", ScreenLayerType.Scene, new string[] { ResourcePathHelper.GetResPath("PveBattleResultModelScenne") });
                _fightersModelLayer.events += OnLayerLoadFinished;
                _battleResultExpPBLayer = sceneManager.FindOrCreateLayer("PveBattleResultExpPBUI", ScreenLayerType.UI, new string[] { ResourcePathHelper.GetResPath("PveBattleResultExpPBUI") });
                _battleResultExpPBLayer.events += OnLayerLoadFinished;
                // The level-up layer is requested only when the server reports a player level-up.
                // CheckLoadResComplete and OnLoadResComplete test the same flag.
                if (_dropInfo.IsPlayerLevelUp)
                {
                    _expressLevelUpLayer = sceneManager.FindOrCreateLayer("ExpressLevelUpUI", ScreenLayerType.UI, new string[] { ResourcePathHelper.GetResPath("ExpressLevelUpUI") });
                    _expressLevelUpLayer.events += OnLayerLoadFinished;
                }
            }

            // Requested for both outcomes; on defeat it is the only layer awaited.
            _mainBattleResultUILayer = sceneManager.FindOrCreateLayer("PveBattleResultUI", ScreenLayerType.UI, new string[] { ResourcePathHelper.GetResPath("PveBattleResultUI") });
            _mainBattleResultUILayer.events += OnLayerLoadFinished;

            // load 掉落物图片
            _dropItemIconDic.Clear();
            foreach (var i in _fighterModels)
            {
                UnityEngine.Object.Destroy(i.Value);
            }
            _fighterModels.Clear();

            //当战斗结果为失败时，不需要再加载以下信息
            if (_battleResult == 0)
            {
                // Collects asset paths in a set, so each path is requested only once even when
                // several drops share an atlas or several cards share a model.
                HashSet<string> uiAtlasWillBeLoaded = new HashSet<string>();

                // load 掉落物部分(名称, 图标, 职业卡)图片
                foreach (var i in _dropInfo.ItemDrop)
                {
                    string atlasName = null;
                    string spriteName = null;
                    bool isCardInfo = false;
                    // Items for which GetDetailFromDropItemInfo returns false, or gives no atlas
                    // name, add nothing. An atlas already in _dropItemIconDic is neither added
                    // again nor requested twice; for example, three drops on the same atlas yield
                    // one entry and one path.
                    if (PlayerContext.GetDetailFromDropItemInfo(i, out atlasName, out spriteName, ref isCardInfo))
                    {
                        if (atlasName != null)
                        {
                            SpriteInfo spInfo = new SpriteInfo(atlasName);
                            if (!_dropItemIconDic.ContainsKey(atlasName))
                            {
                                _dropItemIconDic.Add(atlasName, spInfo);
                                uiAtlasWillBeLoaded.Add(spInfo.atlasPath);
                            }
                        }
                    }
                }

                // load 战斗人士模型
                foreach (var i in _dropInfo.CardExp)
                {
                    ulong cardInstanceId = i.CardInstanceId;
                    ClientCardInfo cardInfo = GameClient.instance.playerContext.GetClientCardInfoById(cardInstanceId);
                    // Model paths go into the same set as the atlas paths.
                    // OnDropItemResLoadFinisehd later looks each card up in loadedAssets by the
                    // same BodyModelRes string.
                    if (!uiAtlasWillBeLoaded.Contains(cardInfo.ConfAvatarInfo.BodyModelRes))
                        uiAtlasWillBeLoaded.Add(cardInfo.ConfAvatarInfo.BodyModelRes);
                }

                // Holds back CheckLoadResComplete until OnDropItemResLoadFinisehd has run.
                _isDynamicResLoaded = false;

                Dictionary<string, UnityEngine.Object> loadedAssets = new Dictionary<string, UnityEngine.Object>();
                // Loaded objects are read back from loadedAssets by requested path, and completion
                // is reported through onStop.
                LoadAssetsTask loadTask = new LoadAssetsTask("loadBattleResultUITask", uiAtlasWillBeLoaded, loadedAssets);
                loadTask.onStop += OnDropItemResLoadFinisehd;
            }
        }

        /// <summary>
        /// Runs when the asset load task stops. It fills each SpriteInfo's atlas, instantiates one
        /// model per card in CardExp, then marks the dynamic resources as done and checks whether
        /// the layers are also ready.
        /// </summary>
        private void OnDropItemResLoadFinisehd(Task task)
        {
            LoadAssetsTask loadres = task as LoadAssetsTask;
            // Any other task type is logged and returns early, which leaves _isDynamicResLoaded
            // false, so the completion check never passes from here.
            if (loadres == null)
            {
                Debug.LogError("Unexpected task");
                return;
            }

            // A failure for one atlas is logged inside FillUIAtlasFromSpriteInfo, and no atlas is
            // assigned to that SpriteInfo.
            foreach (var i in _dropItemIconDic)
            {
                FillUIAtlasFromSpriteInfo(loadres, i.Value);
            }

            foreach (var i in _dropInfo.CardExp)
            {
                ulong cardInstanceId = i.CardInstanceId;
                ClientCardInfo cardInfo = GameClient.instance.playerContext.GetClientCardInfoById(cardInstanceId);

                string path = cardInfo.ConfAvatarInfo.BodyModelRes;

                // The indexer requires the path to be a key in loadedAssets. An asset that is not
                // a GameObject gives null, is logged and skipped, so that card has no entry in
                // _fighterModels.
                GameObject prefab = loadres.loadedAssets[path] as GameObject;
                if (prefab == null)
                {
                    Debug.LogError("Can't get gameobject from asset" + path);
                    continue;
                }

                prefab = GameObject.Instantiate(prefab) as GameObject;

                GameObject battleFighterModel = prefab;
                // A missing PMCharacterController is only logged; the model is still stored.
                if (battleFighterModel.GetComponent<PMCharacterController>() == null)
                {
                    Debug.LogError("Can't get character controller from game object " + battleFighterModel.name);
                }

                _fighterModels[cardInstanceId] = battleFighterModel;
            }

            // Set after every card has been processed, even if some were skipped.
            _isDynamicResLoaded = true;
            if (CheckLoadResComplete())
            {
                OnLoadResComplete();
            }
        }

        /// <summary>
        /// Handles load events for all requested layers, matched by name. On a tracked layer, any
        /// event other than LoadOk throws, while LoadOk unsubscribes the handler from that layer.
        /// The completion check runs after every event, including events whose name matches no
        /// tracked layer.
        /// </summary>
        private void OnLayerLoadFinished(string layerName, string eventName, string param)
        {
            if (layerName == _mainBattleResultUILayer.name)
            {
                if (eventName != ScreenLayerEvent.LoadOk)
                {
                    throw new Exception("pve _mainBattleResultUILayer load failed");
                }

                _mainBattleResultUILayer.events -= OnLayerLoadFinished;
            }
            else if (_fightersModelLayer != null && layerName == _fightersModelLayer.name)
            {
                if (eventName != ScreenLayerEvent.LoadOk)
                {
                    throw new Exception("pve _fightersModelLayer load failed");
                }

                _fightersModelLayer.events -= OnLayerLoadFinished;
            }
            else if (_battleResultExpPBLayer != null && layerName == _battleResultExpPBLayer.name)
            {
                if (eventName != ScreenLayerEvent.LoadOk)
                {
                    throw new Exception("pve _battleResultExpPBLayer load failed");
                }

                _battleResultExpPBLayer.events -= OnLayerLoadFinished;
            }
            else if (_expressLevelUpLayer != null && layerName == _expressLevelUpLayer.name)
            {
                if (eventName != ScreenLayerEvent.LoadOk)
                {
                    throw new Exception("_expressLevelUpLayer load failed");
                }

                _expressLevelUpLayer.events -= OnLayerLoadFinished;
            }

            // Checked after every layer event, so whichever of the layers or the asset task
            // finishes last triggers OnLoadResComplete.
            if (CheckLoadResComplete())
            {
                OnLoadResComplete();
            }
        }

        // 从加载结果中为SpriteInfo填充UIAtlas
        private bool FillUIAtlasFromSpriteInfo(LoadAssetsTask task, SpriteInfo spInfo)
        {
            // Looks up the asset by atlasPath, the same value StartLoadRes put into the load set.
            // Returns false with a log when the asset is missing or carries no UIAtlas component.
            UnityEngine.Object atlasObj = null;
            if (!task.loadedAssets.TryGetValue(spInfo.atlasPath, out atlasObj))
            {
                Debug.LogError("Can't get gameobject from asset" + spInfo.atlasPath);
                return false;
            }

            UIAtlas uiAtlas = (atlasObj as GameObject).GetComponent<UIAtlas>();
            if (uiAtlas == null)
            {
                Debug.LogError("Can't get UIAtlas from gameobject" + spInfo.atlasPath);
                return false;
            }

            spInfo.atlas = uiAtlas;
            return true;
        }
        #endregion

        #region internal methods
        /// <summary>
        /// Victory waits for the dynamic assets and the main, experience and fighter-model layers,
        /// plus the level-up layer when IsPlayerLevelUp is true. Defeat waits only for the main
        /// layer and _isDynamicResLoaded, which on defeat StartLoadRes leaves unchanged.
        /// </summary>
        private bool CheckLoadResComplete()
        {
            if (_battleResult == 0)
                if (_dropInfo.IsPlayerLevelUp == false)
                    return _isDynamicResLoaded &&
                           _mainBattleResultUILayer.isLoaded &&
                           _battleResultExpPBLayer.isLoaded &&
                           _fightersModelLayer.isLoaded;
                else
                    return _isDynamicResLoaded &&
                           _mainBattleResultUILayer.isLoaded &&
                           _battleResultExpPBLayer.isLoaded &&
                           _fightersModelLayer.isLoaded &&
                           _expressLevelUpLayer.isLoaded;
            else
                return _isDynamicResLoaded &&
                       _mainBattleResultUILayer.isLoaded;
        }

        // 加载完资源之后，创建相关脚本，初始化界面，推到栈里面
        private void OnLoadResComplete()
        {
            // get main battle result script
            if (_mainBattleResultUICtrl == null)
            {
                // Uses the first matching controller among the layer's children, inactive ones
                // included, and throws if there is none.
                PveBattleResultUIController[] scripts = _mainBattleResultUILayer.GetComponentsInChildren<PveBattleResultUIController>(true);
                if (scripts.Length == 0)
                    throw new Exception("PveBattleResultUIController can not find");

                _mainBattleResultUICtrl = scripts[0];
                _mainBattleResultUICtrl.dropItemsSpriteInfo = _dropItemIconDic;
                // CloseResultUIEvent drives navigation in OnBattleResultUIClose, and the end of
                // the label shifting shows the experience UI.
                _mainBattleResultUICtrl.CloseResultUIEvent += OnBattleResultUIClose;
                _mainBattleResultUICtrl.OnLabelShiftingFinishedEvent += OnUILabelShiftingFinished;
            }
            // push to stack
            Quaterex.ProjectM.Core.SceneManager.instance.PushStack(_mainBattleResultUILayer);

            // Init battle Result UI
            if (_mode == "NormalPveBattle")
                _mainBattleResultUICtrl.InitBattleResultUI(_battleResult == 0, _dropInfo, _starNum);
            else
                _mainBattleResultUICtrl.InitBattleResultUI(_battleResult == 0, _dropInfo, null);

            // Victory path: it subscribes to the win animation, binds the scene and experience
            // controllers, pushes their layers after the main one, then initialises both with the
            // CardExp list.
            if (_battleResult == 0)
            {
                // Subscribed each time this branch runs and removed again in
                // OnUIWinPatternTweenFinished.
                _mainBattleResultUICtrl.OnWinPatternTweenFinishedEvent += OnUIWinPatternTweenFinished;

                // get fighter model scene script
                if (_battleResultFightersSceneCtrl == null)
                {
                    // Takes the first scene controller under the fighter-model layer, inactive
                    // children included, and throws if none is found.
                    PveBattleResultSceneController[] scripts = _fightersModelLayer.GetComponentsInChildren<PveBattleResultSceneController>(true);
                    if (scripts.Length == 0)
                        throw new Exception("PveBattleResultSceneController can not find ");

                    _battleResultFightersSceneCtrl = scripts[0];
                }

                // get fighter experiece scene script
                if (_battleResultExpPBUICtrl == null)
                {
                    PveBattleResultExpUIController[] scripts = _battleResultExpPBLayer.GetComponentsInChildren<PveBattleResultExpUIController>(true);
                    if (scripts.Length == 0)
                        throw new Exception("PveBattleResultExpUIController can not find");

                    _battleResultExpPBUICtrl = scripts[0];
                    // Upgrade events pass a fighter index on to the scene controller, and the end
                    // of all progress bars shows the drop items in the main UI.
                    _battleResultExpPBUICtrl.OnFighterUpgradeEvent += OnFighterUpgraded;
                    _battleResultExpPBUICtrl.OnAllProgressBarUpdateFinishedEvent += OnAllExpProgressBarUpdateFinished;
                }

                // push to stack
                Quaterex.ProjectM.Core.SceneManager.instance.PushStack(_fightersModelLayer);
                Quaterex.ProjectM.Core.SceneManager.instance.PushStack(_battleResultExpPBLayer);
                // The level-up controller is bound and its layer pushed only on a level-up, and
                // only if it is not already bound. Its main-scene button pauses this task and
                // opens the main scene.
                if (_dropInfo.IsPlayerLevelUp && _expressLevelUpUICtrl == null)
                {
                    ExpressLevelUpUIController[] scripts = _expressLevelUpLayer.GetComponentsInChildren<ExpressLevelUpUIController>(true);
                    if (scripts.Length == 0)
                        throw new Exception("ExpressLevelUpUIController can not find");

                    _expressLevelUpUICtrl = scripts[0];
                    _expressLevelUpUICtrl.EventOnMainSceneButtonClick += OnMainSceneButtonClick;

                    Quaterex.ProjectM.Core.SceneManager.instance.PushStack(_expressLevelUpLayer);
                }

                // init ui and scene
                _battleResultFightersSceneCtrl.InitBattleResultScene(_dropInfo.CardExp, _fighterModels);
                _battleResultExpPBUICtrl.InitBattleResultExpUI(_dropInfo.CardExp);

                // Victory and defeat play different sound ids.
                PMCommonUtility.PlaySoundWithID("BattleVictory");
            }
            else
                PMCommonUtility.PlaySoundWithID("BattleDefeat");
        }

        /// <summary>
        /// Runs when the main UI's win animation ends. It unsubscribes itself and starts the
        /// experience particles. On a level-up it shows the level-up panel from the old and new
        /// player levels, and then a new-feature panel.
        /// </summary>
        private void OnUIWinPatternTweenFinished()
        {
            _mainBattleResultUICtrl.OnWinPatternTweenFinishedEvent -= OnUIWinPatternTweenFinished;

            _battleResultExpPBUICtrl.PlayParticleSystems();
            if (_dropInfo.IsPlayerLevelUp)
            {
                // Scans the function level map in enumeration order. The first entry whose
                // NeedLevel equals the current bjLevel and whose FunctionName is not empty is
                // shown with true, and the method returns. For example, if bjLevel is 10 and two
                // entries need level 10, only the first one enumerated is shown.
                IEnumerable<KeyValuePair<UIFunctionType, ConfMainSceneUIFunctionLevelRequirement>> map = LogicDataHelper.ConfigDataLoader.GetMainSceneUIFunctionLevelRequirementMap();
                _expressLevelUpUICtrl.ShowExpressLevelUpUI(_dropInfo.OrgPlayerLevel, _dropInfo.NewPlayerLevel);

                foreach (var i in map)
                {
                    if (GameClient.instance.playerContext.bjLevel == i.Value.NeedLevel && !string.IsNullOrEmpty(i.Value.FunctionName))
                    {
                        _expressLevelUpUICtrl.ShowNewSystemOpenUI(GameClient.instance.playerContext.bjLevel, i.Value.FunctionName, true);
                        return;
                    }
                }
                // When no entry matches, the panel is still called, with an empty name and false.
                _expressLevelUpUICtrl.ShowNewSystemOpenUI(GameClient.instance.playerContext.bjLevel, string.Empty, false);
            }
        }

        /// <summary>
        /// The main UI's label animation ending brings up the experience UI, whose events then
        /// drive OnFighterUpgraded and OnAllExpProgressBarUpdateFinished.
        /// </summary>
        private void OnUILabelShiftingFinished()
        {
            _battleResultExpPBUICtrl.ShowTheExpUI();
        }

        /// <summary>
        /// The index comes from the experience controller and is passed unchanged to the scene
        /// controller's effect.
        /// </summary>
        private void OnFighterUpgraded(int _fighterIdx)
        {
            _battleResultFightersSceneCtrl.PlayFighterUpgradeEffect(_fighterIdx);
        }

        private void OnAllExpProgressBarUpdateFinished()
        {
            _mainBattleResultUICtrl.ShowDropItems();
        }

        // 点击主场景按钮
        private void OnMainSceneButtonClick()
        {
            Debug.Log("PveBattleResultTask :: OnMainSceneButtonClick");

            // Ignored unless the task is running, so clicks after the first pause do nothing.
            if (state != TaskState.Running)
                return;

            // OnPause releases nothing; the layers and controllers are cleaned up only in OnStop.
            this.Pause();
            UITaskManager.Instance.StartUITask<MainSceneUITask>(typeof(MainSceneUITask).Name, null);
        }

        // pve战斗结果界面，操作execute
        private void OnBattleResultUIClose(PveBattleResultUIController.EButtonType _btnType)
        {
            PMCommonUtility.PlaySoundWithID("CommonButton");

            // Stop runs before the switch, so OnStop has already cleared the controllers and
            // destroyed the layers. The callbacks below read only fields that OnStop leaves alone:
            // _mode, _pveLevel, _battleDifficultType and the ack behind _battleResult.
            Stop();
            switch (_btnType)
            {
                case PveBattleResultUIController.EButtonType.eConfirm:
                    // The confirm button leads to a different screen for each mode.
                    if (_mode == "NormalPveBattle")
                    {
                        UITaskManager.Instance.StartUITask<PveInstanceLevelsTask>(typeof(PveInstanceLevelsTask).Name, uiTask =>
                                {
                                    // Defaults to the same level. On victory, if GetNextLevelById
                                    // finds a level after _pveLevel, its LevelId is used instead;
                                    // winning the last level keeps _nextPveLevel at _pveLevel. The
                                    // lookup uses the player context's current difficulty, while
                                    // the list task receives the stored _battleDifficultType
                                    // string.
                                    int _nextPveLevel = _pveLevel;

                                    if (_battleResult == 0)
                                    {
                                        //战斗成功，进度档次加一
                                        ClientPveInstanceInfo _pveInfo = GameClient.instance.playerContext.GetInstanceInfoById(GameClient.instance.playerContext.currInstanceId);
                                        ClientPveInstanceDifficultInfo _newDifficultInfo = _pveInfo.GetDifficultInfo(GameClient.instance.playerContext.currInstanceDifficulty.ToString());
                                        ClientPveLevelInfo _nextLevelInfo = _newDifficultInfo.GetNextLevelById(_pveLevel);
                                        if (_nextLevelInfo == null)
                                        {
                                            _nextPveLevel = _pveLevel;
                                        }
                                        else
                                            _nextPveLevel = _nextLevelInfo.LevelId; //战斗成功并且还有下一个副本

                                    }

                                    uiTask.SetupForStart(GameClient.instance.playerContext.currInstanceId, _nextPveLevel, _battleDifficultType, null);
                                });
                    }
                    else if (_mode == "ChuangWangBaoZang")
                    {
                        // Requests the activity instance data first. On success it opens
                        // ChuangWangBaoZangUITask with a callback that requests the Juxianzhuang
                        // activity info and opens PVEEventUITask. On failure it shows a tip, using
                        // the relogin text when isRelogin is set.
                        ActiveInstanceReqNetTask _netTask = new ActiveInstanceReqNetTask();
                        _netTask.onStop += (task) =>
                        {
                            ActiveInstanceReqNetTask returnTask = task as ActiveInstanceReqNetTask;
                            if (returnTask.isSuccess)
                            {
                                UITaskManager.Instance.StartUITask<ChuangWangBaoZangUITask>(typeof(ChuangWangBaoZangUITask).Name, uiTask =>
                                {
                                    uiTask.SetupForStart(returnTask.Msg, () =>
                                    {
                                        //打开活动副本界面
                                        JuxianzhuangActiveInfoReqNetTask _activeTask = new JuxianzhuangActiveInfoReqNetTask();
                                        _activeTask.onStop += (returnNetTaskStop) =>
                                        {
                                            JuxianzhuangActiveInfoReqNetTask subActualTask = returnNetTaskStop as JuxianzhuangActiveInfoReqNetTask;
                                            if (subActualTask.isSuccess)
                                            {
                                                //活动副本界面
                                                UITaskManager.Instance.StartUITask<PVEEventUITask>(typeof(PVEEventUITask).Name, returnUIStartTask =>
                                                {
                                                    returnUIStartTask.SetupForStart(subActualTask.Msg);
                                                });
                                            }
                                            else
                                            {
                                                //获取失败
                                                var str2 = LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFail", "NetTaskFail").Value;
                                                TipsBoxTask.Show(str2, 2);
                                            }
                                        };
                                        _activeTask.Start();
                                    });
                                });
                            }
                            else
                            {
                                // 提示失败
                                if (returnTask.isRelogin)
                                {
                                    var str = LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFailRelogin", string.Empty).Value;
                                    TipsBoxTask.Show(str, 2);
                                }
                                else
                                {
                                    var str = LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFail", string.Empty).Value;
                                    TipsBoxTask.Show(str, 2);
                                }
                            }
                        };
                        _netTask.Start();
                    }
                    else if (_mode == "JuXianZhuang")
                    {
                        // Requests the Juxianzhuang activity info and, on success, opens
                        // JuXianZhuangWeiRenUITask. A failure shows the same tips as the branch
                        // above.
                        JuxianzhuangActiveInfoReqNetTask _activeTask = new JuxianzhuangActiveInfoReqNetTask();
                        _activeTask.onStop += (task) =>
                        {
                            JuxianzhuangActiveInfoReqNetTask returnTask = task as JuxianzhuangActiveInfoReqNetTask;
                            if (returnTask.isSuccess)
                            {
                                // DefaultActive is preferred when it is present, otherwise
                                // DynamicActive is used, and the flag tells the next screen which
                                // of the two was taken.
                                ProJuxianzhuangActiveInfo _instanceInfo = returnTask.Msg.DefaultActive == null ? returnTask.Msg.DynamicActive : returnTask.Msg.DefaultActive;
                                bool _isDefaultInstance = (returnTask.Msg.DefaultActive != null);

                                UITaskManager.Instance.StartUITask<JuXianZhuangWeiRenUITask>(typeof(JuXianZhuangWeiRenUITask).Name, uiTask =>
                                {
                                    uiTask.SetupForStart(_instanceInfo, _isDefaultInstance);
                                });
                            }
                            else
                            {
                                // 提示失败
                                if (returnTask.isRelogin)
                                {
                                    var str = LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFailRelogin", string.Empty).Value;
                                    TipsBoxTask.Show(str, 2);
                                }
                                else
                                {
                                    var str = LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFail", string.Empty).Value;
                                    TipsBoxTask.Show(str, 2);
                                }
                            }
                        };
                        _activeTask.Start();
                    }
                    break;
                case PveBattleResultUIController.EButtonType.eEnhanceEquip:
                    // The remaining buttons open their screens directly, with no network request.
                    // Each SetupForStart call receives a fixed list key and default arguments.
                    UITaskManager.Instance.StartUITask<EquipListUITask>(typeof(EquipListUITask).Name, task =>
                    {
                        EquipListUITask equipListTask = task as EquipListUITask;
                        equipListTask.SetupForStart("EquipList", null, EquipSubType.Invalid, null, false, true, null);
                    });
                    break;
                case PveBattleResultUIController.EButtonType.eRecruit:
                    UITaskManager.Instance.StartUITask<MallUITask>(typeof(MallUITask).Name, uiTask =>
                    {
                        // 界面参数：招募武将
                        MallUITask _mallUITask = (uiTask as MallUITask);
                        _mallUITask.SetupForStart("GambleCharacter");
                    });
                    break;
                case PveBattleResultUIController.EButtonType.eUpgradeArmy:
                    UITaskManager.Instance.StartUITask<CardListUITask>(typeof(CardListUITask).Name, task =>
                    {
                        CardListUITask cardListTask = task as CardListUITask;
                        cardListTask.SetupForStart("CardList", 0ul, 0, false, null);
                    });
                    break;
                case PveBattleResultUIController.EButtonType.eUpgradeSkill:
                    UITaskManager.Instance.StartUITask<KongfuListUITask>(typeof(KongfuListUITask).Name, task =>
                    {
                        KongfuListUITask kongfuListTask = task as KongfuListUITask;
                        kongfuListTask.SetupForStart("KongfuList", null, KongfuSubType.Invalid, null, false, true, null);
                    });
                    break;
            }
        }
        #endregion
    }
}
