/*
 * Drives a screen that either breaks down cards, equipment or kongfu items, or takes one card for
 * the "Reborn" action, and switches between the two by the string in _mode. The task holds the
 * current selection in its own fields and asks the base loader for any icon sprites those items
 * need. It then pushes the items and the sprites into the DecomposeUIController found under the
 * loaded layer. Controller events fill the selection from the player context, send network tasks,
 * or pause this task to open list, shop, tips or reward tasks, and the list tasks bring the player
 * back by calling SetupForStart and starting this task again. Every click handler is gated by the
 * input-block flag and the Running state, and the new-player guide is launched on view updates and
 * on clicks.
 */
using UnityEngine;
using System.Collections.Generic;
using Quaterex.ProjectM.Config;
using Quaterex.ProjectM.ClientLogicData;
using Quaterex.ProjectM.LogicData;
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.CommonUtility;
using Quaterex.ProjectM.Protocol;

namespace Quaterex.ProjectM.Tasks
{
    public class DecomposeUITask : UITaskBaseWithLoading
    {
        /// <summary>
        /// Only "Decompose" and "Reborn" are handled. CollectAllSpriteForLoadDynamicRes throws on
        /// any other value, while UpdateDynamicDataToViewImpl ignores it.
        /// </summary>
        protected string _mode = "Decompose";
        /// <summary>
        /// Card chosen for Reborn, or null when none is chosen. Every public setter clears this and
        /// the three lists first, so a Reborn card and a decompose selection never exist together.
        /// </summary>
        protected ClientCardInfo _cardForReborn;
        /// <summary>
        /// At most one of these three lists holds items at a time, because each SetDecompose*
        /// setter empties all of them before adding. The view and the confirm handler test them in
        /// the order card, equip, kongfu.
        /// </summary>
        protected List<ClientCardInfo> _cardItemList = new List<ClientCardInfo>();
        protected List<ClientEquipInfo> _equipItemList = new List<ClientEquipInfo>();
        protected List<ClientKongfuInfo> _kongfuItemList = new List<ClientKongfuInfo>();
        /// <summary>
        /// Rewards from the last decompose while the delay coroutine waits. It is set when the
        /// coroutine starts and cleared just before the reward task opens, so a non-null value
        /// after OnPause means the display was cut short and OnResume replays it.
        /// </summary>
        private List<ProDropItemInfo> _pendingGetItemList;
        /// <summary>
        /// Handlers added when a guide is launched. OnUserGuideEnd fires them once and clears them,
        /// and pause and stop drop them so they cannot run after the screen leaves.
        /// </summary>
        private event System.Action eventOnUserGuideEnd; //引导结束事件

        /// <summary>
        /// The task name given to the base is the same string other tasks pass to StartUITask to
        /// find this task.
        /// </summary>
        public DecomposeUITask() : base(typeof(DecomposeUITask).Name)
        {
        }

        /// <summary>
        /// Called from the start callback of whoever starts this task. The selection is kept only
        /// when initCtx is false and Mode matches the current mode. Example: coming back from
        /// CardListUITask with (false, "Reborn") while _mode is "Decompose" clears the selection,
        /// and then _mode becomes "Reborn".
        /// </summary>
        public void SetupForStart(bool initCtx, string Mode)
        {
            if (initCtx)
            {
                ClearDynamicContext();
            }
            if (_mode != Mode)
            {
                ClearDynamicContext();
            }
           // Set after the clears because ClearDynamicContext forces _mode back to "Decompose".
           _mode = Mode; 
        }

        protected override bool OnStart()
        {
            Debug.Log("DecomposeUITask::OnStart");
            // Every start begins with an empty selection and the "Decompose" mode, whatever
            // SetupForStart stored before.
            ClearDynamicContext();
            return base.OnStart();
        }

        protected override void OnStop()
        {
            Debug.Log("DecomposeUITask::OnStop");
            eventOnUserGuideEnd = null; //设置引导结束事件为空
            base.OnStop();
        }

        protected override bool OnResume()
        {
            Debug.Log("DecomposeUITask::OnResume");
            bool ret = base.OnResume();
            // OnPause stops all coroutines, which can leave _pendingGetItemList set. In that case
            // the full 3-second delay is started again here with the same items.
            if (_pendingGetItemList != null && _decomposeUICtrl != null)
            {
                _decomposeUICtrl.StartCoroutine(DelayShowGetItem(3f, _pendingGetItemList));
            }
            return ret;
        }

        protected override void OnPause()
        {
            Debug.Log("DecomposeUITask::OnPause");
            // Stopping coroutines on both the layer and the controller cancels any running
            // DelayShowGetItem before it clears _pendingGetItemList, and OnResume depends on that.
            _uiLayer.StopAllCoroutines();
            if (_decomposeUICtrl != null)
            {
                _decomposeUICtrl.StopAllCoroutines();
            }
            eventOnUserGuideEnd = null; //设置引导结束事件为空
            base.OnPause();
        }

