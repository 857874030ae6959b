/*
 * Shows a detail popup for one piece of equipment or one kongfu, either an owned instance or a
 * bare config entry, and routes its buttons to equip, unequip, enhance or swap actions. A
 * SetupForStart overload must run before the task starts, to fill the state fields and pick _mode.
 * The load path then gathers icon sprites for that mode, pushes the layer, binds the controller
 * once and fills it. Button handlers share the same guards and end any running user guide. Then
 * each runs a set or unset network task, or pauses this task and starts another UI task, reporting
 * back through the caller's named callbacks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.LogicData;
using Quaterex.ProjectM.ClientLogicData;
using Quaterex.ProjectM.Protocol;
using Quaterex.ProjectM.Config;
using UnityEngine.UI;
using Quaterex.ProjectM.CommonUtility;

namespace Quaterex.ProjectM.Tasks
{
    class EquipKongfuDetailUITask : UITaskBase
    {
        #region Task Setup State Data

        /// <summary>
        /// Owned instance being shown; null when set up from a config entry alone, which makes
        /// UpdateDynamicDataToViewImpl use the conf-based Init call.
        /// </summary>
        private ClientEquipInfo _equip;
        private ClientKongfuInfo _kongfu;
        /// <summary>
        /// Every overload of a mode fills these config rows, taking them from the instance when one
        /// is given, so sprite collection can rely on them alone.
        /// </summary>
        private ConfEquip _confEquip;
        private ConfKongfu _confKongfu;
        /// <summary>
        /// Link entries whose LinkCardIconRes paths are loaded as extra sprites, looked up by the
        /// instance's id or the config row's ID.
        /// </summary>
        private List<ClientEquipLinkInfo> _equipLinkList;
        private List<ClientKongfuLinkInfo> _kongfuLinkList;

        /// <summary>
        /// Passed unchanged to whichever controller Init call is chosen.
        /// </summary>
        private string _buttonNames;
        private ClientCardInfo _srcCardInfo;
        /// <summary>
        /// Callbacks keyed by button name and looked up with fixed keys such as "EquipButton" and
        /// "RemoveButton"; when null, or when a key is absent, no callback runs.
        /// </summary>
        private Dictionary<string, Action> _returnActionDict;

        /// <summary>
        /// Either "EquipInfo" or "KongfuInfo"; it picks the branch taken by sprite collection and
        /// by the equip, exchange and remove handlers. ClearSetupForStart leaves it alone, so each
        /// overload sets it itself.
        /// </summary>
        private string _mode;

        /// <summary>
        /// Task paused together with this one by PauseWithSrcUITask; only the kongfu-instance
        /// overload assigns it.
        /// </summary>
        private UITaskBase _srcUITask;

        #endregion

        public EquipKongfuDetailUITask()
            : base(typeof(EquipKongfuDetailUITask).Name)
        {

        }

        #region Setup Method

        /// <summary>
        /// Sets up the view for an owned equipment instance, keeping both the instance and its
        /// config row so that the instance branch of UpdateDynamicDataToViewImpl is taken.
        /// </summary>
        public void SetupForStart(ClientEquipInfo equip, ClientCardInfo srcCardInfo, string buttonNames, Dictionary<string, Action> returnActionDict = null)
        {
            // UpdateDynamicDataToViewImpl checks _equip before anything else, so a field left by
            // an earlier kongfu or equipment setup would change which view is drawn.
            ClearSetupForStart();

            _equip = equip;
            _srcCardInfo = srcCardInfo;
            _confEquip = _equip.ConfEquipInfo;
            _equipLinkList = ClientEquipInfo.GetLinkList(equip.EquipId);
            _buttonNames = buttonNames;
            _returnActionDict = returnActionDict;
            _mode = "EquipInfo";
        }

        /// <summary>
        /// Kongfu-instance setup; it also records srcUITask, which the kongfu-enhance button pauses
        /// along with this task.
        /// </summary>
        public void SetupForStart(ClientKongfuInfo kongfu, ClientCardInfo srcCardInfo, string buttonNames = "", Dictionary<string, Action> returnActionDict = null, UITaskBase srcUITask = null)
        {
            ClearSetupForStart();

            _kongfu = kongfu;
            _srcCardInfo = srcCardInfo;
            _confKongfu = _kongfu.ConfKongfuInfo;
            _kongfuLinkList = ClientKongfuInfo.GetLinkList(kongfu.KongfuId);
            _buttonNames = buttonNames;
            _returnActionDict = returnActionDict;
            _mode = "KongfuInfo";

            _srcUITask = srcUITask;
        }

        /// <summary>
        /// Config-only kongfu view: _kongfu, _srcCardInfo and _returnActionDict stay null after the
        /// clear, so InitWithKongfuConf is used.
        /// </summary>
        public void SetupForStart(ConfKongfu confKongfu, string buttonNames = "")
        {
            ClearSetupForStart();

            _confKongfu = confKongfu;
            _kongfuLinkList = ClientKongfuInfo.GetLinkList(confKongfu.ID);
            _buttonNames = buttonNames;
            _mode = "KongfuInfo";
        }

        /// <summary>
        /// Config-only equipment view; _equip stays null, so InitWithEquipConf is used.
        /// </summary>
        public void SetupForStart(ConfEquip confEquip, string buttonNames = "")
        {
            ClearSetupForStart();

            _confEquip = confEquip;
            _equipLinkList = ClientEquipInfo.GetLinkList(confEquip.ID);
            _buttonNames = buttonNames;
            _mode = "EquipInfo";
        }

        /// <summary>
        /// Resets the per-item fields before each setup; _mode and _srcUITask are assigned by the
        /// overloads instead.
        /// </summary>
        protected void ClearSetupForStart()
        {
            _equip = null;
            _kongfu = null;
            _srcCardInfo = null;
            _confEquip = null;
            _equipLinkList = null;
            _kongfuLinkList = null;
            _buttonNames = null;
            _returnActionDict = null;
        }

        /// <summary>
        /// Pauses the source task first, when one was given, then this task.
        /// </summary>
        protected void PauseWithSrcUITask()
        {
            if (_srcUITask != null)
            {
                _srcUITask.Pause();
            }
            base.Pause();
        }

        #endregion
        #region Task Override

        protected override bool OnStart()
        {
            Debug.Log("EquipKongfuDetailUITask::OnStart");

            return base.OnStart();
        }

        protected override void OnStop()
        {
            Debug.Log("EquipKongfuDetailUITask::OnStop");

            // Drop any guide-end handler queued during this run so it is not invoked after the
            // task has stopped.
            eventOnUserGuideEnd = null;

            base.OnStop();
        }

        protected override bool OnResume()
        {
            Debug.Log("EquipKongfuDetailUITask::OnResume");

            return base.OnResume();
        }

        protected override void OnPause()
        {
            Debug.Log("EquipKongfuDetailUITask::OnPause");

            // Same reset on pause, so a resumed task starts with no queued guide handler.
            eventOnUserGuideEnd = null;

            base.OnPause();
        }

        /// <summary>
        /// Runs once the layer assets are loaded: shows the layer, binds the controller and fills
        /// it with the current setup.
        /// </summary>
        protected override void OnLoadResComplete()
        {
            Debug.Log("EquipKongfuDetailUITask::OnLoadResComplete");

            // layer load complete, push layer to stack
            SceneManager sm = SceneManager.instance;
            sm.PushStack(_uiLayer);

            // create detail ui controller
            if (_detailUICtrl == null)
            {
                // The controller is looked up and its events subscribed only while _detailUICtrl
                // is null. A resumed task that still holds the controller therefore does not
                // subscribe its handlers twice. Passing true includes inactive children.
                EquipKongfuDetailUIController[] cs = _uiLayer.GetComponentsInChildren<EquipKongfuDetailUIController>(true);
                if (cs.Length == 0)
                {
                    // A layer without the controller cannot be shown, so loading fails here.
                    throw new Exception("EquipKongfuDetailUIController can not find");
                }
                _detailUICtrl = cs[0];
                _detailUICtrl.EventOnCloseButtonClick += OnUICloseButtonClick;
                _detailUICtrl.EventOnEquipButtonClick += OnUIEquipButtonClick;
                _detailUICtrl.EventOnEquipEnhanceButtonClick += OnUIEquipEnhanceButtonClick;
                _detailUICtrl.EventOnExchangeButtonClick += OnUIExchangeButtonClick;
                _detailUICtrl.EventOnKongfuEnhanceButtonClick += OnUIKongfuEnhanceButtonClick;
                _detailUICtrl.EventOnRemoveButtonClick += OnUIRemoveButtonClick;
            }

            UpdateDynamicDataToView(string.Empty);

            // Button input is enabled only after the view has been filled.
            UnblockUIInput();
        }

        /// <summary>
        /// Finds or creates the UI layer from its resource path and attaches the load-finished
        /// callback to the layer's events.
        /// </summary>
        protected override void StartLoadLayerRes(ScreenLayerDelegate OnLayerLoadFinished)
        {
            SceneManager sm = SceneManager.instance;
            _uiLayer = sm.FindOrCreateLayer("EquipKongfuDetailUI", ScreenLayerType.UI,
                new string[] { ResourcePathHelper.GetResPath("EquipKongfuDetailUI"), });
            _uiLayer.events += OnLayerLoadFinished;
        }

        protected override void OnLayerLoadFinished(string layerName, string eventName, string param)
        {
            Debug.Log("EquipKongfuDetailUITask::OnLayerLoadFinished");

            base.OnLayerLoadFinished(layerName, eventName, param);
        }

        /// <summary>
        /// Always true: each setup can show a different item with different icons.
        /// </summary>
        protected override bool IsNeedReloadDynamicRes()
        {
            return true;
        }

        protected override bool IsNeedUpdateDynamicDataCache()
        {
            return true;
        }

        /// <summary>
        /// Fills spriteDict with the current config row's icon and the distinct, non-empty
        /// link-card icons, using each path as both key and SpriteInfo source. Example: main icon B
        /// with links whose icons are A, A and empty gives two entries, B and A.
        /// </summary>
        protected override void CollectAllSpriteForLoadDynamicRes(Dictionary<string, SpriteInfo> spriteDict)
        {
            switch (_mode)
            {
                case "EquipInfo":
                    if (_confEquip != null)
                    {
                        SpriteInfo si = new SpriteInfo(_confEquip.IconRes);
                        spriteDict.Add(_confEquip.IconRes, si);
                    }
                    if (_equipLinkList != null)
                    {
                        foreach (ClientEquipLinkInfo equipLink in _equipLinkList)
                        {
                            // Dictionary.Add throws on a repeated key, so paths already present
                            // and empty paths are skipped.
                            if ((!string.IsNullOrEmpty(equipLink.LinkCardIconRes))
                                && (!spriteDict.ContainsKey(equipLink.LinkCardIconRes)))
                            {
                                SpriteInfo si = new SpriteInfo(equipLink.LinkCardIconRes);
                                spriteDict.Add(equipLink.LinkCardIconRes, si);
                            }
                        }
                    }
                    break;
                case "KongfuInfo":
                    if (_confKongfu != null)
                    {
                        SpriteInfo si = new SpriteInfo(_confKongfu.IconRes);
                        spriteDict.Add(_confKongfu.IconRes, si);
                    }
                    if (_kongfuLinkList != null)
                    {
                        foreach (ClientKongfuLinkInfo kongfuLink in _kongfuLinkList)
                        {
                            if ((!string.IsNullOrEmpty(kongfuLink.LinkCardIconRes))
                                && (!spriteDict.ContainsKey(kongfuLink.LinkCardIconRes)))
                            {
                                SpriteInfo si = new SpriteInfo(kongfuLink.LinkCardIconRes);
                                spriteDict.Add(kongfuLink.LinkCardIconRes, si);
                            }
                        }
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Chooses the Init call from whichever field is set, testing equipment before kongfu and
        /// instances before configs. The instance overloads also set the config row, so the
        /// instance test has to come first. If nothing is set, it throws.
        /// </summary>
        protected override void UpdateDynamicDataToViewImpl(string param = "")
        {
            if (_equip != null)
            {
                _detailUICtrl.InitWithEquipInstance(_equip, _spriteDict, _buttonNames);
            }
            else if (_confEquip != null)
            {
                _detailUICtrl.InitWithEquipConf(_confEquip, _spriteDict, _buttonNames);
            }
            else if (_kongfu != null)
            {
                _detailUICtrl.InitWithKongfuInstance(_kongfu, _spriteDict, _buttonNames);
            }
            else if (_confKongfu != null)
            {
                _detailUICtrl.InitWithKongfuConf(_confKongfu, _spriteDict, _buttonNames);
            }
            else
            {
                throw new Exception("UpdateDynamicDataToView nothing to update");
            }

            _detailUICtrl.ResetPosition();

            // check for user guide
            string ugLocation = UserGuideUITask.GetLocationByUITaskName(typeof(EquipKongfuDetailUITask).Name);
            // Looks up the guide registered for this task's location; only a guide flagged to
            // start on UI loading launches here.
            ConfUserGuideData ug = UserGuideUITask.QueryUserGuide(ugLocation);
            if (ug != null && ug.IsActivateByUILoading)
            {
                // The two callbacks block and unblock this task's input around the guide.
                UserGuideUITask.LaunchUserGuide(ug,
                    null,
                    () =>
                    {
                        BlockUIInput();
                    },
                    () =>
                    {
                        UnblockUIInput();
                    });

                // Queued so that the next OnUserGuideEnd, which every button handler calls, pauses
                // UserGuideUITask.
                eventOnUserGuideEnd += () =>
                    {
                        UITaskManager.Instance.PauseUITask("UserGuideUITask");
                    };
            }
        }

        #endregion

        #region UI Event Handler

        /// <summary>
        /// Closes the popup by pausing it. As in every button handler, clicks are ignored while
        /// input is blocked or the task is not running.
        /// </summary>
        void OnUICloseButtonClick()
        {
            Debug.Log("EquipKongfuDetailUITask::OnUICloseButtonClick");

            if (_blockUIInput)
            {
                return;
            }
            if (state != TaskState.Running)
            {
                return;
            }

            PMCommonUtility.PlaySoundWithID("CancelButton");

            // Finish any active guide step before leaving the view.
            OnUserGuideEnd();

            Pause();
        }

        /// <summary>
        /// Equips the shown item into the source card's slot through a network task and closes the
        /// popup only once the request succeeds.
        /// </summary>
        void OnUIEquipButtonClick()
        {
            Debug.Log("EquipKongfuDetailUITask::OnUIAcceptButtonClick");

            if (_blockUIInput)
            {
                return;
            }
            if (state != TaskState.Running)
            {
                return;
            }

            PMCommonUtility.PlaySoundWithID("CommonButton");

            OnUserGuideEnd();

            // Input stays blocked until the network task stops, so repeated clicks cannot start a
            // second request.
            BlockUIInput();

            switch (_mode)
            {
                case "EquipInfo":
                    // The slot index is SubType - 1, e.g. SubType 1 gives index 0; the instance's
                    // InstanceId names the item to put there.
                    EquipSetNetTask equipSetNetTask = new EquipSetNetTask(_srcCardInfo, (int)_equip.ConfEquipInfo.SubType - 1, _equip.InstanceId);
                    equipSetNetTask.onStop += (task) =>
                    {

                        EquipSetNetTask currTask = task as EquipSetNetTask;

                        // Input is unblocked whether the request succeeded or failed.
                        UnblockUIInput();

                        if (currTask.isSuccess)
                        {
                            // The popup is paused before the callback runs, so the caller's action
                            // runs with this task already paused.
                            Pause();
                            Action callBack;
                            if (_returnActionDict != null
                             && _returnActionDict.TryGetValue("EquipButton", out callBack))
                            {
                                callBack();
                            }

                        }
                        else
                        {
                            // Relogin failures get their own message; both texts come from the
                            // string table.
                            if (currTask.isRelogin)
                            {
                                TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFailRelogin").Value, 2);
                            }
                            else
                            {
                                TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFail").Value, 2);
                            }
                        }


                    };
                    equipSetNetTask.Start();
                    break;
                case "KongfuInfo":
                    // Same flow as equipment but with the kongfu's slot index; success also uses
                    // the "EquipButton" callback.
                    KongfuSetNetTask kongfuSetNetTask = new KongfuSetNetTask(_srcCardInfo, (int)_kongfu.ConfKongfuInfo.SubType - 1, _kongfu.InstanceId);
                    kongfuSetNetTask.onStop += (task) =>
                    {

                        KongfuSetNetTask currTask = task as KongfuSetNetTask;

                        UnblockUIInput();

                        if (currTask.isSuccess)
                        {
                            Pause();
                            Action callBack;
                            if (_returnActionDict != null
                             && _returnActionDict.TryGetValue("EquipButton", out callBack))
                            {
                                callBack();
                            }

                        }
                        else
                        {
                            if (currTask.isRelogin)
                            {
                                TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFailRelogin").Value, 2);
                            }
                            else
                            {
                                TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFail").Value, 2);
                            }
                        }


                    };
                    kongfuSetNetTask.Start();
                    break;
                default:
                    break;
            }
            
        }

        /// <summary>
        /// Pauses this popup and EquipListUITask, then opens EquipEnhanceReformUITask in "Enhance"
        /// mode for the shown equipment.
        /// </summary>
        void OnUIEquipEnhanceButtonClick()
        {
            Debug.Log("EquipKongfuDetailUITask::OnUIEquipEnhanceButtonClick");

            if (_blockUIInput)
            {
                return;
            }
            if (state != TaskState.Running)
            {
                return;
            }

            PMCommonUtility.PlaySoundWithID("CommonButton");

            OnUserGuideEnd();

            Pause();

            UITaskManager.Instance.PauseUITask(typeof(EquipListUITask).Name);
            
            UITaskManager.Instance.StartUITask<EquipEnhanceReformUITask>(typeof(EquipEnhanceReformUITask).Name,
                (task) =>
                {
                    Action callBack;
                    // The callback is the "RemoveButton" entry, or null when there is no
                    // dictionary or no such key, since TryGetValue sets it to null on a miss.
                    if(_returnActionDict != null)  _returnActionDict.TryGetValue("RemoveButton", out callBack);
                    else callBack = null;
                    task.SetupForStart("Enhance", _equip, callBack);
                });
        }

        /// <summary>
        /// Swaps the item: pauses this popup and opens the equipment or kongfu list filtered by the
        /// item's SubType for the source card.
        /// </summary>
        void OnUIExchangeButtonClick()
        {
            Debug.Log("EquipKongfuDetailUITask::OnUIExchangeButtonClick");

            if (_blockUIInput)
            {
                return;
            }
            if (state != TaskState.Running)
            {
                return;
            }

            PMCommonUtility.PlaySoundWithID("CommonButton");

            OnUserGuideEnd();

            Pause();

            switch (_mode)
            {
                case "EquipInfo":
                    UITaskManager.Instance.StartUITask<EquipListUITask>(typeof(EquipListUITask).Name,
                        (task) =>
                        {
                            // Inside setup the battle team screen is paused, and the list's
                            // completion callback restarts it on the source card's team.
                            UITaskManager.Instance.PauseUITask(typeof(BattleTeamUITask).Name);
                            task.SetupForStart("EquipSet", _srcCardInfo, _equip.ConfEquipInfo.SubType, _equip, false, true, () =>
                            {
                                UITaskManager.Instance.StartUITask<BattleTeamUITask>(typeof(BattleTeamUITask).Name,
                                    (btTask) =>
                                    {
                                        btTask.SetupForStartBySelfTeam(_srcCardInfo.CardInstanceId);
                                    });
                            });
                            
                        });
                    break;
                case "KongfuInfo":
                    UITaskManager.Instance.StartUITask<KongfuListUITask>(typeof(KongfuListUITask).Name,
                        (task) =>
                        {
                            UITaskManager.Instance.PauseUITask(typeof(BattleTeamUITask).Name);
                            task.SetupForStart("KongfuSet", _srcCardInfo, _kongfu.ConfKongfuInfo.SubType, _kongfu, false, true, () =>
                            {
                                UITaskManager.Instance.StartUITask<BattleTeamUITask>(typeof(BattleTeamUITask).Name,
                                    (btTask) =>
                                    {
                                        btTask.SetupForStartBySelfTeam(_srcCardInfo.CardInstanceId);
                                    });
                            });
                        });
                    break;
                default:
                    break;
            }

        }

        /// <summary>
        /// Opens KongfuReformEnhanceUITask for the kongfu instance, pausing the task passed to the
        /// kongfu overload as well as this one.
        /// </summary>
        void OnUIKongfuEnhanceButtonClick()
        {
            Debug.Log("EquipKongfuDetailUITask::OnUIKongfuEnhanceButtonClick");

            if (_blockUIInput)
            {
                return;
            }
            if (state != TaskState.Running)
            {
                return;
            }

            PMCommonUtility.PlaySoundWithID("CommonButton");

            OnUserGuideEnd();

            PauseWithSrcUITask();

            UITaskManager.Instance.StartUITask<KongfuReformEnhanceUITask>(typeof(KongfuReformEnhanceUITask).Name,
                (task) =>
                {
                    Action callBack;
                    // The callback comes from the "KongfuEnhanceButton" key, or is null otherwise.
                    if (_returnActionDict != null) _returnActionDict.TryGetValue("KongfuEnhanceButton", out callBack);
                    else callBack = null; 
                    task.SetupForStart(_kongfu, callBack);
                });

        }

        /// <summary>
        /// Unequips the slot matching the item's SubType. Unlike the equip button, the popup is
        /// paused at once, before the request is sent, not on success.
        /// </summary>
        void OnUIRemoveButtonClick()
        {
            Debug.Log("EquipKongfuDetailUITask::OnUIRemoveButtonClick");

            if (_blockUIInput)
            {
                return;
            }
            if (state != TaskState.Running)
            {
                return;
            }

            PMCommonUtility.PlaySoundWithID("CommonButton");

            OnUserGuideEnd();

            Pause();

            switch (_mode)
            {
                case "EquipInfo":
                    // Unsetting needs only the card and the slot index, SubType - 1.
                    EquipUnsetNetTask equipUnsetNetTask = new EquipUnsetNetTask(_srcCardInfo, (int)_equip.ConfEquipInfo.SubType - 1);
                    equipUnsetNetTask.onStop += (task) =>
                    {

                        EquipUnsetNetTask currTask = task as EquipUnsetNetTask;

                        // Called although this handler never called BlockUIInput.
                        UnblockUIInput();

                        if (currTask.isSuccess)
                        {
                            Action callBack;
                            // The success callback key depends on the mode:
                            // "RemoveButtonAndUnSetEffect" here,
                            // "RemoveButtonAndUnSetKongfuEffect" for kongfu.
                            if (_returnActionDict != null
                             && _returnActionDict.TryGetValue("RemoveButtonAndUnSetEffect", out callBack))
                            {
                                callBack();
                            }

                        }
                        else
                        {
                            if (currTask.isRelogin)
                            {
                                TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFailRelogin").Value, 2);
                            }
                            else
                            {
                                TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFail").Value, 2);
                            }
                        }


                    };
                    equipUnsetNetTask.Start();
                    break;
                case "KongfuInfo":
                    KongfuUnsetNetTask kongfuUnsetNetTask = new KongfuUnsetNetTask(_srcCardInfo, (int)_kongfu.ConfKongfuInfo.SubType - 1);
                    kongfuUnsetNetTask.onStop += (task) =>
                    {

                        KongfuUnsetNetTask currTask = task as KongfuUnsetNetTask;

                        UnblockUIInput();

                        if (currTask.isSuccess)
                        {
                            Action callBack;

                            if (_returnActionDict != null
                             && _returnActionDict.TryGetValue("RemoveButtonAndUnSetKongfuEffect", out callBack))
                            {
                                callBack();
                            }

                        }
                        else
                        {
                            if (currTask.isRelogin)
                            {
                                TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFailRelogin").Value, 2);
                            }
                            else
                            {
                                TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFail").Value, 2);
                            }
                        }


                    };
                    kongfuUnsetNetTask.Start();
                    break;
                default:
                    break;
            }
        }

        #endregion

        #region User Guide

        /// <summary>
        /// Handlers to run when the current guide step ends; added after a guide launches and
        /// cleared once run, on stop and on pause.
        /// </summary>
        private event Action eventOnUserGuideEnd;

        /// <summary>
        /// Each button handler calls this before acting. It runs and clears pending handlers, which
        /// pauses UserGuideUITask. Then, if this location has a guide flagged to start on click, it
        /// launches that guide and queues a new pause handler.
        /// </summary>
        protected override void OnUserGuideEnd()
        {
            if (eventOnUserGuideEnd != null)
            {
                eventOnUserGuideEnd();
                // Clearing after the call makes each queued handler run at most once.
                eventOnUserGuideEnd = null;
            }
            
            string ugLocation = UserGuideUITask.GetLocationByUITaskName(typeof(EquipKongfuDetailUITask).Name);
            ConfUserGuideData ug = UserGuideUITask.QueryUserGuide(ugLocation);
            if (ug != null && ug.IsActivateByUIClicked)
            {
                UserGuideUITask.LaunchUserGuide(ug,
                    null,
                    () =>
                    {
                        BlockUIInput();
                    },
                    () =>
                    {
                        UnblockUIInput();
                    });

                eventOnUserGuideEnd += () =>
                {
                    UITaskManager.Instance.PauseUITask("UserGuideUITask");
                };
            }
        }

        #endregion

        #region Layer Ctrl

        /// <summary>
        /// Typed view of the base _uiCtrl; the cast gives null if _uiCtrl holds another type, and
        /// OnLoadResComplete treats null as not yet bound.
        /// </summary>
        protected EquipKongfuDetailUIController _detailUICtrl
        {
            get { return _uiCtrl as EquipKongfuDetailUIController; }
            set { _uiCtrl = value; }
        }

        #endregion
    }
}
