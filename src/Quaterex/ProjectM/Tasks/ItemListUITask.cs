/*
 * Shows the player's item list and drives the popups around it: item details, a use-quantity
 * picker and a rename dialog. StartLoadLayerRes creates four UI layers, and once
 * CheckLoadResComplete sees all of them loaded, OnLoadResComplete pushes the list layer, finds
 * each controller and wires its button events. The cached item list is copied from playerContext
 * whenever its update time is newer, and one icon sprite is collected per distinct icon.
 * UpdateDynamicDataToViewImpl then either rebuilds or only refreshes the list. Using an item runs
 * ItemUseNetTask and renaming runs PlayerNameChangeReqNetTask; both block UI input until the task
 * stops, then refresh data and view.
 */
using System;
using System.Collections.Generic;
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.CommonUtility;
using Quaterex.ProjectM.Config;
using Quaterex.ProjectM.LogicData;
using Quaterex.ProjectM.ClientLogicData;

using SyStringTableInfo = Quaterex.ProjectM.Config.ConfStringTable;

namespace Quaterex.ProjectM.Tasks
{
    internal class ItemListUITask : UITaskBaseWithLoading
    {
        private QuaterexScreenLayer _itemInfoUILayer;
        private ItemInfoUIController _itemInfoUICtrl;
        private QuaterexScreenLayer _reNameTaskUILayer;
        private RenameUIController _reNameTaskUICtrl;
        private QuaterexScreenLayer _selectUseItemUILayer;
        private SelectMultiItemFactoryController _selectUIFactoryCtrl;
        /// <summary>
        /// Picked from the factory per operation type in ResetSelectItemUIInfo. It stays null until
        /// an item's use button is first clicked.
        /// </summary>
        private SelectMultiItemUIController _selectUseItemUICtrl;

        /// <summary>
        /// A one-shot request to keep the list's scroll position. It is set to true after a
        /// successful use or rename, read by the next view update and reset to null there.
        /// </summary>
        private bool? _keepScrollPosition = null;
        /// <summary>
        /// Timestamp of the playerContext item list last copied into _cachedItemList.
        /// IsNeedUpdateDynamicDataCache compares it with the current one.
        /// </summary>
        private DateTime _lastItemListUpdateTime;
        /// <summary>
        /// Snapshot of clientItemDict values. It is sorted in place before the list view is
        /// rebuilt.
        /// </summary>
        private List<ClientItemInfo> _cachedItemList = new List<ClientItemInfo>();
        /// <summary>
        /// State of the open use-quantity picker. The use count is kept between 1 and the smaller
        /// of ItemUseMaxCount and the total count. Cancel resets all three fields to null or 0.
        /// </summary>
        private ClientItemInfo _currSelectedItemInfo;
        private int _currSelectedItemUseNum;
        private int _currSelectedItemTotalNum;

        public ItemListUITask() : base(typeof(ItemListUITask).Name) { }

        /// <summary>
        /// Views the base _uiCtrl as ItemListUIController. It reads null until OnLoadResComplete
        /// assigns it, or if _uiCtrl holds another type.
        /// </summary>
        private ItemListUIController _itemListUICtrl
        {
            get
            {
                return this._uiCtrl as ItemListUIController;
            }

            set
            {
                this._uiCtrl = value;
            }
        }
        /// <summary>
        /// Markers that UpdateDynamicDataToViewImpl looks for by substring in its param string, so
        /// several can be combined in one param.
        /// </summary>
        protected static string UVParam_ReinitBySetup = "[ReinitBySetup]";
        protected static string UVParam_NoInitList = "[NoInitList]";

        /// <summary>
        /// Queues the ReinitBySetup marker as a stored update-view param, so a later view update
        /// rebuilds the list.
        /// </summary>
        public void SetupForStart(bool reinitList = true)
        {
            AddStoredUpdateViewParam(UVParam_ReinitBySetup);
        }
#region implements of base class
        protected override bool OnStart()
        {
            UnityEngine.Debug.Log("ItemListUITask::OnStart");
            return base.OnStart();
        }

