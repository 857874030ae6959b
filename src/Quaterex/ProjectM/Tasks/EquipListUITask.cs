/*
 * Drives one screen that lists the player's equipment or equipment fragments in one of five string
 * modes: plain list, choosing gear for a card slot, selling, choosing items to decompose, or
 * fragments. A SetupForStart variant records the mode and context before the task starts. The
 * loading flow then snapshots the player context into a cached list, gathers its icons and loads
 * them. UpdateDynamicDataToViewImpl renders that list with mode-specific sorting, buttons and
 * predicates. Button handlers change selection or sort state, run network tasks or hand over to
 * other UI tasks. Every handler first ends any pending user-guide step.
 */
using System;
using System.Collections.Generic;
using Quaterex.ProjectM.ClientLogicData;
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.LogicData;
using Quaterex.ProjectM.Protocol;
using Quaterex.ProjectM.Config;
using Quaterex.ProjectM.CommonUtility;
using UnityEngine;

namespace Quaterex.ProjectM.Tasks
{
    /// <summary>
    /// UI task for the equipment list screen; it loads its own layer plus a shared sort layer, and
    /// both must finish loading before the view is filled.
    /// </summary>
    internal class EquipListUITask : UITaskBaseWithLoading
    {
        /// <summary>
        /// Snapshot of the player's equipment taken by UpdateDynamicDataCacheImpl; it is filled
        /// only in the four equipment modes and emptied otherwise.
        /// </summary>
        private List<ClientEquipInfo> _cachedEquipList = new List<ClientEquipInfo>();
        /// <summary>
        /// Icons loaded for equipment modes, kept between runs so a mode switch can refill the base
        /// sprite dictionary without reloading.
        /// </summary>
        private Dictionary<string, SpriteInfo> _equipSpriteDict = new Dictionary<string, SpriteInfo>();

        /// <summary>
        /// One of "EquipList", "EquipSet", "EquipSell", "FragmentList" or "EquipDecomposeSelect";
        /// any other value makes the reload checks return true and leaves the list untouched.
        /// </summary>
        private string _mode;
        /// <summary>
        /// Card whose slot is being filled; read only in "EquipSet" mode, both by the equip network
        /// task and by the return to the team screen.
        /// </summary>
        private ClientCardInfo _equipSetSrcCardInfo;
        /// <summary>
        /// Slot being filled in "EquipSet" mode; only equipment of this sub type passes the list
        /// predicate, and it is sent to the server as its value minus one.
        /// </summary>
        private EquipSubType _equipSetSrcSlot = EquipSubType.Invalid;
        /// <summary>
        /// Item already in the slot in "EquipSet" mode, kept out of the list by reference
        /// comparison.
        /// </summary>
        private ClientEquipInfo _equipSetSrcCurrEquip;
        /// <summary>
        /// Invoked by the return button after pausing; when null the return button goes to the team
        /// screen instead.
        /// </summary>
        private Action _returnAction;

        // sell
        private List<ClientEquipInfo> _selectedList = new List<ClientEquipInfo>();

        // sort
        private QuaterexScreenLayer _sortUILayer;
        /// <summary>
        /// Found in the sort layer once, together with the main controller, and reused on every
        /// later start.
        /// </summary>
        private CardSortUIController _sortUIController;
        /// <summary>
        /// Sort order for the equipment list; reset to Default by ClearDynamicContext and changed
        /// only when the sort panel closes with a different choice.
        /// </summary>
        private SortType _currSortType = SortType.Default;

        /// <summary>
        /// Player-context equipment timestamp captured at the last cache fill; it starts at
        /// MinValue, so the first check asks for a fill whenever the context time is later.
        /// </summary>
        private DateTime _lastEquipListUpdateTime = DateTime.MinValue;

        /// <summary>
        /// Snapshot of the player's fragments, filled only in "FragmentList" mode.
        /// </summary>
        private List<ClientEquipFragmentInfo> _cachedEquipFragmentList = new List<ClientEquipFragmentInfo>();
        /// <summary>
        /// Icons loaded for fragment mode, the counterpart of _equipSpriteDict.
        /// </summary>
        private Dictionary<string, SpriteInfo> _equipFregmanetSpriteDict = new Dictionary<string, SpriteInfo>();

        /// <summary>
        /// Fragment timestamp captured at the last cache fill, compared the same way as the
        /// equipment one.
        /// </summary>
        private DateTime _lastEquipFragmentListUpdateTime = DateTime.MinValue;

        #region Task Interface

        /// <summary>
        /// Registers under its own class name, the same name every StartUITask call in this class
        /// uses.
        /// </summary>
        public EquipListUITask()
            : base(typeof(EquipListUITask).Name)
        { }

        /// <summary>
        /// Stored view parameter meaning that a setup call asked for a fresh list; it forces a full
        /// rebuild even together with UVParam_NoInitList.
        /// </summary>
        protected static string UVParam_ReinitBySetup = "[ReinitBySetup]";
        /// <summary>
        /// View parameter passed by selection handlers to keep the existing list items and refresh
        /// only counters and per-item data.
        /// </summary>
        protected static string UVParam_NoInitList = "[NoInitList]";

        /// <summary>
        /// Holds actions to run when the current guide step ends; OnUserGuideEnd runs and clears
        /// them, and OnStop and OnPause drop them unrun.
        /// </summary>
        private event Action eventOnUserGuideEnd;