        protected override void OnLoadResComplete()
        {
            Debug.Log("DecomposeUITask::OnLoadResComplete");
            // A depth of -1 means the layer is not in the scene stack yet, so repeated loads do
            // not push it twice.
            if (SceneManager.instance.GetDepthInStack(_uiLayer) == -1)
            {
                SceneManager.instance.PushStack(_uiLayer);
            }
            // Controller lookup and event wiring run only while no controller is held, so a reload
            // reuses the same controller without adding handlers a second time.
            if (_decomposeUICtrl == null)
            {
                var comp = _uiLayer.GetComponentsInChildren<DecomposeUIController>(true);
                // The layer prefab must contain a DecomposeUIController, searched including
                // inactive children.
                if (comp.Length == 0)
                    throw new System.Exception("DecomposeUIController can not find");
                _decomposeUICtrl = comp[0];
                _decomposeUICtrl.EventOnMainUIButtonClick += OnUIMainUIButtonClick;
                _decomposeUICtrl.EventOnDecomposeTabClick += OnDecomposeTabClick;
                _decomposeUICtrl.EventOnRebornTabClick += OnRebornTabClick;
                _decomposeUICtrl.EventOnShopTabClick += OnShopTabClick;
                _decomposeUICtrl.EventOnAddCardButtonClick += OnAddCardButtonClick;
                _decomposeUICtrl.EventOnAddEquipButtonClick += OnAddEquipButtonClick;
                _decomposeUICtrl.EventOnAddKongfuButtonClick += OnAddKongfuButtonClick;
                _decomposeUICtrl.EventOnDecomposeConfirmButtonClick += OnDecomposeConfirmButtonClick;
                _decomposeUICtrl.EventOnRebornlConfirmButtonClick += OnRebornlConfirmButtonClick;
                // Every decompose slot shares one handler, and the handler does not use which slot
                // was clicked.
                foreach (var item in _decomposeUICtrl.DecomposeItemList)
                {
                    item.EventOnItemSpriteClick += OnDecomposeItemSpriteClick;
                }
                _decomposeUICtrl.RebornItemSelect.EventOnItemSpriteClick += OnRebornItemSpriteClick;
            }
            // The view is filled before input is unblocked, so the first click sees the loaded
            // data.
            UpdateDynamicDataToView();
            UnblockUIInput();
        }

        protected override void StartLoadLayerRes(ScreenLayerDelegate OnLayerLoadFinished)
        {
            var layerMgr = SceneManager.instance;
            // Finds the existing "DecomposeUI" layer or creates it from the resolved prefab path.
            // The callback is attached to the layer's events so the base is told when loading
            // ends.
            _uiLayer = layerMgr.FindOrCreateLayer(
                "DecomposeUI",
                ScreenLayerType.UI,
                new string[] { ResourcePathHelper.GetResPath("DecomposeUI") }
                );
            _uiLayer.events += OnLayerLoadFinished;
        }

        protected override void OnLayerLoadFinished(string layerName, string eventName, string param)
        {
            Debug.Log("DecomposeUITask::OnLayerLoadFinished");
            base.OnLayerLoadFinished(layerName, eventName, param);
        }

        /// <summary>
        /// Checks every selection list and the Reborn card whatever the mode, and returns true as
        /// soon as one icon is missing from _spriteDict. Example: three cards whose icons are
        /// loaded plus one new card icon returns true on the fourth item.
        /// </summary>
        protected override bool IsNeedReloadDynamicRes()
        {
            foreach (var item in _cardItemList)
            {
                if (!_spriteDict.ContainsKey(item.confCardPictureInfo.IconRes))
                {
                    return true;
                }
            }
            foreach (var item in _equipItemList)
            {
                if (!_spriteDict.ContainsKey(item.ConfEquipInfo.IconRes))
                {
                    return true;
                }
            }
            foreach (var item in _kongfuItemList)
            {
                if (!_spriteDict.ContainsKey(item.ConfKongfuInfo.IconRes))
                {
                    return true;
                }
            }

            if (_cardForReborn != null && !_spriteDict.ContainsKey(_cardForReborn.confCardPictureInfo.IconRes))
            {
                return true;
            }

            return false;
        }

        protected override bool IsNeedUpdateDynamicDataCache()
        {
            // Always reports that the dynamic data cache needs no update.
            return false;
        }

