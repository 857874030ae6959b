/*
 * Defines network request tasks and the UI task for the treasure-hunt board. Each request task
 * follows one pattern: it subscribes to an acknowledgement event on the player context, sends its
 * request when networking starts, and on the reply records success and the message, then stops
 * itself. TreasureHuntUITask loads its layer and step icons, wires the controller's button events,
 * and redraws the board from the shared treasure-hunt context. When an advance is clicked it
 * starts a step-move request, then refreshes the view. A single step is animated and resolved
 * through flags that the next view update reads.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.Protocol;
using Quaterex.ProjectM.LogicData;
using Quaterex.ProjectM.Config;
using Quaterex.ProjectM.CommonUtility;


/// <summary>
/// Pairs a dropped item with a sort key so the item list can be reordered by that key and then
/// unpacked again.
/// </summary>
public class SortDropItemInfo
{ 
    /// <summary>
    /// Sort key looked up from config for the item's type and id;
    /// SortComparisons.DropItemInfoBySortID orders by it.
    /// </summary>
    public int SortID;   
    public  ProDropItemInfo ItemInfo;
    /// <summary>
    /// Stores the item reference as given; no copy is made, so the sorted output refers to the same
    /// item objects.
    /// </summary>
    public SortDropItemInfo(ProDropItemInfo item, int sort)
    {
        ItemInfo = item;
        SortID = sort;
    }
}

namespace Quaterex.ProjectM.Tasks
{
    /// <summary>
    /// Asks the server to top up strength and/or energy; the two flags choose which are requested.
    /// </summary>
    class StrengthEnergySupplementReqNetTask : NetworkTransactionTask
    {
        public StrengthEnergySupplementAck Msg { get; private set; }

        /// <summary>
        /// Both flags are fixed at construction and sent unchanged when networking starts.
        /// </summary>
        private bool _needStrengthSupplement;
        private bool _needEnergySupplement;

        /// <summary>
        /// The arguments are strength first, then energy, which is the same order passed to
        /// OnStrengthEnergySupplementReq.
        /// </summary>
        public StrengthEnergySupplementReqNetTask(bool strength, bool energy)
            : base(typeof(StrengthEnergySupplementReqNetTask).Name, 0, 10.0f, false, null)
        {
            _needEnergySupplement = energy;
            _needStrengthSupplement = strength;
        }

        /// <summary>
        /// The ack handler is attached before StartNetWorking sends the request, so a quick reply
        /// is not missed.
        /// </summary>
        protected override void RegisterNetworkEvent()
        {
            base.RegisterNetworkEvent();
            GameClient.instance.playerContext.EventOnStrengthEnergySupplementAck += OnStrengthEnergySupplementAck;
        }
        /// <summary>
        /// Detaches the handler before the base cleanup so that later acks of this type no longer
        /// reach a finished task.
        /// </summary>
        protected override void UnregisterNetworkEvent()
        {
            GameClient.instance.playerContext.EventOnStrengthEnergySupplementAck -= OnStrengthEnergySupplementAck;
            base.UnregisterNetworkEvent();
        }
        /// <summary>
        /// Runs base setup first, then sends the request with the stored flags.
        /// </summary>
        protected override void StartNetWorking()
        {
            base.StartNetWorking();
            GameClient.instance.playerContext.OnStrengthEnergySupplementReq(_needStrengthSupplement,_needEnergySupplement);
        }

        /// <summary>
        /// Only a Result of 0 counts as success; any other code leaves isSuccess false but still
        /// keeps Msg, so stop listeners can read the server's code.
        /// </summary>
        void OnStrengthEnergySupplementAck(StrengthEnergySupplementAck msg)
        {
            // For example, Result -2 gives isSuccess false while Msg.Result stays -2.
            isSuccess = (msg.Result == 0);
            this.Msg = msg;
            this.Stop();
        }
    }

    #region 增加挑战请求网络任务
    /// <summary>
    /// Requests a refresh of challenge attempts for one instance level; it uses the same register,
    /// send, ack and stop cycle as the other request tasks.
    /// </summary>
    class InstanceChallengeRefreshReqNetTask : NetworkTransactionTask
    {
        public InstanceChallengeRefreshAck Msg { get; private set; }

        private int _instanceId;
        private uint _difficulty;
        private int _levelId;

        /// <summary>
        /// The instance id, difficulty and level id are stored and passed in that order to
        /// OnInstanceChallengeRefreshReq.
        /// </summary>
        public InstanceChallengeRefreshReqNetTask(int instanceId, uint difficulty, int levelId)
            : base(typeof(InstanceChallengeRefreshReqNetTask).Name, 0, 10.0f, false, null)
        {
            _instanceId = instanceId;
            _difficulty = difficulty;
            _levelId = levelId;
        }

        protected override void RegisterNetworkEvent()
        {
            base.RegisterNetworkEvent();
            GameClient.instance.playerContext.EventOnInstanceChallengeRefreshAck += OnInstanceChallengeRefreshAck;
        }
        protected override void UnregisterNetworkEvent()
        {
            GameClient.instance.playerContext.EventOnInstanceChallengeRefreshAck -= OnInstanceChallengeRefreshAck;
            base.UnregisterNetworkEvent();
        }
        protected override void StartNetWorking()
        {
            base.StartNetWorking();
            GameClient.instance.playerContext.OnInstanceChallengeRefreshReq(_instanceId, _difficulty, _levelId);
        }

        /// <summary>
        /// Success means Result == 0; Msg is kept either way and the task stops on any ack.
        /// </summary>
        void OnInstanceChallengeRefreshAck(InstanceChallengeRefreshAck msg)
        {
            isSuccess = (msg.Result == 0);
            this.Msg = msg;
            this.Stop();
        }
    }
    #endregion

    #region 竞技场次数刷新网络任务
    /// <summary>
    /// Requests an arena challenge-count refresh; it takes no parameters and the reply decides
    /// success.
    /// </summary>
    class ArenaChallengeNumRefreshReqNetTask : NetworkTransactionTask
    {
        public ArenaChallengeNumRefreshAck Msg { get; private set; }

        public ArenaChallengeNumRefreshReqNetTask()
            : base(typeof(ArenaChallengeNumRefreshReqNetTask).Name, 0, 10.0f, false, null)
        {
        }

        protected override void RegisterNetworkEvent()
        {
            base.RegisterNetworkEvent();
            GameClient.instance.playerContext.EventOnArenaChallengeNumRefreshAck += OnArenaChallengeNumRefreshAck;
        }
        protected override void UnregisterNetworkEvent()
        {
            GameClient.instance.playerContext.EventOnArenaChallengeNumRefreshAck -= OnArenaChallengeNumRefreshAck;
            base.UnregisterNetworkEvent();
        }
        protected override void StartNetWorking()
        {
            base.StartNetWorking();
            GameClient.instance.playerContext.OnArenaChallengeNumRefreshReq();
        }

        /// <summary>
        /// Sets success from Result == 0, stores the ack and stops, which fires onStop for whoever
        /// started the task.
        /// </summary>
        void OnArenaChallengeNumRefreshAck(ArenaChallengeNumRefreshAck msg)
        {
            isSuccess = (msg.Result == 0);
            this.Msg = msg;
            this.Stop();
        }
    }
    #endregion

    #region 招财阁
    /// <summary>
    /// UI task for the treasure-hunt board: it loads the layer and step icons, binds controller
    /// events, and redraws steps, food and gold from the player's treasure-hunt context.
    /// </summary>
    class TreasureHuntUITask : UITaskBaseWithLoading
    {
        /// <summary>
        /// When non-null, the return handler pauses the task and invokes this instead of starting
        /// MainSceneUITask.
        /// </summary>
        private Action _returnAction = null;
        /// <summary>
        /// Set through SetupForStart; when true, the next view update rebuilds every step from
        /// scratch, and that update then clears the flag.
        /// </summary>
        private bool _needUpdateViewByStart = false;
        /// <summary>
        /// Set when the cached step data changes; it is consumed only when a single-step move lands
        /// on step 0, where it triggers a rebuild of the steps.
        /// </summary>
        private bool isNeedUpdateStepsToView = false;
        /// <summary>
        /// Set after a successful one-step move so that the next view update plays the move
        /// animation; it is cleared when read.
        /// </summary>
        private bool _isUpdateViewFor1Move = false;
        /// <summary>
        /// Holds the last successful one-step move so the animation callback can read the items it
        /// dropped.
        /// </summary>
        private OnTreasureHuntStepMoveNetTask _currMoveNetTesk = null;		
        /// <summary>
        /// Timestamp of the context data the view was last synced to; MinValue forces the first
        /// comparison to see a change.
        /// </summary>
        private DateTime _lastTreasureHuntStepCtxUpdateTime = DateTime.MinValue;

        public TreasureHuntUITask()
            : base(typeof(TreasureHuntUITask).Name)
        {

        }

        /// <summary>
        /// Call this before the task starts; passing true makes the first view update build the
        /// board fully instead of only the labels.
        /// </summary>
        public void SetupForStart(bool needUpdateViewByStart)
        {
            this._needUpdateViewByStart = needUpdateViewByStart;
        }

        protected override bool OnStart()
        {
            Debug.Log("TreasureHuntUITask::OnStart");

            return base.OnStart();
        }

        protected override void OnStop()
        {
            Debug.Log("TreasureHuntUITask::OnStop");
            base.OnStop();
        }

        protected override bool OnResume()
        {
            Debug.Log("TreasureHuntUITask::OnResume");

            return base.OnResume();
        }
        protected override void OnPause()
        {
            Debug.Log("TreasureHuntUITask::OnPause");
            base.OnPause();
        }

        /// <summary>
        /// Runs once the layer resources are loaded. It pushes the layer, binds the controller
        /// once, draws the view with the stored parameter, and then unblocks input.
        /// </summary>
        protected override void OnLoadResComplete()
        {
            Debug.Log("TreasureHuntUITask::OnLoadResComplete");

            // The layer is pushed onto the scene stack before the controller is looked up and
            // drawn.
            SceneManager.instance.PushStack(_uiLayer);

            #region 在Task中直接创建控制器
            // The controller is bound only once, so resuming or reloading does not subscribe the
            // handlers a second time.
            if (_treasureHuntUIController == null)
            {
                // Passing true includes inactive children, and the first match is used; if none is
                // found the method throws instead of continuing with a null controller.
                var retArr = _uiLayer.GetComponentsInChildren<TreasureHuntUIController>(true);
                if (retArr.Length == 0)
                {
                    throw new Exception("TreasureHuntUIController can not find");
                }
                _treasureHuntUIController = retArr[0];

                // The return-button event is routed to OnUIMainUIButtonClick, and the
                // main-scene-button event is routed to OnReturnButtonClick.
                _treasureHuntUIController.EventOnReturnButtonClick += OnUIMainUIButtonClick;	 		
                _treasureHuntUIController.EventOnMainSceneButtonClick += OnReturnButtonClick;
                _treasureHuntUIController.EventOnExplainButtonClick += OnExplainButtonClick;
                _treasureHuntUIController.EventOnDlgTitleCloseButtonClick += OnDlgTitleCloseButtonClick;
                _treasureHuntUIController.EventOnTodayCollectButtonClick += OnTodayCollectButtonClick;
                _treasureHuntUIController.EventOnAdvanceButtonClick += OnAdvanceButtonClick;
                _treasureHuntUIController.EventOnAdvanceX10ButtonClick += OnAdvanceX10ButtonClick;				
                _treasureHuntUIController.EventOnSpriteClick += OnSpriteClick;
            }
            #endregion 

            // Draws with the parameter stored for later use, so a load-triggered update still gets
            // the flags it was meant to carry.
            this.UpdateDynamicDataToView(this._storedUpdateViewParam);

            // Input stays blocked until the first draw finishes, so clicks cannot reach a
            // half-built view.
            this.UnblockUIInput();
        }
        #region  虚方法重载
        /// <summary>
        /// Finds or creates the UI layer by prefab name and subscribes the caller's callback to its
        /// events, so the load result is reported back.
        /// </summary>
        protected override void StartLoadLayerRes(ScreenLayerDelegate OnLayerLoadFinished)
        {
            var ssm = SceneManager.instance;
            this._treasureHuntUILayer = ssm.FindOrCreateLayer("TreasureHuntUIPrefab", ScreenLayerType.UI, new string[] { ResourcePathHelper.GetResPath("TreasureHuntUIPrefab") });
            this._treasureHuntUILayer.events += OnLayerLoadFinished;
        }
        /// <summary>
        /// Returns true as soon as any step's icon is missing from the loaded sprites, which forces
        /// a reload. A null context logs an error and reports that no reload is needed.
        /// </summary>
        protected override bool IsNeedReloadDynamicRes()
        {
            var treasureHuntContext = GameClient.instance.playerContext.treasureHuntContext;

            if (treasureHuntContext == null)
            {
                Debug.LogError("Not have TreasureHuntContext");
                return false;
            }

            foreach (var currentstepConfInfo in treasureHuntContext.StepList)
            {
                string itemIconName = null;
                string itemName = null;
                string description = null;

                bool useless = false;

                // Only the icon name is used here; the item name, description and ref flag are
                // filled in but ignored.
                PlayerContext.GetDetailFromConfTreasureHuntCheckerboardInfo(currentstepConfInfo, treasureHuntContext.RewardItemType, treasureHuntContext.RewardItemId, out itemIconName, out itemName, out description,ref useless);

                // Steps that give a null icon name never trigger a reload;
                // CollectAllSpriteForLoadDynamicRes logs those steps instead.
                if (itemIconName != null && !_spriteDict.ContainsKey(itemIconName))
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// The cache is stale whenever the context's step update time differs from the one recorded
        /// in UpdateDynamicDataCacheImpl.
        /// </summary>
        protected override bool IsNeedUpdateDynamicDataCache()
        {
            return _lastTreasureHuntStepCtxUpdateTime != GameClient.instance.playerContext.LastTreasureHuntStepCtxUpdateTime;
        }

        /// <summary>
        /// Adds one SpriteInfo for each distinct step icon to the dictionary passed in; steps that
        /// share an icon are added only once.
        /// </summary>
        protected override void CollectAllSpriteForLoadDynamicRes(Dictionary<string, SpriteInfo> spriteDict)
        {
            var treasureHuntContext = GameClient.instance.playerContext.treasureHuntContext;

            if (treasureHuntContext == null)
            {
                Debug.LogError("Not have TreasureHuntContext");
                return;
            }
            for (int index = 0; index < treasureHuntContext.StepList.Count; index++)
            {
                var currentstepConfInfo = treasureHuntContext.StepList[index];

                string itemIconName = null;
                string itemName = null;
                string description = null;

                bool useless = false;

                PlayerContext.GetDetailFromConfTreasureHuntCheckerboardInfo(currentstepConfInfo, treasureHuntContext.RewardItemType, treasureHuntContext.RewardItemId, out itemIconName, out itemName, out description,ref useless);

                // A null icon name means the step's config could not be resolved, so it is logged
                // with the step id and skipped.
                if (itemIconName != null)
                {
                    if (!spriteDict.ContainsKey(itemIconName))
                    {
                        spriteDict.Add(itemIconName, new SpriteInfo(itemIconName));
                    }
                }
                else
                {
                    Debug.LogError("TreasureHuntUITask::CollectAllSpriteForLoadDynamicRes GetDetailFromConfTreasureHuntCheckerboardInfo fail currentstepConfInfo = " + currentstepConfInfo.ID );
                }
            }
        }
        /// <summary>
        /// Chooses one of three paths: a full rebuild when started with needUpdateViewByStart, the
        /// one-step animation after a single move, or neither. Food, cost mode and gold labels are
        /// refreshed every time.
        /// </summary>
        protected override void UpdateDynamicDataToViewImpl(string param = "")
        {
            var treasureHuntContext = GameClient.instance.playerContext.treasureHuntContext;
            // A full build takes priority, so if both flags are set, the one-step flag stays set
            // until the next update.
            if (_needUpdateViewByStart)
            {
                _needUpdateViewByStart = false;
                _treasureHuntUIController.InitSteps(treasureHuntContext.StepList, treasureHuntContext.RewardItemType, treasureHuntContext.RewardItemId, treasureHuntContext.CurrentStep, treasureHuntContext.CurrentFood,_spriteDict);
                _treasureHuntUIController.SetCurrentStepSelected(treasureHuntContext.CurrentStep);
                _treasureHuntUIController.SetTreasureItemInfo(treasureHuntContext.RewardItemType, treasureHuntContext.RewardItemId, _spriteDict, treasureHuntContext.CurrentFood, 30);
            }
            else if (_isUpdateViewFor1Move)
            {
                // The flag is cleared before the animation starts, so another update during the
                // animation does not start it again.
                _isUpdateViewFor1Move = false;
                
                // Input stays blocked until the animation callback runs, so no second move can be
                // sent mid-animation.
                this.BlockUIInput();

                // Animates from the last shown step to the new current step, and the callback then
                // resolves what the landing square does.
                _treasureHuntUIController.SetCurrentStepSelectedAnimation(GameClient.instance.playerContext.LastTreasureStep, GameClient.instance.playerContext.treasureHuntContext.CurrentStep, () =>
                {
                    this.UnblockUIInput();
                    // Landing on step 0 shows the enter tip. The board is rebuilt only if dynamic
                    // resources were just reloaded or the cached step data changed.
                    if (GameClient.instance.playerContext.treasureHuntContext.CurrentStep == 0)
                    {
                        TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("TreasureHunt_EnterBiaoju", "TreasureHunt_EnterBiaoju").Value, TipsBoxType.Corner);
                        // For example, if the cache was refreshed after the move,
                        // isNeedUpdateStepsToView is true, so the flag is cleared and InitSteps
                        // redraws the new board.
                        if (param.Contains(UITaskBase.UVParam_DyResLoaded) || isNeedUpdateStepsToView)
                        {
                            isNeedUpdateStepsToView = false;

                            _treasureHuntUIController.UpdateSetps(() =>
                            {
                                _treasureHuntUIController.InitSteps(treasureHuntContext.StepList, treasureHuntContext.RewardItemType, treasureHuntContext.RewardItemId, treasureHuntContext.CurrentStep, treasureHuntContext.CurrentFood, _spriteDict);
                            });
                        }
                    }
                    else
                    {
                        // Any drops from the move open GetItemUITask; with no drops, the landing
                        // square's description is shown as a tip instead.
                        if (_currMoveNetTesk.ItemList.Count > 0)
                        {
                            UITaskManager.Instance.StartUITask(typeof(GetItemUITask).Name, (GetItemUITask getItemTask) =>
                            {
                                getItemTask.SetupForStart(_currMoveNetTesk.ItemList);
                            });
                        }
                        else
                        {
                            var currentstepConfInfo = GameClient.instance.playerContext.treasureHuntContext.GetCheckerboardInfoByStep(GameClient.instance.playerContext.treasureHuntContext.CurrentStep);
                            TipsBoxTask.Show(currentstepConfInfo.Desc, TipsBoxType.Corner);
                        }
                    }

                    // Refreshes the reward display with the context's current food count after the
                    // move has been resolved.
                    _treasureHuntUIController.SetTreasureItemInfo(treasureHuntContext.RewardItemType, treasureHuntContext.RewardItemId, _spriteDict, treasureHuntContext.CurrentFood, 30);

                    // Records the step just shown so that the next one-step animation starts from
                    // here.
                    GameClient.instance.playerContext.LastTreasureStep = GameClient.instance.playerContext.treasureHuntContext.CurrentStep;
                });

            } 
            
            // These three label updates run on every path, including an update that changes
            // nothing else.
            _treasureHuntUIController.SetFoodAmountValueLabe(treasureHuntContext.CurrentFood.ToString());
            // Cost mode depends on whether any food is left; for example, CurrentFood 0 passes
            // false and CurrentFood 3 passes true.
            _treasureHuntUIController.SwitchCostMode((treasureHuntContext.CurrentFood > 0));
            _treasureHuntUIController.SetCurrGoldValueLabel(GameClient.instance.playerContext.goldMoney.ToString());
        }
        /// <summary>
        /// Records the context timestamp so IsNeedUpdateDynamicDataCache reports false until the
        /// context changes again. It also marks the steps for a rebuild.
        /// </summary>
        protected override void UpdateDynamicDataCacheImpl()
        {
            _lastTreasureHuntStepCtxUpdateTime = GameClient.instance.playerContext.LastTreasureHuntStepCtxUpdateTime;
            isNeedUpdateStepsToView = true;
        }
        #endregion


        #region 事件回调
        /// <summary>
        /// The handler does nothing when input is blocked or the task is not running. Otherwise it
        /// plays the cancel sound, pauses this task and then leaves.
        /// </summary>
        void OnReturnButtonClick()
        {
            Debug.Log("TreasureHuntUITask::OnReturnButtonClick");
            if (this._blockUIInput || this.state != TaskState.Running)        // UILoadingTask 父类接口
                return;

            PMCommonUtility.PlaySoundWithID("CancelButton");

            // The task is paused before the custom action or MainSceneUITask runs, on both
            // branches.
            if (this._returnAction != null)
            {
                this.Pause();            // UILoadingTask 父类接口
                _returnAction();
            }
            else
            {
                this.Pause();

                UITaskManager.Instance.StartUITask(typeof(MainSceneUITask).Name, null);
            }
        }
        /// <summary>
        /// Shows the explanation panel; it has the same input and state guard as the other
        /// handlers.
        /// </summary>
        void OnExplainButtonClick()
        {
            Debug.Log("TreasureHuntUITask::OnExplainButtonClick");
            if (this._blockUIInput || this.state != TaskState.Running)        // UILoadingTask 父类接口
                return;

            // 控制面板切换显示选项
            _treasureHuntUIController.ShowExplain(true);
        }
        void OnDlgTitleCloseButtonClick()
        {
            Debug.Log("TreasureHuntUITask::OnDlgTitleCloseButtonClick");
            if (this._blockUIInput || this.state != TaskState.Running)        // UILoadingTask 父类接口
                return;

            // 控制面板切换显示选项
            _treasureHuntUIController.ShowExplain(false);
        }

        /// <summary>
        /// Blocks input and asks the server for the reward item list; the stop handler unblocks
        /// input and opens the preview.
        /// </summary>
        void OnTodayCollectButtonClick()
        {
            Debug.Log("TreasureHuntUITask::OnTodayCollectButtonClick");
            if (this._blockUIInput || this.state != TaskState.Running)        // UILoadingTask 父类接口
                return;
            this.BlockUIInput();
            var task = new OnTreasureHuntItemListNetTask();
            // Removing the handler first keeps it from being attached twice to the same task.
            task.onStop -= OnTreasureHuntItemListNetTask_OnStop;
            task.onStop += OnTreasureHuntItemListNetTask_OnStop;
            task.Start();
        }
        /// <summary>
        /// Input is unblocked before the result is checked, so every outcome leaves the UI usable.
        /// </summary>
        void OnTreasureHuntItemListNetTask_OnStop(Task task)
        {
            var returnNetTask = task as OnTreasureHuntItemListNetTask;
            this.UnblockUIInput();

            // On success, the preview is set up with the items sorted by config sort id. Relogin
            // failures and other failures each show their own tip.
            if (returnNetTask.isSuccess)
            {
                UITaskManager.Instance.StartUITask(typeof(GiftPreviewUITask).Name,
                    (GiftPreviewUITask returnUITask) =>
                    {
                        // This is the net task's own list, so the clear and re-add below reorder
                        // it in place rather than building a new list.
                        List<ProDropItemInfo> msdList = returnNetTask.ItemList;
                         List<SortDropItemInfo> information = new List<SortDropItemInfo>();
                        foreach(ProDropItemInfo itemInfo in msdList)
                        {
                            int sortId = GetTreasureHuntCheckerboardInfoSortID(itemInfo);
                            SortDropItemInfo item = new SortDropItemInfo(itemInfo, sortId);
                            information.Add(item);
                        }
                        // Sorting the wrappers keeps each item next to its key; the item list is
                        // then rebuilt in that order.
                        information.Sort(SortComparisons.DropItemInfoBySortID);

                        msdList.Clear();
                        foreach (SortDropItemInfo item in information)
                        {
                            msdList.Add(item.ItemInfo);
                        }
                        returnUITask.SetupForStart(msdList);
                    }
                );
            }
            else if (returnNetTask.isRelogin)
            {
                TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFailRelogin", string.Empty).Value, TipsBoxType.Corner);
            }
            else
            {
                TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFail", string.Empty).Value, TipsBoxType.Corner);
            }
        }
        /// <summary>
        /// Returns the sort id the config loader gives for the item's type and id.
        /// </summary>
        int GetTreasureHuntCheckerboardInfoSortID(ProDropItemInfo itemInfo)
        {           
            var treasureHuntContext = GameClient.instance.playerContext.treasureHuntContext;
            int sortId = 0;
            if(itemInfo.Type == (int)treasureHuntContext.RewardItemType && itemInfo.Id == treasureHuntContext.RewardItemId)
            {
                ConfTreasureHuntCheckerboardInfo confItemNum= LogicDataHelper.ConfigDataLoader.GetTreasureHuntCheckerboardInfoById(0);
                sortId = confItemNum.SortId;

            }
            // This assignment sets the value that is returned for every item.
            sortId =  LogicDataHelper.ConfigDataLoader.GetSortIdByItemInfo((ItemType)itemInfo.Type, itemInfo.Id);
            return sortId;
        }

        /// <summary>
        /// Advances one step.
        /// </summary>
        void OnAdvanceButtonClick()
        {
            Debug.Log("TreasureHuntUITask::OnAdvanceButtonClick");
            if (this._blockUIInput || this.state != TaskState.Running)        // UILoadingTask 父类接口
                return;

            AdvanceButtonClick(1);
        }
        void OnAdvanceX10ButtonClick()
        {
            Debug.Log("TreasureHuntUITask::OnAdvanceX10ButtonClick");
            if (this._blockUIInput || this.state != TaskState.Running)        // UILoadingTask 父类接口
                return;

            AdvanceButtonClick(10);
        }
        /// <summary>
        /// Checks gold against cost times count, then sends a step-move request or opens the
        /// lack-of-money dialog.
        /// </summary>
        void AdvanceButtonClick(int num)
        {
            Debug.Log("TreasureHuntUITask::AdvanceButtonClick");
            if (this._blockUIInput || this.state != TaskState.Running)        // UILoadingTask 父类接口
                return;

            // The per-move gold cost comes from the StrengthSupplementNum config constant.
            var strengthSupplementNumEntry = LogicDataHelper.ConfigDataLoader.GetConfigableConst(ConfigableConstId.StrengthSupplementNum);
            // For example, a constant of 20 with num 10 needs at least 200 gold; with 150 gold the
            // dialog opens and no request is sent.
            if (GameClient.instance.playerContext.goldMoney < strengthSupplementNumEntry.Value * num)
            {
                UITaskManager.Instance.StartUITask(typeof(LackMoneyMsgBoxUITask).Name,
                    (LackMoneyMsgBoxUITask task) =>
                    {
                        // Two actions are passed to the dialog: one restarts TreasureHuntUITask
                        // and the other pauses this task.
                        task.SetupForStart(() =>
                        {
                            UITaskManager.Instance.StartUITask(typeof(TreasureHuntUITask).Name, null);                           
                        }, 
                        () => { this.Pause(); }
                         );
                    }
                );
            }
            else
            {
                // 发起推进网络请求 
                this.BlockUIInput();
                // The step count is sent unchanged; only 1 and 10 have handling in the stop
                // callback.
                var task = new OnTreasureHuntStepMoveNetTask(num);
                task.onStop += (Task task1) =>
                {
                    var returnTask = task1 as OnTreasureHuntStepMoveNetTask;
                    // The block flag is cleared directly as soon as the request ends, whatever the
                    // outcome.
                    this._blockUIInput = false;
                   
                    if (returnTask.isSuccess)
                    {
                        // A ten-step move jumps the selection straight to the final step and
                        // rebuilds the board without animating.
                        if (num == 10)
                        {
                            var treasureHuntContext = GameClient.instance.playerContext.treasureHuntContext;
                            _treasureHuntUIController.SetCurrentStepSelected(treasureHuntContext.CurrentStep);

                            // Items dropped along the ten steps are shown together in one
                            // GetItemUITask.
                            if (returnTask.ItemList.Count > 0)
                            {
                                UITaskManager.Instance.StartUITask(typeof(GetItemUITask).Name, (GetItemUITask getItemTask) =>
                                {
                                    getItemTask.SetupForStart(returnTask.ItemList);
                                });
                            }

                            // 设置步骤以及总共的刷新
                            _treasureHuntUIController.UpdateSetps(() =>                                 
                            {
                                // The last step is updated inside the rebuild callback, so a later
                                // one-step animation starts from the correct square.
                                _treasureHuntUIController.InitSteps(treasureHuntContext.StepList, treasureHuntContext.RewardItemType, treasureHuntContext.RewardItemId, treasureHuntContext.CurrentStep, treasureHuntContext.CurrentFood,_spriteDict);
                                GameClient.instance.playerContext.LastTreasureStep = GameClient.instance.playerContext.treasureHuntContext.CurrentStep;
                            });
                        }
                        else if (num == 1)
                        {
                            // A one-step move only sets the flag and keeps the task here; the
                            // animation runs during the next view update.
                            _isUpdateViewFor1Move = true;
                            _currMoveNetTesk = returnTask;  
                        }
                        else
                        {
                            Debug.LogError("OnTreasureHuntStepMove  Fail");
                        }
                        // Runs for every successful move, including the unexpected-count branch
                        // that only logs.
                        UpdateDynamicDataAndView();
                    }
                    else if (returnTask.isRelogin)
                    {
                        // Failure tips are chosen in order: relogin, no reply, Result -1, Result
                        // -2, then a generic tip for any other code.
                        TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFailRelogin", string.Empty).Value, TipsBoxType.Corner);
                    }
                    else if (returnTask.Msg == null)
                    {
                        TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFail", "NetTaskFail").Value, TipsBoxType.Corner);
                    }
                    else if (returnTask.Msg.Result == -1)
                    {
                        // The text keys shown for Result -1 and -2 are an activity-over message
                        // and a need-more-gold message.
                        TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("GameActivityUI_AcitivityIsOver", "GameActivityUI_AcitivityIsOver").Value, TipsBoxType.Corner);
                    }
                    else if (returnTask.Msg.Result == -2)
                    {
                        TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("EquipInfoUI_NeedMoreGoldMoney", "NeedMoreGoldMoney").Value, TipsBoxType.Corner);
                    }
                    else
                    {
                        TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFail", string.Empty).Value, TipsBoxType.Corner);
                    }
                };
                task.Start();
            }
                       
        }

        /// <summary>
        /// Shows item details for a tapped square: AddFood and DoubleReward squares show their
        /// config item and count, and other squares show their drop item.
        /// </summary>
        void OnSpriteClick(TreasureHuntItemInfoController ctrl)
         {
             Debug.Log("TreasureHuntUITask::OnSpriteClick");
             if (this._blockUIInput || this.state != TaskState.Running)        // UILoadingTask 父类接口
                 return;

             if (ctrl.StepConfInfo.EventType == CheckerboardType.AddFood || ctrl.StepConfInfo.EventType == CheckerboardType.DoubleReward)
             {
                 UITaskManager.ShowConfItem(ctrl.confItem, ctrl.confItemNum);
             }
             else
             {
                 UITaskManager.ShowProDropItem(ctrl.proDropItemInfo);
             }
         }
        #endregion

        #region 视图对象快捷方式
        /// <summary>
        /// Typed aliases over the base class's layer and controller fields; the controller getter
        /// returns null if the stored controller is of another type.
        /// </summary>
        QuaterexScreenLayer _treasureHuntUILayer
        {
            get { return _uiLayer; }
            set { _uiLayer = value; }
        }
        TreasureHuntUIController _treasureHuntUIController
        {
            get { return _uiCtrl as TreasureHuntUIController; }
            set { _uiCtrl = value; }
        }
        #endregion
    }
    #endregion

    #region 新游戏框架
    /// <summary>
    /// Requests the treasure-hunt brief info; the ack payload is not stored on the task.
    /// </summary>
    class OnTreasureHuntBriefInfoNetTask : NetworkTransactionTask
    {
        public OnTreasureHuntBriefInfoNetTask()
            : base(typeof(OnTreasureHuntBriefInfoNetTask).Name, 0, 10.0f, false, null)
        {

        }

        protected override void RegisterNetworkEvent()
        {
            base.RegisterNetworkEvent();
            GameClient.instance.playerContext.EventOnTreasureHuntBriefInfoAck += OnTreasureHuntBriefInfoAck;
        }
        protected override void UnregisterNetworkEvent()
        {
            GameClient.instance.playerContext.EventOnTreasureHuntBriefInfoAck -= OnTreasureHuntBriefInfoAck;
            base.UnregisterNetworkEvent();
        }
        protected override void StartNetWorking()
        {
            base.StartNetWorking();
            GameClient.instance.playerContext.OnTreasureHuntBriefInfoReq();
        }

        /// <summary>
        /// Any ack counts as success, because the reply's content is not checked here.
        /// </summary>
        void OnTreasureHuntBriefInfoAck(TreasureHuntBriefInfoAck ack)
        {
            isSuccess = true;
            this.Stop();
        }
    }

    /// <summary>
    /// Requests the detailed treasure-hunt info; like the brief request, success is not taken from
    /// the reply.
    /// </summary>
    class OnTreasureHuntDetailInfoNetTask : NetworkTransactionTask
    {
        public OnTreasureHuntDetailInfoNetTask()
            : base(typeof(OnTreasureHuntDetailInfoNetTask).Name, 0, 10.0f, false, null)
        {

        }

        protected override void RegisterNetworkEvent()
        {
            base.RegisterNetworkEvent();
            GameClient.instance.playerContext.EventOnTreasureHuntDetailInfoAck += OnTreasureHuntDetailInfoAck;
        }
        protected override void UnregisterNetworkEvent()
        {
            GameClient.instance.playerContext.EventOnTreasureHuntDetailInfoAck -= OnTreasureHuntDetailInfoAck;
            base.UnregisterNetworkEvent();
        }
        protected override void StartNetWorking()
        {
            base.StartNetWorking();
            GameClient.instance.playerContext.OnTreasureHuntDetailInfoReq();
        }

        /// <summary>
        /// Sets success on any reply and then stops.
        /// </summary>
        void OnTreasureHuntDetailInfoAck(TreasureHuntDetailInfoAck ack)
        {
            isSuccess = true;
            this.Stop();
        }
    }
    /// <summary>
    /// Sends a move of the given number of steps and keeps the reply and its dropped items for the
    /// UI task's stop handler.
    /// </summary>
    class OnTreasureHuntStepMoveNetTask : NetworkTransactionTask
    {
        public TreasureHuntStepMoveAck Msg { get; private set; }
        private int _setpMoveNum;

        /// <summary>
        /// Starts as an empty list, so callers checking Count before a reply arrives see 0 rather
        /// than null.
        /// </summary>
        public List<ProDropItemInfo> ItemList = new List<ProDropItemInfo>();

        public OnTreasureHuntStepMoveNetTask(int setpMoveNum)
            : base(typeof(OnTreasureHuntStepMoveNetTask).Name, 0, 10.0f, false, null)
        {
            _setpMoveNum = setpMoveNum;
        }

        protected override void RegisterNetworkEvent()
        {
            base.RegisterNetworkEvent();
            GameClient.instance.playerContext.EventOnTreasureHuntStepMoveAck += OnTreasureHuntStepMoveAck;
        }
        protected override void UnregisterNetworkEvent()
        {
            GameClient.instance.playerContext.EventOnTreasureHuntStepMoveAck -= OnTreasureHuntStepMoveAck;
            base.UnregisterNetworkEvent();
        }
        protected override void StartNetWorking()
        {
            base.StartNetWorking();
            GameClient.instance.playerContext.OnTreasureHuntStepMoveReq(_setpMoveNum);
        }

        /// <summary>
        /// The ack's item list replaces the empty default even on failure, and Msg lets callers
        /// read the failure code.
        /// </summary>
        void OnTreasureHuntStepMoveAck(TreasureHuntStepMoveAck msg)
        {
            isSuccess = (msg.Result == 0);
            this.ItemList = msg.ItemList;
            this.Msg = msg;
            this.Stop();
        }

    }

    /// <summary>
    /// Fetches the full reward item list that the preview dialog shows.
    /// </summary>
    class OnTreasureHuntItemListNetTask : NetworkTransactionTask
    {
        public List<ProDropItemInfo> ItemList = new List<ProDropItemInfo>();

        public OnTreasureHuntItemListNetTask()
            : base(typeof(OnTreasureHuntItemListNetTask).Name, 0, 10.0f, false, null)
        {
        }

        protected override void RegisterNetworkEvent()
        {
            base.RegisterNetworkEvent();
            GameClient.instance.playerContext.EventOnTreasureHuntItemListAck += OnTreasureHuntItemListAck;
        }
        protected override void UnregisterNetworkEvent()
        {
            GameClient.instance.playerContext.EventOnTreasureHuntItemListAck -= OnTreasureHuntItemListAck;
            base.UnregisterNetworkEvent();
        }
        protected override void StartNetWorking()
        {
            base.StartNetWorking();
            GameClient.instance.playerContext.TreasureHuntItemListReq();
        }

        /// <summary>
        /// Any reply counts as success; the list is taken by reference, so the sorting in the UI
        /// task changes this same list.
        /// </summary>
        void OnTreasureHuntItemListAck(TreasureHuntItemListAck msg)
        {
            isSuccess = true;
            this.ItemList = msg.ItemList;
            this.Stop();
        }

    }
    #endregion
}
