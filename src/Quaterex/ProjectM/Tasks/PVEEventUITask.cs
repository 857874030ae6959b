/*
 * Shows a selection screen of PVE activities, built from an activity-info message that the caller
 * stores through SetupForStart before the task starts. After the layer loads, OnLoadResComplete
 * pushes it, binds the controller once and calls UpdateDynamicDataToView, whose implementation
 * rebuilds the item list with remaining times and level locks, then either selects an item or
 * launches a user guide. Item and enter clicks end the current guide step and reach
 * EnterSelectedEvent, which pauses this task and opens the chosen activity's screen. Some of those
 * screens restart this task with freshly requested data when they return. ActiveInstanceReqNetTask
 * sends one request and stops when its ack arrives, keeping the message for its onStop handlers.
 */
using UnityEngine;
using System.Collections.Generic;
using Quaterex.ProjectM.CommonUtility;
using Quaterex.ProjectM.Config;
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.LogicData;
using Quaterex.ProjectM.Protocol;
using System;

using Task = Quaterex.ProjectM.Core.Task;

namespace Quaterex.ProjectM.Tasks
{
    using static Quaterex.ProjectM.LogicData.LogicDataHelper;
    class PVEEventUITask : UITaskBase
    {
        /// <summary>
        /// Typed view of the base class's _uiCtrl field; the getter uses an as-cast, so it yields
        /// null when no controller is stored yet or the stored one is of another type, and the
        /// setter writes the same shared field the base class uses.
        /// </summary>
        private PVEEventUIController _baseController
        {
            get
            {
                return _uiCtrl as PVEEventUIController;
            }
            set
            {
                _uiCtrl = value;
            }
        }

        #region 要传入的参数
        /// <summary>
        /// Set by SetupForStart and read on every refresh and by the JuxianzhuangTask branch of
        /// EnterSelectedEvent; neither reader checks it for null, so it must be set before the view
        /// is first updated.
        /// </summary>
        JuxianzhuangActiveInfoAck _juXianZhuangMsg;
        #endregion
        
        #region 初始化接口
        /// <summary>
        /// The task name is the class name, which is the same name the StartUITask calls below use
        /// to start or restart this screen.
        /// </summary>
        public PVEEventUITask()
            : base(typeof(PVEEventUITask).Name)
        {

        }

        /// <summary>
        /// Meant to be called from the StartUITask setup callback, so the message is in place
        /// before the layer finishes loading and the view is filled.
        /// </summary>
        public void SetupForStart(JuxianzhuangActiveInfoAck msg)
        {
            _juXianZhuangMsg = msg;
        }

        /// <summary>
        /// Finds or creates the UI layer keyed by the prefab name; the base class's load-finished
        /// callback is attached to the layer's events so loading continues once the layer is ready.
        /// </summary>
        protected override void StartLoadLayerRes(ScreenLayerDelegate OnLayerLoadFinished)
        {
            var manager = SceneManager.instance;
            _uiLayer = manager.FindOrCreateLayer("PVEEventUIPrefab", ScreenLayerType.UI, ResourcePathHelper.GetResPath("PVEEventUIPrefab"));
            _uiLayer.events += OnLayerLoadFinished;
        }
        #endregion

        #region override
        /// <summary>
        /// Dropping any queued guide-end handler here and in OnStart keeps a handler queued during
        /// an earlier guide run from pausing the guide task after this screen has been paused or
        /// started again.
        /// </summary>
        protected override void OnPause()
        {
            eventOnUserGuideEnd = null;
            base.OnPause();
        }

        protected override bool OnStart()
        {
            eventOnUserGuideEnd = null;
            return base.OnStart();
        }

