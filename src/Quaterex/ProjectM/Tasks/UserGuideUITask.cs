/*
 * Runs the step-by-step user guide. Static state records whether a guide chain is active and which
 * step id is current: TriggerUserGuide starts a chain from a trigger string, LaunchUserGuide shows
 * a step either as this UI task or as a storyboard, optionally after notifying the server through
 * UserGuideReqNetTask, and OnUserGuideComplete moves to the next id or ends the chain. Screens
 * call QueryUserGuide with their location and GetUserGuideParamInfo to learn whether the current
 * step belongs to them. A task instance loads the guide layer, fills its controller and keeps the
 * source task's input blocked until that view is ready.
 */
using System;
using System.Collections.Generic;
using Quaterex.ProjectM.Config;
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.LogicData;
using Quaterex.ProjectM.Protocol;
using UnityEngine;

namespace Quaterex.ProjectM.Tasks
{
	/// <summary>
	/// Each instance shows one step; pausing or stopping it counts as finishing that step.
	/// </summary>
	public class UserGuideUITask : UITaskBase
	{
        /// <summary>
        /// The step shown by this instance, set by SetupForStart and read again when the task
        /// pauses or stops.
        /// </summary>
        ConfUserGuideData _userGuildData;
        Action _actionBlockTaskInput;
        Action _actionUnblockTaskInput;
        private static Dictionary<string, ConfUserGuideData> _trigger2UserGuideDict = null;
        /// <summary>
        /// Shared by every instance and static caller: only one chain can be active, and the
        /// current step id is what QueryUserGuide and GetUserGuideParamInfo look up.
        /// </summary>
        private static bool _isUserGuideActive = false;
        private static int _currUserGuideStep = 0;

        public UserGuideUITask()
			: base(typeof(UserGuideUITask).Name)
		{

        }

        /// <summary>
        /// Blocks the source task's input immediately and keeps the matching unblock action, which
        /// runs once UpdateDynamicDataToViewImpl has filled the guide view.
        /// </summary>
        public void SetupForStart(ConfUserGuideData userGuideData, Action actionBlockTaskInput, Action actionUnblockTaskInput)
        {
            _userGuildData = userGuideData;
            _actionBlockTaskInput = actionBlockTaskInput;
            if (_actionBlockTaskInput != null)
                _actionBlockTaskInput();
            _actionUnblockTaskInput = actionUnblockTaskInput;
        }

        protected override void OnPause()
        {
            // Pausing completes the step just as stopping does, so the chain advances or ends here
            // too.
            OnUserGuideComplete(_userGuildData.UserGuideId);
            base.OnPause();
        }

        protected override void OnStop()
        {
            OnUserGuideComplete(_userGuildData.UserGuideId);
            base.OnStop();
        }

        protected override void StartLoadLayerRes(ScreenLayerDelegate OnLayerLoadFinished)
        {
            SceneManager sceneManager = SceneManager.instance;
            // Reuses the layer named UserGuideUIPrefab if it already exists, otherwise creates it
            // from that resource path; the caller's callback is subscribed to the layer's events
            // to learn when loading ends.
            _uiLayer = sceneManager.FindOrCreateLayer("UserGuideUIPrefab", ScreenLayerType.UI, new string[] { ResourcePathHelper.GetResPath("UserGuideUIPrefab") });
            _uiLayer.events += OnLayerLoadFinished;
        }

        protected override void OnLoadResComplete()
        {
            Debug.Log("CardInfoUITask::OnLoadResComplete");
            SceneManager sceneManager = SceneManager.instance;
            sceneManager.PushStack(_uiLayer);
            if (_baseController == null)
            {
                // Searches inactive children too and takes the first match; a missing controller
                // is fatal because every later view update needs it.
                UserGuideUIController[] controllers = _uiLayer.GetComponentsInChildren<UserGuideUIController>(true);
                if (controllers.Length == 0)
                    throw new Exception("UserGuideUIController can not find");
                _baseController = controllers[0];
            }
            UpdateDynamicDataToView(string.Empty);
            // The view is filled first, and only then is UI input unblocked for this task.
            UnblockUIInput();
        }

        protected override void UpdateDynamicDataToViewImpl(string param = "")
        {
            // Passes the step's two configured root names to the controller, then releases the
            // source task's input that SetupForStart blocked.
            _baseController.SetUserGuideUI(_userGuildData.UserGuideUIRootName, _userGuildData.XiaomanUIRootName);
            if (_actionUnblockTaskInput != null)
                _actionUnblockTaskInput();
        }