        /// <summary>
        /// Adds one SpriteInfo per distinct icon of the current mode. The ContainsKey check is
        /// needed because Dictionary.Add throws on a repeated key, so two cards with the same icon
        /// add a single entry.
        /// </summary>
        protected override void CollectAllSpriteForLoadDynamicRes(Dictionary<string, SpriteInfo> spriteDict)
        {
            switch (_mode)
            {
                case "Decompose":
                    foreach (var item in _cardItemList)
                    {
                        if (!spriteDict.ContainsKey(item.confCardPictureInfo.IconRes))
                        {
                            var sprite = new SpriteInfo(item.confCardPictureInfo.IconRes);
                            spriteDict.Add(item.confCardPictureInfo.IconRes, sprite);
                        }
                    }
                    foreach (var item in _equipItemList)
                    {
                        if (!spriteDict.ContainsKey(item.ConfEquipInfo.IconRes))
                        {
                            var sprite = new SpriteInfo(item.ConfEquipInfo.IconRes);
                            spriteDict.Add(item.ConfEquipInfo.IconRes, sprite);
                        }
                    }
                    foreach (var item in _kongfuItemList)
                    {
                        if (!spriteDict.ContainsKey(item.ConfKongfuInfo.IconRes))
                        {
                            var sprite = new SpriteInfo(item.ConfKongfuInfo.IconRes);
                            spriteDict.Add(item.ConfKongfuInfo.IconRes, sprite);
                        }
                    }
                    break;
                case "Reborn":
                    if (_cardForReborn != null && !spriteDict.ContainsKey(_cardForReborn.confCardPictureInfo.IconRes))
                    {
                        var sprite = new SpriteInfo(_cardForReborn.confCardPictureInfo.IconRes);
                        spriteDict.Add(_cardForReborn.confCardPictureInfo.IconRes, sprite);
                    }
                    break;
                default:
                    // Any mode other than the two handled ones throws here.
                    throw new System.Exception("Unknown mode");
            }

        }

        /// <summary>
        /// Uses _decomposeUICtrl without a null check, so it must run after OnLoadResComplete has
        /// found the controller. The steps are: shop tag, mode switch, selection, reward tag,
        /// guide.
        /// </summary>
        protected override void UpdateDynamicDataToViewImpl(string param = "")
        {
            Debug.Log("DecomposeUITask::UpdateDynamicDataToView");
            //是否显示商店的新事件标签
            Transform tag = _decomposeUICtrl.ShopTab.transform.Find("NewEventTag");
            if (tag != null)
            {
                tag.gameObject.SetActive(GameClient.instance.playerContext.HasNewTag_Decompose());
            }
            //根据当前模式切换界面
            if (_decomposeUICtrl.Mode != _mode)
            {
                _decomposeUICtrl.SwitchMode(_mode);
            }
            switch (_mode)
            {
                case "Decompose":
                    // Shows the first non-empty list in the order card, equip, kongfu. When all
                    // three are empty, the kongfu setter receives an empty list, and that is how
                    // the empty decompose view is drawn.
                    if (_cardItemList.Count != 0)
                    {
                        _decomposeUICtrl.SetDecomposeCardList(_cardItemList,_spriteDict);
                    }
                    else if (_equipItemList.Count != 0)
                    {
                        _decomposeUICtrl.SetDecomposeEquipList(_equipItemList, _spriteDict);
                    }
                    else
                    {
                        _decomposeUICtrl.SetDecomposeKongfuList(_kongfuItemList, _spriteDict);
                    }

                    if (_decomposeUICtrl != null)
                    {
                        _decomposeUICtrl.ResetTweenEffect();
                    }
                    break;
                case "Reborn":
                    // _cardForReborn may be null here, for example right after switching to the
                    // Reborn tab.
                    _decomposeUICtrl.SetRebornCard(_cardForReborn, _spriteDict);
                    break;
                default:
                    break;
            }
            //显示新事件标签
            _decomposeUICtrl.ShowNewEventTag(GameClient.instance.playerContext.CardSoulShopFreeRefreshCount > 0);

            //新手引导
            ConfUserGuideData guide = UserGuideUITask.QueryUserGuide(UserGuideUITask.GetLocationByUITaskName(typeof(DecomposeUITask).Name));
            // Only guides flagged to start on UI loading launch here. Input is blocked while the
            // guide runs, and a handler is added so the next click pauses the guide task.
            if (guide != null && guide.IsActivateByUILoading)
            {
                UserGuideUITask.LaunchUserGuide(guide, null,
                    () => // Begin Action
                    {
                        BlockUIInput();
                    },
                    () => // End Action
                    {
                        UnblockUIInput();
                    }
                );
                this.eventOnUserGuideEnd += () =>
                {
                    UITaskManager.Instance.PauseUITask(typeof(UserGuideUITask).Name);
                };
            }
        }

        /// <summary>
        /// This setter and the three below it clear both contexts first, so only one kind of
        /// selection exists at a time. AddRange copies the element references into this task's own
        /// list, so later changes to the caller's list do not reach this task.
        /// </summary>
        public void SetDecomposeCardList(List<ClientCardInfo> cardList)
        {
            ClearDecomposeContext();
            ClearRebornContext();
            _cardItemList.AddRange(cardList);
        }

        public void SetDecomposeEquipList(List<ClientEquipInfo> equipList)
        {
            ClearDecomposeContext();
            ClearRebornContext();
            _equipItemList.AddRange(equipList);
        }

        public void SetDecomposeKongfuList(List<ClientKongfuInfo> kongfuList)
        {
            ClearDecomposeContext();
            ClearRebornContext();
            _kongfuItemList.AddRange(kongfuList);
        }

