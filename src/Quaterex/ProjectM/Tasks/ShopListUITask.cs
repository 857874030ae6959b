/*
 * Drives the shop list screen in two modes, "PvpCreditShop" and "CardSoulShop", over the base
 * class's loading and binding hooks. SetupForStart picks the mode and seeds the shared _spriteDict
 * from that mode's own sprite cache. The cache hooks then compare timestamps with playerContext,
 * snapshot the item list, collect icon sprites, and copy the loaded sprites back into the mode's
 * cache before UpdateDynamicDataToViewImpl binds everything to the controller. Two layers are
 * loaded together, the shop UI and a quantity popup, and loading counts as complete only when both
 * are ready. Button handlers either pause this task and start another UI task, or block input and
 * run a network task whose stop callback unblocks and refreshes the view.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Quaterex;
using Quaterex.ProjectM;
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.Config;
using Quaterex.ProjectM.LogicData;
using Quaterex.ProjectM.Protocol;
using Quaterex.ProjectM.ClientLogicData;
using Quaterex.ProjectM.CommonUtility;

namespace Quaterex.ProjectM.Tasks
{
    /////////////////////////////////////////////////////////////////////////
    // 商城、道馆商店界面逻辑任务: [ShopListUITask]
    class ShopListUITask : UITaskBaseWithLoading
    {
        //////////////////////////////////////////////////////////////////////////
        // 构造函数

        public ShopListUITask() : base(typeof(ShopListUITask).Name)
        {
        }

        /// <summary>
        /// These markers are tested with string Contains against one param string, so several can
        /// be concatenated and passed in a single call.
        /// </summary>
        protected static string UVParam_ReinitBySetup = "[ReinitBySetup]"; // 传入UpdateDynamicDataToView，标记是否强制根据当前商品列表类型，重新初始化列表

        /// <summary>
        /// In UpdateDynamicDataToViewImpl this only clears the reinit flag, so rows are refreshed
        /// in place with UpdateListItemData. The cache-updated, resource-loaded and reinit-by-setup
        /// markers, or a controller mode mismatch, still force a full InitWithList.
        /// </summary>
        protected static string UVParam_NoInitList = "[NoInitList]"; // 传入UpdateDynamicDataToView，标记不要刷新商品列表
        /// <summary>
        /// When present the list controller is not touched at all. The currency label, and for the
        /// CardSoulShop the refresh info, is still updated.
        /// </summary>
        protected static string UVParam_NoUpdateList = "[NoUpdateList]"; // 传入UpdateDynamicDataToView，标记不要重置商品列表


        /// <summary>
        /// Every mode switch in this class keys on this string. Any other value falls to the
        /// default branches, where IsNeedReloadDynamicRes and IsNeedUpdateDynamicDataCache both
        /// return true and nothing is bound.
        /// </summary>
        public string _mode;    // 界面，门派商店 "PvpCreditShop"
                                //           神秘商店 "CardSoulShop"

        //////////////////////////////////////////////////////////////////////////
        // 设置任务参数，逻辑层在Start与SetupForStart之间调用(任务栈不出现当前任务)

        public void SetupForStart(string mode)
        {
            // Must run before loading starts, because the loading hooks and the view binding all
            // branch on _mode.
            _mode = mode;

            // Restores the sprites last loaded for this mode into the shared _spriteDict. When
            // every cached icon is already present, IsNeedReloadDynamicRes can return false and
            // the list binds with these sprites. An unknown mode leaves _spriteDict as it was.
            switch (_mode)
            {
                case "PvpCreditShop": // 门派商店
                    _spriteDict.Clear();
                    foreach (KeyValuePair<string, SpriteInfo> info in _pvpCreditShopSpriteDict)
                    {
                        _spriteDict.Add(info.Key, info.Value);
                    }
                    break;

                case "CardSoulShop": // 神秘商店
                    _spriteDict.Clear();
                    foreach (KeyValuePair<string, SpriteInfo> info in _cardSoulShopSpriteDict)
                    {
                        _spriteDict.Add(info.Key, info.Value);
                    }
                    break;

                default:
                    break;
            }
        }


        /////////////////////////////////////////////////////////////////////
        // 当前界面相关

        // 缓存游戏逻辑数据用于更新显示
        private DateTime _nextUpdateTimeRelatedDataToViewTime = DateTime.MinValue; // 下次执行更新与时间相关的界面显示数据函数的时刻
        /// <summary>
        /// Holds the playerContext update time of the last PvpCreditShop snapshot. It starts at
        /// MinValue, so the first staleness check passes whenever the context has a later time.
        /// </summary>
        private DateTime _lastPvpCreditShopListUpdateTime = DateTime.MinValue; // 上次执行更新门派商店列表
        /// <summary>
        /// Snapshot of PvpCreditShop items that still have total exchanges left. It is rebuilt only
        /// in UpdateDynamicDataCacheImpl.
        /// </summary>
        private List<ClientShopItemInfo> _cachedPvpCreditShopList = new List<ClientShopItemInfo>(); // (service隔天隔周刷新相关)
        /// <summary>
        /// Keyed by IconRes. It is overwritten from _spriteDict after each dynamic resource load in
        /// PvpCreditShop mode and read back in SetupForStart.
        /// </summary>
        private Dictionary<string, SpriteInfo> _pvpCreditShopSpriteDict = new Dictionary<string, SpriteInfo>(); // _cachedPvpCreditShopList所需图片
        private DateTime _lastCardSoulShopListUpdateTime = DateTime.MinValue; // 上次执行更新神秘商店列表
        /// <summary>
        /// Unfiltered copy of playerContext.CardSoulShopItemList. It is cleared and refilled
        /// together with its timestamp.
        /// </summary>
        private List<ClientShopItemInfo> _cachedCardSoulShopList = new List<ClientShopItemInfo>(); // (service隔天隔周刷新相关)
        /// <summary>
        /// Same role as _pvpCreditShopSpriteDict, but filled and read only in CardSoulShop mode.
        /// </summary>
        private Dictionary<string, SpriteInfo> _cardSoulShopSpriteDict = new Dictionary<string, SpriteInfo>(); // _cachedCardSoulShopList所需图片

        /// <summary>
        /// Typed view over the base _uiCtrl. The getter yields null until OnLoadResComplete finds
        /// the controller, or if _uiCtrl holds another type.
        /// </summary>
        protected ShopListUIController _shopListUICtrl
        {
            get
            {
                return _uiCtrl as ShopListUIController;
            }
            set
            {
                _uiCtrl = value;
            }
        }

        //////////////////////////////////////////////////////////////////////
        // 在SceneManager里创建Layer(临时挂在任务树下)
        QuaterexScreenLayer _selectUseItemUILayer = null; // 兑换选择物品数量UILayer
        /// <summary>
        /// Found once in OnLoadResComplete. It hands out a popup controller per operation type, and
        /// its CurrType decides which price and which balance the popup uses.
        /// </summary>
        SelectMultiItemFactoryController _selectUIFactoryCtrl = null; // SelectNumUI工厂控制器
        /// <summary>
        /// Replaced by ResetSelectItemUIInfo each time a PvpCreditShop exchange opens the popup.
        /// </summary>
        SelectMultiItemUIController _selectUseItemUICtrl = null; // 兑换选择物品数量UI
        /// <summary>
        /// Assigned only in the PvpCreditShop branch of OnExchangeButtonClick from its arguments.
        /// The card handler passes null for the item row, so at most one of the two is set per
        /// assignment.
        /// </summary>
        CardExchangeListItemUIController _cardExchangeCtrl = null; // 兑换卡牌控制器
        /// <summary>
        /// The equip handler passes null for the card row. DoShopItemExchangeNetTask checks the
        /// card row first, then this one.
        /// </summary>
        EquipKongfuItemExchangeListItemUIController _itemExchangeCtrl = null; // 兑换经验物品控制器

        /// <summary>
        /// The item currently open in the quantity popup. It is set when the popup opens and set to
        /// null on cancel.
        /// </summary>
        ClientShopItemInfo _selectUseItem = null; // 兑换选择的商品信息
        /// <summary>
        /// Starts at 1 when the popup opens. OnSelectItemUpdateBuyNumButtonClick clamps it, and
        /// cancel sets it to 0.
        /// </summary>
        int _currSelectedItemUseNum = 0;     // 当前选择物品使用的数量

        //////////////////////////////////////////////////////////////////////
        // 重写Task类接口

        protected override bool OnStart()
        {
            // Only logs and defers to the base start.
            Debug.Log("ShopListUITask::OnStart");
            return base.OnStart();
        }

        protected override void OnStop()
        {
            // The popup layer is created by this class next to _uiLayer in StartLoadLayerRes, so
            // it is destroyed here before the base stop runs.
            Debug.Log("ShopListUITask::OnStop");
            // 这里写Task.Stop时需要做的操作
            SceneManager.instance.DestroyLayer(_selectUseItemUILayer);
            base.OnStop();
        }

        protected override bool OnResume()
        {
            // Only logs. Refreshing after a resume is left to the base class.
            Debug.Log("ShopListUITask::OnResume");
            // 这里写Task.Resume时需要做的操作
            return base.OnResume();
        }

        protected override void OnPause()
        {
            // Only logs before the base pause.
            Debug.Log("ShopListUITask::OnPause");
            // 这里写Task.Pause时需要做的操作
            base.OnPause();
        }

        protected override bool OnTick()
        {
            // Only the CardSoulShop shows time-dependent data (next free refresh time and refresh
            // counts), so other modes do no per-frame work.
            if (_mode == "CardSoulShop") // 神秘商店
            {
                // 每帧检查一定时间间隔内执行特定逻辑
                if (_nextUpdateTimeRelatedDataToViewTime < DateTime.Now)
                {
                    // The next deadline is set before updating, which throttles the call to about
                    // once per second. At 60 fps that is roughly one update every 60 frames.
                    _nextUpdateTimeRelatedDataToViewTime = DateTime.Now.AddSeconds(1.0f);
                    UpdateTimeRelatedDataToView();
                }
            }

            return true;
        }

        /////////////////////////////////////////////////////////////////////
        // 创建界面结束后的逻辑
        protected override void OnLoadResComplete()
        {
            // Once resources are loaded, the main layer is pushed onto the scene stack. The popup
            // layer is pushed only when a PvpCreditShop exchange opens it.
            Debug.Log("ShopListUITask::OnLoadResComplete");
			SceneManager.instance.PushStack(_uiLayer);
            ///////////////////////////////////////////////////////////////
            // 填充_shopListUICtrl
            if (_shopListUICtrl == null)
            {
                // The true argument also searches inactive children. Handlers are subscribed only
                // inside this null branch, so a repeated OnLoadResComplete does not hook them
                // twice.
                ShopListUIController[] arr = _uiLayer.GetComponentsInChildren<ShopListUIController>(true);
                if (arr.Length == 0)
                {
                    throw (new Exception("ShopListUIController can not find"));
                }
                _shopListUICtrl = arr[0];
                _shopListUICtrl.EventOnMainUIButtonClick += OnUIMainUIButtonClick;
                _shopListUICtrl.EventOnPvpArenaButtonClick += OnUIPvpArenaButtonClick;
                _shopListUICtrl.EventOnPvpRankButtonClick += OnUIPvpRankButtonClick;
                _shopListUICtrl.EventOnCardDecomposeButtonClick += OnUICardDecomposeButtonClick;
                _shopListUICtrl.EventOnCardRebirthButtonClick += OnUICardRebirthButtonClick;
                _shopListUICtrl.EventOnCardSoulShopRefreshButtonClick += OnUICardSoulShopRefreshButtonClick;
                _shopListUICtrl.anyItemListPrefabUIController.EventOnCardExchangePictureSpriteClick += OnCardPictureSpriteClick;
                _shopListUICtrl.anyItemListPrefabUIController.EventOnCardExchangeButtonClick += OnCardExchangeButtonClick;
                _shopListUICtrl.anyItemListPrefabUIController.EventOnEquipKongfuItemExchangeIconSpriteClick += OnEquipKongfuItemExchangeIconSpriteClick;
                _shopListUICtrl.anyItemListPrefabUIController.EventOnEquipKongfuItemExchangeButtonClick += OnEquipKongfuItemExchangeButtonClick;
            }

            // _selectUseItemUICtrl stays null until the first exchange opens the popup, so until
            // then this block re-fetches the factory on every call. It throws if the popup prefab
            // has no factory.
            if (_selectUseItemUICtrl == null)
            {
                var selectUIFactoryCtrlArr = _selectUseItemUILayer.GetComponentsInChildren<SelectMultiItemFactoryController>(true);
                if (selectUIFactoryCtrlArr.Length == 0)
                {
                    throw (new Exception("SelectMultiItemFactoryController can not find"));
                }

                _selectUIFactoryCtrl = selectUIFactoryCtrlArr[0];
            }

            // The list is bound before input is unblocked, so clicks cannot reach handlers while
            // rows are still being populated.
            UpdateDynamicDataToView();
            UnblockUIInput();
        }

        protected override void StartLoadLayerRes(ScreenLayerDelegate OnLayerLoadFinished)
        {
            SceneManager sceneMgr = SceneManager.instance;
            // Both layers share the same load-finished handler. Completion is decided later by
            // CheckLoadResComplete, which needs both layers.
            _uiLayer = sceneMgr.FindOrCreateLayer("ShopListUI", ScreenLayerType.UI, ResourcePathHelper.GetResPath("ShopListUI"));
            _uiLayer.events += OnLayerLoadFinished;
            _selectUseItemUILayer = sceneMgr.FindOrCreateLayer("SelectItemNumPrefab", ScreenLayerType.UI, ResourcePathHelper.GetResPath("SelectItemNumPrefab"));
            _selectUseItemUILayer.events += OnLayerLoadFinished;
        }

        protected override void OnLayerLoadFinished(string layerName, string eventName, string param)
        {
            // For the popup layer, the handler is removed after LoadOk unless the task has already
            // stopped. The main layer's events are left to the base, and every event is still
            // forwarded to the base below.
            if (layerName == _selectUseItemUILayer.name)
            {
                if (eventName == ScreenLayerEvent.LoadOk)
                {
                    if (state != TaskState.Stopped)
                    {
                        _selectUseItemUILayer.events -= OnLayerLoadFinished;
                    }
                }
            }

            base.OnLayerLoadFinished(layerName, eventName, param);
        }

        protected override bool CheckLoadResComplete()
        {
            // The popup layer must be loaded in addition to the base conditions. The &&
            // short-circuits, so the base check is skipped while the popup is still loading.
            return _selectUseItemUILayer.isLoaded && base.CheckLoadResComplete();
        }

        /////////////////////////////////////////////////////////////////////
        // 载入动态资源并且确保显示结果正确(减少向界面绑定数据的开销)
        // 通过退出这两个回调实现判断是否需要重新加载图片
        // 资源加载并不提供事件同步得知退出，是在下一帧更新时判断退出
        protected override bool IsNeedReloadDynamicRes()
        {
            // Returns true as soon as one cached item's IconRes is missing from the mode's sprite
            // cache. For example, items with icons A, B, A and a cache holding only A return true
            // at B. An empty list returns false, and an unknown mode returns true.
            switch (_mode)
            {
                case "PvpCreditShop": // 门派商店
                    foreach (ClientShopItemInfo shopItemInfo in _cachedPvpCreditShopList)
                    {
                        if (!_pvpCreditShopSpriteDict.ContainsKey(shopItemInfo.IconRes))
                            return true; // 数据列表需要新增图片
                    }

                    return false;

                case "CardSoulShop": // 神秘商店
                    foreach (ClientShopItemInfo shopItemInfo in _cachedCardSoulShopList)
                    {
                        if (!_cardSoulShopSpriteDict.ContainsKey(shopItemInfo.IconRes))
                            return true; // 数据列表需要新增图片
                    }

                    return false;

                default:
                    break;
            }

            return true;
        }

        protected override bool IsNeedUpdateDynamicDataCache()
        {
            switch (_mode)
            {
                case "PvpCreditShop": // 门派商店
                    // Stale only when playerContext reports a newer list update than the snapshot.
                    // For example, MinValue against any real time gives true.
                    return _lastPvpCreditShopListUpdateTime < GameClient.instance.playerContext.LastPvpCreditShopListUpdateTime;

                case "CardSoulShop": // 神秘商店
                    // Same comparison, using the CardSoulShop timestamps.
                    return _lastCardSoulShopListUpdateTime < GameClient.instance.playerContext.LastCardSoulShopListUpdateTime;

                default:
                    break;
            }

            return true;
        }

        protected override void UpdateDynamicDataCacheImpl()
        {
            // Both modes' timestamps and lists are reset before only the current mode is refilled.
            // The other mode's snapshot is therefore empty with a MinValue timestamp, and it
            // reloads when that mode is shown again. The sprite caches are not cleared here.
            _lastPvpCreditShopListUpdateTime = DateTime.MinValue;
            _lastCardSoulShopListUpdateTime = DateTime.MinValue;
            _cachedPvpCreditShopList.Clear();
            _cachedCardSoulShopList.Clear();

            switch (_mode)
            {
                case "PvpCreditShop": // 门派商店
                    _lastPvpCreditShopListUpdateTime = GameClient.instance.playerContext.LastPvpCreditShopListUpdateTime;
                    _cachedPvpCreditShopList.AddRange(GameClient.instance.playerContext.PvpCreditShopItemList.FindAll((ClientShopItemInfo elem) =>
                    {
                        // Keeps items with no total cap (max 0) or with exchanges left. For
                        // example, max 5 with count 4 stays, and max 5 with count 5 is dropped.
                        return elem.TotalExchangeMax == 0 || elem.TotalExchangeCount < elem.TotalExchangeMax;
                    }));
                    break;

                case "CardSoulShop": // 神秘商店
                    _lastCardSoulShopListUpdateTime = GameClient.instance.playerContext.LastCardSoulShopListUpdateTime;
                    // CardSoulShop items are copied without any exchange-limit filter.
                    _cachedCardSoulShopList.AddRange(GameClient.instance.playerContext.CardSoulShopItemList);
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Adds one SpriteInfo per distinct IconRes not already in the given dictionary. Duplicate
        /// icons share one entry, and entries already present are kept rather than replaced.
        /// </summary>
        protected override void CollectAllSpriteForLoadDynamicRes(Dictionary<string, SpriteInfo> spriteDict)
        {
            switch (_mode)
            {
                case "PvpCreditShop": // 门派商店
                    foreach (ClientShopItemInfo shopItemInfo in _cachedPvpCreditShopList)
                    {
                        if (!spriteDict.ContainsKey(shopItemInfo.IconRes))
                        {
                            SpriteInfo info = new SpriteInfo(shopItemInfo.IconRes);
                            spriteDict.Add(shopItemInfo.IconRes, info);
                        }
                    }
                    break;

                case "CardSoulShop": // 神秘商店
                    foreach (ClientShopItemInfo shopItemInfo in _cachedCardSoulShopList)
                    {
                        if (!spriteDict.ContainsKey(shopItemInfo.IconRes))
                        {
                            SpriteInfo info = new SpriteInfo(shopItemInfo.IconRes);
                            spriteDict.Add(shopItemInfo.IconRes, info);
                        }
                    }
                    break;

                default:
                    break;
            }
        }

        protected override void OnDynamicResLoadFinished(Quaterex.ProjectM.Core.Task task)
        {
            // After the base handler, the shared _spriteDict is copied into the current mode's
            // cache, replacing its previous content. SetupForStart restores it from there the next
            // time this mode is chosen.
            base.OnDynamicResLoadFinished(task);
            switch (_mode)
            {
                case "PvpCreditShop": // 门派商店
                    _pvpCreditShopSpriteDict.Clear();
                    foreach (KeyValuePair<string, SpriteInfo> kv in _spriteDict)
                    {
                        _pvpCreditShopSpriteDict.Add(kv.Key, kv.Value);
                    }

                    break;

                case "CardSoulShop": // 神秘商店
                    _cardSoulShopSpriteDict.Clear();
                    foreach (KeyValuePair<string, SpriteInfo> kv in _spriteDict)
                    {
                        _cardSoulShopSpriteDict.Add(kv.Key, kv.Value);
                    }

                    break;

                default:
                    break;
            }
        }

        /////////////////////////////////////////////////////////////////////
        // 绑定动态数据到界面：将数据缓存绑定到界面显示
        // 界面显示的图片要用到动态创建(需要设定图片)，数据也要动态修改(数据量会变，需要设定新数据)
        protected override void UpdateDynamicDataToViewImpl(string param = "")
        {
            Debug.Log("ShopListUITask::UpdateDynamicDataToView");
            // reinit starts true, [NoInitList] clears it, and later checks can set it back. For
            // example, "[NoInitList]" alone updates rows in place, while "[NoInitList]" combined
            // with the cache-updated marker rebuilds the list.
            bool reinit = true;
            if (param.Contains(UVParam_NoInitList))
            {
                reinit = false;
            }
            if (param.Contains(UVParam_DataCacheUpdated) || param.Contains(UVParam_DyResLoaded) || param.Contains(UVParam_ReinitBySetup))
            {
                reinit = true;
            }

            // A controller still laid out for the other mode is switched first, and a full rebuild
            // is forced because its current rows belong to the other list.
            if (_shopListUICtrl.Mode != _mode)
            {
                _shopListUICtrl.SwitchMode(_mode);
                reinit = true;
            }

            var playerContext = GameClient.instance.playerContext;

            switch (_mode)
            {
                case "PvpCreditShop": // 门派商店
                    if (!param.Contains(UVParam_NoUpdateList))
                    {
                        // InitWithList rebuilds rows with the sprite dictionary.
                        // UpdateListItemData only pushes new item data into the existing rows.
                        if (reinit)
                            _shopListUICtrl.anyItemListPrefabUIController.InitWithList(_cachedPvpCreditShopList, _spriteDict);
                        else
                            _shopListUICtrl.anyItemListPrefabUIController.UpdateListItemData(_cachedPvpCreditShopList);
                    }

                    // The currency balance is refreshed even when [NoUpdateList] skips the list.
                    _shopListUICtrl.SetPvpCredit(GameClient.instance.playerContext.pvpCredit);
                    break;

                case "CardSoulShop": // 神秘商店
                    if (!param.Contains(UVParam_NoUpdateList))
                    {
                        if (reinit)
                            _shopListUICtrl.anyItemListPrefabUIController.InitWithList(_cachedCardSoulShopList, _spriteDict);
                        else
                            _shopListUICtrl.anyItemListPrefabUIController.UpdateListItemData<ClientShopItemInfo>(_cachedCardSoulShopList);
                    }

                    _shopListUICtrl.SetCardSoul(GameClient.instance.playerContext.CardSoul);

                    // Shows the refresh timing right away instead of waiting up to a second for
                    // the next OnTick.
                    UpdateTimeRelatedDataToView();
                    break;

                default:
                    break;
            }
        }

        // 绑定与任务时间相关的数据到界面：数据不用考虑需要界面更新，时间上却需要动态更新
        protected void UpdateTimeRelatedDataToView()
        {
            // 动态更新的显示信息
            if (_mode == "CardSoulShop" && _shopListUICtrl != null) // 神秘商店
            {
                // The _shopListUICtrl null check lets OnTick call this before OnLoadResComplete
                // has found the controller. The count shown next to the free refresh count is the
                // player's quantity of the item whose id comes from the MysteryShopRefreshItemId
                // configurable constant.
                _shopListUICtrl.SetCardSoulShopFreeRefreshTime(GameClient.instance.playerContext.CardSoulShopNextFreeRefreshTime);
                _shopListUICtrl.SetCardSoulShopRefreshCount(
                    GameClient.instance.playerContext.CardSoulShopFreeRefreshCount,
                    (int)GameClient.instance.playerContext.GetItemCountById(LogicDataHelper.ConfigDataLoader.GetConfigableConst(ConfigableConstId.MysteryShopRefreshItemId).Value)
                );
            }
        }

        // 动态更新与选择物品使用数UI相关的逻辑
        private void UpdateSelectItemUIInfo()
        {
            // Total shown is the unit price for the popup's operation type times the quantity. For
            // example, price 20 and quantity 3 shows 60. The remaining daily allowance is read
            // through out parameters and shown as used and maximum.
            _selectUseItemUICtrl.SetTotalCostGoldValueLabel(GetShopItemCostByControllerType() * _currSelectedItemUseNum);
            _selectUseItemUICtrl.SetNumberValueLabel(_currSelectedItemUseNum);
            int todayTotalNum;
            int todayMaxNum;
            _selectUseItem.GetTodayReleaseExchangeCount(out todayTotalNum, out todayMaxNum);
            _selectUseItemUICtrl.SetReleaseTimesValueLabel(todayTotalNum, todayMaxNum);
        }

        private void ResetSelectItemUIInfo(SelectMultiItemFactoryController.OperationType type)
        {
            // Picks the popup controller for the given operation type and subscribes its cancel,
            // confirm and quantity handlers. It runs each time a PvpCreditShop exchange opens the
            // popup.
            _selectUseItemUICtrl = _selectUIFactoryCtrl.GetSelectUIControllerByType(type);
            _selectUseItemUICtrl.EventOnCancelButtonClick += OnSelectItemUICancelButtonClick;
            _selectUseItemUICtrl.EventOnConfirmButtonClick += OnSelectItemUIConfirmButtonClick;
            _selectUseItemUICtrl.EventOnUpdateBuyNumButtonClick += OnSelectItemUpdateBuyNumButtonClick;
        }

        /////////////////////////////////////////////////////////////////////
        // 界面上按纽的响应函数
        // 点击竞技场按纽
        private void OnUIPvpArenaButtonClick()
        {
            Debug.Log("ShopListUITask::OnUIPvpArenaButtonClick");
            // Shared guard: clicks are ignored while a network request holds input blocked, or
            // while the task is paused or stopped.
            if (_blockUIInput || state != TaskState.Running)
            {
                return;
            }

            PMCommonUtility.PlaySoundWithID("CommonButton");
            // Pauses this task before starting the arena task. The same pattern is used by the
            // other navigation buttons.
            Pause();
            UITaskManager.Instance.StartUITask<PvpArenaUITask>(typeof(PvpArenaUITask).Name);
        }

        // 点击排名按纽
        private void OnUIPvpRankButtonClick()
        {
            Debug.Log("ShopListUITask::OnUIPvpRankButtonClick");
            if (_blockUIInput || state != TaskState.Running)
            {
                return;
            }

            PMCommonUtility.PlaySoundWithID("CommonButton");
            // Input stays blocked until the rank request stops. The stop callback unblocks first,
            // whatever the result.
            BlockUIInput();

            var netTask = new ArenaTopRankReqNetTask();
            netTask.onStop += delegate (Quaterex.ProjectM.Core.Task task)
            {
                UnblockUIInput();
                var returnTask = task as ArenaTopRankReqNetTask;
                if (returnTask.isSuccess)
                {
                    // Switches screens only on success, passing the player's current rank and the
                    // top players from the reply through the setup callback.
                    Pause();
                    UITaskManager.Instance.StartUITask<PvpRankUITask>(typeof(PvpRankUITask).Name, delegate (PvpRankUITask newTask)
                    {
                        newTask.SetupForStart(GameClient.instance.playerContext.currentArenaRank, returnTask.Msg.TopPlayers);
                    });
                }
                else
                {
                    // A relogin failure and any other failure show different string-table
                    // messages. Both use the Fatal tip level.
                    if (returnTask.isRelogin)
                    {
                        TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFailRelogin").Value, TipsBoxTask.TipsLevel.Fatal);
                    }
                    else
                    {
                        TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFail").Value, TipsBoxTask.TipsLevel.Fatal);
                    }
                }
            };
            netTask.Start();
        }

        // 点击卡牌分解按纽
        private void OnUICardDecomposeButtonClick()
        {
            Debug.Log("ShopListUITask::OnUICardDecomposeButtonClick");
            if (_blockUIInput || state != TaskState.Running)
            {
                return;
            }

            PMCommonUtility.PlaySoundWithID("CommonButton");
            Pause();
            UITaskManager.Instance.StartUITask<DecomposeUITask>(typeof(DecomposeUITask).Name, delegate (DecomposeUITask decomposeTask)
            {
                // Decompose and rebirth open the same task, differing only in the mode string
                // passed to SetupForStart.
                decomposeTask.SetupForStart(false, "Decompose");
            });
        }

        // 点击卡牌重生按纽
        private void OnUICardRebirthButtonClick()
        {
            Debug.Log("ShopListUITask::OnUICardRebirthButtonClick");
            if (_blockUIInput || state != TaskState.Running)
            {
               return;
            }

            PMCommonUtility.PlaySoundWithID("CommonButton");
            Pause();
            UITaskManager.Instance.StartUITask<DecomposeUITask>(typeof(DecomposeUITask).Name, delegate (DecomposeUITask decomposeTask)
            {
                // Same task as the decompose button, set up with the "Reborn" mode string.
                decomposeTask.SetupForStart(false, "Reborn");
            });
        }

        // 点击神秘商店刷新按纽
        private void OnUICardSoulShopRefreshButtonClick()
        {
            Debug.Log("ShopListUITask::OnUICardSoulShopRefreshButtonClick");
            if (_blockUIInput || state != TaskState.Running)
            {
                return;
            }

            PMCommonUtility.PlaySoundWithID("CommonButton");

            // 扣元宝
            if (GameClient.instance.playerContext.CheckCardSoulShopRefreshNeedGold())
            {
                // 额外刷新次数用完
                if (!GameClient.instance.playerContext.CheckCardSoulShopGoldRefresh())
                {
                    // Stops with a tip and sends nothing once the gold refreshes are used up.
                    TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("CardSoulShopGoldRefreshNoMore", "CardSoulShopGoldRefreshNoMore").Value, TipsBoxTask.TipsLevel.Fatal);
                    return;
                }

                // The handler is removed before it is added, so the confirmation window instance
                // holds at most one subscription even if the setup callback runs again.
                UITaskManager.Instance.StartUITask<TipsWindowUITask>(typeof(TipsWindowUITask).Name, delegate (TipsWindowUITask task)
                {
                    task.SetupForStartByCardSoulGoldRefresh(GameClient.instance.playerContext.CardSoulShopGoldRefreshCount, GameClient.instance.playerContext.CardSoulShopGoldRefreshCountMax);
                    task.EventOnConfirm -= OnCardSoulGoldRefreshConfirm;
                    task.EventOnConfirm += OnCardSoulGoldRefreshConfirm;
                });
            }
            // 扣道具
            else
            {
                BlockUIInput();
                // The first argument is true when no free refreshes remain. For example, a free
                // count of 0 gives (true, false), while the gold path passes (false, true).
                var netTask = new CardSoulShopRefreshNetTask(GameClient.instance.playerContext.CardSoulShopFreeRefreshCount <= 0, false);
                netTask.onStop += delegate (Quaterex.ProjectM.Core.Task task)
                {
                    UnblockUIInput();
                    var returnTask = task as CardSoulShopRefreshNetTask;
                    if (returnTask.isSuccess)
                    {
                        // The view is refreshed on both success and failure, so the displayed list
                        // and counters follow whatever playerContext holds after the request.
                        UpdateDynamicDataAndView();
                    }
                    else
                    {
                        UpdateDynamicDataAndView();
                        if (returnTask.isRelogin)
                        {
                            TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFailRelogin").Value, TipsBoxTask.TipsLevel.Fatal);
                        }
                        else
                        {
                            TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFail").Value, TipsBoxTask.TipsLevel.Fatal);
                        }
                    }
                };
                netTask.Start();
            }
        }

        // 神秘商店额外刷新机会花费元宝刷新
        private void OnCardSoulGoldRefreshConfirm()
        {
            PMCommonUtility.PlaySoundWithID("CommonButton");
            // 弹窗提示冲值,回到当前界面
            if (GameClient.instance.playerContext.goldMoney < GameClient.instance.playerContext.CardSoulShopGoldRefreshCost)
            {
                UITaskManager.Instance.StartUITask<LackMoneyMsgBoxUITask>(typeof(LackMoneyMsgBoxUITask).Name, delegate (LackMoneyMsgBoxUITask task)
                {
                    task.SetupForStart(delegate ()
                    {
                        UITaskManager.Instance.StartUITask<ShopListUITask>(typeof(ShopListUITask).Name, delegate (ShopListUITask shopListTask)
                        {
                            shopListTask.SetupForStart("CardSoulShop");
                        });
                    }, delegate ()
                    {
                        Pause();
                    });
                });

                return;
            }

            BlockUIInput();
            // This is the gold-paid refresh. Its stop callback follows the same
            // unblock-and-refresh pattern as the item-paid path.
            var netTask = new CardSoulShopRefreshNetTask(false, true);
            netTask.onStop += delegate (Quaterex.ProjectM.Core.Task task)
            {
                UnblockUIInput();
                var returnTask = task as CardSoulShopRefreshNetTask;
                if (returnTask.isSuccess)
                {
                    UpdateDynamicDataAndView();
                }
                else
                {
                    UpdateDynamicDataAndView();
                    if (returnTask.isRelogin)
                    {
                        TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFailRelogin").Value, TipsBoxTask.TipsLevel.Fatal);
                    }
                    else
                    {
                        TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFail").Value, TipsBoxTask.TipsLevel.Fatal);
                    }
                }
            };
            netTask.Start();
        }

        // 挑战_点击卡牌详情按纽
        private void OnCardPictureSpriteClick(CardExchangeListItemUIController ctrl)
        {
            Debug.Log("ShopListUITask::OnUICardPictureSpriteClick");
            if (_blockUIInput || state != TaskState.Running)
            {
                return;
            }

            PMCommonUtility.PlaySoundWithID("CommonButton");

            // Both modes behave the same here. Only Card and CardFragment items open card details,
            // and any other item type does nothing after the click sound.
            switch (_mode)
            {
                case "CardSoulShop": // 神秘商店
                case "PvpCreditShop": // 门派商店
                    switch (ctrl.ShopItemInfo.ItemType)
                    {
                        case ItemType.Card:
                        case ItemType.CardFragment:
                            Pause();
                            // The card info lookup uses the shop item's ItemId for fragments as
                            // well as cards.
                            var cardInfo = LogicDataHelper.ConfigDataLoader.GetCardInfo(ctrl.ShopItemInfo.ItemId);
                            UITaskManager.Instance.StartUITask<CardInfoUITask>(typeof(CardInfoUITask).Name, delegate (CardInfoUITask task)
                            {
                                // The return callback starts a ShopListUITask with the current
                                // _mode, captured by the closure, so coming back from card details
                                // reopens the same shop.
                                task.SetupOnStart(cardInfo, string.Empty, delegate ()
                                {
                                    UITaskManager.Instance.StartUITask<ShopListUITask>(typeof(ShopListUITask).Name, delegate (ShopListUITask returnTask)
                                    {
                                        returnTask.SetupForStart(_mode);
                                    });
                                }, null);
                            });
                            break;

                        default:
                            break;
                    }

                    break;

                default:
                    break;
            }
        }

        // 点击兑换按纽
        private void OnCardExchangeButtonClick(CardExchangeListItemUIController ctrl)
        {
            Debug.Log("ShopListUITask::OnUICardExchangeButtonClick");
            if (_blockUIInput || state != TaskState.Running)
            {
                return;
            }

            PMCommonUtility.PlaySoundWithID("CommonButton");
            // 弹框选择数量
            OnExchangeButtonClick(ctrl.ShopItemInfo, ctrl, null);
        }

        // 点击兑换按纽
        private void OnExchangeButtonClick(ClientShopItemInfo shopItemInfo, CardExchangeListItemUIController cardCtrl, EquipKongfuItemExchangeListItemUIController itemCtrl)
        {
            // Input is blocked on entry. Each ineligible case unblocks before returning,
            // PvpCreditShop unblocks before showing the popup, and CardSoulShop leaves input
            // blocked until the exchange request stops.
            BlockUIInput();

            var cond = shopItemInfo.IsExchangeable();
            // Any condition other than Anyway aborts. A tip appears only for ArenaCredit items, so
            // other currency types abort without a message, as do condition values not listed
            // below.
            if (cond != ClientShopItemInfo.ExchangeableCondType.Anyway)
            {
                switch (cond)
                {
                    case ClientShopItemInfo.ExchangeableCondType.ExchangeCurrencyNotEnough:
                        if (shopItemInfo.CurrencyType == CurrencyType.ArenaCredit)
                        {
                            TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("ExchangeCurrencyNotEnough", "ExchangeCurrencyNotEnough").Value, TipsBoxTask.TipsLevel.Fatal);
                        }
                        break;

                    case ClientShopItemInfo.ExchangeableCondType.ExchangeGoldMoneyNotEnough:
                        if (shopItemInfo.CurrencyType == CurrencyType.ArenaCredit)
                        {
                            TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("ExchangeGoldMoneyNotEnough", "ExchangeGoldMoneyNotEnough").Value, TipsBoxTask.TipsLevel.Fatal);
                        }
                        break;

                    case ClientShopItemInfo.ExchangeableCondType.ExchangeLevelNotEnough:
                        if (shopItemInfo.CurrencyType == CurrencyType.ArenaCredit)
                        {
                            TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("ExchangeLevelNotEnough", "ExchangeLevelNotEnough").Value, TipsBoxTask.TipsLevel.Fatal);
                        }
                        break;

                    case ClientShopItemInfo.ExchangeableCondType.ExchangeTodayCountNotEnough:
                        if (shopItemInfo.CurrencyType == CurrencyType.ArenaCredit)
                        {
                            TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("ExchangeTodayCountNotEnough", "ExchangeTodayCountNotEnough").Value, TipsBoxTask.TipsLevel.Fatal);
                        }
                        break;

                    case ClientShopItemInfo.ExchangeableCondType.ExchangeTotalCountNotEnough:
                        if (shopItemInfo.CurrencyType == CurrencyType.ArenaCredit)
                        {
                            TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("ExchangeTotalCountNotEnough", "ExchangeTotalCountNotEnough").Value, TipsBoxTask.TipsLevel.Fatal);
                        }
                        break;
                }

                UnblockUIInput();
                return;
            }

            switch (_mode)
            {
                case "PvpCreditShop": // 门派商店
                    UnblockUIInput();
                    _cardExchangeCtrl = cardCtrl;
                    _itemExchangeCtrl = itemCtrl;
                    _selectUseItem = shopItemInfo;
                    _currSelectedItemUseNum = 1;
                    // Free items use the BuyItem popup, and ArenaCredit items use the
                    // PvpCreditExchangeItem popup. Any other currency type does not call
                    // ResetSelectItemUIInfo, so whichever popup controller was last chosen remains
                    // in _selectUseItemUICtrl.
                    if (shopItemInfo.CurrencyPrice == 0)
                    {
                        ResetSelectItemUIInfo(SelectMultiItemFactoryController.OperationType.BuyItem);
                    }
                    else
                    {
                        switch (shopItemInfo.CurrencyType)
                        {
                            case CurrencyType.ArenaCredit:
                                ResetSelectItemUIInfo(SelectMultiItemFactoryController.OperationType.PvpCreditExchangeItem);
                                break;
                        }
                    }

                   // The labels are filled for quantity 1 before the popup layer is pushed, so it
                   // appears already populated.
                   UpdateSelectItemUIInfo();
                   SceneManager.instance.PushStack(_selectUseItemUILayer);
                   break;

                case "CardSoulShop": // 神秘商店
                   // CardSoulShop exchanges skip the popup and request one item with shop type 2.
                   // The row controller fields are not reassigned on this path.
                   DoShopItemExchangeNetTask(2, shopItemInfo, 1);
                    break;

                default:
                    break;
            }
        }

        // 点击装备功法详情信息
        private void OnEquipKongfuItemExchangeIconSpriteClick(EquipKongfuItemExchangeListItemUIController ctrl)
        {
            Debug.Log("ShopListUITask::OnEquipKongfuItemExchangeIconSpriteClick");
            if (_blockUIInput || state != TaskState.Running)
            {
                return;
            }

            // Unlike the card picture handler, this plays no sound and does not pause before
            // opening the detail task. Equip opens equip details, Kongfu and KongfuFragment open
            // kongfu details, and Item opens item info. Other types are ignored.
            switch (_mode)
            {
                case "CardSoulShop": // 神秘商店
                case "PvpCreditShop": // 门派商店
                    switch (ctrl.ShopItemInfo.ItemType)
                    {
                        case ItemType.Equip:
                            var equipInfo = LogicDataHelper.ConfigDataLoader.GetEquipInfo(ctrl.ShopItemInfo.ItemId);
                            UITaskManager.Instance.StartUITask<EquipKongfuDetailUITask>(typeof(EquipKongfuDetailUITask).Name, delegate (EquipKongfuDetailUITask task)
                            {
                                task.SetupForStart(equipInfo);
                            });
                            break;

                        case ItemType.Kongfu:
                        case ItemType.KongfuFragment:
                            var kongfuInfo = LogicDataHelper.ConfigDataLoader.GetKongfuInfo(ctrl.ShopItemInfo.ItemId);
                            UITaskManager.Instance.StartUITask<EquipKongfuDetailUITask>(typeof(EquipKongfuDetailUITask).Name, delegate (EquipKongfuDetailUITask task)
                            {
                                task.SetupForStart(kongfuInfo);
                            });
                            break;

                        case ItemType.Item:
                            var itemInfo = LogicDataHelper.ConfigDataLoader.GetItemInfo(ctrl.ShopItemInfo.ItemId);
                            UITaskManager.Instance.StartUITask<ItemInfoUITask>(typeof(ItemInfoUITask).Name, delegate (ItemInfoUITask task)
                            {
                                task.SetupForStart(itemInfo);
                            });
                            break;

                        default:
                            break;
                    }
                    break;

                default:
                    break;
            }
        }

        // 点击装备功法兑换按纽
        private void OnEquipKongfuItemExchangeButtonClick(EquipKongfuItemExchangeListItemUIController ctrl)
        {
            Debug.Log("ShopListUITask::OnEquipKongfuItemExchangeButtonClick");
            if (_blockUIInput || state != TaskState.Running)
            {
                return;
            }

            PMCommonUtility.PlaySoundWithID("CommonButton");
            // 弹框选择数量
            OnExchangeButtonClick(ctrl.ShopItemInfo, null, ctrl);
        }

        // 物品数量
        // 点击物品数量弹出框界面按纽
        private void OnSelectItemUICancelButtonClick()
        {
            if (_blockUIInput || state != TaskState.Running)
            {
                return;
            }

            PMCommonUtility.PlaySoundWithID("CancelButton");
            // Cancelling clears the selection and takes the popup off the stack without sending
            // anything.
            _currSelectedItemUseNum = 0;
            _selectUseItem = null;
            SceneManager.instance.RemoveFromStack(_selectUseItemUILayer);
        }

        // 物品数量
        // 增减物品使用量
        private void OnSelectItemUpdateBuyNumButtonClick(int num)
        {
            if (_blockUIInput || state != TaskState.Running)
            {
                return;
            }

            PMCommonUtility.PlaySoundWithID("CommonButton");
            int todayTotalCount;
            int todayMaxCount;
            _selectUseItem.GetTodayReleaseExchangeCount(out todayTotalCount, out todayMaxCount);
            // A daily max of 0 means no daily cap, so it becomes int.MaxValue. The currency limit
            // uses integer division. For example, 4 left today, a balance of 95 and a cost of 20
            // give min(4, 95/20 = 4) = 4.
            int todayUsableCount = todayMaxCount == 0 ? int.MaxValue : (todayMaxCount - todayTotalCount);
            int totalUsableNum = GetPlayerCurrencyNumByControllerType() / GetShopItemCostByControllerType();
            int minUseNum = 1;
            int maxUseNum = Math.Min(todayUsableCount, totalUsableNum);
            // Stepping below 1 resets to 1. Stepping past the max clamps to the max, and a tip is
            // shown only when the count was already at the max. For example, going from 2 by +5
            // with max 4 silently gives 4, while going from 4 by +1 shows the tip and stays at 4.
            if (_currSelectedItemUseNum + num < minUseNum)
            {
                _currSelectedItemUseNum = minUseNum;
                UpdateSelectItemUIInfo();
            }
            else
            {
                if (_currSelectedItemUseNum + num > maxUseNum)
                {
                    if (_currSelectedItemUseNum == maxUseNum)
                    {
                        // The daily limit is checked first, so when both limits are equal the
                        // daily-count message is shown.
                        if (maxUseNum == todayUsableCount)
                        {
                            // 数量达到当前分页数量限制
                            TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("ExchangeItem_TodayReleaseCountNotEnough", "ExchangeItem_TodayReleaseCountNotEnough").Value, TipsBoxTask.TipsLevel.Fatal);
                        }
                        else if (maxUseNum == totalUsableNum)
                        {
                            // 物品使用数量限制
                            TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("ExchangeItem_CurrencyNotEnough", "ExchangeItem_CurrencyNotEnough").Value, TipsBoxTask.TipsLevel.Fatal);
                        }
                    }
                    _currSelectedItemUseNum = maxUseNum;
                    UpdateSelectItemUIInfo();
                }
                else
                {
                    _currSelectedItemUseNum += num;
                    UpdateSelectItemUIInfo();
                }
            }
        }

        // 点击物品数量弹出框界面物品兑换按纽
        private void OnSelectItemUIConfirmButtonClick()
        {
            if (_blockUIInput || state != TaskState.Running)
            {
                return;
            }

            PMCommonUtility.PlaySoundWithID("CommonButton");
            // The popup is removed and input is blocked before the request. Shop type 1 and the
            // chosen quantity are sent.
            SceneManager.instance.RemoveFromStack(_selectUseItemUILayer);
            BlockUIInput();
            DoShopItemExchangeNetTask(1, _selectUseItem, _currSelectedItemUseNum);
        }

        // 商店物品兑换
        private void DoShopItemExchangeNetTask(int shopType, ClientShopItemInfo shopItem, int shopItemNum)
        {
            // The stop callback always unblocks input first. On success it refreshes the clicked
            // row with the item playerContext now holds for this shop type and id, preferring the
            // card row when both fields are set.
            var netTask = new ShopItemExchangeNetTask(shopType, shopItem, shopItemNum);
            netTask.onStop += delegate (Quaterex.ProjectM.Core.Task task)
            {
                var returnTask = task as ShopItemExchangeNetTask;
                UnblockUIInput();
                if (returnTask.isSuccess)
                {
                    if (_cardExchangeCtrl != null)
                    {
                        _cardExchangeCtrl.UpdateWithShopItem(GameClient.instance.playerContext.GetShopItemById(shopType, shopItem.ShopItemId)); // 更新商店按钮访问数      
                    }
                    else if (_itemExchangeCtrl != null)
                    {
                        _itemExchangeCtrl.UpdateWithShopItem(GameClient.instance.playerContext.GetShopItemById(shopType, shopItem.ShopItemId)); // 更新商店按钮访问数      
                    }

                    // The stored [NoInitList] marker makes the following view update refresh rows
                    // in place instead of rebuilding the list.
                    AddStoredUpdateViewParam(UVParam_NoInitList);
                    UpdateDynamicDataAndView();
                    List<ProDropItemInfo> dropItemInfoList = new List<ProDropItemInfo>();
                    ProDropItemInfo info = new ProDropItemInfo();
                    info.Id = shopItem.ItemId;
                    info.Type = (int)shopItem.ItemType;
                    // The popup shows the quantity from the reply's GetItemNum, with the exchanged
                    // item's id and type.
                    info.Num = (uint)returnTask.AckMsg.GetItemNum;
                    dropItemInfoList.Add(info);
                    // 弹框显示兑换出来的物品
                    UITaskManager.Instance.StartUITask<GetItemUITask>(typeof(GetItemUITask).Name, delegate (GetItemUITask getItemTask)
                    {
                        getItemTask.SetupForStart(dropItemInfoList);
                    });
                }
                else
                {
                    if (returnTask.isRelogin)
                    {
                        TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFailRelogin").Value, TipsBoxTask.TipsLevel.Fatal);
                    }
                    else
                    {
                        // Result codes -1, -2 and -3 map to specific string keys, and every other
                        // code shows the generic exchange failure message. The code is read from
                        // netTask, which is the same object as returnTask.
                        switch (netTask.AckMsg.Result)
                        {
                            case -1: // 货币不足
                                TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("ShopItemExchangeNetTaskFailNoEnoughCurrency", "ShopItemExchangeNetTaskFailNoEnoughCurrency").Value, TipsBoxTask.TipsLevel.Fatal);
                                break;

                            case -2: // 次数达到限制
                                TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("ShopItemExchangeNetTaskFailNoMoreCount", "ShopItemExchangeNetTaskFailNoMoreCount").Value, TipsBoxTask.TipsLevel.Fatal);
                                break;

                            case -3: // 等级不足
                                TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("ShopItemExchangeNetTaskFailLevelLow", "ShopItemExchangeNetTaskFailLevelLow").Value, TipsBoxTask.TipsLevel.Fatal);
                                break;

                            default:
                                TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("ShopItemExchangeNetTaskFail", "ShopItemExchangeNetTaskFail").Value, TipsBoxTask.TipsLevel.Fatal);
                                break;
                        }
                    }
                }
            };
            netTask.Start();
        }

        private int GetShopItemCostByControllerType()
        {
            // When the popup's current operation type casts to 0, GoldMoneyPrice is used,
            // otherwise CurrencyPrice. This unit price feeds both the total-cost label and the
            // quantity limit.
            return (int)_selectUIFactoryCtrl.CurrType == 0 ? _selectUseItem.GoldMoneyPrice : _selectUseItem.CurrencyPrice;
        }

        private int GetPlayerCurrencyNumByControllerType()
        {
            // Maps the popup's operation type to the matching player balance: gold, card soul or
            // PvP credit. An unmatched type returns 0, which makes the currency-based limit in the
            // quantity handler 0.
            int hasCount = 0;
            switch (_selectUIFactoryCtrl.CurrType)
            {
                case SelectMultiItemFactoryController.OperationType.BuyItem:
                    hasCount = GameClient.instance.playerContext.goldMoney;
                    break;

                case SelectMultiItemFactoryController.OperationType.CardSoulExchangeItem:
                    hasCount = GameClient.instance.playerContext.CardSoul;
                    break;

                case SelectMultiItemFactoryController.OperationType.PvpCreditExchangeItem:
                    hasCount = GameClient.instance.playerContext.pvpCredit;
                    break;

                default:
                    break;
            }

            return hasCount;
        }
    }
};