        /// <summary>
        /// Clears and drops the info and rename controllers so the next load looks them up again.
        /// It then destroys those two layers before the base stop.
        /// </summary>
        protected override void OnStop()
        {
            UnityEngine.Debug.Log("ItemListUITask::OnStop");
            if (_itemInfoUICtrl != null)
            {
                _itemInfoUICtrl.ClearContext();
                _itemInfoUICtrl = null;
            }

            if (_reNameTaskUICtrl != null)
            {
                _reNameTaskUICtrl.ClearContext();
                _reNameTaskUICtrl = null;
            }

            SceneManager.instance.DestroyLayer(_itemInfoUILayer);
            SceneManager.instance.DestroyLayer(_reNameTaskUILayer);
            base.OnStop();
        }

        protected override bool OnResume()
        {
            UnityEngine.Debug.Log("ItemListUITask::OnResume");
            return base.OnResume();
        }

        /// <summary>
        /// Takes the info and rename popups off the screen stack so they are not left showing while
        /// the task is paused.
        /// </summary>
        protected override void OnPause()
        {
            UnityEngine.Debug.Log("ItemListUITask::OnPause");
            SceneManager.instance.RemoveFromStack(_itemInfoUILayer);
            SceneManager.instance.RemoveFromStack(_reNameTaskUILayer);
            base.OnPause();
        }

        /// <summary>
        /// Runs once all four layers are loaded. The list layer is pushed first; the popups are
        /// pushed only when their buttons are clicked.
        /// </summary>
        protected override void OnLoadResComplete()
        {
            UnityEngine.Debug.Log("ItemListUITask::OnLoadResComplete");
            SceneManager.instance.PushStack(_uiLayer);

            // Each lookup is guarded by a null check so a repeated load does not subscribe the
            // same handlers twice. A prefab missing the expected component throws instead of
            // continuing with a null controller.
            if (_itemListUICtrl == null)
            {
                ItemListUIController[] itemListItemCtrlList = _uiLayer.GetComponentsInChildren<ItemListUIController>(true);
                if (itemListItemCtrlList.Length == 0)
                {
                    throw new System.Exception("ItemListUIController can not find");
                }
                this._itemListUICtrl = itemListItemCtrlList[0];
                this._itemListUICtrl.EventOnMainUIButtonClick += new Action(this.OnUIMainUIButtonClick);
                this._itemListUICtrl.anyItemListPrefabUIController.EventOnItemIconSpriteClick +=
                                                                        new Action<ItemListItemUIController>(this.OnItemIconSpriteClick);
                this._itemListUICtrl.anyItemListPrefabUIController.EventOnItemUseButtonClick +=
                                                                        new Action<ItemListItemUIController>(this.OnItemUseButtonClick);
            }

            if (_itemInfoUICtrl == null)
            {
                ItemInfoUIController[] itemInfoUICtrlList = _itemInfoUILayer.GetComponentsInChildren<ItemInfoUIController>(true);
                if (itemInfoUICtrlList.Length == 0)
                {
                    throw new System.Exception("ItemInfoUIController can not find");
                }
                this._itemInfoUICtrl = itemInfoUICtrlList[0];
                this._itemInfoUICtrl.EventOnCloseButtonClick += new Action(this.OnInfoUICloseButtonClick);
            }

            // The guard tests _selectUseItemUICtrl, which stays null until an item is first used,
            // so until then the factory is found again on each call.
            if (_selectUseItemUICtrl == null)
            {
                SelectMultiItemFactoryController[] factoryCtrlList = _selectUseItemUILayer.GetComponentsInChildren<SelectMultiItemFactoryController>(true);
                if (factoryCtrlList.Length == 0)
                {
                    throw new System.Exception("SelectMultiItemFactoryController can not find");
                }
                this._selectUIFactoryCtrl = factoryCtrlList[0];
            }

            if (_reNameTaskUICtrl == null)
            {
                RenameUIController[] itemInfoUICtrlList = _reNameTaskUILayer.GetComponentsInChildren<RenameUIController>(true);
                if (itemInfoUICtrlList.Length == 0)
                {
                    throw new System.Exception("RenameUIController can not find");
                }
                this._reNameTaskUICtrl = itemInfoUICtrlList[0];
                this._reNameTaskUICtrl.EventOnCloseButtonClick += new Action(this.OnReNameUICloseButtonClick);
                this._reNameTaskUICtrl.EventOnConfirmButtonClick += new Action<string>(this.OnReNameUIConfirmButtonClick);
            }

            // An empty param leaves doItemListInit at its default of true, so the list is fully
            // built on load. Input is unblocked only after that.
            this.UpdateDynamicDataToView("");
            this.UnblockUIInput();
        }

