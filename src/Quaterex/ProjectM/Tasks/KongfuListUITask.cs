/*
 * Drives the kongfu list screen in three modes, "KongfuList", "KongfuSet" and
 * "KongfuDecomposeSelect", together with the network task that equips a kongfu into a card's slot.
 * A caller configures the task through SetupForStart or SetupForStartForDecomposeSelect before it
 * starts; the base class then loads the layer, refreshes the cached kongfu list from the player
 * context when its timestamp advances, loads icon sprites, and calls UpdateDynamicDataToViewImpl
 * to fill the list for the current mode. Click handlers share the mode, slot and selection fields,
 * pause this task and open follow-up tasks, often passing a callback that restarts this list with
 * the same settings. User guides are launched on loading and on clicks, and their pending end
 * handler is cleared whenever the task stops or pauses.
 */
using System;
using System.Collections.Generic;

using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.ClientLogicData;
using Quaterex.ProjectM.Config;
using Quaterex.ProjectM.LogicData;
using Quaterex.ProjectM.CommonUtility;
using Quaterex.ProjectM.Protocol;

using UnityEngine;
using UnityEngine.UI;

namespace Quaterex.ProjectM.Tasks {
    class KongfuListUITask : UITaskBaseWithLoading {

        /// <summary>
        /// Markers carried in the update-view parameter string; UpdateDynamicDataToViewImpl tests
        /// for them with Contains, so they only need to appear somewhere in the string.
        /// </summary>
        protected static string UVParam_ReinitBySetup = "[ReinitBySetup]";
        protected static string UVParam_NoInitList = "[NoInitList]";

        //for KongfuSet
        private ClientCardInfo _kongfuSetSrcCardInfo;
        /// <summary>
        /// Slot being filled in "KongfuSet" mode; the list shows only kongfu whose SubType equals
        /// it, and its enum value minus one becomes the slot index sent to the server.
        /// </summary>
        private KongfuSubType _kongfuSetSrcSlot;
        /// <summary>
        /// Kongfu currently in the target slot, left out of the "KongfuSet" list so it cannot be
        /// chosen again.
        /// </summary>
        private ClientKongfuInfo _equipSetSrcCurrKongfu;
        
        /// <summary>
        /// Snapshot of all the player's kongfu, refilled by UpdateDynamicDataCacheImpl and sorted
        /// in place before each full list rebuild.
        /// </summary>
        private List<ClientKongfuInfo> _cachedKongfuList = new List<ClientKongfuInfo>();

        //has seleted list for decompose list
        private List<ClientKongfuInfo> _selectedList = new List<ClientKongfuInfo>();

        /// <summary>
        /// Timestamp of the snapshot; it starts at DateTime.MinValue, so the first cache check
        /// refreshes whenever the player context holds any later time.
        /// </summary>
        private DateTime _lastKongfuListUpdateTime;

        /// <summary>
        /// Mode string compared against the controller's Mode and switched on in the view update
        /// and icon click handlers; an unmatched value leaves the list untouched.
        /// </summary>
        private string _mode;
        /// <summary>
        /// Optional callback run by the return button instead of opening the battle team screen; it
        /// is passed on to the decompose tabs and to the restarts that follow enhancing or the
        /// detail view.
        /// </summary>
        private Action _returnAction;

        /// <summary>
        /// Handler queued when a user guide is launched; OnUserGuideEnd runs it once, and OnStop
        /// and OnPause drop it without running it.
        /// </summary>
        private event Action eventOnUserGuideEnd;

        public KongfuListUITask()
            : base(typeof(KongfuListUITask).Name) {
        }