        protected override bool IsNeedReloadDynamicRes()
        {
            // Tells the base task never to reload dynamic resources for this view.
            return false;
        }

        protected override bool IsNeedUpdateDynamicDataCache()
        {
            // Likewise the dynamic data cache is never refreshed.
            return false;
        }

        private UserGuideUIController _baseController
        {
            // An as-cast, so this is null while _uiCtrl holds another controller type;
            // OnLoadResComplete fills it only while it is null.
            get { return _uiCtrl as UserGuideUIController; }
            set { _uiCtrl = value; }
        }

        public static void ClearUserGuideCommonData()
        {
            // Ends any chain in progress and sets the step back to 0; the lookup tables built from
            // config are kept.
            _isUserGuideActive = false;
            _currUserGuideStep = 0;
        }

        public static ConfUserGuideData TriggerUserGuide(string trigger)
        {
            // Only one chain at a time: while a guide is active, new triggers are ignored, not
            // queued.
            if (_isUserGuideActive)
                return null;
            ConfUserGuideData data;
            // The key is matched exactly against config triggers that had their spaces removed;
            // the CreateTriggerCond helpers produce such strings, for example Level:10.
            if (trigger2UserGuideDict.TryGetValue(trigger, out data))
            {
                // Setting the flag here is what lets the following LaunchUserGuide call go ahead.
                _isUserGuideActive = true;
                _currUserGuideStep = data.UserGuideId;
                Debug.LogWarning("UserGuide Trigger id = " + data.UserGuideId);
                return data;
            }
            return null;
        }

        private static Dictionary<string, List<ConfUserGuideData>> _location2UserGuideDict = null;
        private static Dictionary<string, List<ConfUserGuideData>> location2UserGuideDict
        {
            get 
            {
                // Built once on first use: guides are grouped by Location with spaces removed,
                // guides without a location are skipped, and several guides may share one
                // location.
                if (_location2UserGuideDict == null)
                {
                    _location2UserGuideDict = new Dictionary<string, List<ConfUserGuideData>>();
                    var userGuideDict = LogicDataHelper.ConfigDataLoader.GetUserGuideDataDict();
                    foreach (var pair in userGuideDict)
                    {
                        if (string.IsNullOrEmpty(pair.Value.Location))
                        {
                            continue;
                        }
                        string location = pair.Value.Location.Replace(" ", string.Empty);
                        List<ConfUserGuideData> userGuides;
                        if (!_location2UserGuideDict.TryGetValue(location, out userGuides))
                        {
                            userGuides = new List<ConfUserGuideData>();
                            _location2UserGuideDict[location] = userGuides;
                        }
                        userGuides.Add(pair.Value);
                    }
                }
                return _location2UserGuideDict;
            }
        }

        private static Dictionary<string, ConfUserGuideData> trigger2UserGuideDict
        {
            get
            {
                // Built once on first use from config: spaces are removed from each trigger and
                // empty triggers are skipped; when two guides share a trigger, the one enumerated
                // last replaces the earlier one.
                if (_trigger2UserGuideDict == null)
                {
                    _trigger2UserGuideDict = new Dictionary<string, ConfUserGuideData>();
                    var userGuideDict = LogicDataHelper.ConfigDataLoader.GetUserGuideDataDict();
                    foreach (var pair in userGuideDict)
                    {
                        if (string.IsNullOrEmpty(pair.Value.Trigger))
                            continue;
                        string trigger = pair.Value.Trigger.Replace(" ", string.Empty);
                        _trigger2UserGuideDict[trigger] = pair.Value;
                    }
                }
                return _trigger2UserGuideDict;
            }
        }

        /// <summary>
        /// Builds trigger strings in the config format: level 10 gives Level:10.
        /// </summary>
        public static string CreateTriggerCondByPlayerLevel(int level)
        {
            return "Level:" + level;
        }

        /// <summary>
        /// Instance 3 at level position 2 gives PveLevel:3-2.
        /// </summary>
        public static string CreateTriggerCondByPveLevel(int pveInstance, int levelPos)
        {
            return "PveLevel:" + pveInstance + "-" + levelPos;
        }

        public static string CreateTriggerCondByChangeNameFinished()
        {
            return "LoginIn";
        }