        /// <summary>
        /// When one of the three popup layers reports LoadOk, this handler is detached from that
        /// layer so it is not called again for it. Every event is still passed on to the base.
        /// </summary>
        protected override void OnLayerLoadFinished(string layerName, string eventName, string param)
        {
            if (layerName == _itemInfoUILayer.name && eventName == ScreenLayerEvent.LoadOk)
            {
                if (this.state != TaskState.Stopped)
                {
                    _itemInfoUILayer.events -= OnLayerLoadFinished;
                }
            }

            if (layerName == _selectUseItemUILayer.name && eventName == ScreenLayerEvent.LoadOk)
            {
                if (this.state != TaskState.Stopped)
                {
                    _selectUseItemUILayer.events -= OnLayerLoadFinished;
                }
            }

            if (layerName == _reNameTaskUILayer.name && eventName == ScreenLayerEvent.LoadOk)
            {
                if (this.state != TaskState.Stopped)
                {
                    _reNameTaskUILayer.events -= OnLayerLoadFinished;
                }
            }
            base.OnLayerLoadFinished(layerName, eventName, param);
        }

        /// <summary>
        /// The parameter named OnLayerLoadFinished shadows the method of that name, so the delegate
        /// passed in is the one subscribed to each layer's events. FindOrCreateLayer reuses a layer
        /// of the same name if one exists.
        /// </summary>
        protected override void StartLoadLayerRes(ScreenLayerDelegate OnLayerLoadFinished)
        {
            SceneManager scMgr = SceneManager.instance;
            this._uiLayer       = scMgr.FindOrCreateLayer("ItemListUI", ScreenLayerType.UI,
                                                ResourcePathHelper.GetResPath("ItemListUI"));
            this._uiLayer.events += OnLayerLoadFinished;

            this._itemInfoUILayer   = scMgr.FindOrCreateLayer("ItemInfoUI", ScreenLayerType.UI,
                                            ResourcePathHelper.GetResPath("ItemInfoUI"));
            this._itemInfoUILayer.events += OnLayerLoadFinished;

            this._selectUseItemUILayer = scMgr.FindOrCreateLayer("SelectItemNumPrefab", ScreenLayerType.UI,
                                            ResourcePathHelper.GetResPath("SelectItemNumPrefab"));
            this._selectUseItemUILayer.events += OnLayerLoadFinished;

            this._reNameTaskUILayer = scMgr.FindOrCreateLayer("PlayerNameChange", ScreenLayerType.UI,
                                            ResourcePathHelper.GetResPath("PlayerNameChange"));
            this._reNameTaskUILayer.events += OnLayerLoadFinished;
        }

        /// <summary>
        /// Returns true as soon as any cached item's icon is missing from _spriteDict. An empty
        /// list returns false.
        /// </summary>
        protected override bool IsNeedReloadDynamicRes()
        {
            foreach (var itemInfo in _cachedItemList)
            {
                if (!_spriteDict.ContainsKey(itemInfo.confItem.Icon))
                {
                    return true;
                }
            }
            return false;
        }

        protected override bool IsNeedUpdateDynamicDataCache()
        {
            // A strict comparison: equal timestamps mean the cache is current and no copy is made.
            return this._lastItemListUpdateTime < GameClient.instance.playerContext.lastItemListUpdateTime;
        }

        /// <summary>
        /// Replaces the cache contents wholesale rather than merging, and records the timestamp the
        /// copy matches.
        /// </summary>
        protected override void UpdateDynamicDataCacheImpl()
        {
            PlayerContext p = GameClient.instance.playerContext;
            _cachedItemList.Clear();
            _cachedItemList.AddRange(p.clientItemDict.Values);
            _lastItemListUpdateTime = p.lastItemListUpdateTime;
        }

        /// <summary>
        /// Adds one SpriteInfo per distinct icon name. Items sharing an icon are added once, and
        /// the ContainsKey check keeps Dictionary.Add from throwing on a duplicate key.
        /// </summary>
        protected override void CollectAllSpriteForLoadDynamicRes(Dictionary<string, SpriteInfo> spriteDict)
        {
            // add sprite info from level info
            foreach(var item in _cachedItemList)
            {
                if(!spriteDict.ContainsKey(item.confItem.Icon))
                {
                    SpriteInfo info = new SpriteInfo(item.confItem.Icon);
                    spriteDict.Add(item.confItem.Icon, info);
                }
            }
        }