        /// <summary>
        /// With keepOtherSettings true, every value argument, mode included, is ignored and the
        /// previous settings stay. With reinitList true, a full list rebuild is requested through
        /// the stored update-view parameter and the decompose selection is emptied.
        /// </summary>
        public void SetupForStart(
            string mode, 
            ClientCardInfo kongfuSetSrcCardInfo = null, 
            KongfuSubType kongfuSetSrcSlot = KongfuSubType.Invalid, 
            ClientKongfuInfo equipSetSrcCurrKongfu = null, 
            bool keepOtherSettings = false, bool reinitList = true,
            Action returnAction = null) {
            if (!keepOtherSettings) {
                _mode = mode;
                _kongfuSetSrcCardInfo = kongfuSetSrcCardInfo;
                _kongfuSetSrcSlot = kongfuSetSrcSlot;
                _equipSetSrcCurrKongfu = equipSetSrcCurrKongfu;
                _returnAction = returnAction;                
            }
            if (reinitList) {
                AddStoredUpdateViewParam(UVParam_ReinitBySetup);
                ClearDynamicContext();
            }
        }

        /// <summary>
        /// The selection is cleared by ClearDynamicContext before the given list is copied in, so
        /// the order matters: reversing it would wipe the selection just passed. A null list leaves
        /// the selection empty, and the copy keeps later changes to the caller's list out of
        /// _selectedList.
        /// </summary>
        public void SetupForStartForDecomposeSelect(List<ClientKongfuInfo> selectedList, bool reinitList = true, Action returnAction = null) {
            _mode = "KongfuDecomposeSelect";
            _kongfuSetSrcCardInfo = null;
            _kongfuSetSrcSlot = KongfuSubType.Invalid;
            _equipSetSrcCurrKongfu = null;
            _returnAction = returnAction;
            if (reinitList) {
                AddStoredUpdateViewParam(UVParam_ReinitBySetup);
                ClearDynamicContext();
            }
            if (selectedList != null) {
                _selectedList.Clear();
                _selectedList.AddRange(selectedList);
            } else {
                _selectedList.Clear();
            }
        }

        protected override bool OnStart() {
            Debug.Log("KongfuListUITask::OnStart");
            return base.OnStart();
        }

        protected override void OnStop() {
            Debug.Log("KongfuListUITask::OnStop");
            // Drops any queued guide-end handler so it cannot fire for a task that is no longer
            // running.
            eventOnUserGuideEnd = null;
            base.OnStop(); 
        }

        protected override bool OnResume() {
            Debug.Log("KongfuListUITask::OnResume");
            return base.OnResume();
        }

        protected override void OnPause() {
            Debug.Log("KongfuListUITask::OnPause");
            eventOnUserGuideEnd = null;
            base.OnPause();
        }

        protected override void OnLoadResComplete() {
            Debug.Log("KongfuListUITask::OnLoadResComplete");
            // Pushes the layer every time loading completes, while the controller lookup below
            // runs only on the first load.
            SceneManager.instance.PushStack(_uiLayer);

            // The null check keeps the event subscriptions from being added twice when resources
            // load again, which would make each click run its handler twice.
            if (_kongfuListUICtrl == null) {
                var listUICtrl = _uiLayer.GetComponentsInChildren<KongfuListUIController>(true);
                if (listUICtrl.Length == 0) {
                    // The layer must contain a KongfuListUIController, inactive children included;
                    // the task cannot work without one.
                    throw new Exception("KongfuListUIController can not find");
                }

                _kongfuListUICtrl = listUICtrl[0];

                _kongfuListUICtrl.EventOnMainUIButtonClick += OnUIMainUIButtonClick;

                _kongfuListUICtrl.EventOnReturnButtonClick += OnUIReturnButtonClick;

                _kongfuListUICtrl.EventOnKongfuRobButtonClick += OnUIKongfuRobButtonClick;

                _kongfuListUICtrl.EventOnKongfuDecomposeConfirmButtonClick += OnUIKongfuDecomposeConfirmButtonClick;

                _kongfuListUICtrl.EventOnCardDecomposeTabClick += OnUICardDecomposeTabClick;

                _kongfuListUICtrl.EventOnEquipDecomposeTabClick += OnUIEquipDecomposeTabClick;

                _kongfuListUICtrl.EventOnKongfuDecomposeTabClick += OnUIKongfuDecomposeTabClick;

                _kongfuListUICtrl.anyItemListPrefabUIController.EventOnEquipKongfuIconSpriteClick += OnKongfuIconSpriteClick;

                _kongfuListUICtrl.anyItemListPrefabUIController.EventOnEquipKongfuSelectButtonClick += OnKongfuSelectButtonClick;                

                _kongfuListUICtrl.anyItemListPrefabUIController.EventOnEquipKongfuSetEquipButtonClick += OnKongfuSetEquipButtonClick;                

                _kongfuListUICtrl.anyItemListPrefabUIController.EventOnKongfuEnhanceButtonClick += OnKongfuEnhanceButtonClick;
            }

            // An empty parameter means neither NoInitList nor any reinit marker is present, so the
            // list is fully built unless the mode case ignores the flag.
            UpdateDynamicDataToView(string.Empty);

            // Input is released only after the first view update, so clicks cannot reach handlers
            // before the list exists.
            UnblockUIInput();            
        }