        /// <summary>
        /// Like the other setters, this drops any decompose selection before storing the card.
        /// </summary>
        public void SetRebornCard(ClientCardInfo card)
        {
            ClearDecomposeContext();
            ClearRebornContext();
            _cardForReborn = card;
        }

        private void ClearDecomposeContext()
        {
            _cardItemList.Clear();
            _equipItemList.Clear();
            _kongfuItemList.Clear();
        }

        private void ClearRebornContext()
        {
            _cardForReborn = null;
        }

        private void ClearDynamicContext()
        {
            // Clears both the decompose lists and the Reborn card.
            ClearDecomposeContext();
            ClearRebornContext();

            // Besides emptying the selection, this resets the mode, which is why SetupForStart
            // assigns _mode after calling it.
            _mode = "Decompose";
        }

        private void OnDecomposeTabClick()
        {
            Debug.Log("DecomposeUITask::OnDecomposeTabClick");
            
            // Every click handler ignores input while input is blocked or the task is not Running,
            // for example during a network request or a sprite load.
            if (_blockUIInput || state != TaskState.Running) return;
            OnUserGuideEnd(); //玩家触发了点击事件，检查引导条件
            // Clicking the tab that is already open returns before the sound and keeps the current
            // selection.
            if(_mode == "Decompose")
            {
                return;
            }
            PMCommonUtility.PlaySoundWithID("CommonButton");
            // Both contexts are cleared, so the redraw needs no new sprites: the decompose view
            // receives empty lists and the Reborn view receives a null card.
            ClearDecomposeContext();
            ClearRebornContext();
            _mode = "Decompose";
            UpdateDynamicDataToView();
        }

        private void OnRebornTabClick()
        {
            Debug.Log("DecomposeUITask::OnRebornTabClick");
            if (_blockUIInput || state != TaskState.Running) return;
            OnUserGuideEnd(); //玩家触发了点击事件，检查引导条件
            if (_mode == "Reborn")
            {
                return;
            }
            PMCommonUtility.PlaySoundWithID("CommonButton");
            ClearDecomposeContext();
            ClearRebornContext();
            _mode = "Reborn";
            UpdateDynamicDataToView();
        }

        private void OnShopTabClick()
        {
            Debug.Log("DecomposeUITask::OnShopTabClick");  

            if (_blockUIInput || state != TaskState.Running) return;
            PMCommonUtility.PlaySoundWithID("CommonButton");
            OnUserGuideEnd(); //玩家触发了点击事件，检查引导条件

            // The player context decides whether the shop list must be fetched first. If it must,
            // input stays blocked until the response arrives, and the shop opens only on success.
            if (GameClient.instance.playerContext.NeedSendCardSoulShopListReq())
            {
                BlockUIInput();
                CardSoulShopListReqNetTask netTask = new CardSoulShopListReqNetTask();
                netTask.onStop += delegate(Task task)
                {
                    UnblockUIInput();
                    CardSoulShopListReqNetTask returnTask = task as CardSoulShopListReqNetTask;
                    if (returnTask.isSuccess == true)
                    {
                        // This task is paused before the shop task starts, so this screen can be
                        // resumed later.
                        this.Pause();
                        UITaskManager.Instance.StartUITask<ShopListUITask>(
                            typeof(ShopListUITask).Name,
                            delegate(ShopListUITask shopTask)
                            {
                                shopTask.SetupForStart("CardSoulShop");
                            }
                            );
                    }
                    else if (returnTask.isRelogin == true)
                    {
                        // A failure that needs a relogin gets its own message, and any other
                        // failure gets the generic one. Both pass 2 as the second argument.
                        TipsBoxTask.Show(
                            LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFailRelogin").Value,
                            2
                        );
                    }
                    else
                    {
                        TipsBoxTask.Show(
                            LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFail").Value,
                            2
                        );
                    }
                };
                netTask.Start();
            }
            else
            {
                // No fetch is needed, so the shop opens at once in the "CardSoulShop" mode.
                this.Pause();
                UITaskManager.Instance.StartUITask<ShopListUITask>(
                    typeof(ShopListUITask).Name,
                    delegate(ShopListUITask shopTask)
                    {
                        shopTask.SetupForStart("CardSoulShop");
                    }
                    );
            }
        }

        /// <summary>
        /// Auto-fills the decompose slots with cards that are not in the battle team, not locked
        /// and at least 3 stars.
        /// </summary>
        private void OnAddCardButtonClick()
        {
            Debug.Log("DecomposeUITask::OnAddCardButtonClick");
            if (_blockUIInput || state != TaskState.Running) return;
            PMCommonUtility.PlaySoundWithID("CommonButton");
            OnUserGuideEnd(); //玩家触发了点击事件，检查引导条件


            List<ClientCardInfo> tempCardlist = new List<ClientCardInfo>();
            foreach (var item in GameClient.instance.playerContext.clientCardInfoList)
            {
                // Only cards with 3 or more stars are candidates, and locked or team cards are
                // left out.
                if (!item.IsInBattleTeam() && item.IsLock == false && item.Star >= 3)
                {
                    tempCardlist.Add(item);
                }
            }

            GameClient.instance.playerContext.SortCard(tempCardlist, SortType.SubStarDec);
            // Keeps the first six after sorting. Example: 9 candidates gives RemoveRange(6, 3),
            // which leaves 6.
            if (tempCardlist.Count > 6)
            {
                tempCardlist.RemoveRange(6, tempCardlist.Count - 6);
            }

            this.SetDecomposeCardList(tempCardlist);

            // When a new icon is needed, input stays blocked until the base loader finishes and
            // calls OnDynamicResLoadFinished. Otherwise the view is redrawn at once.
            if (IsNeedReloadDynamicRes())
            {
                BlockUIInput();
                StartLoadDynamicRes(OnDynamicResLoadFinished);
            }
            else
            {
                UpdateDynamicDataToView();
            }
        }
        