        /// <summary>
        /// Loading counts as complete only when all four layers are loaded, so the controller
        /// lookups in OnLoadResComplete never run on an unloaded popup.
        /// </summary>
        protected override bool CheckLoadResComplete()
        {
            return (this._reNameTaskUILayer.isLoaded && this._selectUseItemUILayer.isLoaded
                    && this._uiLayer.isLoaded && this._itemInfoUILayer.isLoaded);
        }

        /// <summary>
        /// Chooses between a full rebuild and a data-only refresh. NoInitList turns the rebuild
        /// off, but DataCacheUpdated, DyResLoaded or ReinitBySetup force it back on. For example,
        /// "[NoInitList][ReinitBySetup]" still rebuilds, and "[NoInitList]" alone only refreshes.
        /// </summary>
        protected override void UpdateDynamicDataToViewImpl(string param = "")
        {
            UnityEngine.Debug.Log("ItemListUITask::UpdateDynamicDataToView");
            bool doItemListInit = true;
            if(param.Contains(UVParam_NoInitList))
            {
                doItemListInit = false;
            }
            if(param.Contains(UITaskBase.UVParam_DataCacheUpdated)
                || param.Contains(UITaskBase.UVParam_DyResLoaded)
                || param.Contains(UVParam_ReinitBySetup))
            {
                doItemListInit = true;
            }
            PlayerContext p = GameClient.instance.playerContext;
            bool keepPos = false;
            // The keep-scroll request is read once and cleared here, so it affects only this
            // update. When it is null, the scroll position is reset.
            if(_keepScrollPosition != null)
            {
                keepPos = (bool)_keepScrollPosition;
            }
            _keepScrollPosition = null;

            if(doItemListInit)
            {
                // Sorting happens only on the rebuild path. The refresh path passes the cached
                // list in its current order.
                GameClient.instance.playerContext.SortItem(_cachedItemList, SortType.Default);
                this._itemListUICtrl.anyItemListPrefabUIController.InitWithList<ClientItemInfo>(
                                        this._cachedItemList,
                                        this._spriteDict, "ItemUseButton", keepPos);
            }
            else
            {
                this._itemListUICtrl.anyItemListPrefabUIController.UpdateListItemData<ClientItemInfo>(_cachedItemList);
            }
        }

        /// <summary>
        /// Sets the tips label only on the first update, with ItemUseMaxCount formatted into the
        /// string table text. Every call refreshes the count and release-times labels from the
        /// current use and total counts.
        /// </summary>
        private void UpdateSelectItemUIInfo(bool isFirstUpdate = false)
        {
            if (isFirstUpdate)
            {
                this._selectUseItemUICtrl.SetTipsLabelInfo(string.Format(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("UseItem_MaxUseCountTips", string.Empty).Value,
                    LogicDataHelper.ConfigDataLoader.GetConfigableConst(ConfigableConstId.ItemUseMaxCount).Value.ToString()));
            }

            this._selectUseItemUICtrl.SetNumberValueLabel(_currSelectedItemUseNum);
            this._selectUseItemUICtrl.SetReleaseTimesValueLabel(_currSelectedItemUseNum, _currSelectedItemTotalNum);
        }

        /// <summary>
        /// Gets the picker controller for the given operation type from the factory and subscribes
        /// this task's cancel, confirm and count-change handlers to it. It is called each time an
        /// item's use button is clicked.
        /// </summary>
        private void ResetSelectItemUIInfo(SelectMultiItemFactoryController.OperationType type)
        {
            this._selectUseItemUICtrl = _selectUIFactoryCtrl.GetSelectUIControllerByType(type);
            this._selectUseItemUICtrl.EventOnCancelButtonClick += new Action(this.OnSelectItemUICancelButtonClick);
            this._selectUseItemUICtrl.EventOnConfirmButtonClick += new Action(this.OnSelectItemUIConfirmButtonClick);
            this._selectUseItemUICtrl.EventOnUpdateBuyNumButtonClick += new Action<int>(this.OnSelectItemUpdateBuyNumButtonClick);
        }
#endregion