        protected override void StartLoadLayerRes(ScreenLayerDelegate OnLayerLoadFinished) {
            SceneManager sm = SceneManager.instance;

            // Creates the layer or reuses an existing one named "KongfuListUI";
            // OnLayerLoadFinished is hooked to its events so the base class learns when loading
            // ends.
            _uiLayer = sm.FindOrCreateLayer("KongfuListUI", ScreenLayerType.UI, new string[] { ResourcePathHelper.GetResPath("KongfuListUI") });
            _uiLayer.events += OnLayerLoadFinished;
        }

        protected override bool IsNeedReloadDynamicRes() {
            // Returns true as soon as any cached kongfu's icon is missing from the loaded sprites;
            // an empty cache returns false.
            foreach (ClientKongfuInfo kongfu in _cachedKongfuList) {
                if (!_spriteDict.ContainsKey(kongfu.ConfKongfuInfo.IconRes))
                    return true;
            }
            return false;
        }

        protected override bool IsNeedUpdateDynamicDataCache() {
            // Refreshes only when the player context reports a kongfu list time later than the one
            // stored at the last refresh; equal times skip the refresh.
            return _lastKongfuListUpdateTime < GameClient.instance.playerContext.lastKongfuListUpdateTime;
        }

        protected override void UpdateDynamicDataCacheImpl() {
            _cachedKongfuList.Clear();
            PlayerContext playerContext = GameClient.instance.playerContext;

            // Copies the dictionary values rather than keeping the dictionary, so sorting this
            // list does not touch the player context.
            _cachedKongfuList.AddRange(playerContext.clientKongfuDict.Values);
            _lastKongfuListUpdateTime = playerContext.lastKongfuListUpdateTime;
        }

        protected override void CollectAllSpriteForLoadDynamicRes(Dictionary<string, SpriteInfo> spriteDict) {
            foreach (ClientKongfuInfo kongfu in _cachedKongfuList) {
                // Several kongfu can share one icon; the ContainsKey check stops Dictionary.Add
                // from throwing on a duplicate key.
                if (!spriteDict.ContainsKey(kongfu.ConfKongfuInfo.IconRes)) {
                    SpriteInfo spriteInfo = new SpriteInfo(kongfu.ConfKongfuInfo.IconRes);
                    spriteDict.Add(kongfu.ConfKongfuInfo.IconRes, spriteInfo);
                }
            }
        }