        /// <summary>
        /// Call before the task starts. With keepOtherSettings true, none of the context is changed
        /// and even the mode argument is ignored, so the previous _mode still picks the sprite set.
        /// </summary>
        public void SetupForStart(
            string mode,
            ClientCardInfo equipSetSrcCardInfo = null, 
            EquipSubType equipSetSrcSlot = EquipSubType.Invalid,
            ClientEquipInfo equipSetSrcCurrEquip = null,
            bool keepOtherSettings = false, bool reinitList = true,
            Action returnAction = null)
        {
            if(!keepOtherSettings)
            {
                _mode = mode;
                _equipSetSrcCardInfo = equipSetSrcCardInfo;
                _equipSetSrcSlot = equipSetSrcSlot;
                _equipSetSrcCurrEquip = equipSetSrcCurrEquip;
                _returnAction = returnAction;
            }

            if(reinitList)
            {
                // Stored so that the next view update rebuilds the list and does not only refresh
                // item data.
                AddStoredUpdateViewParam(UVParam_ReinitBySetup);

                // Resets sort type and selection; a refresh that skips reinit keeps both.
                ClearDynamicContext();
            }

            // Preloads the base sprite dictionary with the icons this mode loaded before, so
            // IsNeedReloadDynamicRes can skip a reload when every icon is already present.
            switch(_mode)
            {
                case "EquipList":
                case "EquipSet":
                case "EquipSell":
                    _spriteDict.Clear();
                    foreach (var pair in _equipSpriteDict)
                        _spriteDict.Add(pair.Key, pair.Value);
                    break;
                case "FragmentList":
                    _spriteDict.Clear();
                    foreach (var pair in _equipFregmanetSpriteDict)
                        _spriteDict.Add(pair.Key, pair.Value);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Enters decompose-select mode with the same reinit handling as SetupForStart. The
        /// selection is copied, so later changes to the caller's list do not affect this task; a
        /// null list just clears the selection.
        /// </summary>
        public void SetupForStartForDecomposeSelect(List<ClientEquipInfo> selectedList,
            bool reinitList = true, Action returnAction = null)
        {
            _mode = "EquipDecomposeSelect";
            _equipSetSrcCardInfo = null;
            _equipSetSrcSlot = EquipSubType.Invalid;
            _equipSetSrcCurrEquip = null;
            _returnAction = returnAction;

            if (reinitList)
            {
                AddStoredUpdateViewParam(UVParam_ReinitBySetup);

                ClearDynamicContext();
            }

            // "EquipDecomposeSelect" is missing from the SetupForStart switch, so the equipment
            // icon set is copied here instead.
            _spriteDict.Clear();
            foreach (var pair in _equipSpriteDict)
                _spriteDict.Add(pair.Key, pair.Value);

            if (selectedList != null)
            {
                _selectedList.Clear();
                _selectedList.AddRange(selectedList);
            }
            else
            {
                _selectedList.Clear();
            }
        }

        protected override bool OnStart()
        {
            Debug.Log("EquipListUITask::OnStart");

            return base.OnStart();
        }

        /// <summary>
        /// Destroys the sort layer as well as stopping the task, so a later start creates it again
        /// in StartLoadLayerRes.
        /// </summary>
        protected override void OnStop()
        {
            Debug.Log("EquipListUITask::OnStop");

            var scnMgr = SceneManager.instance;

            // destroy sort ui
            scnMgr.DestroyLayer(_sortUILayer);

            // Drops queued guide actions unrun, so a stopped task never pauses the guide task
            // later.
            eventOnUserGuideEnd = null;

            base.OnStop();
        }

        protected override bool OnResume()
        {
            Debug.Log("EquipListUITask::OnResume");

            return base.OnResume();
        }

        protected override void OnPause()
        {
            Debug.Log("EquipListUITask::OnPause");

            // Same as on stop: pending guide actions are discarded when the task is paused.
            eventOnUserGuideEnd = null;

            base.OnPause();
        }

        #endregion

        #region Task LoadLayer Flow

        /// <summary>
        /// Runs after both layers are loaded; the controller lookup and event wiring run only while
        /// _equipListUICtrl is null, so a resumed task does not subscribe twice.
        /// </summary>
        protected override void OnLoadResComplete()
        {
            Debug.Log("EquipListUITask::OnLoadResComplete");

            // auto push
            SceneManager.instance.PushStack(_uiLayer);

            // stuff controller
            if (_equipListUICtrl == null)
            {
                // list card ui
                var uiControllers = _uiLayer.GetComponentsInChildren<EquipListUIController>(true);
                // The layer prefab must contain the controller; an empty result aborts the load
                // with an exception.
                if (uiControllers.Length == 0)
                {
                    throw new Exception("EquipListUIController can not find");
                }
                _equipListUICtrl = uiControllers[0];

                // sort card ui
                var sortUIControllers = _sortUILayer.GetComponentsInChildren<CardSortUIController>(true);
                // The sort prefab must likewise contain its controller or loading fails.
                if (sortUIControllers.Length == 0)
                {
                    throw new Exception("CardSortUIController can not find");
                }
                _sortUIController = sortUIControllers[0];

                // Button events of the screen are routed to the task's handlers; each handler
                // checks input blocking and task state itself.
                _equipListUICtrl.EventOnMainUIButtonClick +=
                    this.OnUIMainUIButtonClick;
                _equipListUICtrl.EventOnReturnButtonClick += 
                    this.OnUIReturnButtonClick;
                _equipListUICtrl.EventOnSortButtonClick += 
                    this.OnUISortButtonClick;
                _equipListUICtrl.EventOnAutoEnhanceButtonClick +=
                    this.OnUIEquipAutoEnhanceButtonClick;
                _equipListUICtrl.EventOnSellButtonClick += 
                    this.OnUIEquipSellButtonClick;
                _equipListUICtrl.EventOnFragmentLabelButtonClick +=
                    this.OnUIOnEquipFragmentLabelButtonClick;
                _equipListUICtrl.EventOnEquipLabelButtonClick += 
                    this.OnUIEquipLabelButtonClick;
                _equipListUICtrl.EventOnSelectAllButtonClick += 
                    this.OnUIEquipSelectAllButtonClick;
                _equipListUICtrl.EventOnSellCommitButtonClick += 
                    this.OnUISellCommitButtonClick;
                _equipListUICtrl.EventOnEquipDecomposeConfirmButtonClick += 
                    this.OnUIEquipDecomposeConfirmButtonClick;
                _equipListUICtrl.EventOnCardDecomposeTabClick += 
                    this.OnUICardDecomposeTabClick;
                _equipListUICtrl.EventOnEquipDecomposeTabClick += 
                    this.OnUIEquipDecomposeTabClick;
                _equipListUICtrl.EventOnKongfuDecomposeTabClick +=
                    this.OnUIKongfuDecomposeTabClick;

                // Per-item events of the shared list controller; equipment rows and fragment rows
                // raise separate events.
                _equipListUICtrl.anyItemListPrefabUIController.EventOnEquipKongfuIconSpriteClick +=
                    this.OnEquipKongfuIconSpriteClick;
                _equipListUICtrl.anyItemListPrefabUIController.EventOnEquipKongfuSelectButtonClick += 
                    this.OnUIEquipSelectButtonClick;
                _equipListUICtrl.anyItemListPrefabUIController.EventOnEquipKongfuSetEquipButtonClick +=
                    this.OnEquipSetEquipButtonClick;
                _equipListUICtrl.anyItemListPrefabUIController.EventOnEquipEnhanceButtonClick += 
                    this.OnUIEquipEnhanceButtonClick;

                _equipListUICtrl.anyItemListPrefabUIController.EventOnEquipFragmentIconSpriteClick +=
                    this.OnEquipFragmentIconSpriteClick;
                _equipListUICtrl.anyItemListPrefabUIController.EventOnEquipFragmentCombineButtonClick += 
                    this.OnUIEquipCombineButtonClick;
                _equipListUICtrl.anyItemListPrefabUIController.EventOnEquipFragmentLookForDropButtonClick += 
                    this.OnUIEquipLookForDropButtonClick;
            }

            // Input is unblocked only after the first render, so no click can reach a handler
            // before the list exists.
            UpdateDynamicDataToView();

            UnblockUIInput();
        }

        /// <summary>
        /// Both layers report to the same callback; CheckLoadResComplete then waits for both of
        /// them.
        /// </summary>
        protected override void StartLoadLayerRes(ScreenLayerDelegate OnLayerLoadFinished)
        {
            var scnMgr = SceneManager.instance;

            _uiLayer = scnMgr.FindOrCreateLayer(
                "EquipListUI", ScreenLayerType.UI, ResourcePathHelper.GetResPath("EquipListUI"));
            this._uiLayer.events += OnLayerLoadFinished;

            _sortUILayer = scnMgr.FindOrCreateLayer(
                "CardSortUI", ScreenLayerType.UI, ResourcePathHelper.GetResPath("CardSortUI"));
            this._sortUILayer.events += OnLayerLoadFinished;
        }

        protected override void OnLayerLoadFinished(string layerName, string eventName, string param)
        {
            Debug.Log("EquipListUITask::OnLayerLoadFinished");

            //check prefab
            if (layerName == _sortUILayer.name && eventName == ScreenLayerEvent.LoadOk &&
                this.state != TaskState.Stopped)
            {
                // Once the sort layer has loaded, its callback is removed so later events from
                // that layer no longer reach this task; a stopped task keeps it.
                _sortUILayer.events -= this.OnLayerLoadFinished;
            }

            base.OnLayerLoadFinished(layerName, eventName, param);
        }

        /// <summary>
        /// Returns true if any cached item's icon is missing from the sprite cache of the current
        /// mode. An empty list needs no reload, and an unknown mode always reloads.
        /// </summary>
        protected override bool IsNeedReloadDynamicRes()
        {
            switch(_mode)
            {
                case "EquipList":
                case "EquipSet":
                case "EquipSell":
                case "EquipDecomposeSelect":
                    // check sprite used this task
                    foreach (var equip in _cachedEquipList)
                    {
                        if (!_equipSpriteDict.ContainsKey(equip.ConfEquipInfo.IconRes))
                        {
                            return true;
                        }
                    }

                    return false;
                case "FragmentList":
                    // check sprite used this task
                    foreach (var equip in _cachedEquipFragmentList)
                    {
                        if (!_equipFregmanetSpriteDict.ContainsKey(equip.ConfEquipInfo.IconRes))
                        {
                            return true;
                        }
                    }

                    return false;
                default:
                    return true;
            }
        }

        /// <summary>
        /// Compares the task's snapshot timestamp with the player context's; fragment mode uses the
        /// fragment timestamp, all equipment modes the equipment one. Example: snapshot at MinValue
        /// and context updated once gives true.
        /// </summary>
        protected override bool IsNeedUpdateDynamicDataCache()
        {
            switch (_mode)
            {
                case "EquipList":
                    return _lastEquipListUpdateTime < GameClient.instance.playerContext.LastEquipListUpdateTime;
                case "FragmentList":
                    return _lastEquipFragmentListUpdateTime < GameClient.instance.playerContext.LastEquipFragmentListUpdateTime;
                case "EquipSet":
                    return _lastEquipListUpdateTime < GameClient.instance.playerContext.LastEquipListUpdateTime;
                case "EquipSell":
                    return _lastEquipListUpdateTime < GameClient.instance.playerContext.LastEquipListUpdateTime;
                case "EquipDecomposeSelect":
                    return _lastEquipListUpdateTime < GameClient.instance.playerContext.LastEquipListUpdateTime;
                default:
                    return true;
            }
        }

        /// <summary>
        /// Loading counts as complete only when the sort layer and the base resources are both
        /// ready.
        /// </summary>
        protected override bool CheckLoadResComplete()
        {
            return (_sortUILayer.isLoaded && base.CheckLoadResComplete());
        }

        /// <summary>
        /// Both snapshots and both timestamps are reset before only the current mode is refilled.
        /// The other mode's timestamp is then MinValue, so switching back always triggers a new
        /// fill.
        /// </summary>
        protected override void UpdateDynamicDataCacheImpl()
        {
            _lastEquipListUpdateTime = DateTime.MinValue;
            _lastEquipFragmentListUpdateTime = DateTime.MinValue;
            _cachedEquipList.Clear();
            _cachedEquipFragmentList.Clear();

            switch (_mode)
            {
                case "EquipList":
                case "EquipSet":
                case "EquipSell":
                case "EquipDecomposeSelect":
                    _lastEquipListUpdateTime = GameClient.instance.playerContext.LastEquipListUpdateTime;
                    // Copies the dictionary values at this moment; later changes in the player
                    // context are seen only after the next fill.
                    _cachedEquipList.AddRange(GameClient.instance.playerContext.clientEquipDict.Values);
                    break;
                case "FragmentList":
                    _lastEquipFragmentListUpdateTime = GameClient.instance.playerContext.LastEquipFragmentListUpdateTime;
                    _cachedEquipFragmentList.AddRange(GameClient.instance.playerContext.clientEquipFragmentList);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Adds one SpriteInfo per distinct icon path of the current mode's items; items sharing an
        /// icon add it once.
        /// </summary>
        protected override void CollectAllSpriteForLoadDynamicRes(
            Dictionary<string, SpriteInfo> spriteDict)
        {
            switch(_mode)
            {
                case "EquipList":
                case "EquipSet":
                case "EquipSell":
                case "EquipDecomposeSelect":
                    // check sprite used this task
                    foreach (var equip in _cachedEquipList)
                    {
                        if (!spriteDict.ContainsKey(equip.ConfEquipInfo.IconRes))
                        {
                            var spriteInfo = new SpriteInfo(equip.ConfEquipInfo.IconRes);
                            spriteDict.Add(equip.ConfEquipInfo.IconRes, spriteInfo);
                        }
                    }
                    break;
                case "FragmentList":
                    // check sprite used this task
                    foreach (var equip in _cachedEquipFragmentList)
                    {
                        if (!spriteDict.ContainsKey(equip.ConfEquipInfo.IconRes))
                        {
                            var spriteInfo = new SpriteInfo(equip.ConfEquipInfo.IconRes);
                            spriteDict.Add(equip.ConfEquipInfo.IconRes, spriteInfo);
                        }
                    }
                    break;
                default:
                    break;
            }
        }

        protected override void OnDynamicResLoadFinished(Task task)
        {
            // The base class is called first because it fills _spriteDict, which is then copied
            // into this mode's icon cache for the next setup.
            base.OnDynamicResLoadFinished(task);

            switch (_mode)
            {
                case "EquipList":
                case "EquipSet":
                case "EquipSell":
                case "EquipDecomposeSelect":
                    _equipSpriteDict.Clear();
                    foreach (var pair in _spriteDict)
                        _equipSpriteDict.Add(pair.Key, pair.Value);
                    break;
                case "FragmentList":
                    _equipFregmanetSpriteDict.Clear();
                    foreach (var pair in _spriteDict)
                        _equipFregmanetSpriteDict.Add(pair.Key, pair.Value);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Renders the cached list for the current mode. It first decides from the parameter string
        /// whether the list must be rebuilt or only refreshed, then applies mode rules, then may
        /// start a user guide.
        /// </summary>
        protected override void UpdateDynamicDataToViewImpl(
            string param = "")
        {
            Debug.Log("CardListUITask::UpdateDynamicDataToView");

            _equipListUICtrl.EnableAllScrollView();

            // Parameters are matched by substring. Example: an empty param rebuilds;
            // "[NoInitList]" alone refreshes only; "[NoInitList]" together with "[ReinitBySetup]"
            // rebuilds, because the later check turns initItemList back on.
            bool initItemList = true;
            if (param.Contains(UVParam_NoInitList))
            {
                // no list update
                initItemList = false;
            }
            if (param.Contains(UITaskBase.UVParam_DataCacheUpdated) ||
                param.Contains(UITaskBase.UVParam_DyResLoaded) || 
                param.Contains(UVParam_ReinitBySetup))
            {
                // redraw when data or dyRes or reinit setup updated
                initItemList = true;
            }
            // A controller showing another mode is switched and fully rebuilt whatever the
            // parameters said.
            if(_equipListUICtrl.Mode != _mode)
            {
                // force redraw when mode dirty
                _equipListUICtrl.SwitchMode(_mode);
                initItemList = true;
            }

            PlayerContext playerContext = GameClient.instance.playerContext;

            switch(_mode)
            {
                case "EquipList":
                    {
                        if (initItemList)
                        {
                            // Sorting happens only on rebuild; a refresh keeps the order already
                            // shown and only updates item data.
                            GameClient.instance.playerContext.SortEquip(_cachedEquipList, _currSortType);
                            _equipListUICtrl.anyItemListPrefabUIController.InitWithList<ClientEquipInfo>(
                                _cachedEquipList, _spriteDict, "EquipEnhanceButton", false);
                        }
                        else
                        {
                            _equipListUICtrl.anyItemListPrefabUIController.UpdateListItemData<ClientEquipInfo>(
                                _cachedEquipList);
                        }
                    }
                    break;
                case "FragmentList":
                    {
                        // Fragment and EquipSet modes rebuild on every update, ignoring
                        // initItemList; fragments always use the default order.
                        GameClient.instance.playerContext.SortEquipFragment(_cachedEquipFragmentList, SortType.Default);
                        _equipListUICtrl.anyItemListPrefabUIController.InitWithList<ClientEquipFragmentInfo>(
                            _cachedEquipFragmentList, _spriteDict, "CombineButton", false);
                    }
                    break;
                case "EquipSet":
                    {
                        GameClient.instance.playerContext.SortEquip(_cachedEquipList, _currSortType);
                        // The predicate holds only for equipment of the slot's sub type that is
                        // not the item already in that slot.
                        _equipListUICtrl.anyItemListPrefabUIController.InitWithList<ClientEquipInfo>(
                            _cachedEquipList, _spriteDict, "EquipButton", false,
                            (equip) => { return equip.ConfEquipInfo.SubType == _equipSetSrcSlot && equip != _equipSetSrcCurrEquip; });
                    }
                    break;
                case "EquipSell":
                    {
                        if (initItemList)
                        {
                            // Sell mode keeps the snapshot order. Its predicate holds only for
                            // unequipped items below three stars, so a 2-star spare qualifies here
                            // but not for decompose.
                            _equipListUICtrl.anyItemListPrefabUIController.InitWithList<ClientEquipInfo>(
                                _cachedEquipList, _spriteDict, "SelectButton", false,
                                (equip) => { return !equip.IsEquiped() && equip.Star < 3; });
                        }

                        // Counters are refreshed on every update, including the NoInitList updates
                        // made by the selection handlers.
                        _equipListUICtrl.SetSelectedCount(_selectedList.Count);
                        _equipListUICtrl.SetCurrMoney(GameClient.instance.playerContext.gameMoney);
                        _equipListUICtrl.SetTotalSellMoney(CalcTotalSellMoney());
                    }
                    break;
                case "EquipDecomposeSelect":
                    {
                        if (initItemList)
                        {
                            // Decompose mode always sorts by SubStarDec and ignores the user's
                            // sort choice. Its predicate holds only for unequipped items of three
                            // or more stars.
                            GameClient.instance.playerContext.SortEquip(_cachedEquipList, SortType.SubStarDec);
                            _equipListUICtrl.anyItemListPrefabUIController.InitWithList<ClientEquipInfo>(
                                _cachedEquipList, _spriteDict, "SelectButton", false,
                                (equip) => { return !equip.IsEquiped() && equip.Star >= 3; });
                            // A rebuild creates fresh rows, so the selection kept in _selectedList
                            // is marked again on them.
                            foreach(var equip in _selectedList)
                            {
                                _equipListUICtrl.anyItemListPrefabUIController.SetSelected<ClientEquipInfo>(equip.InstanceId, true);
                            }
                        }

                        _equipListUICtrl.SetDecomposeSelectCount(_selectedList.Count);
                    }
                    break;
                default:
                    break;
            }

            // user guide auto launch
            var userGuideInfo =
                UserGuideUITask.QueryUserGuide(UserGuideUITask.GetLocationByUITaskName(typeof(EquipListUITask).Name));
            // Guides triggered by loading disable scrolling while they run, block input while
            // shown, and queue a pause of the guide task for the next OnUserGuideEnd.
            if (userGuideInfo != null && userGuideInfo.IsActivateByUILoading)
            {
                _equipListUICtrl.DisableAllScrollView();

                UserGuideUITask.LaunchUserGuide(userGuideInfo, null,
                    ()=> { BlockUIInput(); },
                    ()=> { UnblockUIInput(); });

                this.eventOnUserGuideEnd += () =>
                {
                    UITaskManager.Instance.PauseUITask("UserGuideUITask");
                };
            }
        }

        /// <summary>
        /// Sums the sell price of every selected item; an empty selection gives 0. Example: items
        /// worth 100 and 250 give 350.
        /// </summary>
        private int CalcTotalSellMoney()
        {
            int totalMoney = 0;
            foreach (var equip in _selectedList)
            {
                totalMoney += equip.SellMoney;
            }
            return totalMoney;
        }

        /// <summary>
        /// Called by the setup methods when reinitList is true.
        /// </summary>
        protected void ClearDynamicContext()
        {
            _currSortType = SortType.Default;
            _selectedList.Clear();
        }

        #endregion

        #region UI Event

        /// <summary>
        /// Returns to the caller through _returnAction if one was given, otherwise to the team
        /// screen. The task is paused first in both branches.
        /// </summary>
        private void OnUIReturnButtonClick()
        {
            Debug.Log("EquipListUITask::OnUIReturnButtonClick");

            // Same guard as every handler: ignore clicks while input is blocked or the task is not
            // running.
            if (this._blockUIInput ||
                this.state != TaskState.Running)
            {
                return;
            }

            PMCommonUtility.PlaySoundWithID("CancelButton");

            this.OnUserGuideEnd();

            if(_returnAction != null)
            {
                Pause();
                _returnAction();
            }
            else
            {
                Pause();
                UITaskManager.Instance.StartUITask<BattleTeamUITask>(typeof(BattleTeamUITask).Name, btTask => btTask.SetupForStartBySelfTeam());
            }
        }

        private void OnUIEquipAutoEnhanceButtonClick()
        {
            Debug.Log("EquipListUITask::OnUIEquipAutoEnhanceButtonClick");

            if (this._blockUIInput ||
                this.state != TaskState.Running)
            {
                return;
            }

            PMCommonUtility.PlaySoundWithID("CommonButton");

            this.OnUserGuideEnd();
        }

        /// <summary>
        /// Switches to sell mode. The current mode, card, slot and return action are copied into
        /// locals before Pause, so the return action built here can restore them later.
        /// </summary>
        private void OnUIEquipSellButtonClick()
        {
            Debug.Log("EquipListUITask::OnUIEquipSellButtonClick");

            if (this._blockUIInput || 
                this.state != TaskState.Running)
            {
                return;
            }

            // Already selling: the click is ignored, with no sound.
            if (_mode == "EquipSell")
            {
                return;
            }

            PMCommonUtility.PlaySoundWithID("CommonButton");

            this.OnUserGuideEnd();
            string currMode = _mode;
            ClientCardInfo currEquipSetSrcCardInfo = _equipSetSrcCardInfo;
            EquipSubType currequipSetSrcSlot = _equipSetSrcSlot;
            Action currReturnAction = _returnAction;
            Pause();
            // The return action given to sell mode restarts this task in the saved mode with a
            // full reinit. The current equipped item is not passed back, so it is null after
            // returning.
            UITaskManager.Instance.StartUITask<EquipListUITask>(typeof(EquipListUITask).Name,
                (task) =>
                {
                    task.SetupForStart(
                        "EquipSell", 
                        /*equipSetSrcCardInfo =*/ null, 
                        /*equipSetSrcSlot =*/ EquipSubType.Invalid,
                        /*equipSetSrcCurrEquip =*/ null,
                        /*keepOtherSettings =*/ false,
                        /*reinitList =*/ true,
                        /*returnAction =*/ ()=> 
                            {
                                UITaskManager.Instance.StartUITask<EquipListUITask>(typeof(EquipListUITask).Name,
                                (task2) =>
                                {
                                    task2.SetupForStart(
                                        currMode,
                                        /*equipSetSrcCardInfo =*/ currEquipSetSrcCardInfo,
                                        /*equipSetSrcSlot =*/ currequipSetSrcSlot,
                                        /*equipSetSrcCurrEquip =*/ null,
                                        /*keepOtherSettings =*/ false,
                                        /*reinitList =*/ true,
                                        /*returnAction =*/ currReturnAction);
                                });
                            });
                }
            );
        }

        /// <summary>
        /// Switches to fragment mode; it saves and restores context in the same way as the sell
        /// button.
        /// </summary>
        private void OnUIOnEquipFragmentLabelButtonClick()
        {
            Debug.Log("EquipListUITask::OnUIOnEquipFragmentLabelButtonClick");

            if (this._blockUIInput ||
                this.state != TaskState.Running)
            {
                return;
            }

            if (_mode == "FragmentList")
            {
                return;
            }
            PMCommonUtility.PlaySoundWithID("PageButton");

            this.OnUserGuideEnd();
            string currMode = _mode;
            ClientCardInfo currEquipSetSrcCardInfo = _equipSetSrcCardInfo;
            EquipSubType currequipSetSrcSlot = _equipSetSrcSlot;
            Action currReturnAction = _returnAction;
            Pause();
            UITaskManager.Instance.StartUITask<EquipListUITask>(typeof(EquipListUITask).Name,
                (task) =>
                {
                    task.SetupForStart(
                        "FragmentList",
                        /*equipSetSrcCardInfo =*/ null,
                        /*equipSetSrcSlot =*/ EquipSubType.Invalid,
                        /*equipSetSrcCurrEquip =*/ null,
                        /*keepOtherSettings =*/ false,
                        /*reinitList =*/ true,
                        /*returnAction =*/ () =>
                        {
                            UITaskManager.Instance.StartUITask<EquipListUITask>(typeof(EquipListUITask).Name,
                            (task2) =>
                            {
                                task2.SetupForStart(
                                    currMode,
                                    /*equipSetSrcCardInfo =*/ currEquipSetSrcCardInfo,
                                    /*equipSetSrcSlot =*/ currequipSetSrcSlot,
                                    /*equipSetSrcCurrEquip =*/ null,
                                    /*keepOtherSettings =*/ false,
                                    /*reinitList =*/ true,
                                    /*returnAction =*/ currReturnAction);
                            });
                        });
                }
            );
        }

        /// <summary>
        /// Switches to the plain equipment list, with the same saved-context return as the other
        /// mode buttons.
        /// </summary>
        private void OnUIEquipLabelButtonClick()
        {
            Debug.Log("EquipListUITask::OnUIEquipLabelButtonClick");

            if (this._blockUIInput ||
                this.state != TaskState.Running)
            {
                return;
            }

            if(_mode == "EquipList")
            {
                return;
            }
            PMCommonUtility.PlaySoundWithID("CommonButton");

            this.OnUserGuideEnd();
            string currMode = _mode;
            ClientCardInfo currEquipSetSrcCardInfo = _equipSetSrcCardInfo;
            EquipSubType currequipSetSrcSlot = _equipSetSrcSlot;
            Action currReturnAction = _returnAction;
            Pause();
            UITaskManager.Instance.StartUITask<EquipListUITask>(typeof(EquipListUITask).Name,
                (task) =>
                {
                    task.SetupForStart(
                        "EquipList",
                        /*equipSetSrcCardInfo =*/ null,
                        /*equipSetSrcSlot =*/ EquipSubType.Invalid,
                        /*equipSetSrcCurrEquip =*/ null,
                        /*keepOtherSettings =*/ false,
                        /*reinitList =*/ true,
                        /*returnAction =*/ () =>
                        {
                            UITaskManager.Instance.StartUITask<EquipListUITask>(typeof(EquipListUITask).Name,
                            (task2) =>
                            {
                                task2.SetupForStart(
                                    currMode,
                                    /*equipSetSrcCardInfo =*/ currEquipSetSrcCardInfo,
                                    /*equipSetSrcSlot =*/ currequipSetSrcSlot,
                                    /*equipSetSrcCurrEquip =*/ null,
                                    /*keepOtherSettings =*/ false,
                                    /*reinitList =*/ true,
                                    /*returnAction =*/ currReturnAction);
                            });
                        });
                }
            );
        }

        /// <summary>
        /// Toggles select-all over the rows the list controller holds. Example: 5 rows with 2
        /// selected adds the other 3; the next click, counts being equal, clears all 5.
        /// </summary>
        private void OnUIEquipSelectAllButtonClick()
        {
            Debug.Log("EquipListUITask::OnUIEquipSelectAllButtonClick");

            if (this._blockUIInput ||
                this.state != TaskState.Running)
            {
                return;
            }

            PMCommonUtility.PlaySoundWithID("CommonButton");

            this.OnUserGuideEnd();

            // Counts are compared, not contents, so the result depends on the selection holding
            // only rows of the current list.
            if (_selectedList.Count != _equipListUICtrl.anyItemListPrefabUIController.DataItemList.Count)
            {
                foreach (var obj in _equipListUICtrl.anyItemListPrefabUIController.DataItemList)
                {
                    var equip = obj as ClientEquipInfo;
                    if (!_selectedList.Contains(equip))
                    {
                        _selectedList.Add(equip);
                        _equipListUICtrl.anyItemListPrefabUIController.SetSelected<ClientEquipInfo>(equip.InstanceId, true);
                    }
                }
            }
            else
            {
                foreach (var obj in _equipListUICtrl.anyItemListPrefabUIController.DataItemList)
                {
                    var equip = obj as ClientEquipInfo;
                    _equipListUICtrl.anyItemListPrefabUIController.SetSelected<ClientEquipInfo>(equip.InstanceId, false);
                }
                _selectedList.Clear();
            }

            // Refresh without rebuild so the counters and money labels follow the new selection.
            UpdateDynamicDataToView(UVParam_NoInitList);

        }

        /// <summary>
        /// Sells every selected item in one network request. An empty selection does nothing; input
        /// stays blocked until the request stops.
        /// </summary>
        private void OnUISellCommitButtonClick()
        {
            Debug.Log("EquipListUITask::OnUISellCommitButtonClick");

            if (this._blockUIInput ||
                this.state != TaskState.Running)
            {
                return;
            }

            if (_selectedList.Count == 0)
            {
                return;
            }

            PMCommonUtility.PlaySoundWithID("CommonButton");

            this.OnUserGuideEnd();
            
            // The request carries instance ids only, in selection order.
            List<UInt64> selectedSellList = new List<UInt64>();
            foreach (var equip in _selectedList)
            {
                selectedSellList.Add(equip.InstanceId);
            }

            BlockUIInput();

            var equipSellTask = new EquipSellNetTask(selectedSellList);
            equipSellTask.onStop += (task) =>
            {
                var returnTask = task as EquipSellNetTask;

                UnblockUIInput();

                // On success the selection is cleared before the refresh, so counters and total
                // money drop to zero; the items received are then shown from the server reply.
                if (returnTask.isSuccess)
                {
                    _selectedList.Clear();

                    // need update data cache, otherwise reloadRes will back to original data
                    UpdateDynamicDataCache();
                    UpdateDynamicDataToView();

                    UITaskManager.Instance.StartUITask<GetItemUITask>(typeof(GetItemUITask).Name,
                        (getItemTask) =>
                        {
                            getItemTask.SetupForStart(returnTask.Msg.ItemGet);
                        }
                    );
                }
                else
                {
                    // Failures show a relogin message or a generic failure message, and the
                    // selection is kept for another try.
                    if (returnTask.isRelogin)
                    {
                        TipsBoxTask.Show(
                            LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFailRelogin").Value,
                            2);
                    }
                    else
                    {
                        TipsBoxTask.Show(
                            LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFail").Value,
                            2);
                    }
                }
                
            };
            equipSellTask.Start();
        }

        /// <summary>
        /// Hands the selection to the decompose screen after pausing, then empties the selection of
        /// this task.
        /// </summary>
        private void OnUIEquipDecomposeConfirmButtonClick()
        {
            Debug.Log("EquipListUITask::OnUIEquipDecomposeConfirmButtonClick");

            if (this._blockUIInput ||
                this.state != TaskState.Running)
            {
                return;
            }

            PMCommonUtility.PlaySoundWithID("CommonButton");

            this.OnUserGuideEnd();

            Pause();
            UITaskManager.Instance.StartUITask<DecomposeUITask>(typeof(DecomposeUITask).Name,
                (task) =>
                {
                    task.SetDecomposeEquipList(_selectedList);
                }
            );

            _selectedList.Clear();
        }

        /// <summary>
        /// Opens the card list in its decompose-select mode with an empty selection, passing on
        /// this task's return action.
        /// </summary>
        private void OnUICardDecomposeTabClick()
        {
            Debug.Log("EquipListUITask::OnUICardDecomposeTabClick");

            if (this._blockUIInput ||
                this.state != TaskState.Running)
            {
                return;
            }

            PMCommonUtility.PlaySoundWithID("CommonButton");

            this.OnUserGuideEnd();

            Pause();
            UITaskManager.Instance.StartUITask<CardListUITask>(typeof(CardListUITask).Name,
                (listTask) =>
                {
                    // _returnAction is read when the setup callback runs, not when the tab is
                    // clicked.
                    listTask.SetupForStartForDecomposeSelect(null, true, _returnAction);
                }
            );
        }

        /// <summary>
        /// Decompose tab for equipment: this screen already shows it, so only sound and guide
        /// handling run.
        /// </summary>
        private void OnUIEquipDecomposeTabClick()
        {
            Debug.Log("EquipListUITask::OnUIEquipDecomposeTabClick");

            if (this._blockUIInput ||
                this.state != TaskState.Running)
            {
                return;
            }

            PMCommonUtility.PlaySoundWithID("CommonButton");

            this.OnUserGuideEnd();
        }

        /// <summary>
        /// Opens the kongfu list in decompose-select mode, passing on the same return action as the
        /// card tab.
        /// </summary>
        private void OnUIKongfuDecomposeTabClick()
        {
            Debug.Log("EquipListUITask::OnUIKongfuDecomposeTabClick");

            if (this._blockUIInput ||
                this.state != TaskState.Running)
            {
                return;
            }

            PMCommonUtility.PlaySoundWithID("CommonButton");

            this.OnUserGuideEnd();

            Pause();
            UITaskManager.Instance.StartUITask<KongfuListUITask>(typeof(KongfuListUITask).Name,
                (listTask) =>
                {
                    listTask.SetupForStartForDecomposeSelect(null, true, _returnAction);
                }
            );
        }

        /// <summary>
        /// Opens the sort panel on top of the list, loaded with the current sort type for
        /// equipment.
        /// </summary>
        private void OnUISortButtonClick()
        {
            Debug.Log("EquipListUITask::OnUISortButtonClick");

            if (this._blockUIInput ||
                this.state != TaskState.Running)
            {
                return;
            }

            PMCommonUtility.PlaySoundWithID("CommonButton");

            this.OnUserGuideEnd();

            SceneManager.instance.PushStack(_sortUILayer);

            this._sortUIController.ClearContext();
            this._sortUIController.SwitchMode("Equip");
            this._sortUIController.SetCurrentSortType(_currSortType);
            // Subscribed on every open; the ClearContext call above drops the earlier subscription,
            // so the close handler is added only once across repeated openings.
            this._sortUIController.eventOnButtonCloseClick += OnSortUIButtonCloseClick;
        }

        /// <summary>
        /// Closes the sort panel and redraws only when the chosen sort type differs from the
        /// current one.
        /// </summary>
        private void OnSortUIButtonCloseClick()
        {
            Debug.Log("EquipListUITask::OnSortUIButtonCloseClick");

            if (this._blockUIInput ||
                this.state != TaskState.Running)
            {
                return;
            }

            PMCommonUtility.PlaySoundWithID("CancelButton");

            this.OnUserGuideEnd();

            SceneManager.instance.RemoveFromStack(_sortUILayer);
            // Unchanged choice: the panel is already removed and the list stays as it is.
            if(this._currSortType == this._sortUIController.currSortType)
            {
                return;
            }

            this._currSortType = this._sortUIController.currSortType;
            _sortUIController.ClearContext();

            // An empty parameter rebuilds the list, so the new sort type is applied.
            UpdateDynamicDataToView();
        }

        /// <summary>
        /// Opens the detail screen for the clicked equipment, with the action button chosen by
        /// mode; the equipment is looked up by instance id in the player context.
        /// </summary>
        private void OnEquipKongfuIconSpriteClick(EquipKongfuListItemUIController ctrl)
        {
            Debug.Log("EquipListUITask::OnItemIconSpriteClick");
            if (this._blockUIInput ||
                this.state != TaskState.Running)
            {
                return;
            }

            PMCommonUtility.PlaySoundWithID("CommonButton");

            this.OnUserGuideEnd();

            switch (_mode)
            {
                // Plain list mode offers an enhance button, with no card context.
                case "EquipList":
                    UITaskManager.Instance.StartUITask<EquipKongfuDetailUITask>(typeof(EquipKongfuDetailUITask).Name,
                        (task) =>
                        {
                            var equip = GameClient.instance.playerContext.GetClientEquipInfoById(ctrl.InstanceId);
                            task.SetupForStart(equip, null, "EquipEnhaceButton");
                        }
                    );
                    break;
                // Slot mode offers an equip button. Its action pauses this task and opens the team
                // screen with the chosen item and the source card's id.
                case "EquipSet":
                    UITaskManager.Instance.StartUITask<EquipKongfuDetailUITask>(typeof(EquipKongfuDetailUITask).Name,
                        (task) =>
                        {
                            var btnActionDict = new Dictionary<string, Action>();
                            btnActionDict.Add("EquipButton", ()=> 
                                {
                                    Pause();
                                    UITaskManager.Instance.StartUITask<BattleTeamUITask>(typeof(BattleTeamUITask).Name,
                                        (btTask) =>
                                        {
                                            btTask.SetupForStartBySelfTeam(
                                                GameClient.instance.playerContext.GetClientEquipInfoById(ctrl.InstanceId), 
                                                _equipSetSrcCardInfo.CardInstanceId);
                                        }
                                    );
                                });
                            task.SetupForStart(
                                GameClient.instance.playerContext.GetClientEquipInfoById(ctrl.InstanceId),
                                _equipSetSrcCardInfo, "EquipButton",
                                btnActionDict);
                        }
                    );
                    break;
                // Sell and decompose modes show details with no action button.
                case "EquipSell":
                case "EquipDecomposeSelect":
                    UITaskManager.Instance.StartUITask<EquipKongfuDetailUITask>(typeof(EquipKongfuDetailUITask).Name,
                        (task) =>
                        {
                            task.SetupForStart(GameClient.instance.playerContext.GetClientEquipInfoById(ctrl.InstanceId), null, string.Empty);
                        }
                    );
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Fragment details are built from the configured equipment entry for the fragment's
        /// equipment id, not from the player's fragment data.
        /// </summary>
        private void OnEquipFragmentIconSpriteClick(EquipFragmentListItemUIController ctrl)
        {
            if (this._blockUIInput ||
                this.state != TaskState.Running)
            {
                return;
            }

            PMCommonUtility.PlaySoundWithID("CommonButton");

            OnUserGuideEnd();
            UITaskManager.Instance.StartUITask<EquipKongfuDetailUITask>(typeof(EquipKongfuDetailUITask).Name,
                (task) =>
                {
                    task.SetupForStart(LogicDataHelper.ConfigDataLoader.GetEquipInfo(ctrl.EquipId), string.Empty);
                }
            );
        }

        /// <summary>
        /// Equips the clicked item into the source card's slot through the server. Input is blocked
        /// until the request stops; on success this task pauses and the team screen opens.
        /// </summary>
        private void OnEquipSetEquipButtonClick(EquipKongfuListItemUIController ctrl)
        {
            Debug.Log("EquipListUITask::OnItemEquipButtonClick");

            if (this._blockUIInput ||
                this.state != TaskState.Running)
            {
                return;
            }

            PMCommonUtility.PlaySoundWithID("CommonButton");

            this.OnUserGuideEnd();

            BlockUIInput();

            // The slot is sent as the EquipSubType value minus one, cast to int.
            var cmpUTask = new EquipSetNetTask(_equipSetSrcCardInfo, (int)(_equipSetSrcSlot-1), ctrl.InstanceId);
            cmpUTask.onStop += (task) =>
            {
                UnblockUIInput();

                var returnTask = task as EquipSetNetTask;

                // On failure the task keeps running and only a message is shown, so the user can
                // pick another item.
                if (returnTask.isSuccess)
                {
                    Pause();
                    PMCommonUtility.PlaySoundWithID("EquipFinish");
                    UITaskManager.Instance.StartUITask<BattleTeamUITask>(typeof(BattleTeamUITask).Name,
                        (btTask) =>
                        {
                            btTask.SetupForStartBySelfTeam(
                                GameClient.instance.playerContext.GetClientEquipInfoById(ctrl.InstanceId), 
                                _equipSetSrcCardInfo.CardInstanceId);
                        }
                    );
                }
                else
                {
                    if(returnTask.isRelogin)
                    {
                        TipsBoxTask.Show(
                            LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFailRelogin").Value,
                            2);
                    }
                    else
                    {
                        TipsBoxTask.Show(
                            LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFail").Value,
                            2);
                    }
                }
            };
            cmpUTask.Start();
        }

        /// <summary>
        /// Toggles one item's selection in sell or decompose mode. A click on a selected item
        /// always deselects it.
        /// </summary>
        private void OnUIEquipSelectButtonClick(EquipKongfuListItemUIController equipCtrl)
        {
            Debug.Log("CardListUITask::OnUIEquipSelectButtonClick");

            if (this._blockUIInput ||
                this.state != TaskState.Running)
            {
                return;
            }

            PMCommonUtility.PlaySoundWithID("CommonButton");

            this.OnUserGuideEnd();

            var equip = GameClient.instance.playerContext.GetClientEquipInfoById(equipCtrl.InstanceId);

            if (_selectedList.Contains(equip))
            {
                _selectedList.Remove(equip);
                _equipListUICtrl.anyItemListPrefabUIController.SetSelected<ClientEquipInfo>(equip.InstanceId, false);
            }
            else
            {
                // Decompose mode allows at most six items; a seventh click is ignored with no
                // change.
                if(_mode == "EquipDecomposeSelect")
                {
                    if(_selectedList.Count >= 6)
                    {
                        return;
                    }
                }

                _selectedList.Add(equip);
                _equipListUICtrl.anyItemListPrefabUIController.SetSelected<ClientEquipInfo>(equip.InstanceId, true);
            }

            // Refresh only, so rows keep their state while the counters update.
            UpdateDynamicDataToView(UVParam_NoInitList);
        }

        /// <summary>
        /// Opens the enhance screen for the clicked equipment. Its first callback redraws just that
        /// row from the same equipment object; the second pauses this task.
        /// </summary>
        private void OnUIEquipEnhanceButtonClick(EquipKongfuListItemUIController equipCtrl)
        {
            Debug.Log("CardListUITask::OnUIEquipEnhanceButtonClick");

            if (this._blockUIInput ||
                this.state != TaskState.Running)
            {
                return;
            }

            PMCommonUtility.PlaySoundWithID("CommonButton");

            this.OnUserGuideEnd();

            UITaskManager.Instance.StartUITask<EquipEnhanceReformUITask>(typeof(EquipEnhanceReformUITask).Name,
                (task) =>
                {
                    var equip = Core.GameClient.instance.playerContext.GetClientEquipInfoById(equipCtrl.InstanceId);
                    task.SetupForStart(
                        "Enhance",
                        equip, 
                        ()=> { equipCtrl.UpdateWithEquipInstanceItem(equip); },
                        ()=> { UITaskManager.Instance.PauseUITask(typeof(EquipListUITask).Name); } // in order to update when resume
                    );
                }
            );
        }

        /// <summary>
        /// Combines the clicked fragment into equipment through the server. On success the cache is
        /// refreshed and the new item is shown as one drop.
        /// </summary>
        private void OnUIEquipCombineButtonClick(EquipFragmentListItemUIController equipCtrl)
        {
            Debug.Log("CardListUITask::OnUIEquipCombineButtonClick");

            if (this._blockUIInput ||
                this.state != TaskState.Running)
            {
                return;
            }

            PMCommonUtility.PlaySoundWithID("CommonButton");

            this.OnUserGuideEnd();

            BlockUIInput();

            // The id is copied before the request, so the success handler builds the drop entry
            // without touching the row controller.
            int dropEquipId = equipCtrl.EquipId;
            var cmpUTask = new EquipFragmentCombineNetTask(dropEquipId);
            cmpUTask.onStop += (task) =>
            {
                var returnTask = task as EquipFragmentCombineNetTask;

                UnblockUIInput();

                if (returnTask.isSuccess)
                {
                    // need update data cache, otherwise reloadRes will back to original data
                    UpdateDynamicDataCache();
                    UpdateDynamicDataToView();

                    // Builds a one-item list with the combined equipment's id and count 1 for the
                    // item screen.
                    var dropItemInfoList = new List<ProDropItemInfo>();
                    dropItemInfoList.Add(new ProDropItemInfo()
                    {
                        Id = dropEquipId,
                        Num = 1,
                        Type = 6
                    });
                    UITaskManager.Instance.StartUITask<GetItemUITask>(typeof(GetItemUITask).Name,
                        (getItemTask) =>
                        {
                            getItemTask.SetupForStart(dropItemInfoList);
                        }
                    );
                }
                else
                {
                    if (returnTask.isRelogin)
                    {
                        TipsBoxTask.Show(
                            LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFailRelogin").Value,
                            2);
                    }
                    else
                    {
                        TipsBoxTask.Show(
                            LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFail").Value,
                            2);
                    }
                }
            };
            cmpUTask.Start();
        }

        /// <summary>
        /// Opens the drop-source screen for the clicked fragment. This task is not paused here; it
        /// is passed to that screen along with a callback that restarts this list with the saved
        /// context.
        /// </summary>
        private void OnUIEquipLookForDropButtonClick(EquipFragmentListItemUIController equipCtrl)
        {
            Debug.Log("CardListUITask::OnUIEquipLookForDropButtonClick");

            if (this._blockUIInput ||
                this.state != TaskState.Running)
            {
                return;
            }

            PMCommonUtility.PlaySoundWithID("CommonButton");

            this.OnUserGuideEnd();

            // Context is copied into locals so the callback restores the values of this moment
            // even if the fields change before it runs.
            string currMode = _mode;
            ClientCardInfo currEquipSetSrcCardInfo = _equipSetSrcCardInfo;
            EquipSubType currequipSetSrcSlot = _equipSetSrcSlot;
            Action currReturnAction = _returnAction;
            UITaskManager.Instance.StartUITask<LookForDropUITask>(typeof(LookForDropUITask).Name,
                (task) =>
                {
                    task.SetupForStart(
                        GameClient.instance.playerContext.GetClientEquipFragmentInfoById(equipCtrl.EquipId),
                        this,
                        () =>
                        {
                            UITaskManager.Instance.StartUITask<EquipListUITask>(typeof(EquipListUITask).Name,
                                (thisTask) =>
                                {
                                    thisTask.SetupForStart(
                                        currMode,
                                        /*equipSetSrcCardInfo =*/ currEquipSetSrcCardInfo,
                                        /*equipSetSrcSlot =*/ currequipSetSrcSlot,
                                        /*equipSetSrcCurrEquip =*/ null,
                                        /*keepOtherSettings =*/ false,
                                        /*reinitList =*/ true,
                                        /*returnAction =*/ currReturnAction);
                                });
                        }
                    );
                }
            );
        }

        #endregion

        #region User Guide

        /// <summary>
        /// Every handler calls this first. Queued actions run once and are cleared; then, if a
        /// guide step at this screen starts on a UI click, it is launched and its own end action is
        /// queued.
        /// </summary>
        protected override void OnUserGuideEnd()
        {
            if (eventOnUserGuideEnd != null)
            {
                eventOnUserGuideEnd();
                eventOnUserGuideEnd = null;
            }

            var location = UserGuideUITask.GetLocationByUITaskName(typeof(EquipListUITask).Name);
            var userGuideInfo = UserGuideUITask.QueryUserGuide(location);
            if (userGuideInfo != null &&
                userGuideInfo.IsActivateByUIClicked)
            {
                UserGuideUITask.LaunchUserGuide(userGuideInfo, null,
                    () => { BlockUIInput(); },
                    () => { UnblockUIInput(); });

                this.eventOnUserGuideEnd += () =>
                {
                    UITaskManager.Instance.PauseUITask("UserGuideUITask");
                };
            }
        }

        #endregion

        #region Get Data

        /// <summary>
        /// Views the base class's controller field as this screen's controller; any other
        /// controller type reads as null, which makes OnLoadResComplete search and wire again.
        /// </summary>
        protected EquipListUIController _equipListUICtrl
        {
            get { return _uiCtrl as EquipListUIController; }
            set { _uiCtrl = value; }
        }

        #endregion
    }
}
