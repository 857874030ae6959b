/*
 * Drives a card detail screen that has tabs for details, passive skills, enhance, evolution and
 * overfly, and sends the requests that change the card. A caller first passes the card and options
 * through SetupOnStart, and optionally SetupJoinBattleInfo. Loading then creates five screen
 * layers, works out icon paths from the card's config, registers those sprites and the character
 * model for dynamic loading, and copies the loaded model. When every layer and the dynamic
 * resources are ready, OnLoadResComplete pushes the layers, finds the sub-controllers, wires their
 * button events and fills every view from _cardInfo and the shared _spriteDict. Button handlers
 * run only while the task is running and input is not blocked. Each server request blocks input
 * until its onStop callback runs, and then refreshes the views.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Quaterex.ProjectM.Config;
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.ClientLogicData;
using Quaterex.ProjectM.LogicData;
using Quaterex.ProjectM.Protocol;
using Quaterex.ProjectM.CommonUtility;
using Quaterex.ProjectM;

namespace Quaterex.ProjectM.Tasks
{
    /// <summary>
    /// A UI task with a loading phase. The base class holds the UI layer, controller, sprite cache
    /// and input-block state that this class reads and writes.
    /// </summary>
    public class CardInfoUITask : UITaskBaseWithLoading
    {
        #region member var

        /// <summary>
        /// Flipped by OnCardBGButtonClick. While it is true the character model is hidden.
        /// </summary>
        private bool isShowCardSprit = false;
        /// <summary>
        /// Holds whether the character model was visible at the moment the card picture was shown,
        /// so the same visibility comes back when the picture is toggled off.
        /// </summary>
        private bool characterActiveCache = false;

        /// <summary>
        /// The tab most recently chosen by a handler. It is separate from _mode, which only picks
        /// the tab shown first when the views are filled.
        /// </summary>
        private string _modeTab = "DetailInfo";

        /// <summary>
        /// Instance id sent with the lock, change-card, join-battle and enhance/evolution/overfly
        /// requests. For a card built from config alone it comes from a ProCardInfo whose
        /// InstanceId is 0.
        /// </summary>
        private ulong _cardInstanceId;
        private ClientCardInfo _cardInfo;

        /// <summary>
        /// Replaced on every cache update. The same list feeds sprite collection, the passive skill
        /// tab and the search for the next passive skill to unlock.
        /// </summary>
        private List<CardPassiveSkillDataEntry> _cardPassiveSkillInfoList = new List<CardPassiveSkillDataEntry>();
        /// <summary>
        /// The first passive skill in list order whose unlockEvolution is above the card's current
        /// EvolutionLevel. It is null when no such skill exists, and that makes the evolution tab
        /// show its top-level state.
        /// </summary>
        private CardPassiveSkillDataEntry _nextUnlockPassiveSkill = null;

        //进化方面
        private Dictionary<int, string> _evolutionNeedItemsPath = new Dictionary<int, string>();
        /// <summary>
        /// These two maps take an item or card config id to its icon path, filled for requirements
        /// of the current and later evolution levels. An id with no config gets no entry, and the
        /// view loops skip it. A card whose picture config is missing is stored with a null path,
        /// so it is still listed with a null sprite.
        /// </summary>
        private Dictionary<int, string> _evolutionNeedCardsPath = new Dictionary<int, string>();
        /// <summary>
        /// Both flags are set by UpdateCardEvolutionDataToView and read by
        /// OnStartEvolutionButtonClick. A flag is true when every listed requirement that has a
        /// cached path is owned in at least the required count.
        /// </summary>
        private bool _hasEnoughItemForEvolution = false;
        private bool _hasEnoughCardForEvolution = false;

        //觉醒方面
        private Dictionary<int, string> _overflyNeedItemsPath = new Dictionary<int, string>();
        /// <summary>
        /// The overfly counterparts of the evolution path maps, keyed by config id and filled for
        /// requirements of the current and later OverFlyLevel values.
        /// </summary>
        private Dictionary<int, string> _overflyNeedCardsPath = new Dictionary<int, string>();
        /// <summary>
        /// Set by UpdateOverflyDataToView and checked by OnStartOverflyButtonClick before an
        /// overfly request is sent.
        /// </summary>
        private bool _hasEnoughItemForOverfly = false;
        private bool _hasEnoughCardForOverfly = false;


        /// <summary>
        /// These picture paths are filled in the cache update. A null or empty path is not
        /// registered as a sprite and shows as a null sprite in the views.
        /// </summary>
        private string _cardPicPath;
        private string _cardLongPicPath;
        //技能球图标
        private string _activeSkillIconPath;
        /// <summary>
        /// Also passed as the colour atlas sprite to the evolution and overfly success effects.
        /// </summary>
        private string _cutScenePath;
        /// <summary>
        /// Model resource path. It is added to the atlas path set for loading, looked up in the
        /// loaded assets, and used as the key when the model is handed to the character show
        /// controller.
        /// </summary>
        private string _characterModelResPath;

        /// <summary>
        /// The five layers are created in StartLoadLayerRes and destroyed in OnStop. The enhance
        /// layer is pushed on load. The overfly and evolution success layers are pushed only after
        /// a successful request, and removed again when their touch area is clicked.
        /// </summary>
        private LavaScreenLayer _enhanceEffectLayer;
        private LavaScreenLayer _characterShowLayer;
        private LavaScreenLayer _overflyEffectLayer;
        private LavaScreenLayer _evolutionEffectLayer;

        /// <summary>
        /// The copy of the loaded model asset made in OnDynamicResLoadFinished.
        /// UpdateDynamicDataToViewImpl passes it to the character show controller.
        /// </summary>
        private GameObject _characterModel;

        /// <summary>
        /// Battle-team slot and the card instance in it, used by the join-battle flow. Both stay at
        /// their defaults of zero unless SetupJoinBattleInfo is called.
        /// </summary>
        private int _srcCardIndex;
        private UInt64 _srcCardInstanceId;

        /// <summary>
        /// Reads and writes the base class's _uiLayer, so the base class and this class always
        /// refer to the same main UI layer.
        /// </summary>
        private LavaScreenLayer _cardInfoUILayer
        {
            get { return _uiLayer; }
            set { _uiLayer = value; }
        }

        /// <summary>
        /// Looked up once in OnLoadResComplete and reset to null in OnStop, so the next load binds
        /// them again.
        /// </summary>
        private CardInfoUIDetailSubController _detailController;
        private CardInfoUIPassiveSkillSubController _passiveSkillController;
        private CardInfoUIEnhanceSubController _enhanceController;
        private CardInfoUIEvolutionSubController _evolutionController;
        private CardInfoOverflyUIController _overflyController;
        /// <summary>
        /// Wraps the base _uiCtrl. The getter yields null if _uiCtrl holds a controller of another
        /// type, and setting it to null also clears the base field.
        /// </summary>
        private CardInfoUIBaseSubController _baseController
        {
            get { return _uiCtrl as CardInfoUIBaseSubController; }
            set { _uiCtrl = value; }
        }
        /// <summary>
        /// Found in the character show layer. The base controller's drag and press events are
        /// routed straight to its methods.
        /// </summary>
        private CharacterShowController _charShowController;
        /// <summary>
        /// The tween in the enhance effect layer. It is resumed after a single enhance succeeds.
        /// </summary>
        private PlayTweenEffect _enhanceEffectController;
        /// <summary>
        /// Success-effect controllers. Their touch-area click events remove their own layers from
        /// the stack.
        /// </summary>
        private CardOverflySuccessUIController _overflyEffectController;
        private CardEvolutionSuccessUIController _evolutionEffectController;

        /// <summary>
        /// Holds the callback that pauses UserGuideUITask. OnUserGuideEnd invokes it once and
        /// clears it, while OnStop and OnPause clear it without invoking it.
        /// </summary>
        private event Action eventOnUserGuideEnd;
        /// <summary>
        /// A one-shot action run by the back button in place of opening the card list. It is nulled
        /// after use.
        /// </summary>
        private Action _returnAction;
        /// <summary>
        /// A one-shot action run just before the main scene task is opened, then nulled.
        /// </summary>
        private Action _beforeReturnMainUIAction;
        /// <summary>
        /// Passed unchanged to SetVisibleButtons, so it decides which buttons the base view shows.
        /// A null value is passed through as well.
        /// </summary>
        private string _loadButtons;
        /// <summary>
        /// Picks the frame group and tab selected when the views are filled: "DetailInfo",
        /// "Enhance", "Evolution" or "Overfly". Any other value leaves the frame group as it was.
        /// </summary>
        private string _mode;
        #endregion

        #region construct, be called only once

        /// <summary>
        /// Passes the class name as the task name. The user guide lookups use the same string.
        /// </summary>
        public CardInfoUITask()
            : base(typeof(CardInfoUITask).Name)
        { }

        #endregion

        #region start

        /// <summary>
        /// Setup for a card the player already owns. It must be called before the task starts,
        /// because the cache update dereferences _cardInfo. The default mode opens the detail tab,
        /// and _modeTab is left as it was.
        /// </summary>
        public void SetupOnStart(ClientCardInfo cardInfo, string loadButtons = null, Action returnAction = null, string mode = "DetailInfo")
        {
            this._cardInfo = cardInfo;
            this._cardInstanceId = cardInfo.CardInstanceId;
            this._returnAction = returnAction;
            this._loadButtons = loadButtons;
            this._mode = mode;
        }

        /// <summary>
        /// Setup for a card known only from config. It builds a ProCardInfo at level 1, evolution
        /// 0, exp 0, unlocked and with instance id 0, wraps it in a new ClientCardInfo, and always
        /// opens on the detail tab.
        /// </summary>
        public void SetupOnStart(ConfCardInfo cardInfo, string loadButtons = null, Action returnAction = null, Action beforeReturnMainUIAction = null)
        {
            ProCardInfo procardInfo = new ProCardInfo();
            procardInfo.CardId = cardInfo.CardId;
            procardInfo.EvolutionLevel = 0;
            procardInfo.Exp = 0;
            procardInfo.InstanceId = 0;
            procardInfo.IsLock = false;
            procardInfo.Level = 1;
            this._cardInfo = new ClientCardInfo(procardInfo);
            this._cardInstanceId = _cardInfo.CardInstanceId;
            this._returnAction = returnAction;
            this._beforeReturnMainUIAction = beforeReturnMainUIAction;
            this._loadButtons = loadButtons;
            this._mode = "DetailInfo";
            this._modeTab = "DetailInfo";
        }

        /// <summary>
        /// Records which battle-team slot, and which card in it, should be replaced by this card.
        /// OnJoinBattleTeamButtonClick validates and sends exactly these values.
        /// </summary>
        public void SetupJoinBattleInfo(int srcCardIndex, ulong srcCardInstanceId)
        {
            this._srcCardIndex = srcCardIndex;
            this._srcCardInstanceId = srcCardInstanceId;
        }

        #endregion

        #region stop, pause, resume

        /// <summary>
        /// Each sub-controller's context is cleared before the layers that hold them are destroyed.
        /// Nulling the fields makes OnLoadResComplete look them up and wire their events again
        /// after a restart.
        /// </summary>
        protected override void OnStop()
        {
            // Nulling this property also nulls the base _uiCtrl through its setter.
            if (_baseController != null) { _baseController.ClearContext(); _baseController = null; }
            if (_detailController != null) { _detailController.ClearContext(); _detailController = null; }
            if (_passiveSkillController != null) { _passiveSkillController.ClearContext(); _passiveSkillController = null; }
            if (_enhanceController != null) { _enhanceController.ClearContext(); _enhanceController = null; }
            if (_evolutionController != null) { _evolutionController.ClearContext(); _evolutionController = null; }
            if (_charShowController != null) { _charShowController.ClearContext(); _charShowController = null; }
            if (_overflyController != null) { _overflyController.ClearContext(); _overflyController = null; }
            if (_overflyEffectController != null) { _overflyEffectController.ClearContext(); _overflyEffectController = null; }
            if (_evolutionEffectController != null) { _evolutionEffectController.ClearContext(); _evolutionEffectController = null; }
            // All five layers are destroyed, including the main UI layer that the base class also
            // refers to.
            SceneManager sceneManager = SceneManager.instance;
            sceneManager.DestroyLayer(_characterShowLayer);
            sceneManager.DestroyLayer(_enhanceEffectLayer);
            sceneManager.DestroyLayer(_cardInfoUILayer);
            sceneManager.DestroyLayer(_overflyEffectLayer);
            sceneManager.DestroyLayer(_evolutionEffectLayer);

            // A pending guide callback is dropped here without being invoked, so it never pauses
            // the guide task.
            eventOnUserGuideEnd = null;
        }

        /// <summary>
        /// Takes the four extra layers off the scene stack. The main card info UI layer is not
        /// removed here; only base.OnPause runs afterwards.
        /// </summary>
        protected override void OnPause()
        {
            SceneManager sceneManager = SceneManager.instance;
            sceneManager.RemoveFromStack(_characterShowLayer);
            sceneManager.RemoveFromStack(_enhanceEffectLayer);
            sceneManager.RemoveFromStack(_overflyEffectLayer);
            sceneManager.RemoveFromStack(_evolutionEffectLayer);

            // Dropped without invoking, as in OnStop.
            eventOnUserGuideEnd = null;

            base.OnPause();
        }

        #endregion

        #region loadscreenlayer

        /// <summary>
        /// Each layer is found by name or created from its resource path, and its events are routed
        /// to OnLayerLoadFinished. That handler unsubscribes each layer once its LoadOk arrives.
        /// Only three of these layers are pushed when loading completes.
        /// </summary>
        protected override void StartLoadLayerRes(ScreenLayerDelegate OnLayerLoadFinished)
        {
            SceneManager sceneManager = SceneManager.instance;

            _cardInfoUILayer = sceneManager.FindOrCreateLayer("CardInfoDetailPrefab", ScreenLayerType.UI, ResourcePathHelper.GetResPath("CardInfoDetailPrefab"));
            _cardInfoUILayer.events += OnLayerLoadFinished;

            _characterShowLayer = sceneManager.FindOrCreateLayer("CardInfoCharacterShow", ScreenLayerType.Scene, ResourcePathHelper.GetResPath("CardInfoCharacterShow"));
            _characterShowLayer.events += OnLayerLoadFinished;

            _enhanceEffectLayer = sceneManager.FindOrCreateLayer("CardInfoEnhanceEffecPrefab", ScreenLayerType.UI, ResourcePathHelper.GetResPath("CardInfoEnhanceEffecPrefab"));
            _enhanceEffectLayer.events += OnLayerLoadFinished;

            _overflyEffectLayer = sceneManager.FindOrCreateLayer("OverflySuccessUIPrefab", ScreenLayerType.UI, ResourcePathHelper.GetResPath("OverflySuccessUIPrefab"));
            _overflyEffectLayer.events += OnLayerLoadFinished;

            _evolutionEffectLayer = sceneManager.FindOrCreateLayer("EvolutionSuccessUIPrefab", ScreenLayerType.UI, ResourcePathHelper.GetResPath("EvolutionSuccessUIPrefab"));
            _evolutionEffectLayer.events += OnLayerLoadFinished;
        }

        #endregion

        #region UpdateDynamicRes

        /// <summary>
        /// Refreshes every path used for dynamic loading. For each requirement table keyed by
        /// level, levels below the card's current level are skipped. Example: with EvolutionLevel 2
        /// and keys 1, 2 and 3, only levels 2 and 3 are cached, so the view can index the current
        /// level.
        /// </summary>
        protected override void UpdateDynamicDataCacheImpl()
        {
            _cardPicPath = _cardInfo.GetCardNormalPicPath();
            _cardLongPicPath = _cardInfo.GetCardLongPicPath();
            _activeSkillIconPath = _cardInfo.GetSkillBallPicPath();
            _cutScenePath = _cardInfo.GetCardCutScenePath();
            // ConfAvatarInfo is dereferenced here and in several later methods, so the card's
            // avatar config must exist.
            _characterModelResPath = _cardInfo.ConfAvatarInfo.BodyModelRes;
            _cardPassiveSkillInfoList = _cardInfo.GetPassiveSkillList();

            foreach (var dic in _cardInfo.evolutionNeedItems)
            {
                if (dic.Key < _cardInfo.EvolutionLevel)
                {
                    continue;
                }
                foreach (var item in dic.Value)
                {
                    // An id needed at several levels is resolved only once. The first level that
                    // lists it supplies the path.
                    if (_evolutionNeedItemsPath.ContainsKey(item.Key))
                    {
                        continue;
                    }
                    // Items with no config get no entry, and the evolution view then skips them.
                    var itemInfo = LogicDataHelper.ConfigDataLoader.GetItemInfo(item.Key);
                    if (itemInfo != null)
                    {
                        _evolutionNeedItemsPath[item.Key] = itemInfo.Icon;
                    }
                }
            }

            foreach (var dic in _cardInfo.evolutionNeedCards)
            {
                if (dic.Key < _cardInfo.EvolutionLevel)
                {
                    continue;
                }
                foreach (var card in dic.Value)
                {
                    if (_evolutionNeedCardsPath.ContainsKey(card.Key))
                    {
                        continue;
                    }
                    // A card id resolves in two steps: card config, then picture config by
                    // CardPictureId, then IconRes. A missing card config adds nothing. A missing
                    // picture config stores null.
                    var cardInfo = LogicDataHelper.ConfigDataLoader.GetCardInfo(card.Key);
                    if (cardInfo != null)
                    {
                        var pictureInfo = LogicDataHelper.ConfigDataLoader.GetCardPictureInfo(cardInfo.CardPictureId);
                        if (pictureInfo != null)
                        {
                            _evolutionNeedCardsPath[card.Key] = pictureInfo.IconRes;
                        }
                        else
                        {
                            _evolutionNeedCardsPath[card.Key] = null;
                        }
                    }
                }
            }

            //天劫方面
            foreach (var dic in _cardInfo.overflyNeedItems)
            {
                // The overfly tables follow the same pattern, with OverFlyLevel as the cut-off.
                if (dic.Key < _cardInfo.OverFlyLevel)
                {
                    continue;
                }
                foreach (var item in dic.Value)
                {
                    if (_overflyNeedItemsPath.ContainsKey(item.Key))
                    {
                        continue;
                    }
                    var itemInfo = LogicDataHelper.ConfigDataLoader.GetItemInfo(item.Key);
                    if (itemInfo != null)
                    {
                        _overflyNeedItemsPath[item.Key] = itemInfo.Icon;
                    }
                }
            }

            foreach (var dic in _cardInfo.overflyNeedCards)
            {
                if (dic.Key < _cardInfo.OverFlyLevel)
                {
                    continue;
                }
                foreach (var card in dic.Value)
                {
                    if (_overflyNeedCardsPath.ContainsKey(card.Key))
                    {
                        continue;
                    }
                    // Same two-step card lookup as in the evolution block.
                    var cardInfo = LogicDataHelper.ConfigDataLoader.GetCardInfo(card.Key);
                    if (cardInfo != null)
                    {
                        var pictureInfo = LogicDataHelper.ConfigDataLoader.GetCardPictureInfo(cardInfo.CardPictureId);
                        if (pictureInfo != null)
                        {
                            _overflyNeedCardsPath[card.Key] = pictureInfo.IconRes;
                        }
                        else
                        {
                            _overflyNeedCardsPath[card.Key] = null;
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Registers each non-empty path once. Dictionary.Add throws on a duplicate key, and paths
        /// can repeat across sources, for example the same icon needed for both evolution and
        /// overfly, so every add checks ContainsKey first. The view methods later look these same
        /// paths up in _spriteDict.
        /// </summary>
        protected override void CollectAllSpriteForLoadDynamicRes(Dictionary<string, SpriteInfo> spriteDict)
        {
            if (!string.IsNullOrEmpty(_cardPicPath) && !spriteDict.ContainsKey(_cardPicPath))
            {
                spriteDict.Add(_cardPicPath, new SpriteInfo(_cardPicPath));
            }
            if (!string.IsNullOrEmpty(_cardLongPicPath) && !spriteDict.ContainsKey(_cardLongPicPath))
            {
                spriteDict.Add(_cardLongPicPath, new SpriteInfo(_cardLongPicPath));
            }
            if (!string.IsNullOrEmpty(_activeSkillIconPath) && !spriteDict.ContainsKey(_activeSkillIconPath))
            {
                spriteDict.Add(_activeSkillIconPath, new SpriteInfo(_activeSkillIconPath));
            }
            if (!string.IsNullOrEmpty(_cutScenePath) && !spriteDict.ContainsKey(_cutScenePath))
            {
                spriteDict.Add(_cutScenePath, new SpriteInfo(_cutScenePath));
            }

            // Both the locked and unlocked icons of every passive skill are registered. The
            // unlocked icon is used by the evolution tab and the evolution success effect.
            foreach (var skillInfo in _cardPassiveSkillInfoList)
            {
                if (!string.IsNullOrEmpty(skillInfo.skillIconPath) && !spriteDict.ContainsKey(skillInfo.skillIconPath))
                {
                    spriteDict.Add(skillInfo.skillIconPath, new SpriteInfo(skillInfo.skillIconPath));
                }
                if (!string.IsNullOrEmpty(skillInfo.skillIconPathUnLock) && !spriteDict.ContainsKey(skillInfo.skillIconPathUnLock))
                {
                    spriteDict.Add(skillInfo.skillIconPathUnLock, new SpriteInfo(skillInfo.skillIconPathUnLock));
                }
            }

            // A null value, stored when a card's picture config is missing, is filtered out by
            // IsNullOrEmpty.
            foreach (var item in _evolutionNeedCardsPath)
            {
                if (!string.IsNullOrEmpty(item.Value) && !spriteDict.ContainsKey(item.Value))
                {
                    spriteDict.Add(item.Value, new SpriteInfo(item.Value));
                }
            }
            foreach (var item in _evolutionNeedItemsPath)
            {
                if (!string.IsNullOrEmpty(item.Value) && !spriteDict.ContainsKey(item.Value))
                {
                    spriteDict.Add(item.Value, new SpriteInfo(item.Value));
                }
            }

            foreach (var item in _overflyNeedCardsPath)
            {
                if (!string.IsNullOrEmpty(item.Value) && !spriteDict.ContainsKey(item.Value))
                {
                    spriteDict.Add(item.Value, new SpriteInfo(item.Value));
                }
            }
            foreach (var item in _overflyNeedItemsPath)
            {
                if (!string.IsNullOrEmpty(item.Value) && !spriteDict.ContainsKey(item.Value))
                {
                    spriteDict.Add(item.Value, new SpriteInfo(item.Value));
                }
            }
        }

        /// <summary>
        /// The character model is loaded as an asset through the same atlas path set. The base
        /// class then adds the sprite paths.
        /// </summary>
        protected override void CollectAllResPathForLoadDynamicRes(HashSet<string> atlasPaths, Dictionary<string, SpriteInfo> newDict, Dictionary<string, SpriteInfo> oldDict)
        {
            atlasPaths.Add(_characterModelResPath);

            base.CollectAllResPathForLoadDynamicRes(atlasPaths, newDict, oldDict);
        }

        #endregion

        #region events response functions

        /// <summary>
        /// Pushes the main UI layer, the character layer and the enhance effect layer in that
        /// order. Each controller is looked up and wired only while its field is null, so a resume
        /// after a pause does not subscribe the handlers a second time.
        /// </summary>
        protected override void OnLoadResComplete()
        {
            Debug.Log("CardInfoUITask::OnLoadResComplete");

            SceneManager sceneManager = SceneManager.instance;
            sceneManager.PushStack(_cardInfoUILayer);
            sceneManager.PushStack(_characterShowLayer);
            sceneManager.PushStack(_enhanceEffectLayer);

            if (_charShowController == null)
            {
                // GetComponentsInChildren with true also searches inactive children, and the first
                // match is used. Throwing here stops completion before UnblockUIInput is called.
                CharacterShowController[] characterShowControllers = _characterShowLayer.GetComponentsInChildren<CharacterShowController>(true);
                if (characterShowControllers.Length == 0)
                {
                    throw new Exception("CharacterShowController can not find");
                }
                _charShowController = characterShowControllers[0];
            }

            // The base controller is wired after the character show controller is bound, because
            // its drag and press events point straight at that controller's methods.
            if (_baseController == null)
            {
                CardInfoUIBaseSubController[] cardInfoUIBaseSubControllers = _cardInfoUILayer.GetComponentsInChildren<CardInfoUIBaseSubController>(true);
                if (cardInfoUIBaseSubControllers.Length == 0)
                {
                    throw new Exception("CardInfoUIBaseSubController can not find");
                }
                _baseController = cardInfoUIBaseSubControllers[0];
                _baseController.eventOnBackButtonClick += OnBackButtonClick;
                _baseController.eventOnCardInfoTabButtonClick += OnCardInfoTabButtonClick;
                _baseController.eventOnCultivationButtonClick += OnCultivationButtonClick;
                _baseController.eventOnLockButtonClick += OnLockButtonClick;
                _baseController.eventOnUnlockButtonClick += OnUnlockButtonClick;
                _baseController.EventOnCharacterShowDrag += _charShowController.OnCharacterDrag;
                _baseController.EventOnCharacterShowPress += _charShowController.OnCharacterShowPress;
                _baseController.EventOnCharacterShowClick += OnCharacterShowClick;
                _baseController.eventOnMainSceneButtonClick += OnMainSceneButtonClick;
                _baseController.eventOnCardBGButtonClick += OnCardBGButtonClick;
                _baseController.eventOnPassiveSkillTabButtonClick += OnPassiveSkillTabButtonClick;
                _baseController.eventOnStartEvolutionButtonClick += OnStartEvolutionButtonClick;
                _baseController.eventOnStartEnhanceButtonClick += OnStartEnhanceButtonClick;
                _baseController.eventOnStartAutoEnhanceButtonClick += OnStartAutoEnhanceButtonClick;
                _baseController.eventOnStartOverflyButtonClick += OnStartOverflyButtonClick;
                _baseController.eventOnEnhanceTabButtonClick += OnEnhanceTabButtonClick;
                _baseController.eventOnEvolutionTabButtonClick += OnEvolutionTabButtonClick;
                _baseController.eventOnOverflyTabButtonClick += OnOverflyTabButtonClick;
                _baseController.eventOnChangeCardButtonClick += OnChangeCardButtonClick;
                _baseController.eventOnIntoBattleButtonClick += OnJoinBattleTeamButtonClick;
            }
            // The tab sub-controllers all live inside the main UI layer and are found the same
            // way.
            if (_detailController == null)
            {
                CardInfoUIDetailSubController[] cardAttributeControllers = _cardInfoUILayer.GetComponentsInChildren<CardInfoUIDetailSubController>(true);
                if (cardAttributeControllers.Length == 0)
                {
                    throw new Exception("CardInfoUIDetailSubController can not find");
                }
                _detailController = cardAttributeControllers[0];
            }
            if (_passiveSkillController == null)
            {
                CardInfoUIPassiveSkillSubController[] passiveSkillControllers = _cardInfoUILayer.GetComponentsInChildren<CardInfoUIPassiveSkillSubController>(true);
                if (passiveSkillControllers.Length == 0)
                {
                    throw new Exception("CardInfoUIPassiveSkillSubController can not find");
                }
                _passiveSkillController = passiveSkillControllers[0];
            }
            if (_enhanceController == null)
            {
                CardInfoUIEnhanceSubController[] enhanceControllers = _cardInfoUILayer.GetComponentsInChildren<CardInfoUIEnhanceSubController>(true);
                if (enhanceControllers.Length == 0)
                {
                    throw new Exception("CardInfoUIEnhanceSubController can not find");
                }
                _enhanceController = enhanceControllers[0];
            }
            if (_evolutionController == null)
            {
                CardInfoUIEvolutionSubController[] evolutionControllers = _cardInfoUILayer.GetComponentsInChildren<CardInfoUIEvolutionSubController>(true);
                if (evolutionControllers.Length == 0)
                {
                    throw new Exception("CardInfoUIEvolutionSubController can not find");
                }
                _evolutionController = evolutionControllers[0];
            }
            // The tween effect lives in the enhance effect layer, not in the main UI layer.
            if (_enhanceEffectController == null)
            {
                var e = _enhanceEffectLayer.GetComponentsInChildren<PlayTweenEffect>(true);
                if (e.Length == 0)
                {
                    throw new Exception("CardInfoUIEvolutionSubController can not find");
                }
                _enhanceEffectController = e[0];
            }
            if (_overflyController == null)
            {
                var overflyControllers = _cardInfoUILayer.GetComponentsInChildren<CardInfoOverflyUIController>(true);
                if (overflyControllers.Length == 0)
                {
                    throw new Exception("CardInfoOverflyUIController can not find");
                }
                _overflyController = overflyControllers[0];
            }
            // Clicking a success effect's touch area takes its layer off the stack again.
            if (_overflyEffectController == null)
            {
                var overflyEffectControllers = _overflyEffectLayer.GetComponentsInChildren<CardOverflySuccessUIController>(true);
                if (overflyEffectControllers.Length == 0)
                {
                    throw new Exception("CardOverflySuccessUIController can not find");
                }
                _overflyEffectController = overflyEffectControllers[0];
                _overflyEffectController.eventOnTouchAreaClick += OnOverflyEffectTouchAreaClick;
            }
            if (_evolutionEffectController == null)
            {
                var evolutionEffectControllers = _evolutionEffectLayer.GetComponentsInChildren<CardEvolutionSuccessUIController>(true);
                if (evolutionEffectControllers.Length == 0)
                {
                    throw new Exception("CardEvolutionSuccessUIController can not find");
                }
                _evolutionEffectController = evolutionEffectControllers[0];
                _evolutionEffectController.eventOnTouchAreaClick += OnEvolutionEffectTouchAreaClick;
            }

            // The views are filled before input is unblocked, so no handler can run against
            // half-filled views.
            UpdateDynamicDataToView();

            UnblockUIInput();

        }

        /// <summary>
        /// Accepts only a LoadAssetsTask. It looks up the model asset by its resource path, makes a
        /// scene copy with Instantiate so the loaded asset itself is not placed in the scene, and
        /// checks that the copy has a PMCharacterController.
        /// </summary>
        protected override void OnDynamicResLoadFinished(Task task)
        {
            LoadAssetsTask loadAssetsTask = task as LoadAssetsTask;
            if (loadAssetsTask == null)
            {
                Debug.LogError("Unexpected task.");
                return;
            }

            UnityEngine.Object assetObj = null;
            if (!loadAssetsTask.loadedAssets.TryGetValue(_characterModelResPath, out assetObj))
            {
                Debug.LogError("loadedAssets.TryGetValue fail", _cardInfo.ConfAvatarInfo.BodyModelRes);
            }
            GameObject modelObj = assetObj as GameObject;
            if (modelObj == null)
            {
                Debug.LogError("Can't get gameobject from asset ", _characterModelResPath);
            }

            modelObj = GameObject.Instantiate(modelObj) as GameObject;
            if (modelObj.GetComponent<PMCharacterController>() == null)
            {
                Debug.LogError("Can't get Model from gameobject ", _characterModelResPath);
            }
            _characterModel = modelObj;
            // The base handler runs only after _characterModel has been set.
            base.OnDynamicResLoadFinished(task);
        }

        /// <summary>
        /// Each layer unsubscribes from its events once its LoadOk arrives while the task is not
        /// stopped. The completeness check runs on every event, so whichever event finds all five
        /// layers and the dynamic resources ready triggers PreOnLoadResComplete and
        /// OnLoadResComplete.
        /// </summary>
        protected override void OnLayerLoadFinished(string layerName, string eventName, string param)
        {
            if (layerName == _cardInfoUILayer.name && eventName == ScreenLayerEvent.LoadOk && this.state != TaskState.Stopped)
            {
                _cardInfoUILayer.events -= OnLayerLoadFinished;
            }
            if (layerName == _characterShowLayer.name && eventName == ScreenLayerEvent.LoadOk && this.state != TaskState.Stopped)
            {
                _characterShowLayer.events -= OnLayerLoadFinished;
            }
            if (layerName == _enhanceEffectLayer.name && eventName == ScreenLayerEvent.LoadOk && this.state != TaskState.Stopped)
            {
                _enhanceEffectLayer.events -= OnLayerLoadFinished;
            }
            if (layerName == _overflyEffectLayer.name && eventName == ScreenLayerEvent.LoadOk && this.state != TaskState.Stopped)
            {
                _overflyEffectLayer.events -= OnLayerLoadFinished;
            }
            if (layerName == _evolutionEffectLayer.name && eventName == ScreenLayerEvent.LoadOk && this.state != TaskState.Stopped)
            {
                _evolutionEffectLayer.events -= OnLayerLoadFinished;
            }
            if (CheckLoadResComplete())
            {
                PreOnLoadResComplete();
                OnLoadResComplete();
            }
        }

        protected override bool CheckLoadResComplete()
        {
            // All five layers must be loaded and the dynamic resources must be ready.
            return _cardInfoUILayer.isLoaded && _characterShowLayer.isLoaded && _isDynamicResLoaded && _overflyEffectLayer.isLoaded && _enhanceEffectLayer.isLoaded && _evolutionEffectLayer.isLoaded;
        }

        #endregion

        #region UpdateDynamicDataToView

        /// <summary>
        /// The card background sprite comes from _spriteDict when a path exists; an empty path
        /// shows no sprite.
        /// </summary>
        private void UpdateCardBaseDataToView()
        {
            _baseController.SetAttackValue(_cardInfo.Attack);
            _baseController.SetCardBackground(string.IsNullOrEmpty(_cardPicPath) ? null : _spriteDict[_cardPicPath]);
            _baseController.SetCardEvolutionInfo(_cardInfo.EvolutionLevel);
            _baseController.SetCardHPValue(_cardInfo.HPMax);
            _baseController.SetCardLVValue(_cardInfo.Level);
            _baseController.SetCardName(_cardInfo.CardName);
            _baseController.SetOverflyLevel(_cardInfo.OverFlyLevel);
            _baseController.SetVisibleButtons(_loadButtons);
        }

        /// <summary>
        /// Builds pairs of (link config, isEmpty). Index i of the config link list is matched with
        /// index i of the card's link list, so the card's list must be at least as long. Example:
        /// three configured equip links and slots [a, null, b] give the flags false, true, false.
        /// </summary>
        private void UpdateCardDetailDataToView()
        {
            _detailController.SetCardName(_cardInfo.CardName);
            _detailController.SetCardActiveSkillName(_cardInfo.GetActiveSkillName());
            _detailController.SetCharDesc(_cardInfo.GetCardDescription());
            _detailController.SetCardSkillBallInfo(string.IsNullOrEmpty(_activeSkillIconPath) ? null : _spriteDict[_activeSkillIconPath]);
            _detailController.SetCardSkillCostInfo(_cardInfo.GetSkillBallCostCount());
            _detailController.SetCardSkillDescriptionInfo(_cardInfo.GetActiveSkillDesc());

            _detailController.SetIllustrationNameLabel(_cardInfo.ConfCardInfo.PainterName);

            List<KeyValuePair<CardInfoEquipLink, bool>> equipList = new List<KeyValuePair<CardInfoEquipLink, bool>>();
            List<KeyValuePair<CardInfoKongfuLink, bool>> kungfuList = new List<KeyValuePair<CardInfoKongfuLink, bool>>();
            for (int i = 0; i < _cardInfo.ConfCardInfo.EquipLink.Count; i++)
            {
                var link = _cardInfo.ConfCardInfo.EquipLink[i];
                bool isEmpty = (_cardInfo.m_EquiplinkList[i] == null ? true : false);
                equipList.Add(new KeyValuePair<CardInfoEquipLink, bool>(link, isEmpty));

            }
            for(int i=0; i < _cardInfo.ConfCardInfo.KongfuLink.Count; i++)
            {
                var link = _cardInfo.ConfCardInfo.KongfuLink[i];
                bool isEmpty = (_cardInfo.m_KongfulinkList[i] == null ? true : false);
                kungfuList.Add(new KeyValuePair<CardInfoKongfuLink, bool>(link, isEmpty));
            }

            _detailController.SetCardLinkInfo(equipList, kungfuList);
        }

        /// <summary>
        /// Builds a map from skillId to its locked icon sprite. Dictionary.Add throws on a repeated
        /// skillId, so each skill in the list must have its own id.
        /// </summary>
        private void UpdateCardPassiveSkillDataToView()
        {
            Dictionary<int, SpriteInfo> dic = new Dictionary<int, SpriteInfo>();
            foreach (var skillData in _cardPassiveSkillInfoList)
            {
                dic.Add(skillData.skillId, string.IsNullOrEmpty(skillData.skillIconPath) ? null : _spriteDict[skillData.skillIconPath]);
            }
            _passiveSkillController.UpdatePassiveSkills(_cardPassiveSkillInfoList, dic, _cardInfo.EvolutionLevel);
            _passiveSkillController.SetCardExp(_cardInfo.Exp, _cardInfo.GetCurrentLevelMaxExp());
            _passiveSkillController.SetCardProfessionInfo(_cardInfo.GetCardProfessionName());
            _passiveSkillController.SetCardSubStarInfo(_cardInfo.SubStar);
            _passiveSkillController.SetEvolutionValue(_cardInfo.EvolutionLevel);
            _passiveSkillController.SetLevel(_cardInfo.Level);
            _passiveSkillController.SetOverflyValue(_cardInfo.OverFlyLevel);
        }

        /// <summary>
        /// GetNextLevelProperties reports whether the card is at its top level. At the top only
        /// current values are shown. Otherwise the next values are shown next to them. Example:
        /// level 10 shows 10 and 11.
        /// </summary>
        private void UpdateCardEnhanceDataToView()
        {
            int hp;
            int attack;
            bool isMax = _cardInfo.GetNextLevelProperties(out hp, out attack);
            if (isMax)
            {
                _enhanceController.SetATKValue(_cardInfo.Attack);
                _enhanceController.SetHpValue(_cardInfo.HPMax);
                _enhanceController.SetEnhanceValue(_cardInfo.Level);
            }
            else
            {
                _enhanceController.SetATKValue(_cardInfo.Attack, attack);
                _enhanceController.SetHpValue(_cardInfo.HPMax, hp);
                _enhanceController.SetEnhanceValue(_cardInfo.Level, _cardInfo.Level + 1);
            }

            _enhanceController.SetCardName(_cardInfo.CardName);
            // Compares the player's legacyPoint with the legacy cost of the current level-up.
            _enhanceController.SetLiLianValue(GameClient.instance.playerContext.legacyPoint, _cardInfo.GetCurrentLevelUpNeedLegacy());
            _enhanceController.SetLevelInfo(_cardInfo.Level, _cardInfo.GetCurrentMaxLevel());
            _enhanceController.SetCurrentProgress(_cardInfo.Exp, _cardInfo.GetCurrentLevelMaxExp());
        }

        /// <summary>
        /// Fills the evolution tab. It builds three parallel lists, sprites, (owned, required)
        /// counts and (type, id), with items first and then cards, so index i in each list
        /// describes the same requirement.
        /// </summary>
        private void UpdateCardEvolutionDataToView()
        {
            int hp;
            int attack;
            var isMax = _cardInfo.GetNextEvolutionLevelProperties(out hp, out attack);

            //进化
            _evolutionController.SetCardName(_cardInfo.CardName);
            var currentCost = _cardInfo.GetEvolutionCostInfo();
            // When no cost entry exists, a null amount is passed instead of a number.
            _evolutionController.SetCostMoney(GameClient.instance.playerContext.gameMoney, currentCost == null ? (int?)null : currentCost.GameMoney);
            _evolutionController.SetEvolutionNeedLevel(_cardInfo.Level, _cardInfo.GetEvolutionNeedLevel());
            _evolutionController.SetRequireFlyLevel(_cardInfo.OverFlyLevel, _cardInfo.GetEvolutionNeedOverFlyLevel());

            var list = new List<SpriteInfo>();
            var countList = new List<KeyValuePair<uint, uint>>();
            var typeAndIds = new List<KeyValuePair<ItemType, int>>();
            // Requirements are read for the current EvolutionLevel. Example: at level 2 only
            // evolutionNeedItems[2] is listed.
            if (_cardInfo.evolutionNeedItems.ContainsKey((int)_cardInfo.EvolutionLevel))
            {
                bool found = true;
                foreach (var kv in _cardInfo.evolutionNeedItems[(int)_cardInfo.EvolutionLevel])
                {
                    if (!_evolutionNeedItemsPath.ContainsKey(kv.Key))
                    {
                        continue;
                    }
                    list.Add(string.IsNullOrEmpty(_evolutionNeedItemsPath[kv.Key]) ? null : _spriteDict[_evolutionNeedItemsPath[kv.Key]]);
                    var count = new KeyValuePair<uint, uint>(GameClient.instance.playerContext.GetItemCountById(kv.Key), kv.Value);
                    countList.Add(count);
                    var typeAndId = new KeyValuePair<ItemType, int>(ItemType.Item, kv.Key);
                    typeAndIds.Add(typeAndId);
                    // Example: owned 3 against required 5 clears the flag. The flag stays true
                    // only when every listed entry is met. Entries skipped for lack of a cached
                    // path do not affect it.
                    if (count.Key < count.Value)
                    {
                        found = false;
                    }
                }
                _hasEnoughItemForEvolution = found;
            }
            if (_cardInfo.evolutionNeedCards.ContainsKey((int)_cardInfo.EvolutionLevel))
            {
                bool found = true;
                foreach (var kv in _cardInfo.evolutionNeedCards[(int)_cardInfo.EvolutionLevel])
                {
                    if (!_evolutionNeedCardsPath.ContainsKey(kv.Key))
                    {
                        continue;
                    }
                    list.Add(string.IsNullOrEmpty(_evolutionNeedCardsPath[kv.Key]) ? null : _spriteDict[_evolutionNeedCardsPath[kv.Key]]);
                    // Card counts come from GetUnEquipedAndUnlockCardCountById, which is given
                    // this card's info, and not from the plain item count.
                    var count = new KeyValuePair<uint, uint>(GameClient.instance.playerContext.GetUnEquipedAndUnlockCardCountById(kv.Key, _cardInfo), kv.Value);
                    countList.Add(count);
                    var typeAndId = new KeyValuePair<ItemType, int>(ItemType.Card, kv.Key);
                    typeAndIds.Add(typeAndId);
                    if (count.Key < count.Value)
                    {
                        found = false;
                    }
                }
                _hasEnoughCardForEvolution = found;
            }
            // Finds the first passive skill in list order that unlocks above the current level.
            // Example: unlock levels [1, 3, 5] at EvolutionLevel 3 select the entry at 5, because
            // 3 <= 3 is skipped.
            var found2 = false;
            foreach (var skillData in _cardPassiveSkillInfoList)
            {
                if (skillData.unlockEvolution <= _cardInfo.EvolutionLevel)
                {
                    continue;
                }
                _nextUnlockPassiveSkill = skillData;
                found2 = true;
                break;
            }
            if (!found2)
            {
                _nextUnlockPassiveSkill = null;
            }
            _evolutionController.SetNeedItemsAndCards(list, countList, typeAndIds);
            _evolutionController.RegNeedItemButtonEvent(OnEvolutionNeedItemButtonClick);


            // A skill that unlocks at exactly the next level uses the "next evolution" display. A
            // later one uses the display that also shows its unlock level. Example: at level 3, an
            // unlock at 4 uses the first, and an unlock at 5 uses the second.
            if (_nextUnlockPassiveSkill != null)
            {
                if (_nextUnlockPassiveSkill.unlockEvolution == _cardInfo.EvolutionLevel + 1)
                {
                    _evolutionController.SetNextEvolutionUnlockSkill(string.IsNullOrEmpty(_nextUnlockPassiveSkill.skillIconPathUnLock) ? null : _spriteDict[_nextUnlockPassiveSkill.skillIconPathUnLock], _nextUnlockPassiveSkill.skillName, _nextUnlockPassiveSkill.skilldescription);
                }
                else
                {
                    _evolutionController.SetMoreEvolutionsUnlockSkill(string.IsNullOrEmpty(_nextUnlockPassiveSkill.skillIconPathUnLock) ? null : _spriteDict[_nextUnlockPassiveSkill.skillIconPathUnLock], _nextUnlockPassiveSkill.skillName, _nextUnlockPassiveSkill.unlockEvolution, _nextUnlockPassiveSkill.skilldescription);

                }
            }
            else
            {
                _evolutionController.SetTopEvolutionUnlockSkill();
            }
        }

        /// <summary>
        /// Fills the overfly tab the same way as the evolution tab. The top level passed to the
        /// view is the count of EvolutionCostIdList in the card's overfly template.
        /// </summary>
        private void UpdateOverflyDataToView()
        {
            //天劫
            _overflyController.SetCardName(_cardInfo.CardName);
            int hp;
            int attack;
            bool isMax = _cardInfo.GetNextOverFlyLevelProperties(out hp, out attack);
            if (isMax)
            {
                _overflyController.SetAttackValue(_cardInfo.Attack);
                _overflyController.SetHpValue(_cardInfo.HPMax);
            }
            else
            {
                _overflyController.SetAttackValue(_cardInfo.Attack, attack);
                _overflyController.SetHpValue(_cardInfo.HPMax, hp);
            }
            _overflyController.SetOverflyLevel(_cardInfo.OverFlyLevel, _cardInfo.confCardOverFlyTemplate.EvolutionCostIdList.Count);
            var currentCost = _cardInfo.GetOverflyCostInfo();
            _overflyController.SetCostMoney(GameClient.instance.playerContext.gameMoney, currentCost == null ? (int?)null : currentCost.GameMoney);

            var list = new List<SpriteInfo>();
            var countList = new List<KeyValuePair<uint, uint>>();
            var typeAndIds = new List<KeyValuePair<ItemType, int>>();
            // Requirements are read for the current OverFlyLevel, and each flag is recomputed only
            // when that level has an entry.
            if (_cardInfo.overflyNeedItems.ContainsKey((int)_cardInfo.OverFlyLevel))
            {
                bool found = true;
                foreach (var kv in _cardInfo.overflyNeedItems[(int)_cardInfo.OverFlyLevel])
                {
                    if (!_overflyNeedItemsPath.ContainsKey(kv.Key))
                    {
                        continue;
                    }
                    list.Add(string.IsNullOrEmpty(_overflyNeedItemsPath[kv.Key]) ? null : _spriteDict[_overflyNeedItemsPath[kv.Key]]);
                    var count = new KeyValuePair<uint, uint>(GameClient.instance.playerContext.GetItemCountById(kv.Key), kv.Value);
                    countList.Add(count);
                    var typeAndId = new KeyValuePair<ItemType, int>(ItemType.Item, kv.Key);
                    typeAndIds.Add(typeAndId);
                    if (count.Key < count.Value)
                    {
                        found = false;
                    }
                }
                _hasEnoughItemForOverfly = found;
            }
            if (_cardInfo.overflyNeedCards.ContainsKey((int)_cardInfo.OverFlyLevel))
            {
                bool found = true;
                foreach (var kv in _cardInfo.overflyNeedCards[(int)_cardInfo.OverFlyLevel])
                {
                    if (!_overflyNeedCardsPath.ContainsKey(kv.Key))
                    {
                        continue;
                    }
                    list.Add(string.IsNullOrEmpty(_overflyNeedCardsPath[kv.Key]) ? null : _spriteDict[_overflyNeedCardsPath[kv.Key]]);
                    var count = new KeyValuePair<uint, uint>(GameClient.instance.playerContext.GetUnEquipedAndUnlockCardCountById(kv.Key, _cardInfo), kv.Value);
                    countList.Add(count);
                    var typeAndId = new KeyValuePair<ItemType, int>(ItemType.Card, kv.Key);
                    typeAndIds.Add(typeAndId);
                    if (count.Key < count.Value)
                    {
                        found = false;
                    }
                }
                _hasEnoughCardForOverfly = found;
            }
            // This view takes the lists in the order type/id, counts, sprites, which differs from
            // the evolution view. Both tabs route need-item clicks to
            // OnEvolutionNeedItemButtonClick.
            _overflyController.SetNeedItems(typeAndIds, countList, list);
            _overflyController.RegNeedItemButtonEvent(OnEvolutionNeedItemButtonClick);
        }

        /// <summary>
        /// Fills all six views, then selects the starting frame group from _mode. Only the overfly
        /// mode hides the character. Afterwards the model is registered under its resource path and
        /// shown, and a guide flagged to start on UI loading is launched.
        /// </summary>
        protected override void UpdateDynamicDataToViewImpl(string param = "")
        {
            UpdateCardBaseDataToView();
            UpdateCardDetailDataToView();
            UpdateCardPassiveSkillDataToView();
            UpdateCardEnhanceDataToView();
            UpdateCardEvolutionDataToView();
            UpdateOverflyDataToView();

            if (_mode == "DetailInfo")
            {
                _baseController.SetFrameGroupForDetail();
                _baseController.SetCardInfoTabSelected();
                _charShowController.gameObject.SetActive(true);
            }
            else if (_mode == "Enhance")
            {
                _baseController.SetFrameGroupForEnhance();
                _baseController.SetEnhanceTabSelected();
                _charShowController.gameObject.SetActive(true);
            }
            else if (_mode == "Evolution")
            {
                _baseController.SetFrameGroupForEvolution();
                _baseController.SetEvolutionTabSelected();
                _charShowController.gameObject.SetActive(true);
            }
            else if (_mode == "Overfly")
            {
                _baseController.SetFrameGroupForOverfly();
                _baseController.SetOverflyTabSelected();
                _charShowController.gameObject.SetActive(false);
            }

            // The key must be BodyModelRes, the same string passed to ShowCharacter.
            var gameobjs = new Dictionary<string, GameObject>();
            gameobjs.Add(_cardInfo.ConfAvatarInfo.BodyModelRes, _characterModel);
            _charShowController.Init(gameobjs);
            _charShowController.ShowCharacter(_cardInfo.ConfAvatarInfo.BodyModelRes);

            // The guide is looked up by this task's name. Its start and end callbacks block and
            // unblock input, and eventOnUserGuideEnd is armed to pause the guide task on the next
            // handled click.
            var userGuideData = UserGuideUITask.QueryUserGuide(UserGuideUITask.GetLocationByUITaskName(typeof(CardInfoUITask).Name));
            if (userGuideData != null && userGuideData.IsActivateByUILoading)
            {
                UserGuideUITask.LaunchUserGuide(userGuideData, null, () =>
                    {
                        this.BlockUIInput();
                    }, () =>
                    {
                        this.UnblockUIInput();
                    });

                eventOnUserGuideEnd += () =>
                {
                    UITaskManager.Instance.PauseUITask("UserGuideUITask");
                };
            }
        }
        #endregion

        #region OnUIEventHandle



        /// <summary>
        /// Returning true means the dynamic resources are reloaded every time the base class asks.
        /// </summary>
        protected override bool IsNeedReloadDynamicRes()
        {
            return true;
        }

        /// <summary>
        /// Returning true means the path cache is rebuilt every time the base class asks, so
        /// progress made in another screen is picked up.
        /// </summary>
        protected override bool IsNeedUpdateDynamicDataCache()
        {
            return true;
        }

        /// <summary>
        /// Each handler first ignores clicks unless the task is running and input is unblocked.
        /// This one pauses the task before leaving. It either runs the one-shot return action or
        /// opens CardListUITask in "CardList" mode.
        /// </summary>
        public void OnBackButtonClick()
        {
            Debug.Log("CardInfoUITask::OnBackButtonClick");
            if (state != TaskState.Running || _blockUIInput)
            {
                return;
            }
            PMCommonUtility.PlaySoundWithID("CommonButton");

            OnUserGuideEnd();

            Pause();

            if (_returnAction != null)
            {
                _returnAction();
                _returnAction = null;
            }
            else
            {
                UITaskManager.Instance.StartUITask<CardListUITask>(typeof(CardListUITask).Name, (task) =>
                {
                    task.SetupForStart("CardList", 0, 0, false, null);
                });
            }



        }

        /// <summary>
        /// The tab handlers switch the frame group and tab highlight, set the character's
        /// visibility and record the tab in _modeTab.
        /// </summary>
        public void OnCardInfoTabButtonClick()
        {
            Debug.Log("CardInfoUITask::OnCardInfoTabButtonClick");
            if (state != TaskState.Running || _blockUIInput)
            {
                return;
            }
            PMCommonUtility.PlaySoundWithID("CommonButton");

            OnUserGuideEnd();

            _baseController.SetFrameGroupForDetail();
            _baseController.SetCardInfoTabSelected();
            _charShowController.gameObject.SetActive(true);
            _modeTab = "CardInfo";
        }

        /// <summary>
        /// The passive skill tab hides the character model.
        /// </summary>
        public void OnPassiveSkillTabButtonClick()
        {
            Debug.Log("CardInfoUITask::OnPassiveSkillTabButtonClick");
            if (state != TaskState.Running || _blockUIInput)
            {
                return;
            }
            PMCommonUtility.PlaySoundWithID("CommonButton");

            OnUserGuideEnd();

            _baseController.SetFrameGroupForPassiveSkill();
            _baseController.SetPassiveSkillTabSelected();
            _charShowController.gameObject.SetActive(false);
            _modeTab = "PassiveSkill";
        }

        public void OnEnhanceTabButtonClick()
        {
            Debug.Log("CardInfoUITask::OnEnhanceTabButtonClick");
            if (state != TaskState.Running || _blockUIInput)
            {
                return;
            }
            PMCommonUtility.PlaySoundWithID("CommonButton");

            OnUserGuideEnd();

            _baseController.SetFrameGroupForEnhance();
            _baseController.SetEnhanceTabSelected();
            _charShowController.gameObject.SetActive(true);
            _modeTab = "Enhance";
        }

        public void OnEvolutionTabButtonClick()
        {
            Debug.Log("CardInfoUITask::OnEvolutionTabButtonClick");
            if (state != TaskState.Running || _blockUIInput)
            {
                return;
            }
            PMCommonUtility.PlaySoundWithID("CommonButton");

            OnUserGuideEnd();

            _baseController.SetFrameGroupForEvolution();
            _baseController.SetEvolutionTabSelected();
            _charShowController.gameObject.SetActive(true);

            _modeTab = "Evolution";
        }

        /// <summary>
        /// The overfly tab is gated by the player's bjLevel. Example: with NeedLevel 20 and bjLevel
        /// 19 only the configured tip appears and the tab stays as it was.
        /// </summary>
        public void OnOverflyTabButtonClick()
        {
            Debug.Log("CardInfoUITask::OnOverflyTabButtonClick");
            if (state != TaskState.Running || _blockUIInput)
            {
                return;
            }
            PMCommonUtility.PlaySoundWithID("CommonButton");

            OnUserGuideEnd();

            var info = LogicDataHelper.ConfigDataLoader.GetMainSceneUIFunctionLevelRequirement(UIFunctionType.CardOverFly);
            if (GameClient.instance.playerContext.bjLevel < info.NeedLevel)
            {
                TipsBoxTask.Show(info.LowerLevelInfo, 2);
                return;
            }
            _baseController.SetFrameGroupForOverfly();
            _baseController.SetOverflyTabSelected();
            _charShowController.gameObject.SetActive(false);

            _modeTab = "Overfly";
        }

        /// <summary>
        /// Opens the enhance frame, gated by the Cultivation function's level requirement.
        /// </summary>
        public void OnCultivationButtonClick()
        {
            Debug.Log("CardInfoUITask::OnCultivationButtonClick");
            if (state != TaskState.Running || _blockUIInput)
            {
                return;
            }
            PMCommonUtility.PlaySoundWithID("CommonButton");

            OnUserGuideEnd();

            var info = LogicDataHelper.ConfigDataLoader.GetMainSceneUIFunctionLevelRequirement(UIFunctionType.Cultivation);
            if (GameClient.instance.playerContext.bjLevel < info.NeedLevel)
            {
                TipsBoxTask.Show(info.LowerLevelInfo, 2);
                return;
            }
            _baseController.SetFrameGroupForEnhance();
            _baseController.SetEnhanceTabSelected();
            _charShowController.gameObject.SetActive(true);
        }

        /// <summary>
        /// Gated by the ChangeCard level requirement. It pauses this task and opens the card list
        /// in "ChangeCard" mode with this card and its current team slot. The callback then opens
        /// the battle team screen focused on this card. GetClientCardInfoById must find the card,
        /// because its result is dereferenced.
        /// </summary>
        public void OnChangeCardButtonClick()
        {
            Debug.Log("CardInfoUITask::OnChangeCardButtonClick");
            if (state != TaskState.Running || _blockUIInput)
            {
                return;
            }
            PMCommonUtility.PlaySoundWithID("CommonButton");

            OnUserGuideEnd();

            var info = LogicDataHelper.ConfigDataLoader.GetMainSceneUIFunctionLevelRequirement(UIFunctionType.ChangeCard);
            if (GameClient.instance.playerContext.bjLevel < info.NeedLevel)
            {
                TipsBoxTask.Show(info.LowerLevelInfo, 2);
                return;
            }
            Pause();

            UITaskManager.Instance.StartUITask<CardListUITask>(typeof(CardListUITask).Name, (task) =>
            {
                task.SetupForStart("ChangeCard", this._cardInstanceId, GameClient.instance.playerContext.GetClientCardInfoById(_cardInstanceId).BattleTeamSlotIndex,true,()=>
                    {
                        UITaskManager.Instance.StartUITask<BattleTeamUITask>(typeof(BattleTeamUITask).Name,(returnTask)=>
                            {
                                returnTask.SetupForStartBySelfTeam(this._cardInstanceId);
                            });
                    });
            });


        }

        /// <summary>
        /// Checks locally that this card can replace the card in the recorded slot. A reason code
        /// of 0 means allowed, and any other code is turned into a tip. Input stays blocked until
        /// the request's onStop callback runs.
        /// </summary>
        public void OnJoinBattleTeamButtonClick()
        {
            Debug.Log("CardInfoUITask::OnJoinBattleTeamButtonClick");
            if (state != TaskState.Running || _blockUIInput)
            {
                return;
            }
            PMCommonUtility.PlaySoundWithID("CommonButton");

            OnUserGuideEnd();

            var cardInfo = GameClient.instance.playerContext.GetClientCardInfoById(_cardInstanceId);
            if (cardInfo == null)
            {
                Debug.LogError("GetClientCardInfoById null");
                return;
            }
            int reasonCode;
            reasonCode = GameClient.instance.playerContext.CheckBattleTeamCardChange(_srcCardIndex, _srcCardInstanceId, _cardInstanceId);
            if (reasonCode != 0)
            {
                TipsBoxTask.Show(GameClient.instance.playerContext.GetReasonForCheckBattleTeamCardChange(reasonCode), 2);
                return;
            }

            this.BlockUIInput();

            var task = new BattleTeamCardChangeNetTask(_srcCardIndex, _srcCardInstanceId, _cardInstanceId);
            task.onStop += (t) =>
            {
                var changeTask = t as BattleTeamCardChangeNetTask;
                this.UnblockUIInput();

                // On success this task pauses and the battle team screen opens focused on the
                // source card id, not on this card.
                if (changeTask.isSuccess)
                {
                    this.Pause();
                    UITaskManager.Instance.StartUITask<BattleTeamUITask>(typeof(BattleTeamUITask).Name, (btTask) =>
                    {
                        btTask.SetupForStartBySelfTeam(_srcCardInstanceId);
                    });
                }
                else
                {
                    // A failure that needs a relogin shows a different string-table message from a
                    // plain network failure.
                    if (changeTask.isRelogin)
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
        /// Lock and unlock share SetCardLockState, which repeats the running and blocked check
        /// because it can also be called on its own.
        /// </summary>
        public void OnLockButtonClick()
        {
            Debug.Log("CardInfoUITask::OnLockButtonClick");
            if (state != TaskState.Running || _blockUIInput)
            {
                return;
            }
            PMCommonUtility.PlaySoundWithID("CommonButton");
            OnUserGuideEnd();
            SetCardLockState(true);
        }

        public void OnUnlockButtonClick()
        {
            Debug.Log("CardInfoUITask::OnUnlockButtonClick");
            if (state != TaskState.Running || _blockUIInput)
            {
                return;
            }
            PMCommonUtility.PlaySoundWithID("CommonButton");
            OnUserGuideEnd();
            SetCardLockState(false);
        }

        /// <summary>
        /// Plays no button sound. It hands the card to the show controller before starting the
        /// animation, then stops every sound before playing the card's talk sound.
        /// </summary>
        public void OnCharacterShowClick(bool b)
        {
            Debug.Log("CardInfoUITask::OnCharacterShowClick");
            if (state != TaskState.Running || _blockUIInput)
            {
                return;
            }
            _charShowController.CurrentClientCardInfo = this._cardInfo;
            _charShowController.CharacterShowAnimation(PlayerContext.GetCardFightProcessType(_cardInfo));
            AudioManager.Instance.StopSound();
            AudioManager.Instance.PlaySound(PlayerContext.GetCardTalkSound(_cardInfo));
        }

        /// <summary>
        /// Only item requirements open an item info task, built from the item's config looked up by
        /// id.
        /// </summary>
        public void OnEvolutionNeedItemButtonClick(CardInfoUINeedItemSubController sender)
        {
            Debug.Log("CardInfoUITask::OnEvolutionNeedItemButtonClick");
            if (state != TaskState.Running || _blockUIInput)
            {
                return;
            }
            PMCommonUtility.PlaySoundWithID("CommonButton");
            OnUserGuideEnd();
            if (sender.ItemType == ItemType.Card)
            {

            }
            else if (sender.ItemType == ItemType.Item)
            {
                UITaskManager.Instance.StartUITask<ItemInfoUITask>(typeof(ItemInfoUITask).Name, (task) =>
                {
                    task.SetupForStart(LogicDataHelper.ConfigDataLoader.GetItemInfo(sender.ItemId));
                });
            }
        }

        /// <summary>
        /// Blocks input while the lock request is in flight. The lock icon and tip follow
        /// Msg.IsLock from the response, not the requested value, so the screen matches what the
        /// server returned.
        /// </summary>
        protected void SetCardLockState(bool isLock)
        {
            Debug.Log("CardInfoUITask::SetCardLockState");
            if (state != TaskState.Running || _blockUIInput)
            {
                return;
            }

            BlockUIInput();
            var task = new CardSetLockReqTask(_cardInstanceId, isLock);
            task.onStop += (t) =>
            {
                UnblockUIInput();
                var setLockTask = t as CardSetLockReqTask;
                if (setLockTask.isSuccess)
                {
                    _baseController.SetCardLock(setLockTask.Msg.IsLock);
                    if (setLockTask.Msg.IsLock)
                    {
                        TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("CardInfoUI_LockCard").Value, 2);
                    }
                    else
                    {
                        TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("CardInfoUI_UnlockCard").Value, 2);
                    }
                }
                else
                {
                    if (setLockTask.isRelogin)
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
        /// ShowCardSprit is called on every click while the flag flips. Example: with the model
        /// visible, the first click caches true and hides the model, and the second click restores
        /// it to visible.
        /// </summary>
        public void OnCardBGButtonClick()
        {
            Debug.Log("CardInfoUITask :: OnCardBGSpriteClick");
            if (state != TaskState.Running || _blockUIInput)
            {
                return;
            }
            PMCommonUtility.PlaySoundWithID("CommonButton");

            OnUserGuideEnd();

            _baseController.ShowCardSprit();
            isShowCardSprit = !isShowCardSprit;
            if (isShowCardSprit)
            {
                characterActiveCache = _charShowController.GetCharacterModeActive();
                _charShowController.ShowAndHide(false);
            }
            else
            {
                _charShowController.ShowAndHide(characterActiveCache);
            }

        }

        /// <summary>
        /// Pauses this task, runs the one-shot pre-return action if present, then opens the main
        /// scene task. _returnAction is not used on this path.
        /// </summary>
        public void OnMainSceneButtonClick()
        {
            Debug.Log("CardInfoUITask::OnMainSceneButtonClick");
            if (state != TaskState.Running || _blockUIInput)
            {
                return;
            }
            PMCommonUtility.PlaySoundWithID("CommonButton");

            OnUserGuideEnd();

            Pause();

            if (_beforeReturnMainUIAction != null)
            {
                _beforeReturnMainUIAction();
                _beforeReturnMainUIAction = null;
            }
            UITaskManager.Instance.StartUITask<MainSceneUITask>(typeof(MainSceneUITask).Name, null);

        }

        /// <summary>
        /// Input is blocked before the checks so repeated taps are ignored. Every failed check
        /// unblocks before returning. The checks run in order: required level, required overfly
        /// level, top evolution, money, items, cards.
        /// </summary>
        public void OnStartEvolutionButtonClick()
        {
            Debug.Log("CardInfoUITask::OnStartEvolutionButtonClick");
            if (state != TaskState.Running || _blockUIInput)
            {
                return;
            }
            PMCommonUtility.PlaySoundWithID("CommonButton");

            OnUserGuideEnd();
            BlockUIInput();
            var needLevel = _cardInfo.GetEvolutionNeedLevel();
            // A null requirement means no level is needed. Example: needLevel 30 with Level 25
            // shows the tip and sends nothing.
            if (needLevel.HasValue && _cardInfo.Level < needLevel.Value)
            {
                UnblockUIInput();
                TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("CardInfoUI_NeedHigherEnhanceLevel").Value, 2);
                return;
            }
            var needFlyLevel = _cardInfo.GetEvolutionNeedOverFlyLevel();
            if (needFlyLevel.HasValue && _cardInfo.OverFlyLevel < needFlyLevel.Value)
            {
                UnblockUIInput();
                TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("CardInfoUI_NeedHigherOverFlyLevel").Value, 2);
                return;
            }
            if (_cardInfo.EvolutionLevel == _cardInfo.GetCurrentMaxEvolutionLevel())
            {
                UnblockUIInput();
                TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("CardInfoUI_ReachTopEvolution").Value, 2);
                return;
            }
            // The item and card flags come from the last evolution view refresh.
            if (GameClient.instance.playerContext.gameMoney < _cardInfo.GetEvolutionCostInfo().GameMoney)
            {
                TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("CardInfoUI_NeedMoreGameMoney").Value, 2);
                UnblockUIInput();
                return;
            }
            if (!_hasEnoughItemForEvolution)
            {
                TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("CardInfoUI_NeedMoreItems").Value, 2);
                UnblockUIInput();
                return;
            }
            if (!_hasEnoughCardForEvolution)
            {
                TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("CardInfoUI_NeedMoreCards").Value, 2);
                UnblockUIInput();
                return;
            }
            var task = new CardEvolutionReqTask(_cardInfo.CardInstanceId);
            // On success every view is refilled from _cardInfo. The passive skill whose
            // unlockEvolution equals the new level, if any, is passed to the success effect with
            // its unlocked icon and the cut-scene sprite. The layer stays pushed until its touch
            // area is clicked.
            task.onStop += (t) =>
            {
                UnblockUIInput();
                var evolutionTask = t as CardEvolutionReqTask;
                if (evolutionTask.isSuccess)
                {
                    PMCommonUtility.PlaySoundWithID("CardEvolution");
                    UpdateCardBaseDataToView();
                    UpdateCardDetailDataToView();
                    UpdateCardPassiveSkillDataToView();
                    UpdateCardEnhanceDataToView();
                    UpdateCardEvolutionDataToView();
                    UpdateOverflyDataToView();

                    CardPassiveSkillDataEntry data = null;
                    foreach (var skillData in _cardInfo.GetPassiveSkillList())
                    {
                        if (skillData.unlockEvolution != _cardInfo.EvolutionLevel)
                        {
                            continue;
                        }
                        data = skillData;
                        break;
                    }

                    SpriteInfo skillIcon = null;
                    if (data != null && !string.IsNullOrEmpty(data.skillIconPathUnLock))
                    {
                        _spriteDict.TryGetValue(data.skillIconPathUnLock, out skillIcon);
                    }
                    SpriteInfo colorAtlas = null;
                    if (!string.IsNullOrEmpty(_cutScenePath))
                    {
                        _spriteDict.TryGetValue(_cutScenePath, out colorAtlas);
                    }
                    SceneManager.instance.PushStack(_evolutionEffectLayer);
                    _evolutionEffectController.StartUIEffect(data, skillIcon, colorAtlas);
                }
                else
                {
                    Debug.LogError("card evolution action failed!");
                    if (evolutionTask.isRelogin)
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
        /// Sends only when the player's legacyPoint covers the cost and bjLevel is strictly above
        /// the card's level. Example: bjLevel 30 blocks a level-30 card and allows a level-29 card.
        /// </summary>
        public void OnStartEnhanceButtonClick()
        {
            Debug.Log("CardInfoUITask::OnStartEnhanceButtonClick");
            if (state != TaskState.Running || _blockUIInput)
            {
                return;
            }
            PMCommonUtility.PlaySoundWithID("CommonButton");

            OnUserGuideEnd();

            BlockUIInput();
            if (GameClient.instance.playerContext.legacyPoint < _cardInfo.GetCurrentLevelUpNeedLegacy())
            {
                TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("CardInfoUI_NeedMoreLegacy").Value, 2);
                UnblockUIInput();
                return;
            }

            if (GameClient.instance.playerContext.bjLevel <= _cardInfo.Level)
            {
                TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("CardInfoUI_NeedHigherBjLevel").Value, 2);
                UnblockUIInput();
                return;
            }
            // Pre-request values saved so the effect can show gains. Example: attack 500 before
            // and 540 after gives +40.
            int lastHPMax = _cardInfo.HPMax;
            int lastAttact = _cardInfo.Attack;
            var task = new CardEnhanceReqTask(_cardInfo.CardInstanceId, false);
            task.onStop += (t) =>
            {
                UnblockUIInput();
                var enhanceTask = t as CardEnhanceReqTask;
                if (enhanceTask.isSuccess)
                {
                    PMCommonUtility.PlaySoundWithID("CardEnhance");
                    // A single enhance always reports a level gain of 1.
                    _baseController.SetEnhanceEffect(_cardInfo.Attack - lastAttact, _cardInfo.HPMax - lastHPMax, 1);
                    _charShowController.LevelUpEffect();
                    _enhanceEffectController.Resume();
                    UpdateCardBaseDataToView();
                    UpdateCardDetailDataToView();
                    UpdateCardPassiveSkillDataToView();
                    UpdateCardEnhanceDataToView();
                    UpdateCardEvolutionDataToView();
                    UpdateOverflyDataToView();
                }
                else
                {
                    Debug.LogError("card enhance action failed! ");
                    if (enhanceTask.isRelogin)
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
        /// Runs the same checks as a single enhance but sends the request with true. The level gain
        /// is measured rather than fixed. Example: level 10 before and 14 after reports 4.
        /// </summary>
        public void OnStartAutoEnhanceButtonClick()
        {
            Debug.Log("CardInfoUITask::OnStartAutoEnhanceButtonClick");
            if (state != TaskState.Running || _blockUIInput)
            {
                return;
            }
            PMCommonUtility.PlaySoundWithID("CommonButton");

            OnUserGuideEnd();

            BlockUIInput();
            if (GameClient.instance.playerContext.legacyPoint < _cardInfo.GetCurrentLevelUpNeedLegacy())
            {
                TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("CardInfoUI_NeedMoreLegacy").Value, 2);
                UnblockUIInput();
                return;
            }
            if (GameClient.instance.playerContext.bjLevel <= _cardInfo.Level)
            {
                TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("CardInfoUI_NeedHigherBjLevel").Value, 2);
                UnblockUIInput();
                return;
            }
            int lastHPMax = _cardInfo.HPMax;
            int lastAttact = _cardInfo.Attack;
            int lastLevel = _cardInfo.Level;
            var task = new CardEnhanceReqTask(_cardInfo.CardInstanceId, true);
            task.onStop += (t) =>
            {
                UnblockUIInput();
                var enhanceTask = t as CardEnhanceReqTask;
                if (enhanceTask.isSuccess)
                {
                    PMCommonUtility.PlaySoundWithID("CardEnhance");
                    _baseController.SetEnhanceEffect(_cardInfo.Attack - lastAttact, _cardInfo.HPMax - lastHPMax, _cardInfo.Level - lastLevel);
                    _charShowController.LevelUpEffect();
                    UpdateCardBaseDataToView();
                    UpdateCardDetailDataToView();
                    UpdateCardPassiveSkillDataToView();
                    UpdateCardEnhanceDataToView();
                    UpdateCardEvolutionDataToView();
                    UpdateOverflyDataToView();
                }
                else
                {
                    Debug.LogError("card auto enhance action failed! ");
                    if (enhanceTask.isRelogin)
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
        /// The level requirement is checked before input is blocked, so that path needs no unblock.
        /// _modeTab is set to "Overfly" before the remaining checks, whatever their result.
        /// </summary>
        public void OnStartOverflyButtonClick()
        {
            Debug.Log("CardInfoUITask::OnStartOverflyButtonClick");
            if (state != TaskState.Running || _blockUIInput)
            {
                return;
            }
            PMCommonUtility.PlaySoundWithID("CommonButton");

            OnUserGuideEnd();

            var info = LogicDataHelper.ConfigDataLoader.GetMainSceneUIFunctionLevelRequirement(UIFunctionType.CardOverFly);
            if (GameClient.instance.playerContext.bjLevel < info.NeedLevel)
            {
                TipsBoxTask.Show(info.LowerLevelInfo, 2);
                return;
            }

            _modeTab = "Overfly";

            BlockUIInput();

            if (_cardInfo.OverFlyLevel == _cardInfo.GetCurrentMaxOverFlyLevel())
            {
                UnblockUIInput();
                TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("CardInfoUI_ReachTopOverfly").Value, 2);
                return;
            }
            if (GameClient.instance.playerContext.gameMoney < _cardInfo.GetOverflyCostInfo().GameMoney)
            {
                TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("CardInfoUI_NeedMoreGameMoney").Value, 2);
                UnblockUIInput();
                return;
            }
            if (!_hasEnoughItemForOverfly)
            {
                TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("CardInfoUI_NeedMoreItems").Value, 2);
                UnblockUIInput();
                return;
            }
            if (!_hasEnoughCardForOverfly)
            {
                TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("CardInfoUI_NeedMoreCards").Value, 2);
                UnblockUIInput();
                return;
            }
            // The expected next-level HP and attack are read before the request. The effect shows
            // the old values and the differences. Example: HP 1000 with a next value of 1200 shows
            // +200.
            int oldHp = _cardInfo.HPMax;
            int oldAttack = _cardInfo.Attack;
            int newHp;
            int newAttack;
            _cardInfo.GetNextOverFlyLevelProperties(out newHp, out newAttack);
            var task = new CardOverflyReqTask(_cardInfo.CardInstanceId);
            task.onStop += (t) =>
            {
                UnblockUIInput();
                var overflyTask = t as CardOverflyReqTask;
                if (overflyTask.isSuccess)
                {
                    PMCommonUtility.PlaySoundWithID("OverFly");
                    UpdateCardBaseDataToView();
                    UpdateCardDetailDataToView();
                    UpdateCardPassiveSkillDataToView();
                    UpdateCardEnhanceDataToView();
                    UpdateCardEvolutionDataToView();
                    UpdateOverflyDataToView();

                    SpriteInfo colorAtlas = null;
                    if (!string.IsNullOrEmpty(_cutScenePath))
                    {
                        _spriteDict.TryGetValue(_cutScenePath, out colorAtlas);
                    }
                    _overflyEffectController.SetPropertiesInfo(oldHp, newHp - oldHp, oldAttack, newAttack - oldAttack);
                    SceneManager.instance.PushStack(_overflyEffectLayer);
                    // The effect receives the new OverFlyLevel and the template's level count, as
                    // the overfly tab does.
                    _overflyEffectController.StartUIEffect(_cardInfo.OverFlyLevel, _cardInfo.confCardOverFlyTemplate.EvolutionCostIdList.Count, colorAtlas);
                }
                else
                {
                    Debug.LogError("card overfly action failed! ");
                    if (overflyTask.isRelogin)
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
        /// Dismissing a success effect only takes its layer off the stack. The layer is pushed
        /// again on the next success.
        /// </summary>
        private void OnOverflyEffectTouchAreaClick()
        {
            Debug.Log("CardInfoUITask::OnOverflyEffectTouchAreaClick");
            if (state != TaskState.Running || _blockUIInput)
            {
                return;
            }
            OnUserGuideEnd();
            SceneManager.instance.RemoveFromStack(_overflyEffectLayer);
        }

        private void OnEvolutionEffectTouchAreaClick()
        {
            Debug.Log("CardInfoUITask::OnEvolutionEffectTouchAreaClick");
            if (state != TaskState.Running || _blockUIInput)
            {
                return;
            }
            OnUserGuideEnd();
            SceneManager.instance.RemoveFromStack(_evolutionEffectLayer);
        }
        #endregion

        #region UserGuide

        /// <summary>
        /// Most handlers call this before acting. A pending callback pauses the guide task once.
        /// Then, if a guide for this screen is flagged to start on a UI click, it is launched and
        /// the pause callback is armed again, so each handled click moves the guide along.
        /// </summary>
        protected override void OnUserGuideEnd()
        {
            if (eventOnUserGuideEnd != null)
            {
                eventOnUserGuideEnd();
                eventOnUserGuideEnd = null;
            }

            var userGuideData = UserGuideUITask.QueryUserGuide(UserGuideUITask.GetLocationByUITaskName(typeof(CardInfoUITask).Name));
            if (userGuideData != null && userGuideData.IsActivateByUIClicked)
            {
                UserGuideUITask.LaunchUserGuide(userGuideData, null, () =>
                    {
                        this.BlockUIInput();
                    }, () =>
                    {
                        this.UnblockUIInput();
                    });

                eventOnUserGuideEnd += () =>
                {
                    UITaskManager.Instance.PauseUITask("UserGuideUITask");
                };
            }
        }

        #endregion
    }
}