        protected override void UpdateDynamicDataToViewImpl(string param = "") {
            Debug.Log("KongfuListUITask::UpdateDynamicDataToView");
            _kongfuListUICtrl.EnableAllScrollView();

            // The rebuild flag starts true, NoInitList turns it off, and any of the three reinit
            // markers turns it back on. For example, "[NoInitList][ReinitBySetup]" still rebuilds.
            bool needReinitList = true;
            if (param.Contains(UVParam_NoInitList))
                needReinitList = false;
            if (param.Contains(UVParam_DataCacheUpdated) || param.Contains(UVParam_DyResLoaded) || param.Contains(UVParam_ReinitBySetup)) {
                needReinitList = true;
            }

            // Switching the controller to a different mode always forces a rebuild, whatever the
            // parameter said.
            if (_kongfuListUICtrl.Mode != _mode) {
                _kongfuListUICtrl.SwitchMode(_mode);
                needReinitList = true;
            }

            var playerContext = GameClient.instance.playerContext;

            switch (_mode) {
                case "KongfuList":
                    if (needReinitList) {
                        // Full rebuild sorts with the default order and gives items the enhance
                        // button; without a rebuild only item data is refreshed in the existing
                        // rows.
                        GameClient.instance.playerContext.SortKongfu(_cachedKongfuList, SortType.Default);
                        _kongfuListUICtrl.anyItemListPrefabUIController.InitWithList(_cachedKongfuList, _spriteDict, "KongfuEnhanceButton", false);
                    } else {
                        _kongfuListUICtrl.anyItemListPrefabUIController.UpdateListItemData<ClientKongfuInfo>(_cachedKongfuList);
                    }
                    break;
                case "KongfuSet":
                    // This mode ignores the rebuild flag and always sorts and rebuilds.
                    GameClient.instance.playerContext.SortKongfu(_cachedKongfuList, SortType.Default);
                    _kongfuListUICtrl.anyItemListPrefabUIController.InitWithList(_cachedKongfuList, _spriteDict, "EquipButton", false, kongfu => {
                        // The predicate is true only for kongfu of the target slot's sub type that
                        // are not the one already equipped there.
                        return kongfu.ConfKongfuInfo.SubType == _kongfuSetSrcSlot && kongfu != _equipSetSrcCurrKongfu;
                    });
                    break;
                case "KongfuDecomposeSelect":
                    if (needReinitList) {
                        GameClient.instance.playerContext.SortKongfu(_cachedKongfuList, SortType.SubStarDec);
                        _kongfuListUICtrl.anyItemListPrefabUIController.InitWithList(_cachedKongfuList, _spriteDict, "SelectButton", false, kongfu => {
                            // Only unequipped kongfu with at least three stars pass; a two-star or
                            // equipped kongfu gives false.
                            return !kongfu.IsEquiped() && kongfu.Star >= 3;
                        });
                        // After a rebuild the stored selection is marked again by instance id, so
                        // a selection passed in through setup shows up on the new rows.
                        foreach (var item in _selectedList) {
                            _kongfuListUICtrl.anyItemListPrefabUIController.SetSelected(item.InstanceId, true);
                        }
                    }
                    // The count display is refreshed in every case, including the NoInitList
                    // updates sent after each selection toggle.
                    _kongfuListUICtrl.SetDecomposeSelectCount(_selectedList.Count);
                    break;
                default:
                    break;
            }

            //params for ui tutorial
            var userGuide = UserGuideUITask.QueryUserGuide(UserGuideUITask.GetLocationByUITaskName(typeof(KongfuListUITask).Name));
            // A guide activated by UI loading takes over: scroll views are disabled, input is
            // blocked while the guide runs, and a handler is queued to pause the guide task when
            // OnUserGuideEnd next runs.
            if (userGuide != null && userGuide.IsActivateByUILoading) {
                _kongfuListUICtrl.DisableAllScrollView();
                UserGuideUITask.LaunchUserGuide(userGuide, null,
                    () => {             //entering user guide
                        BlockUIInput();
                    },
                    () => {             //exiting user guide
                        UnblockUIInput();
                    }
                );

                eventOnUserGuideEnd += () => {
                    UITaskManager.Instance.PauseUITask(typeof(UserGuideUITask).Name);
                };
            }
        }

        /// <summary>
        /// Empties only the decompose selection; the cached list and the mode settings stay.
        /// </summary>
        protected void ClearDynamicContext() {
            _selectedList.Clear();
        }

        #region UI Event Handling
        private void OnUIReturnButtonClick() {
            Debug.Log("KongfuListUITask::OnUIReturnButtonClick");
            // Every handler returns early while input is blocked or the task is not running, so
            // clicks during a network request or a guide, or after a pause, have no effect.
            if (_blockUIInput || state != TaskState.Running)
                return;

            PMCommonUtility.PlaySoundWithID("CancelButton");
            //try to start new queued user guide, old user guide won't accept event anymore so can leave
            OnUserGuideEnd();

            // Pause comes before starting the next screen in both branches, so this task is not
            // running while the return target runs.
            if (_returnAction != null) {
                Pause();
                _returnAction();
            } else {
                Pause();
                // Without a return action, the fallback is the battle team screen for the player's
                // own team.
                UITaskManager.Instance.StartUITask<BattleTeamUITask>(typeof(BattleTeamUITask).Name, btTask => btTask.SetupForStartBySelfTeam());
            }
        }