        /// <summary>
        /// Auto-fills the slots with equipment that is not equipped and has at least 3 stars, with
        /// no lock check. The items are taken from the values of the player's equipment dictionary.
        /// </summary>
        private void OnAddEquipButtonClick()
        {
            Debug.Log("DecomposeUITask::OnAddEquipButtonClick");
            if (_blockUIInput || state != TaskState.Running) return;
            PMCommonUtility.PlaySoundWithID("CommonButton");
            OnUserGuideEnd(); //玩家触发了点击事件，检查引导条件


            List<ClientEquipInfo> tempEquiplist = new List<ClientEquipInfo>();
            foreach (var item in GameClient.instance.playerContext.clientEquipDict)
            {
                if (!item.Value.IsEquiped() && item.Value.Star >= 3)
                {
                    tempEquiplist.Add(item.Value);
                }
            }

            GameClient.instance.playerContext.SortEquip(tempEquiplist, SortType.SubStarDec);
            // The same six-item cap as for cards, applied after sorting.
            if (tempEquiplist.Count > 6)
            {
                tempEquiplist.RemoveRange(6, tempEquiplist.Count - 6);
            }

            this.SetDecomposeEquipList(tempEquiplist);

            if (IsNeedReloadDynamicRes())
            {
                BlockUIInput();
                StartLoadDynamicRes(OnDynamicResLoadFinished);
            }
            else
            {
                UpdateDynamicDataToView();
            }
        }

        /// <summary>
        /// Auto-fills the slots with kongfu that is not equipped and has at least 3 stars, and
        /// applies the same six-item cap.
        /// </summary>
        private void OnAddKongfuButtonClick()
        {
            Debug.Log("DecomposeUITask::OnAddKongfuButtonClick");
            if (_blockUIInput || state != TaskState.Running) return;
            PMCommonUtility.PlaySoundWithID("CommonButton");
            OnUserGuideEnd(); //玩家触发了点击事件，检查引导条件


            List<ClientKongfuInfo> tempKongfulist = new List<ClientKongfuInfo>();
            foreach (var item in GameClient.instance.playerContext.clientKongfuDict)
            {
                if (!item.Value.IsEquiped() && item.Value.Star >= 3)
                {
                    tempKongfulist.Add(item.Value);
                }
            }

            GameClient.instance.playerContext.SortKongfu(tempKongfulist, SortType.SubStarDec);
            if (tempKongfulist.Count > 6)
            {
                tempKongfulist.RemoveRange(6, tempKongfulist.Count - 6);
            }

            this.SetDecomposeKongfuList(tempKongfulist);

            // Loads missing icons or redraws directly, in the same way as for cards and equipment.
            if (IsNeedReloadDynamicRes())
            {
                BlockUIInput();
                StartLoadDynamicRes(OnDynamicResLoadFinished);
            }
            else
            {
                UpdateDynamicDataToView();
            }
        }
        