        private void OnItemIconSpriteClick(ItemListItemUIController ctrl)
        {
            UnityEngine.Debug.Log("ItemListUITask::OnItemIconSpriteClick");
            // Clicks are ignored while input is blocked by a pending network task or while the
            // task is not running. The other click handlers use the same check.
            if (_blockUIInput || state != TaskState.Running)
            {
                return;
            }
            
            PMCommonUtility.PlaySoundWithID("PageButton");
            ConfItem conf = LogicDataHelper.ConfigDataLoader.GetItemInfo(ctrl.ItemId);
            
            SceneManager.instance.PushStack(_itemInfoUILayer);
            // The icon sprite is looked up in _spriteDict, which holds every cached item's icon
            // after CollectAllSpriteForLoadDynamicRes.
            _itemInfoUICtrl.InitWithItemConfig(conf, this._spriteDict[conf.Icon], 0);
        }

        /// <summary>
        /// Works out how many of the item can be used, then opens the quantity picker at 1. A box
        /// needing a key is limited by whichever count is smaller: 5 boxes and 2 keys give a total
        /// of 2. A key is limited the same way by its box count, and any other item by its own
        /// count.
        /// </summary>
        private void OnItemUseButtonClick(ItemListItemUIController ctrl)
        {
            UnityEngine.Debug.Log("ItemListUITask::OnItemUseButtonClickClick");
            if (_blockUIInput || state != TaskState.Running)
            {
                return;
            }
            PMCommonUtility.PlaySoundWithID("CommonButton");
            ClientItemInfo clientItemInfo = GameClient.instance.playerContext.GetItemInfoById(
                ctrl.ItemId
            );
            //NOTE: Special treatment about NameChange item.
            // it use a task send protocol it it self, and not view update corr to data notification.
            if(clientItemInfo.confItem.UseFunId == ItemUseFunctionType.NameChange)
            {
                OnItemUseSubSolutionForChangeNameItem(ctrl, clientItemInfo);
                return;
            }
            //NOTE: Special treatment about RandomBox item.
            //The usable item count is limited by key count
            if (clientItemInfo.confItem.UseFunId == ItemUseFunctionType.RandomBox
                || clientItemInfo.confItem.UseFunId == ItemUseFunctionType.StaticBox)
            {
                ConfItem conf = LogicDataHelper.ConfigDataLoader.GetItemInfo(clientItemInfo.confItem.NeedItemId);
                // If NeedItemId has no config entry, the box is treated as needing no key, and its
                // full count becomes the total.
                if(conf != null)
                {
                    uint boxItemCount = clientItemInfo.Count;
                    uint keyItemCount = GameClient.instance.playerContext.GetItemCountById(clientItemInfo.confItem.NeedItemId);
                    // With a required key and none owned, the handler shows the tip and returns
                    // without opening the picker.
                    if (clientItemInfo.confItem.NeedItemId != 0u && keyItemCount == 0u)
                    {
                        //need keyItem but have 0u , show tips and skip this processing.
                        ConfItem NeedItemInfo = LogicDataHelper.ConfigDataLoader.GetItemInfo(clientItemInfo.confItem.NeedItemId);
                        TipsBoxTask.Show(string.Format(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("OpenBoxNeedKey", string.Empty).Value
                                                        , NeedItemInfo.Name), 2);
                        return;
                    }
                    _currSelectedItemInfo = clientItemInfo;
                    // The unsigned minimum is cast to int for the picker's counters.
                    _currSelectedItemTotalNum = (int)System.Math.Min(boxItemCount, keyItemCount);
                }
                else
                {
                    _currSelectedItemInfo = clientItemInfo;
                    _currSelectedItemTotalNum = (int)_currSelectedItemInfo.Count;
                }
                
            }
            else if (clientItemInfo.confItem.UseFunId == ItemUseFunctionType.Key)
            {
                uint keyItemCount = clientItemInfo.Count;
                uint boxItemCount = GameClient.instance.playerContext.GetItemCountById(clientItemInfo.confItem.NeedItemId);
                // A key with no matching boxes shows a tip and stops. This branch does not check
                // whether NeedItemId is 0 or has a config.
                if (boxItemCount == 0u)
                {
                    //need boxItem but have 0u , show tips and skip this processing.
                    ConfItem NeedItemInfo = LogicDataHelper.ConfigDataLoader.GetItemInfo(clientItemInfo.confItem.NeedItemId);
                    TipsBoxTask.Show(string.Format(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("UseKeyNeedBox", string.Empty).Value
                                                    , NeedItemInfo.Name), 2);
                    return;
                }
                
                _currSelectedItemInfo = clientItemInfo;
                _currSelectedItemTotalNum = (int)System.Math.Min(boxItemCount, keyItemCount);
            }
            else
            {
                _currSelectedItemInfo = clientItemInfo;
                _currSelectedItemTotalNum = (int)_currSelectedItemInfo.Count;
            }

            // Every picker session starts at a count of 1, whatever was chosen last time.
            _currSelectedItemUseNum = 1;
            ResetSelectItemUIInfo(SelectMultiItemFactoryController.OperationType.UseItem);
            UpdateSelectItemUIInfo(true);

            SceneManager.instance.PushStack(_selectUseItemUILayer);
        }