        private void OnUIKongfuRobButtonClick() {
            Debug.Log("KongfuListUITask::OnUIKongfuRobButtonClick");
            if (_blockUIInput || state != TaskState.Running)
                return;

            PMCommonUtility.PlaySoundWithID("CommonButton");
            //try to start new queued user guide, old user guide won't accept event anymore so can leave
            OnUserGuideEnd();

            var requirement = LogicDataHelper.ConfigDataLoader.GetMainSceneUIFunctionLevelRequirement(UIFunctionType.KongfuRob);
            // Shows the configured low-level message and stays on this screen when the player's
            // level is below the requirement.
            if (GameClient.instance.playerContext.bjLevel < requirement.NeedLevel) {
                TipsBoxTask.Show(requirement.LowerLevelInfo);
                return;
            }

            Pause();
            UITaskManager.Instance.StartUITask<KongfuRobUITask>(typeof(KongfuRobUITask).Name, newTask => {
                // The rob screen's return callback restarts this list with the same mode and slot
                // fields but a null return action, so the earlier return action is not carried
                // back.
                newTask.SetupForStartWithNewReturnAction(GameClient.instance.playerContext.clientKongfuFragmentList, GameClient.instance.playerContext.avoidBattleEndTime, () => {
                    UITaskManager.Instance.StartUITask<KongfuListUITask>(typeof(KongfuListUITask).Name, subTask => {
                        subTask.SetupForStart(_mode, _kongfuSetSrcCardInfo, _kongfuSetSrcSlot, _equipSetSrcCurrKongfu, false, true, null);
                    });
                });
            });
        }
        
        private void OnKongfuIconSpriteClick(EquipKongfuListItemUIController ctrl) {
            Debug.Log("KongfuListUITask::OnItemIconSpriteClick");
            if (_blockUIInput || state != TaskState.Running)
                return;

            PMCommonUtility.PlaySoundWithID("PageButton");
            //try to start new queued user guide, old user guide won't accept event anymore so can leave
            OnUserGuideEnd();

            switch (_mode) {
                case "KongfuList":
                    // In list mode the detail view gets an enhance button whose callback restarts
                    // this list with the current settings, and this task is passed to the detail
                    // view.
                    UITaskManager.Instance.StartUITask<EquipKongfuDetailUITask>(typeof(EquipKongfuDetailUITask).Name, (EquipKongfuDetailUITask task) => {
                        var btnFuncDict = new Dictionary<string, Action>();
                        btnFuncDict.Add("KongfuEnhanceButton", () => {
                           UITaskManager.Instance.StartUITask<KongfuListUITask>(typeof(KongfuListUITask).Name, subTask => {
                                subTask.SetupForStart(_mode, _kongfuSetSrcCardInfo, _kongfuSetSrcSlot, _equipSetSrcCurrKongfu, false, true, _returnAction);
                            });
                        });
                        ClientKongfuInfo kongfu = GameClient.instance.playerContext.GetClientKongfuInfoById(ctrl.InstanceId);
                        task.SetupForStart(kongfu, null, "KongfuEnhanceButton", btnFuncDict, this);
                    });
                    break;
                case "KongfuSet":
                    UITaskManager.Instance.StartUITask<EquipKongfuDetailUITask>(typeof(EquipKongfuDetailUITask).Name, (EquipKongfuDetailUITask task) => {
                        var btnFuncDict = new Dictionary<string, Action>();
                        // The equip button here only opens the battle team screen with the chosen
                        // kongfu and the source card's id; it sends no request itself.
                        btnFuncDict.Add("EquipButton", () => {
                            Pause();
                            UITaskManager.Instance.StartUITask<BattleTeamUITask>(typeof(BattleTeamUITask).Name, (BattleTeamUITask battleTeamTask) => {
                                battleTeamTask.SetupForStartBySelfTeam(GameClient.instance.playerContext.GetClientKongfuInfoById(ctrl.InstanceId), _kongfuSetSrcCardInfo.CardInstanceId);
                            });
                        });
                        task.SetupForStart(GameClient.instance.playerContext.GetClientKongfuInfoById(ctrl.InstanceId), _kongfuSetSrcCardInfo, "EquipButton", btnFuncDict);
                    });
                    break;
                case "KongfuDecomposeSelect":
                    UITaskManager.Instance.StartUITask<EquipKongfuDetailUITask>(typeof(EquipKongfuDetailUITask).Name, (EquipKongfuDetailUITask task) => {
                        // In decompose mode the detail view is opened with just the kongfu and no
                        // button setup.
                        task.SetupForStart(GameClient.instance.playerContext.GetClientKongfuInfoById(ctrl.InstanceId), null);
                    });
                    break;
                default:
                    break;
            }
            
        }