        public static string GetLocationByUITaskName(string name)
        {
            // Maps a UI task name to the Location string used in guide config; an unknown name
            // gives an empty string.
            switch (name)
            {
                case "MainSceneUITask":return "MainUI";
                case "BattleTeamUITask": return "BattleTeamUI";
                case "BattleTeamFormation": return "BattleFormationUI";
                case "CardInfoUITask": return "CardInfoUI";
                case "ChuangWangBaoZangUITask": return "ChuangWangBaoZangUI";
                case "DecomposeUITask": return "DecomposeUI";
                case "EquipEnhanceReformUITask": return "EquipEnhanceReformUI";
                case "JuXianZhuangWeiRenUITask": return "JuXianZhuangWeiRenUI";
                case "KongfuRobOpponentSelectTask": return "KongfuRobOpponentSelectUI";
                case "KongfuRobUITask": return "KongfuRobUI";
                case "KongfuRobBattleResultTask": return "KongfuRobBattleResultUI";
                case "CardListUITask": return "CardListUI";
                case "EquipListUITask": return "EquipListUI";
                case "KongfuListUITask": return "KongfuListUI";
                case "MallUITask": return "MallUI";
                case "PVEEventUITask": return "PVEEventUI";
                case "PveInstanceLevelsTask": return "PveInstanceLevelsUI";
                case "PveInstanceTask": return "PveInstanceUI";
                case "PvpArenaUITask": return "PvpArenaUI";
                case "PvpBattleResultTask": return "PvpBattleResultUI";
                case "SignInUITask": return "SignInUI";
                case "GacheCutSceneUI": return "GacheCutSceneUI";
                case "DailyTaskUI": return "DailyTaskUI";
                case "PveInstanceLevelsBoxRewardUITask": return "PveInstanceLevelsBoxRewardUI";
                case "EquipKongfuDetailUITask": return "EquipKongfuDetailUI";
                case "GetItemUITask": return "GetItemUI";
                case "SuperRareGachaDlg": return "SuperRareGachaDlgUI";
                default:
                    break;
            }
            return string.Empty;
        }
        /// <summary>
        /// 引导条件第一步（条件触发）
        /// </summary>
		public static bool LaunchUserGuide(ConfUserGuideData data, Action actionAfterGuide, Action actionBlockSrcTaskInput, Action actionUnblockSrcTaskInput)
		{
            // Needs the active flag set by TriggerUserGuide or by a previous completion. A step
            // with ShowUserGuideUI opens this task, otherwise a non-zero StoryBoardId plays a
            // storyboard; with neither it returns false and nothing starts.
            if (!_isUserGuideActive)
                return false;
            if (data.ShowUserGuideUI)
            {
                // Both branches run only after OnUserGuideStart lets them, which may first wait
                // for the server, so true means the step was scheduled, not that it is already
                // showing.
                OnUserGuideStart(data.UserGuideId, () =>
                {
                    UITaskManager.Instance.StartUITask<UserGuideUITask>(typeof(UserGuideUITask).Name, (task) =>
                    {
                        UserGuideUITask theTask = task as UserGuideUITask;
                        theTask.SetupForStart(data, actionBlockSrcTaskInput, actionUnblockSrcTaskInput);
                    });
                    // actionAfterGuide runs right after StartUITask is called, not when the guide
                    // finishes.
                    if (actionAfterGuide != null)
                        actionAfterGuide();
                });
                return true;
            }
            else if (data.StoryBoardId != 0)
            {
                OnUserGuideStart(data.UserGuideId, () =>
                {
                    UITaskManager.Instance.StartUITask<StoryBoardTask>(typeof(StoryBoardTask).Name, (task) =>
                    {
                        StoryBoardTask storyTask = task as StoryBoardTask;
                        storyTask.SetupForStart(data.StoryBoardId);
                        // The storyboard completes the step itself when the story ends, and
                        // actionAfterGuide runs afterwards as the second subscriber.
                        storyTask.OnStoryEndEvent += () => OnUserGuideComplete(data.UserGuideId);
                        if (actionAfterGuide != null)
                            storyTask.OnStoryEndEvent += actionAfterGuide;
                    });
                });
                return true;
            }
            return false;
		}