        /// <summary>
        /// The layer is pushed on every load completion, but the controller lookup and event
        /// binding run only while _baseController is null, so the enter and main-UI button handlers
        /// are subscribed once even if the task is started again.
        /// </summary>
        protected override void OnLoadResComplete()
        {
            Debug.Log("PVEEventUITask::OnLoadResComplete");
            var manager = SceneManager.instance;
            manager.PushStack(_uiLayer);

            if(_baseController == null)
            {
                // Passing true includes inactive children, so the controller is found even when
                // its object is disabled in the prefab.
                PVEEventUIController[] controller = _uiLayer.GetComponentsInChildren<PVEEventUIController> (true);

                if(controller.Length == 0)
                {
                    throw new Exception("PVEEventUIController can not find");
                }
                
                _baseController = controller[0];
                _baseController.eventOnEnterButtonClick += OnEnterButtonClick;
                _baseController.eventOnMainUIButtonClick += OnUIMainUIButtonClick;
            }

            UpdateDynamicDataToView();
            // Input is unblocked only after the view is rebuilt, so clicks cannot reach items that
            // are not in the list yet.
            UnblockUIInput();
        }
        protected override void CollectAllSpriteForLoadDynamicRes(System.Collections.Generic.Dictionary<string, SpriteInfo> spriteDict)
        {
           
        }