        ///
        ///change name card logic
        ///
        private void OnItemUseSubSolutionForChangeNameItem(ItemListItemUIController ctrl, ClientItemInfo itemInfo)
        {
            // Opens the rename dialog in Normal mode. The name change request itself is sent later
            // from OnReNameUIConfirmButtonClick.
            if (_blockUIInput || state != TaskState.Running)
            {
                return;
            }
            this._reNameTaskUICtrl.SetMode("Normal");
            SceneManager.instance.PushStack(this._reNameTaskUILayer);
        }

        private void OnInfoUICloseButtonClick()
        {
            UnityEngine.Debug.Log("ItemListUITask::OnInfoUICloseButtonClick");
            if (_blockUIInput || state != TaskState.Running)
            {
                return;
            }
            PMCommonUtility.PlaySoundWithID("CancelButton");
            SceneManager.instance.RemoveFromStack(_itemInfoUILayer);
        }

        private void OnSelectItemUICancelButtonClick()
        {
            if (_blockUIInput || state != TaskState.Running)
            {
                return;
            }
            PMCommonUtility.PlaySoundWithID("CancelButton");
            // Clears the selection so no stale item or count remains after the picker closes.
            this._currSelectedItemUseNum = 0;
            this._currSelectedItemInfo = null;
            this._currSelectedItemTotalNum = 0;
            SceneManager.instance.RemoveFromStack(this._selectUseItemUILayer);
        }

        private void OnSelectItemUIConfirmButtonClick()
        {
            if (_blockUIInput || state != TaskState.Running)
            {
                return;
            }
            PMCommonUtility.PlaySoundWithID("CommonButton");
            // The picker is closed and input blocked before the request starts, so nothing can be
            // clicked until onStop unblocks it.
            SceneManager.instance.RemoveFromStack(_selectUseItemUILayer);
            
            BlockUIInput();
            //select a item to use by count
            var itemUseReq = new ItemUseNetTask(this._currSelectedItemInfo, this._currSelectedItemUseNum);
            // The handler is attached before Start so the result is observed. It unblocks input
            // first on both the success and failure paths.
            itemUseReq.onStop += (task) =>{
                var returnTask = task as ItemUseNetTask;
                UnblockUIInput();
                if (returnTask.isSuccess)
                {
                    // On success, the data is refreshed with the scroll kept in place. Boxes and
                    // keys then open GetItemUITask with the item list from the ack, strength and
                    // energy items show their configured success text, and other item types show
                    // nothing more.
                    this._keepScrollPosition = true;
                    UpdateDynamicDataAndView();
                    switch(returnTask.ItemInfo.confItem.UseFunId)
                    {
                        case ItemUseFunctionType.StaticBox:
                        case ItemUseFunctionType.RandomBox:
                        case ItemUseFunctionType.Key:
                            UITaskManager.Instance.StartUITask<GetItemUITask>(typeof(GetItemUITask).Name, (newTask) =>{
                                newTask.SetupForStart(returnTask.Msg.ItemList);
                            });
                            break;
                        case ItemUseFunctionType.StrengthAdd:
                        case ItemUseFunctionType.EnergyAdd:
                            TipsBoxTask.Show(returnTask.ItemInfo.confItem.UseSuccessDesc, 2);
                            break;
                        case ItemUseFunctionType.NameChange:
                            break;
                        default:
                            break;
                    }
                }
                else
                {
                    // On failure, a relogin failure gets its own tip; every other failure gets the
                    // generic network-failure tip.
                    if (returnTask.isRelogin)
                    {
                        TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFailRelogin", string.Empty).Value, 2);
                    }
                    else
                    {
                        TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFail", string.Empty).Value, 2);
                    }
                }
            };
            itemUseReq.Start();
        }