        /// <summary>
        /// Sends only the first non-empty list, in the order card, equip, kongfu. If any selected
        /// item has 4 or more stars, a tips window must confirm first; otherwise the request goes
        /// out at once.
        /// </summary>
        private void OnDecomposeConfirmButtonClick()
        {
            Debug.Log("DecomposeUITask::OnDecomposeConfirmButtonClick");
            if (_blockUIInput || state != TaskState.Running) return;
            PMCommonUtility.PlaySoundWithID("CommonButton");
            OnUserGuideEnd(); //玩家触发了点击事件，检查引导条件

            // With nothing selected, a prompt is shown and no request is made.
            if (this._cardItemList.Count == 0 && this._equipItemList.Count == 0 && this._kongfuItemList.Count == 0)
            {
                TipsBoxTask.Show(
                    LogicDataHelper.ConfigDataLoader.GetStringTableInfo("DecomposeUISelectDecomposeItemFirst", "DecomposeUISelectDecomposeItemFirst").Value,
                    2
                );
                return;
            }

            // Becomes true when any item has 4 or more stars. It decides whether the confirmation
            // window is shown.
            bool isNeedRefresh = false;
            if (this._cardItemList.Count != 0)
            {
                // Card ids come from CardInstanceId, while equip and kongfu use InstanceId.
                List<ulong> idList = new List<ulong>();
                foreach (var item in this._cardItemList)
                {
                    if(item.Star >= 4)
                    {
                        isNeedRefresh = true;
                    }
                    idList.Add(item.CardInstanceId);
                }

                if (isNeedRefresh)
                {
                    // The lambda captures idList, so confirming later sends the ids selected at
                    // this click, even if the selection changes before then.
                    UITaskManager.Instance.StartUITask<TipsWindowUITask>(
                        typeof(TipsWindowUITask).Name,
                        delegate(TipsWindowUITask task)
                        {
                            task.SetupForStartByDecomposRefresh("DecomposeCardConfirm");
                            task.EventOnConfirm -= delegate()
                            {
                                DecomposeCard(idList);
                            };
                            task.EventOnConfirm += delegate()
                            {
                                DecomposeCard(idList);
                            };
                        }
                    );
                }
                else
                {
                    DecomposeCard(idList);
                }

            }
            else if (this._equipItemList.Count != 0)
            {
                List<ulong> idList = new List<ulong>();
                foreach (var item in this._equipItemList)
                {
                    if (item.Star >= 4)
                    {
                        isNeedRefresh = true;
                    }
                    idList.Add(item.InstanceId);
                }

                if (isNeedRefresh)
                {
                    // Same confirmation flow for equipment with 4 or more stars, using the
                    // "DecomposeEquipConfirm" setup.
                    UITaskManager.Instance.StartUITask<TipsWindowUITask>(
                        typeof(TipsWindowUITask).Name,
                        delegate(TipsWindowUITask task)
                        {
                            task.SetupForStartByDecomposRefresh("DecomposeEquipConfirm");
                            task.EventOnConfirm -= delegate()
                            {
                                DecomposeEquip(idList);
                            };
                            task.EventOnConfirm += delegate()
                            {
                                DecomposeEquip(idList);
                            };
                        }
                    );
                }
                else
                {
                    DecomposeEquip(idList);
                }

            }
            else if (this._kongfuItemList.Count != 0)
            {
                List<ulong> idList = new List<ulong>();
                foreach (var item in this._kongfuItemList)
                {
                    if (item.Star >= 4)
                    {
                        isNeedRefresh = true;
                    }
                    idList.Add(item.InstanceId);
                }

                if (isNeedRefresh)
                {
                    // Same confirmation flow for kongfu with 4 or more stars, using the
                    // "DecomposeKongfuConfirm" setup.
                    UITaskManager.Instance.StartUITask<TipsWindowUITask>(
                        typeof(TipsWindowUITask).Name,
                        delegate(TipsWindowUITask task)
                        {
                            task.SetupForStartByDecomposRefresh("DecomposeKongfuConfirm");
                            task.EventOnConfirm -= delegate()
                            {
                                DecomposeKongfu(idList);
                            };
                            task.EventOnConfirm += delegate()
                            {
                                DecomposeKongfu(idList);
                            };
                        }
                    );
                }
                else
                {
                    DecomposeKongfu(idList);
                }
                
            }            
        
        }

        /// <summary>
        /// Public so the confirmation window path and the direct path both end here. Input is
        /// blocked until the server answers.
        /// </summary>
        public void DecomposeCard(List<ulong> idList)
        {
            this.BlockUIInput(); 
            CardDecomposeNetTask netTask = new CardDecomposeNetTask(idList);
            netTask.onStop += delegate(Task task)
            {
                UnblockUIInput();
                CardDecomposeNetTask returnTask = task as CardDecomposeNetTask;
                // Whatever the result, the selection is cleared and the view redrawn, so the slots
                // never keep ids the server may already have consumed.
                if (!returnTask.isSuccess)
                {
                    ClearDecomposeContext();
                    UpdateDynamicDataToView();
                    if (returnTask.isRelogin == true)
                    {
                        TipsBoxTask.Show(
                            LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFailRelogin").Value,
                            2
                        );
                    }
                    else
                    {
                        TipsBoxTask.Show(
                            LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFail").Value,
                            2
                        );
                    }
                }
                else
                {
                    ClearDecomposeContext();
                    UpdateDynamicDataToView();

                    // On success the reward list from the reply is shown after a 3-second tween,
                    // using a coroutine on the controller that OnPause can stop.
                    _decomposeUICtrl.StartCoroutine(DelayShowGetItem(3f, returnTask.Ack.ItemGet));
                }
            };
            netTask.Start();
        }