        /// <summary>
        /// Rebuilds the whole list each call: scroll views are re-enabled and items reloaded first,
        /// because the guide branch below may have disabled scrolling during an earlier refresh.
        /// </summary>
        protected override void UpdateDynamicDataToViewImpl(string param = "")
        {
            _baseController.EnableAllScrollView();
            _baseController.ReloadItems();

            // The stored start and end values are read as DateTime ticks, and an item is added
            // only while the server time lies in the inclusive window [start, end]; outside it the
            // dynamic entry is left out entirely.
            if(_juXianZhuangMsg.DynamicActive != null)
            {
                DateTime startTime = new DateTime(_juXianZhuangMsg.DynamicActive.ActiveStartTime);
                DateTime endTime = new DateTime(_juXianZhuangMsg.DynamicActive.ActiveEndTime);

                if(GameClient.instance.playerContext.CurrentServerTime >= startTime && GameClient.instance.playerContext.CurrentServerTime <= endTime)
                {
                    TimeSpan leftTimeSpan = endTime - GameClient.instance.playerContext.CurrentServerTime;

                    // Only days, hours and minutes are used; for example 1 day 0 h 5 min 40 s left
                    // gives "1" + Day text + "5" + Minute text, the zero hour part and the seconds
                    // are dropped, and less than one minute left yields an empty string.
                    int day = leftTimeSpan.Days;
                    int hour = leftTimeSpan.Hours;
                    int minute = leftTimeSpan.Minutes;

                    string time = 
                        (day == 0 ? string.Empty : day.ToString() + ConfigDataLoader.GetStringTableInfo("Day").Value) +
                        (hour == 0 ? string.Empty : hour.ToString() + ConfigDataLoader.GetStringTableInfo("Hour").Value) +
                        (minute == 0 ? string.Empty : minute.ToString() + ConfigDataLoader.GetStringTableInfo("Minute").Value);

                    var juxianzhuangLevelRequirement = ConfigDataLoader.GetMainSceneUIFunctionLevelRequirement(UIFunctionType.JuxianzhuangTask);
                    // Locked when the player's bjLevel is below the function's NeedLevel; equal
                    // level unlocks it.
                    bool isLocked = !(GameClient.instance.playerContext.bjLevel >= juxianzhuangLevelRequirement.NeedLevel);
                    _baseController.AddJuXianZhuangSpecialItem(isLocked, time);
                }
            }

            // A present default activity outside its time window adds no item at all, while a
            // missing default activity still adds the entry, shown locked.
            if (_juXianZhuangMsg.DefaultActive != null)
            {
                DateTime startTime = new DateTime(_juXianZhuangMsg.DefaultActive.ActiveStartTime);
                DateTime endTime = new DateTime(_juXianZhuangMsg.DefaultActive.ActiveEndTime);

                if(GameClient.instance.playerContext.CurrentServerTime >= startTime && GameClient.instance.playerContext.CurrentServerTime <= endTime)
                {
                    TimeSpan leftTimeSpan = endTime - GameClient.instance.playerContext.CurrentServerTime;

                    int day = leftTimeSpan.Days;
                    int hour = leftTimeSpan.Hours;
                    int minute = leftTimeSpan.Minutes;

                    string time = 
                        (day == 0 ? string.Empty : day.ToString() + ConfigDataLoader.GetStringTableInfo("Day").Value) +
                        (hour == 0 ? string.Empty : hour.ToString() + ConfigDataLoader.GetStringTableInfo("Hour").Value) +
                        (minute == 0 ? string.Empty : minute.ToString() + ConfigDataLoader.GetStringTableInfo("Minute").Value);
                    
                    var juxianzhuangLevelRequirement = ConfigDataLoader.GetMainSceneUIFunctionLevelRequirement(UIFunctionType.JuxianzhuangTask);
                    bool isLocked = !(GameClient.instance.playerContext.bjLevel >= juxianzhuangLevelRequirement.NeedLevel);
                    _baseController.AddJuXianZhuangItem(isLocked, time);
                }
            }
            else
            {
                var juxianzhuangLevelRequirement = ConfigDataLoader.GetMainSceneUIFunctionLevelRequirement(UIFunctionType.JuxianzhuangTask);
                // Without a default activity the entry is locked whatever the player's level, and
                // no remaining time is passed.
                bool isLocked = true;
                _baseController.AddJuXianZhuangItem(isLocked);
                
            }
            
            // The remaining three entries are added on every refresh, each locked only by its own
            // function's level requirement.
            var kongfuRobLevelRequirement = ConfigDataLoader.GetMainSceneUIFunctionLevelRequirement(UIFunctionType.KongfuRob);
            bool isJieBiaoLocked = !(GameClient.instance.playerContext.bjLevel >= kongfuRobLevelRequirement.NeedLevel);
            _baseController.AddJieBiaoItem(isJieBiaoLocked);

            var activeInstanceLevelRequirement = ConfigDataLoader.GetMainSceneUIFunctionLevelRequirement(UIFunctionType.ActiveInstance);
            bool isChuangWangLocked = !(GameClient.instance.playerContext.bjLevel >= activeInstanceLevelRequirement.NeedLevel);
            _baseController.AddChuanWangBaoZangItem(isChuangWangLocked);

            var moqinLevelRequirement = ConfigDataLoader.GetMainSceneUIFunctionLevelRequirement(UIFunctionType.MoJiaoRuQinTask);
            bool isMoQinLocked = !(GameClient.instance.playerContext.bjLevel >= moqinLevelRequirement.NeedLevel);
            _baseController.AddMoJiaoRuQinItem(isMoQinLocked);

            // Called after all Add calls; the loop below reads subControllerList, which is only
            // walked once adding has finished.
            _baseController.FinishAddAction();

            // Unsubscribing before subscribing keeps each sub controller at one handler, even one
            // still in the list from an earlier refresh, so a click is not handled twice.
            for(int i = 0; i < _baseController.subControllerList.Count; ++i)
            {
                var element = _baseController.subControllerList[i];
                element.eventOnPVEEventItemClick -= OnPVEEventItemClick;
                element.eventOnPVEEventItemClick += OnPVEEventItemClick;
            }

            // The guide is looked up by this task's location; when there is none, or it is not
            // started by UI loading, the default selection below is used.
            ConfUserGuideData confuserGuideData = UserGuideUITask.QueryUserGuide(UserGuideUITask.GetLocationByUITaskName(typeof(PVEEventUITask).Name));

            if (confuserGuideData == null || !confuserGuideData.IsActivateByUILoading)
            {
                // Selects the first unlocked item in list order; when all are locked, nothing is
                // selected and no description is set.
                foreach (var element in _baseController.subControllerList)
                {
                    if (element.IsLocked == false)
                    {
                        _baseController.SetCurrentSelectedItem(element);
                        _baseController.SetDescribeInfo(ConfigDataLoader.GetMainSceneUIFunctionLevelRequirement(element.PVEEventType).LowerLevelInfo);
                        break;
                    }
                }
            }
            else
            {
                string guideParam = confuserGuideData.Param;
                // The guide's Param picks the item to preselect; an unrecognised value leaves the
                // selection unchanged but the guide is still launched.
                switch (guideParam)
                {
                    case "SelectJuXianZhuang":
                        _baseController.SetCurrentSelectedItem(_baseController.normalJuXianZhuangController);
                        _baseController.SetDescribeInfo(ConfigDataLoader.GetMainSceneUIFunctionLevelRequirement(_baseController.normalJuXianZhuangController.PVEEventType).LowerLevelInfo);
                        break;
                    case "SelectKongFuRob":
                        _baseController.SetCurrentSelectedItem(_baseController.jieBiaoController);
                        _baseController.SetDescribeInfo(ConfigDataLoader.GetMainSceneUIFunctionLevelRequirement(_baseController.jieBiaoController.PVEEventType).LowerLevelInfo);
                        break;
                    case "SelectChuangWang":
                        _baseController.SetCurrentSelectedItem(_baseController.chuangWangBaoZangController);
                        _baseController.SetDescribeInfo(ConfigDataLoader.GetMainSceneUIFunctionLevelRequirement(_baseController.chuangWangBaoZangController.PVEEventType).LowerLevelInfo);
                        break;
                    default:
                        break;
                }
                // Scrolling stays disabled while the guide runs; the two callbacks let the guide
                // block and unblock this task's input.
                _baseController.DisableAllScrollView();
                UserGuideUITask.LaunchUserGuide(confuserGuideData, null, () => { this.BlockUIInput(); }, 
                    () => { this.UnblockUIInput(); });

                // Queued here and run once by OnUserGuideEnd on the next item or enter click,
                // which pauses the guide UI task.
                this.eventOnUserGuideEnd += () => 
                {
                    UITaskManager.Instance.PauseUITask("UserGuideUITask");
                };
            }
        }