        private void OnKongfuEnhanceButtonClick(EquipKongfuListItemUIController obj) {
            Debug.Log("KongfuListUITask::OnItemKongfuEnhanceButtonClick");
            if (_blockUIInput || state != TaskState.Running)
                return;

            PMCommonUtility.PlaySoundWithID("CommonButton");
            //try to start new queued user guide, old user guide won't accept event anymore so can leave
            OnUserGuideEnd();

            ClientKongfuInfo kongfu = GameClient.instance.playerContext.GetClientKongfuInfoById(obj.InstanceId);
            // Kongfu of sub type QiTaGong cannot be enhanced; a message from the string table is
            // shown and the task keeps running.
            if (kongfu.ConfKongfuInfo.SubType == KongfuSubType.QiTaGong) {
                TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("UnenhancedKongfu", "UnenhancedKongfu").Value);
                return;
            }

            Pause();
            UITaskManager.Instance.StartUITask<KongfuReformEnhanceUITask>(typeof(KongfuReformEnhanceUITask).Name, (KongfuReformEnhanceUITask task) => { 
                // The enhance screen's return callback restarts this list with the current
                // settings and the existing return action.
                task.SetupForStart(kongfu, () => {
                    UITaskManager.Instance.StartUITask<KongfuListUITask>(typeof(KongfuListUITask).Name, subTask => {
                        subTask.SetupForStart(_mode, _kongfuSetSrcCardInfo, _kongfuSetSrcSlot, _equipSetSrcCurrKongfu, false, true, _returnAction);
                    });
                });
            });
        }

        private void OnKongfuSelectButtonClick(EquipKongfuListItemUIController ctrl) {
            Debug.Log("KongfuListUITask::OnUIKongfuSelectButtonClick");
            if (_blockUIInput || state != TaskState.Running)
                return;

            PMCommonUtility.PlaySoundWithID("CommonButton");
            //try to start new queued user guide, old user guide won't accept event anymore so can leave
            OnUserGuideEnd();

            ClientKongfuInfo clientKongfu = GameClient.instance.playerContext.GetClientKongfuInfoById(ctrl.InstanceId);
            // Toggles the clicked kongfu by reference: a second click removes it and clears its
            // highlight.
            if (_selectedList.Contains(clientKongfu)) {
                _selectedList.Remove(clientKongfu);
                _kongfuListUICtrl.anyItemListPrefabUIController.SetSelected(clientKongfu.InstanceId, false);
            } else {
                // The six-item limit applies only in decompose mode; a seventh add returns before
                // changing the list or the view.
                if (_mode == "KongfuDecomposeSelect" && _selectedList.Count >= 6) {
                    return;
                }
                _selectedList.Add(clientKongfu);
                _kongfuListUICtrl.anyItemListPrefabUIController.SetSelected(clientKongfu.InstanceId, true);
            }

            // NoInitList keeps the list rows as they are and only refreshes data and the selection
            // count, so the rows the user is scrolling are not rebuilt.
            UpdateDynamicDataToView(UVParam_NoInitList);
        }