        /// <summary>
        /// Same flow as DecomposeCard, using EquipDecomposeNetTask.
        /// </summary>
        public void DecomposeEquip(List<ulong> idList)
        {
            this.BlockUIInput(); 
            EquipDecomposeNetTask netTask = new EquipDecomposeNetTask(idList);
            netTask.onStop += delegate(Task task)
            {
                UnblockUIInput();
                EquipDecomposeNetTask returnTask = task as EquipDecomposeNetTask;
                if (!returnTask.isSuccess)
                {
                    ClearDecomposeContext();
                    UpdateDynamicDataToView();
                    if (returnTask.isRelogin == true)
                    {
                        TipsBoxTask.Show(
                            LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFailRelogin").Value,
                            2
                        );
                    }
                    else
                    {
                        TipsBoxTask.Show(
                            LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFail").Value,
                            2
                        );
                    }
                }
                else
                {
                    ClearDecomposeContext();
                    UpdateDynamicDataToView();

                    _decomposeUICtrl.StartCoroutine(DelayShowGetItem(3f, returnTask.Ack.ItemGet));
                }
            };
            netTask.Start();
        }

        /// <summary>
        /// Same flow as DecomposeCard, using KongfuDecomposeNetTask.
        /// </summary>
        public void DecomposeKongfu(List<ulong> idList)
        {
            this.BlockUIInput(); 
            KongfuDecomposeNetTask netTask = new KongfuDecomposeNetTask(idList);
            netTask.onStop += delegate(Task task)
            {
                UnblockUIInput();
                KongfuDecomposeNetTask returnTask = task as KongfuDecomposeNetTask;
                if (!returnTask.isSuccess)
                {
                    ClearDecomposeContext();
                    UpdateDynamicDataToView();
                    if (returnTask.isRelogin == true)
                    {
                        TipsBoxTask.Show(
                            LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFailRelogin").Value,
                            2
                        );
                    }
                    else
                    {
                        TipsBoxTask.Show(
                            LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFail").Value,
                            2
                        );
                    }
                }
                else
                {
                    ClearDecomposeContext();
                    UpdateDynamicDataToView();
                    _decomposeUICtrl.StartCoroutine(DelayShowGetItem(3f, returnTask.Ack.ItemGet));
                }
            };
            netTask.Start();
        }

        /// <summary>
        /// Stores the items before waiting, so a pause during the wait leaves them pending for
        /// OnResume. The tween plays for the whole wait and is reset before the reward task opens.
        /// </summary>
        private System.Collections.IEnumerator DelayShowGetItem(float time,List<ProDropItemInfo> ItemList)
        {
            _pendingGetItemList = ItemList;
            _decomposeUICtrl.playTweenEffect();
            yield return new UnityEngine.WaitForSeconds(time);
            _decomposeUICtrl.ResetTweenEffect();
            // Cleared before the reward task starts, so the reward task's own pause of this screen
            // does not replay the rewards.
            _pendingGetItemList = null;
            UITaskManager.Instance.StartUITask<GetItemUITask>
                (
                typeof(GetItemUITask).Name,
                delegate(GetItemUITask getitemTask)
                {
                    getitemTask.SetupForStart(ItemList);
                }
                );
        }

        private void OnRebornlConfirmButtonClick()
        {
            Debug.Log("DecomposeUITask::OnRebornlConfirmButtonClick");
            if (_blockUIInput || state != TaskState.Running) return;
            OnUserGuideEnd(); //玩家触发了点击事件，检查引导条件


            // With no card chosen, a prompt is shown and nothing is sent.
            if (this._cardForReborn == null)
            {
                TipsBoxTask.Show(
                    LogicDataHelper.ConfigDataLoader.GetStringTableInfo("DecomposeUISelectRebornItemFirst", "DecomposeUISelectRebornItemFirst").Value,
                    2
                );
                return;
            }

            this.BlockUIInput(); 
            // Reborn sends a single card id, and input stays blocked until the reply arrives.
            CardRebornNetTask netTask = new CardRebornNetTask(this._cardForReborn.CardInstanceId);
            netTask.onStop += delegate(Task task)
            {
                UnblockUIInput();
                CardRebornNetTask returnTask = task as CardRebornNetTask;
                if (!returnTask.isSuccess)
                {
                    // Either way the chosen card is cleared and the view redrawn, so the Reborn
                    // slot is empty again.
                    ClearRebornContext();
                    UpdateDynamicDataToView();
                    if (returnTask.isRelogin == true)
                    {
                        TipsBoxTask.Show(
                            LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFailRelogin").Value,
                            2
                        );
                    }
                    else
                    {
                        TipsBoxTask.Show(
                            LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFail").Value,
                            2
                        );
                    }
                }
                else
                {
                    ClearRebornContext();
                    UpdateDynamicDataToView();
                    // Unlike decompose, the rewards from Reborn open at once, with no delay or
                    // tween.
                    UITaskManager.Instance.StartUITask<GetItemUITask>
                        (
                        typeof(GetItemUITask).Name,
                        delegate(GetItemUITask getitemTask)
                        {
                            getitemTask.SetupForStart(returnTask.Ack.ItemGet);
                        }
                        );
                }
            };
            netTask.Start();
        }