        protected override bool IsNeedReloadDynamicRes()
        {
            return true;
        }

        protected override bool IsNeedUpdateDynamicDataCache()
        {
            return true;
        }

        #endregion

        #region private Get
        #endregion

        #region 控件回调事件
        /// <summary>
        /// Clicks are ignored while input is blocked, such as during a network request or a guide
        /// step; otherwise the guide step ends before the selected event is entered.
        /// </summary>
        void OnEnterButtonClick()
        {
            if(_blockUIInput)
            {
                return;
            }

            PMCommonUtility.PlaySoundWithID("CommonButton");
            this.OnUserGuideEnd();

            EnterSelectedEvent();
        }

        /// <summary>
        /// Two-step selection: clicking a different item either shows its lock tip or selects it
        /// and shows its description, and clicking the already selected item enters it only if it
        /// is unlocked; a click on a selected locked item does nothing beyond the sound.
        /// </summary>
        void OnPVEEventItemClick(PVEEventItemController sender)
        {
            if(_blockUIInput)
            {
                return;
            }
            this.OnUserGuideEnd();

            PMCommonUtility.PlaySoundWithID("CommonButton");

            if(_baseController.currentSelectedItem == sender)
            {
                if(sender.IsLocked == false)
                {
                    // Blocking before the controller's item-click action stops further clicks
                    // until EnterSelectedEvent runs from the completion callback; the
                    // ActiveInstance request, MoJiaoRuQinTask and default branches unblock again
                    // there.
                    BlockUIInput();

                    _baseController.DoEventOnEventItemClick(sender, () => 
                                                                    {
                                                                        EnterSelectedEvent();
                                                                    });

                }
            }
            else
            {
                if(sender.IsLocked == true)
                {
                    TipsBoxTask.Show(ConfigDataLoader.GetMainSceneUIFunctionLevelRequirement(sender.PVEEventType).LowerLevelInfo, DialogBoxUIStyle.OnlyOk);
                }
                else
                {
                    _baseController.SetCurrentSelectedItem(sender);
                    _baseController.SetDescribeInfo(ConfigDataLoader.GetMainSceneUIFunctionLevelRequirement(sender.PVEEventType).LowerLevelInfo);
                }
            }
        }

        #endregion
        #region 引导