        private void OnKongfuSetEquipButtonClick(EquipKongfuListItemUIController ctrl) {
            Debug.Log("KongfuListUITask::OnItemEquipButtonClick");
            if (_blockUIInput || state != TaskState.Running)
                return;

            PMCommonUtility.PlaySoundWithID("CommonButton");
            //try to start new queued user guide, old user guide won't accept event anymore so can leave
            OnUserGuideEnd();

            ClientKongfuInfo kongfu = GameClient.instance.playerContext.GetClientKongfuInfoById(ctrl.InstanceId);

            // Input stays blocked until the net task stops, on success or failure, so a second
            // equip click cannot start another request.
            BlockUIInput();
            // The slot enum value minus one is sent as the index; a slot whose value is 2 becomes
            // index 1.
            KongfuSetNetTask task = new KongfuSetNetTask(_kongfuSetSrcCardInfo, (int)_kongfuSetSrcSlot - 1, ctrl.InstanceId);
            task.onStop += (Task t) => {
                KongfuSetNetTask setTask = t as KongfuSetNetTask;

                UnblockUIInput();

                // On success this task pauses and the battle team screen opens with the new
                // kongfu. On failure the task stays open and shows either the relogin message or
                // the general failure message.
                if (setTask.isSuccess) {
                    Pause();

                    PMCommonUtility.PlaySoundWithID("EquipFinish");

                    UITaskManager.Instance.StartUITask<BattleTeamUITask>(typeof(BattleTeamUITask).Name, (BattleTeamUITask btTask) => {
                        btTask.SetupForStartBySelfTeam(GameClient.instance.playerContext.GetClientKongfuInfoById(ctrl.InstanceId), _kongfuSetSrcCardInfo.CardInstanceId);
                    });
                }
                else {
                    if (setTask.isRelogin) {
                        TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFailRelogin").Value);
                    }
                    else {
                        TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFail").Value);
                    }
                }
            };
            task.Start();
        }

        private void OnUIKongfuDecomposeConfirmButtonClick() {
            Debug.Log("KongfuListUITask::OnUIKongfuDecomposeConfirmButtonClick");
            if (_blockUIInput || state != TaskState.Running)
                return;

            PMCommonUtility.PlaySoundWithID("CommonButton");
            //try to start new queued user guide, old user guide won't accept event anymore so can leave
            OnUserGuideEnd();

            Pause();
            UITaskManager.Instance.StartUITask<DecomposeUITask>(typeof(DecomposeUITask).Name, task => {
                // The current selection is handed to the decompose screen and then cleared after
                // StartUITask returns, so a later resume starts with no selection.
                task.SetDecomposeKongfuList(_selectedList);
            });
            _selectedList.Clear();            
        }

        private void OnUICardDecomposeTabClick() {
            Debug.Log("KongfuListUITask::OnUICardDecomposeTabClick");
            if (_blockUIInput || state != TaskState.Running)
                return;
            PMCommonUtility.PlaySoundWithID("CommonButton");

            //try to start new queued user guide, old user guide won't accept event anymore so can leave
            OnUserGuideEnd();

            Pause();
            UITaskManager.Instance.StartUITask<CardListUITask>(typeof(CardListUITask).Name, (CardListUITask listTask) => {
                // Opens the card list in its decompose selection mode with no preselection,
                // passing the return action so the return button still leads back to where this
                // list was opened from.
                listTask.SetupForStartForDecomposeSelect(null, true, _returnAction);
            });
        }

        private void OnUIEquipDecomposeTabClick() {
            Debug.Log("KongfuListUITask::OnUIEquipDecomposeTabClick");
            if (_blockUIInput || state != TaskState.Running)
                return;
            PMCommonUtility.PlaySoundWithID("CommonButton");

            //try to start new queued user guide, old user guide won't accept event anymore so can leave
            OnUserGuideEnd();

            Pause();
            UITaskManager.Instance.StartUITask<EquipListUITask>(typeof(EquipListUITask).Name, (EquipListUITask listTask) => {
                // Same as the card tab, but for the equipment list.
                listTask.SetupForStartForDecomposeSelect(null, true, _returnAction);
            });
        }