        /// <summary>
        /// Pauses this task and opens the list screen for the kind currently selected: equip first,
        /// then kongfu, and otherwise cards, including when all lists are empty. The current list
        /// is passed in as the starting selection.
        /// </summary>
        private void OnDecomposeItemSpriteClick(DecomposeItemUIController obj)
        {
            Debug.Log("DecomposeUITask::OnDecomposeItemSpriteClick");
            if (_blockUIInput || state != TaskState.Running) return;
            OnUserGuideEnd(); //玩家触发了点击事件，检查引导条件
            Pause();

            if (this._equipItemList.Count != 0)
            {
                UITaskManager.Instance.StartUITask<EquipListUITask>(
                    typeof(EquipListUITask).Name,
                    delegate(EquipListUITask listTask)
                    {
                        listTask.SetupForStartForDecomposeSelect(
                            this._equipItemList,
                            true,
                            delegate()
                            {
                                // The list screen's callback starts this task again with initCtx
                                // false and the "Decompose" mode, so the mode check in
                                // SetupForStart keeps the selection.
                                UITaskManager.Instance.StartUITask<DecomposeUITask>(
                                    typeof(DecomposeUITask).Name,
                                    delegate(DecomposeUITask decomposeTask)
                                    {
                                        decomposeTask.SetupForStart(false,"Decompose");
                                    }
                                    );
                            }
                            );
                    }
                    );
            }
            else if (this._kongfuItemList.Count != 0)
            {
                UITaskManager.Instance.StartUITask<KongfuListUITask>(
                    typeof(KongfuListUITask).Name,
                    delegate(KongfuListUITask listTask)
                    {
                        listTask.SetupForStartForDecomposeSelect(
                            this._kongfuItemList,
                            true,
                            delegate()
                            {
                                UITaskManager.Instance.StartUITask<DecomposeUITask>(
                                    typeof(DecomposeUITask).Name,
                                    delegate(DecomposeUITask decomposeTask)
                                    {
                                        decomposeTask.SetupForStart(false, "Decompose");
                                    }
                                    );
                            }
                            );
                    }
                    );
            }
            else 
            {
                UITaskManager.Instance.StartUITask<CardListUITask>(
                    typeof(CardListUITask).Name,
                    delegate(CardListUITask listTask)
                    {
                        listTask.SetupForStartForDecomposeSelect(
                            this._cardItemList,
                            true,
                            delegate()
                            {
                                UITaskManager.Instance.StartUITask<DecomposeUITask>(
                                    typeof(DecomposeUITask).Name,
                                    delegate(DecomposeUITask decomposeTask)
                                    {
                                        decomposeTask.SetupForStart(false, "Decompose");
                                    }
                                    );
                            }
                            );
                    }
                    );
            }
        }

        /// <summary>
        /// Opens the card list for picking the Reborn card. Its callback returns here in the
        /// "Reborn" mode with initCtx false.
        /// </summary>
        private void OnRebornItemSpriteClick(DecomposeItemUIController obj)
        {
            Debug.Log("DecomposeUITask::OnRebornItemSpriteClick");
            if (_blockUIInput || state != TaskState.Running) return;
            OnUserGuideEnd(); //玩家触发了点击事件，检查引导条件
            Pause();

            UITaskManager.Instance.StartUITask<CardListUITask>(
                typeof(CardListUITask).Name,
                delegate(CardListUITask listTask)
                {
                    listTask.SetupForStartForRebornSelect(
                        true,
                        delegate()
                        {
                            UITaskManager.Instance.StartUITask<DecomposeUITask>(
                                typeof(DecomposeUITask).Name,
                                delegate(DecomposeUITask decomposeTask)
                                {
                                    decomposeTask.SetupForStart(false, "Reborn");
                                }
                                );
                        }
                    );
                }
                );
        }


        /// <summary>
        /// First fires and clears the handlers left by the previous guide launch, which pause the
        /// guide task. Then, if the guide for this screen starts on clicks, it launches that guide
        /// and adds a new handler, so each click closes one guide step and may open the next.
        /// </summary>
        protected override void OnUserGuideEnd()
        {
            if (this.eventOnUserGuideEnd != null)
            {
                this.eventOnUserGuideEnd();
                this.eventOnUserGuideEnd = null;
            }

            //新手引导
            ConfUserGuideData guide = UserGuideUITask.QueryUserGuide(UserGuideUITask.GetLocationByUITaskName(typeof(DecomposeUITask).Name));
            if (guide != null && guide.IsActivateByUIClicked)
            {
                UserGuideUITask.LaunchUserGuide(guide, null,
                    () => // Begin Action
                    {
                        BlockUIInput();
                    },
                    () => // End Action
                    {
                        UnblockUIInput();
                    }
                );
                this.eventOnUserGuideEnd += () =>
                {
                    UITaskManager.Instance.PauseUITask(typeof(UserGuideUITask).Name);
                };
            }
        }

        /// <summary>
        /// Typed view of the base _uiCtrl. The "as" cast yields null when no controller is set or
        /// when the stored controller is another type, and OnLoadResComplete uses that null to
        /// decide whether to look up the controller.
        /// </summary>
        protected DecomposeUIController _decomposeUICtrl
        {
            get
            {
                return this._uiCtrl as DecomposeUIController;
            }
            set
            {
                this._uiCtrl = value;
            }
        }
    }
}