        /// <summary>
        /// One-shot handlers: OnUserGuideEnd runs them and then clears the list, and OnPause and
        /// OnStart clear it without running them.
        /// </summary>
        private event Action eventOnUserGuideEnd;
        /// <summary>
        /// Queued handlers run and are cleared before a new guide may be launched, so the pause
        /// handler added below fires on the next call, not on this one.
        /// </summary>
        protected override void OnUserGuideEnd()
        {
            if (eventOnUserGuideEnd != null)
            {
                eventOnUserGuideEnd();
                eventOnUserGuideEnd = null;
            }

            ConfUserGuideData confuserGuideData = UserGuideUITask.QueryUserGuide(UserGuideUITask.GetLocationByUITaskName(typeof(PVEEventUITask).Name));

            if (confuserGuideData != null && confuserGuideData.IsActivateByUIClicked)
            {
                // Launched only for guides started by a UI click; the guide gets callbacks that
                // block and unblock this task's input while it runs.
                UserGuideUITask.LaunchUserGuide(confuserGuideData, null, () => { this.BlockUIInput(); },
                    () => { this.UnblockUIInput(); });

                this.eventOnUserGuideEnd += () =>
                {
                    UITaskManager.Instance.PauseUITask("UserGuideUITask");
                };
            }
        }
        #endregion

        #region 消息处理
        /// <summary>
        /// Dispatches on the selected item's function type; the two branches that open another
        /// screen pause this task first, so it can be restarted on return.
        /// </summary>
        void EnterSelectedEvent()
        {
            PVEEventItemController selectedController = _baseController.currentSelectedItem;

            switch(selectedController.PVEEventType)
            {
                case UIFunctionType.ActiveInstance:
                {
                    // Input stays blocked until the request stops; onStop unblocks first, whether
                    // it succeeded or not.
                    BlockUIInput();
                    ActiveInstanceReqNetTask req = new ActiveInstanceReqNetTask();
                    req.onStop += (Task task) => 
                                {
                                    UnblockUIInput();
                                    var returnTask = task as ActiveInstanceReqNetTask;
                                    if(returnTask.isSuccess)
                                    {
                                        // On success this screen is paused and the treasure screen
                                        // is opened with the ack message; its return action
                                        // fetches fresh activity info and restarts this task with
                                        // it, so the list reflects current times.
                                        this.Pause();
                                        UITaskManager.Instance.StartUITask<ChuangWangBaoZangUITask>(typeof(ChuangWangBaoZangUITask).Name, (uiTask) =>
                                        {
                                            uiTask.SetupForStart(returnTask.Msg, () =>
                                            {
                                                JuxianzhuangActiveInfoReqNetTask juxianzhuangReq = new JuxianzhuangActiveInfoReqNetTask();
                                                juxianzhuangReq.onStop += (Task returnNetTaskStop) =>
                                                {
                                                    JuxianzhuangActiveInfoReqNetTask subActualTask = returnNetTaskStop as JuxianzhuangActiveInfoReqNetTask;
                                                    if(subActualTask.isSuccess)
                                                    {
                                                        UITaskManager.Instance.StartUITask<PVEEventUITask>(typeof(PVEEventUITask).Name, (returnUIStartTask) =>
                                                        {
                                                            returnUIStartTask.SetupForStart(subActualTask.Msg);
                                                        });
                                                    }
                                                    else
                                                    {
                                                        if (returnTask.isRelogin == true)
                                                        {
                                                            TipsBoxTask.Show(ConfigDataLoader.GetStringTableInfo("NetTaskFailRelogin").Value, DialogBoxUIStyle.OnlyOk);
                                                        }
                                                        else
                                                        {
                                                            TipsBoxTask.Show(ConfigDataLoader.GetStringTableInfo("NetTaskFail").Value, DialogBoxUIStyle.OnlyOk);
                                                        }
                                                    }
                                                };
                                                juxianzhuangReq.Start();
                                            });
                                        });
                                    }
                                    else
                                    {
                                        TipsBoxTask.Show(ConfigDataLoader.GetStringTableInfo("NetTaskFail").Value, DialogBoxUIStyle.OnlyOk);
                                    }
                                };
                    req.Start();
                    break;
                }
                case UIFunctionType.JuxianzhuangTask:
                {
                    this.Pause();
                    UITaskManager.Instance.StartUITask<JuXianZhuangWeiRenUITask>(typeof(JuXianZhuangWeiRenUITask).Name, (task) =>
                        {
                            // The default activity is preferred and the dynamic one is the
                            // fallback; isDefault tells the next screen which one it received, and
                            // both null passes null.
                            ProJuxianzhuangActiveInfo actualData = _juXianZhuangMsg.DefaultActive == null ? _juXianZhuangMsg.DynamicActive : _juXianZhuangMsg.DefaultActive;
                            bool isDefault = _juXianZhuangMsg.DefaultActive != null;
                            task.SetupForStart(actualData, isDefault);
                        });
                    break;
                }
                case UIFunctionType.KongfuRob:
                {
                    this.Pause();
                    UITaskManager.Instance.StartUITask<KongfuRobUITask>(typeof(KongfuRobUITask).Name, (newTask) =>
                    {
                        // The rob screen gets the player's fragment list and avoid-battle end
                        // time; its return action starts this task, and from that task's setup
                        // callback requests fresh activity info, starting this task again with the
                        // new message on success.
                        newTask.SetupForStartWithNewReturnAction( 
                            GameClient.instance.playerContext.clientKongfuFragmentList, 
                            GameClient.instance.playerContext.avoidBattleEndTime,
                                () =>
                                {
                                    UITaskManager.Instance.StartUITask<PVEEventUITask>(typeof(PVEEventUITask).Name, (returnTask) =>
                                            {
                                                JuxianzhuangActiveInfoReqNetTask juxianzhuangReq = new JuxianzhuangActiveInfoReqNetTask();
                                                juxianzhuangReq.onStop += (Task returnNetTaskStop) =>
                                                {
                                                    JuxianzhuangActiveInfoReqNetTask subActualTask = returnNetTaskStop as JuxianzhuangActiveInfoReqNetTask;
                                                    if(subActualTask.isSuccess)
                                                    {
                                                        UITaskManager.Instance.StartUITask<PVEEventUITask>(typeof(PVEEventUITask).Name, (returnUIStartTask) =>
                                                        {
                                                            returnUIStartTask.SetupForStart(subActualTask.Msg);
                                                        });
                                                    }
                                                    else
                                                    {
                                                        TipsBoxTask.Show(ConfigDataLoader.GetStringTableInfo("NetTaskFail").Value, DialogBoxUIStyle.OnlyOk);
                                                    }
                                                };
                                                juxianzhuangReq.Start();
                                            });
                                });
                    });
                    break;
                }
                case UIFunctionType.MoJiaoRuQinTask:
                {
                    // No screen is opened for this type; input is only unblocked so a click
                    // blocked by the item-click path is released.
                    UnblockUIInput();
                    break;
                }
                default:
                {
                    UnblockUIInput();
                    break;
                }
            }
        }

       
        #endregion

    }