        /// <summary>
        /// Runs action at once unless the step's config asks for a server notice; then action runs
        /// only after a successful reply, and a failure shows a tip instead, with a separate text
        /// for the relogin case.
        /// </summary>
        public static void OnUserGuideStart(int userGuideId, Action action)
        {
            Debug.LogWarning("UserGuide Start Id= " + userGuideId);
            ConfUserGuideData data = GetUserGuideById(userGuideId);
            if (data.NeedNtfServer)
            {
                UserGuideReqNetTask task = new UserGuideReqNetTask(userGuideId);
                task.onStop += (t) =>
                    {
                        UserGuideReqNetTask netTask = t as UserGuideReqNetTask;
                        if (netTask.isSuccess)
                        {
                            if (action != null)
                                action();
                        }
                        else if (netTask.isRelogin)
                        {
                            TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFailRelogin").Value, 2);
                        }
                        else
                        {
                            TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFail").Value, 2);
                        }
                    };
                task.Start();
            }
            else if (action != null)
                action();
        }

        public static void OnUserGuideComplete(int userGuideId)
        {
            //数据眼记录引导过程
            DataEyeManger.instance.OnEvent("UserGuide", userGuideId.ToString());

            // Guide ids within a chain are consecutive: completing 101 makes 102 current when 102
            // exists and has no trigger of its own; otherwise the chain ends and a triggered next
            // step waits for TriggerUserGuide.
            ConfUserGuideData nextData = GetUserGuideById(userGuideId + 1);
            //下一步不存在或为条件触发则引导结束
            if (nextData == null || !string.IsNullOrEmpty(nextData.Trigger))
                _isUserGuideActive = false;
            else
            {
                _currUserGuideStep = userGuideId + 1;
                _isUserGuideActive = true;
            }         
        }
        /// <summary>
        /// 查询当前是否满足引导条件第二步（特定界面引导）
        /// </summary>
        public static ConfUserGuideData QueryUserGuide(string location)
        {

            // Returns the current step only when its Location equals the given string exactly, so
            // each screen sees just the step meant for it and null otherwise.
            if (!_isUserGuideActive)
                return null;
            ConfUserGuideData data = GetUserGuideById(_currUserGuideStep);
            if (data == null || data.Location != location)
                return null;
            return data;
        }
        /// <summary>
        /// 获得引导参数
        /// </summary>
        public static string GetUserGuideParamInfo()
        {
            // Null when no chain is active or the current id has no config entry; otherwise the
            // step's Param as configured.
            if (!_isUserGuideActive)
                return null;
            ConfUserGuideData data = GetUserGuideById(_currUserGuideStep);
            if (data == null)
                return null;
            return data.Param;
            
        }

        private static ConfUserGuideData GetUserGuideById(int userGuideId)
        {
            // QueryUserGuide, GetUserGuideParamInfo and OnUserGuideComplete treat a null result as
            // no such step.
            return LogicDataHelper.ConfigDataLoader.GetUserGuideById(userGuideId);
        }
    }

    /// <summary>
    /// 通知服务器引导步骤的任务
    /// </summary>
    class UserGuideReqNetTask : NetworkTransactionTask
    {
        /// <summary>
        /// Guide steps that the tasks report by themselves.
        /// </summary>
        public enum Step
        {
            ChangeName = 1,
        }

        /// <summary>
        /// The step id sent to the server.
        /// </summary>
        int _userGuideId;

        public UserGuideReqNetTask(int userGuideId)
            : base(typeof(UserGuideReqNetTask).Name)
        {
            _userGuideId = userGuideId;
        }

        protected override void RegisterNetworkEvent()
        {
            base.RegisterNetworkEvent();
            // Paired with the unsubscribe below, so the ack handler lives only between
            // registration and unregistration.
            GameClient.instance.playerContext.EventOnUserGuideAck += OnUserGuideAck;
        }

        protected override void UnregisterNetworkEvent()
        {
            GameClient.instance.playerContext.EventOnUserGuideAck -= OnUserGuideAck;
            base.UnregisterNetworkEvent();
        }

        protected override void StartNetWorking()
        {
            base.StartNetWorking();
            // Sends the step id after the base has started networking; the reply arrives through
            // OnUserGuideAck.
            GameClient.instance.playerContext.OnUserGuideReq(_userGuideId);
        }

        void OnUserGuideAck(UserGuideAck msg)
        {
            // Result 0 means success; Stop then fires onStop, where OnUserGuideStart reads
            // isSuccess.
            isSuccess = (msg.Result == 0);
            Msg = msg;
            Stop();
        }

        public UserGuideAck Msg { get; private set; }
    }

}