        /// <summary>
        /// This tab belongs to the screen already shown, so it only plays the sound and ends the
        /// guide; no other task is started.
        /// </summary>
        private void OnUIKongfuDecomposeTabClick() {
            Debug.Log("KongfuListUITask::OnUIKongfuDecomposeTabClick");
            if (_blockUIInput || state != TaskState.Running)
                return;
            PMCommonUtility.PlaySoundWithID("CommonButton");

            //try to start new queued user guide, old user guide won't accept event anymore so can leave
            OnUserGuideEnd();
        }
        #endregion

        protected KongfuListUIController _kongfuListUICtrl {
            // Casts the shared base controller with "as", so it reads as null when no controller
            // is set or it is of another type; OnLoadResComplete relies on the null case to run
            // its lookup.
            get { return _uiCtrl as KongfuListUIController; }
            set { _uiCtrl = value; }
        }

        /// <summary>
        /// Runs the queued handler once and clears it, then starts any guide for this screen that
        /// is activated by clicks, queuing a new handler that pauses the guide task.
        /// </summary>
        protected override void OnUserGuideEnd() {
            if (eventOnUserGuideEnd != null) {
                eventOnUserGuideEnd();
                eventOnUserGuideEnd = null;
            }
            var userGuide = UserGuideUITask.QueryUserGuide(UserGuideUITask.GetLocationByUITaskName(typeof(KongfuListUITask).Name));
            if (userGuide != null && userGuide.IsActivateByUIClicked) {
                UserGuideUITask.LaunchUserGuide(userGuide, null,
                    () => {             //entering user guide
                        BlockUIInput();
                    },
                    () => {             //exiting user guide
                        UnblockUIInput();
                    }
                );

                eventOnUserGuideEnd += () => {
                    UITaskManager.Instance.PauseUITask(typeof(UserGuideUITask).Name);
                };
            }
        }
    }

    /// <summary>
    /// Sends a request to put a kongfu into a slot of a card's battle team and stops when the
    /// server acknowledges, with isSuccess set from the reply's result code.
    /// </summary>
    class KongfuSetNetTask : NetworkTransactionTask
    {
        public KongfuSetNetTask(
            ClientCardInfo cardInfo,
            int index, 
            ulong kongfuInstanceId
        )
            : base(typeof(EquipSetNetTask).Name)
        {
            _cardInfo = cardInfo;
            _index = index;
            _kongfuInstanceId = kongfuInstanceId;
        }

        protected override void RegisterNetworkEvent()
        {
            base.RegisterNetworkEvent();
            // The ack handler is added on registration and removed on unregistration, so only a
            // registered task receives acks from the player context.
            GameClient.instance.playerContext.EventOnKongfuSetAck += OnKongfuSetAck;
        }

        protected override void UnregisterNetworkEvent()
        {
            GameClient.instance.playerContext.EventOnKongfuSetAck -= OnKongfuSetAck;
            base.UnregisterNetworkEvent();
        }

        protected override void StartNetWorking()
        {
            base.StartNetWorking();
            // The request names the card by its battle team slot index, together with the kongfu
            // slot index and the kongfu instance id.
            GameClient.instance.playerContext.OnBattleTeamChangeKongfu(_cardInfo.BattleTeamSlotIndex, _index, _kongfuInstanceId);
        }

        private void OnKongfuSetAck(KongfuSetAck msg)
        {
            Debug.Log("KongfuSetNetTask OnKongfuSetAck");
            // Any result other than KONGFU_SET_SUCCEED counts as failure; Stop then fires onStop,
            // where the list task reads isSuccess.
            if (msg.Result == (int)KongfuSetRetCode.KONGFU_SET_SUCCEED)
            {
                this.isSuccess = true;
            }
            else
            {
                this.isSuccess = false;
            }

            Stop();
        }

        private ClientCardInfo _cardInfo;
        private int _index;
        private ulong _kongfuInstanceId;
    }
}