    /// <summary>
    /// One request/ack exchange with a 10-second timeout: the ack handler is registered with the
    /// player context, StartNetWorking sends the request, and the ack stores its message and stops
    /// the task so that onStop handlers can read Msg and isSuccess.
    /// </summary>
    class ActiveInstanceReqNetTask : NetworkTransactionTask
    {
        public ActiveInstanceInfoAck Msg { get; set; }

        public ActiveInstanceReqNetTask()
            : base(typeof(ActiveInstanceReqNetTask).Name, 0, timeout: 10f)
        {
        }

        #region Network
        protected override void RegisterNetworkEvent()
        {
            base.RegisterNetworkEvent();
            GameClient.instance.playerContext.EventOnActiveInstanceInfoAck += OnActiveInstanceInfoAck;
        }

        protected override void UnregisterNetworkEvent()
        {
            // Unregistering before the base call mirrors RegisterNetworkEvent, so a late ack
            // cannot reach a task that has already finished.
            GameClient.instance.playerContext.EventOnActiveInstanceInfoAck -= OnActiveInstanceInfoAck;
            base.UnregisterNetworkEvent();
        }

        protected override void StartNetWorking()
        {
            base.StartNetWorking();

            GameClient.instance.playerContext.OnActiveInstanceReq();
        }

        /// <summary>
        /// Msg and isSuccess are set before Stop because Stop leads to the onStop handlers, which
        /// read both right away.
        /// </summary>
        void OnActiveInstanceInfoAck(ActiveInstanceInfoAck ack)
        {
            Msg = ack;
            isSuccess = true;
            Stop();
        }
        #endregion
    }
    
}