        /// <summary>
        /// Applies a +num or -num step and clamps the result to 1 through Max, the smaller of
        /// ItemUseMaxCount and the total count. For example, with a constant of 10 and a total of
        /// 4, Max is 4: 3 + 5 becomes 4, and 1 - 5 becomes 1. The reach-max tip appears only when
        /// the count was already at Max before the click.
        /// </summary>
        private void OnSelectItemUpdateBuyNumButtonClick(int num)
        {
            if (_blockUIInput || state != TaskState.Running)
            {
                return;
            }
            PMCommonUtility.PlaySoundWithID("CommonButton");
            int MinAmount = 1;
            int MaxAmount = (int)System.Math.Min(LogicDataHelper.ConfigDataLoader.GetConfigableConst(ConfigableConstId.ItemUseMaxCount).Value, this._currSelectedItemTotalNum);
            if (this._currSelectedItemUseNum + num < MinAmount)
            {
                this._currSelectedItemUseNum = MinAmount;
                UpdateSelectItemUIInfo(false);
            }
            else if (this._currSelectedItemUseNum + num > MaxAmount)
            {
                if(this._currSelectedItemUseNum == MaxAmount)
                {
                    TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("UseItem_ReachMaxCount", "UseItem_ReachMaxCount").Value, 2);
                }
                this._currSelectedItemUseNum = MaxAmount;
                UpdateSelectItemUIInfo(false);
            }
            else
            {
                this._currSelectedItemUseNum += num;
                UpdateSelectItemUIInfo(false);
            }
        }

        private void OnReNameUICloseButtonClick()
        {
            if (_blockUIInput || state != TaskState.Running)
            {
                return;
            }
            PMCommonUtility.PlaySoundWithID("CommonButton");
            SceneManager.instance.RemoveFromStack(this._reNameTaskUILayer);
        }

        /// <summary>
        /// Checks the new name locally before sending anything: an empty name is ignored without a
        /// tip, and a name failing NameCharacterValidCheck shows IllegalName. Input is then blocked
        /// until the rename task stops.
        /// </summary>
        private void OnReNameUIConfirmButtonClick(string newName)
        {
            if (_blockUIInput || state != TaskState.Running)
            {
                return;
            }
            PMCommonUtility.PlaySoundWithID("CommonButton");
            if(string.IsNullOrEmpty(newName))
            {
                return;
            }
            
            if(!LogicDataHelper.ConfigDataLoader.NameCharacterValidCheck(newName))
            {
                TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("IllegalName", "IllegalName").Value, 2);
                return;
            }
            BlockUIInput();
            PlayerNameChangeReqNetTask reNameTask = new PlayerNameChangeReqNetTask(newName, true);
            reNameTask.onStop += (task) =>{
                UnblockUIInput();
                var returnTask = task as PlayerNameChangeReqNetTask;
                // On success, the data is refreshed with the scroll kept, the dialog is closed and
                // a confirmation tip is shown.
                if(returnTask.isSuccess)
                {
                    this._keepScrollPosition = true;
                    UpdateDynamicDataAndView();
                    //Quiting...
                    SceneManager.instance.RemoveFromStack(this._reNameTaskUILayer);
                    TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("ReNameSucceed", "ReNameSucceed").Value, 2);
                    return;
                }
                if(returnTask.isRelogin)
                {
                    TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFailRelogin", string.Empty).Value, 2);
                    return;
                }
                // The negative result codes from the rename request map to their own string table
                // tips; any other code gets the generic network-failure tip.
                switch(returnTask.result)
                {
                    case (-1):
                        TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("IllegalName", "IllegalName").Value, 2);
                        break;
                    case (-2):
                        TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("Repetitive", "Repetitive").Value, 2);
                        break;
                    case (-3):
                        TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NeedReNameItem", "NeedReNameItem").Value, 2);
                        break;
                    case (-4):
                        TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("TooLong", "TooLong").Value, 2);
                        break;
                    default:
                        TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFail", string.Empty).Value, 2);
                        break;
                }
                

            };
            reNameTask.Start();
        }

    }
}
