/*
 * Runs the mall screen's gacha flow. It loads the "MallUI" layer, finds its MallUIController once,
 * and routes that controller's button events to handlers here; it then pushes gold, gacha counts
 * and countdown times into the view, refreshing the times once per second from OnTick. A gacha
 * click passes the input and state guards and an affordability check, then sends a
 * MallGachaReqNetTask; on success it lowers the local free counts and prepares card atlas loads,
 * whose completion handlers fill in the sprites and show a single or ten-card result. Item and
 * gift clicks send a list request, then pause this task and start MallItemGiftListUITask. The
 * handlers share _MallInfo, LastGachType, isAgain, the result fields, and eventOnUserGuideEnd, a
 * pending guide-pause action that OnUserGuideEnd fires and clears.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Quaterex.ProjectM.Config;
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.Protocol;
using Quaterex.ProjectM.LogicData;
using Quaterex.ProjectM.ClientLogicData;
using Quaterex.ProjectM.CommonUtility;
namespace Quaterex.ProjectM.Tasks
{
    /// <summary>
    /// Screen task for the mall. It gets its load, pause, resume and stop lifecycle from
    /// UITaskBaseWithLoading and overrides those hooks to wire up the gacha view.
    /// </summary>
    public class MallUITask : UITaskBaseWithLoading
    {
        #region Constructors and Destructors

        /// <summary>
        /// Uses the class name as the task name, the same name passed to StartUITask when other
        /// code opens this screen.
        /// </summary>
        public MallUITask() : base(typeof(MallUITask).Name)
        {
        }
        #endregion

        #region overrides

		/// <summary>
		/// Holds the actions to run when the current guide step ends. Each guide launch in this
		/// class adds a handler that pauses "UserGuideUITask", and OnUserGuideEnd invokes the field
		/// and then sets it to null, so each queued pause runs at most once.
		/// </summary>
		private event Action eventOnUserGuideEnd;
        protected override bool OnStart()
        {
            Debug.Log("MallUITask::OnStart");
            return base.OnStart();
        }

        protected override void OnStop()
        {
            Debug.Log("MallUITask::OnStop");
            if(_mallUIController != null)
            {
                // The controller is kept across runs because _uiCtrl is not cleared here. Only its
                // context is reset.
                _mallUIController.ClearContext();
            }

			// Dropping pending guide handlers means a later run cannot pause a guide that an
			// earlier run launched.
			eventOnUserGuideEnd = null;

            base.OnStop();
        }

        protected override bool OnResume()
        {
            Debug.Log("MallUITask::OnResume");
            // A "get again" request that was still pending when the task paused must not make the
            // next single result use the quick display.
            isAgain = false;

            return base.OnResume();
        }

        protected override void OnPause()
        {
            Debug.Log("MallUITask::OnPause");

			// Handlers queued before the pause are discarded, for the same reason as in OnStop.
			eventOnUserGuideEnd = null;

            base.OnPause();
        }

        /// <summary>
        /// Returning true asks the base class to reload dynamic resources for this task.
        /// </summary>
        protected override bool IsNeedReloadDynamicRes()
        {
            return true;
        }

        /// <summary>
        /// Returning true asks the base class to refresh its dynamic data cache for this task.
        /// </summary>
        protected override bool IsNeedUpdateDynamicDataCache()
        {
            return true;
        }
        #endregion

        /// <summary>
        /// Call this before the task starts. _mode picks the view in UpdateDynamicDataToViewImpl,
        /// where only "GambleCharacter" does anything, and _MallInfo is the snapshot that
        /// UpdateGachaUI reads its counts from.
        /// </summary>
        public void SetupForStart(string mode )
        {
            this._mode = mode;
            _MallInfo = GameClient.instance.playerContext.MallInfo;
        }

        /// <summary>
        /// Finds or creates the "MallUI" UI layer from its resource path and subscribes the base
        /// callback to the layer's events. OnLayerLoadFinished removes that subscription again once
        /// the load succeeds.
        /// </summary>
        protected override void StartLoadLayerRes(ScreenLayerDelegate OnLayerLoadFinished)
        {
            Debug.Log("MallUITask::StartLoadLayerRes");
            SceneManager sceneManager = SceneManager.instance;
            _uiLayer = sceneManager.FindOrCreateLayer("MallUI", 
                ScreenLayerType.UI, 
                new string[] { ResourcePathHelper.GetResPath("MallUI") });

            _uiLayer.events += OnLayerLoadFinished;
        }

		/// <summary>
		/// Collects no sprites, so nothing is preloaded here. Card atlases are loaded per result in
		/// OnGachaClick.
		/// </summary>
		protected override void CollectAllSpriteForLoadDynamicRes(Dictionary<string, SpriteInfo> spriteDict)
		{

		}

        /// <summary>
        /// Unsubscribes only for a LoadOk event on this layer while the task is not stopped, so
        /// other events keep arriving. The base handler runs for every event.
        /// </summary>
        protected override void OnLayerLoadFinished(string layerName, string eventName, string param)
        {
            Debug.Log("MallUITask::OnLayerLoadFinished");
            if(layerName == _uiLayer.name
                && eventName == ScreenLayerEvent.LoadOk && state != TaskState.Stopped)
            {
                _uiLayer.events -= OnLayerLoadFinished;

            }
            base.OnLayerLoadFinished(layerName, eventName, param);
        }

        protected override void OnLoadResComplete()
        {
            Debug.Log("MallUITask::OnLoadResComplete");
            // Pushes the layer onto the scene stack before the controller lookup and the view
            // update.
            SceneManager.instance.PushStack(_uiLayer);
            // The controller is only looked up and wired when it is null. A resumed task reuses
            // the same controller, so the handlers are never subscribed twice, which would make
            // every click run twice.
            if(_mallUIController == null)
            {
                // Passing true to GetComponentsInChildren includes inactive children, and the
                // first controller found is used.
                MallUIController[] controllers = _uiLayer.GetComponentsInChildren<MallUIController>(true);
                if(controllers.Length == 0)
                {
                    throw new Exception("ShopUIController can not find");
                }
                _mallUIController = controllers[0];

                _mallUIController.EventOnMainUIButtonClick += OnUIMainUIButtonClick;
				_mallUIController.EventOnGachaButtonClick += OnGachaButtonClick;
				_mallUIController.EventOnItemButtonClick += OnItemButtonClick;
				_mallUIController.EventOnGiftButtonClick += OnGiftButtonClick;
                _mallUIController.EventOnRechargeButtonClick += OnRechargeButtonClick;

                _mallUIController.EventOnCommonGachaButtonClick += OnCommonGachaClick;
                _mallUIController.EventOnRareGachaButtonClick += OnRareGachaClick;
                _mallUIController.EventOnSuperRareGachaButtonClick += OnSuperRareGachaClick;
                _mallUIController.EventOnSuperRareGachaOneGetButtonClick += OnSuperRareGachaOneGetClick;
                _mallUIController.EventOnSuperRareGachaTenGetButtonClick += OnSuperRareGachaTenGetClick;

                // Both the one-card and ten-card confirm buttons return to the same gacha main
                // view.
                _mallUIController.EventOnOneGetConfirmButtonClick += OnGetConfirmButtonClick;
                _mallUIController.EventOnTenGetConfirmButtonClick += OnGetConfirmButtonClick;

                _mallUIController.EventOnOneGetAgainButtonClick += OneGetAgainButtonClick;
                _mallUIController.EventOnCutSceneEnd += OnCutSceneEnd;
            }

            UpdateDynamicDataToView();

            // Input stays blocked until the view has been filled.
            UnblockUIInput();
        }

        /// <summary>
        /// Any mode other than "GambleCharacter" leaves the panels unchanged. The guide check below
        /// runs in every mode.
        /// </summary>
        protected override void UpdateDynamicDataToViewImpl(string param = "")
        {
            switch (_mode)
            {
                case "GambleCharacter":
                    _mallUIController.ShowGacha();
                    UpdateGachaUI();
                    break;
                default:

                    break;
            }

            // The guide for this screen starts only when it is flagged as activated by UI loading.
            // Its callbacks block input while it runs and unblock input when it ends, and the
            // queued handler pauses the guide task at the next OnUserGuideEnd.
            var guideData = UserGuideUITask.QueryUserGuide(UserGuideUITask.GetLocationByUITaskName(typeof(MallUITask).Name));
            if (guideData != null && guideData.IsActivateByUILoading)
            {
                UserGuideUITask.LaunchUserGuide(guideData, null,
                                            () => { BlockUIInput();},
                                            () => { UnblockUIInput(); });
                eventOnUserGuideEnd += () => { UITaskManager.Instance.PauseUITask("UserGuideUITask"); };
            }
        }

        /// <summary>
        /// Reads the normal, rare and super rare gacha configs by their enum ids and fills each
        /// panel with the remaining count and next-add time from _MallInfo. The super rare panel
        /// also gets the player's count of the config's NeedItemId.
        /// </summary>
        public void UpdateGachaUI()
        {
            ConfGachaInfo normalGacha = GameClient.instance.configLoader.GetGachaInfo((int)GachaType.Gacha);
            ConfGachaInfo rareGacha = GameClient.instance.configLoader.GetGachaInfo((int)GachaType.RareGacha);
            ConfGachaInfo superRareGacha = GameClient.instance.configLoader.GetGachaInfo((int)GachaType.SuperRareGacha);
            _mallUIController.SetGoldMoney(GameClient.instance.playerContext.goldMoney);
            _mallUIController.CommonGachaRootCtrl.SetCommonGachaUI(_MallInfo.GachaCountLeft, _MallInfo.GachaCountAddNextTime, normalGacha);
            _mallUIController.RareGachaRootCtrl.SetRareGachaUI(_MallInfo.RareGachaCountLeft, _MallInfo.RareGachaCountAddNextTime, rareGacha);
            uint itemCount = GameClient.instance.playerContext.GetItemCountById(superRareGacha.NeedItemId);
            _mallUIController.SuperRareGachaRootCtrl.SetSuperRareGachaUI(_MallInfo.SuperRareGachaCountLeft, _MallInfo.SuperRareGachaCountAddNextTime, superRareGacha, itemCount);
        }

        protected override bool OnTick()
        {
            // Runs at most once per second of game time. For example, if the last update was at
            // 10.0, a tick at 10.6 is skipped and a tick at 11.05 runs and stores 11.05. Because
            // the stored time starts at 0, the first tick after one second of game time updates at
            // once.
            if(Time.time - lastTimeInfoUpdateTime > 1.0f)
            {
                lastTimeInfoUpdateTime = Time.time;
                UpdateGambleCharacterTime();
            }

            // Returns true on every tick.
            return true;
        }

        /// <summary>
        /// Writes the three countdown strings and then redraws the whole gacha UI, so counts and
        /// gold also refresh every second.
        /// </summary>
        public void UpdateGambleCharacterTime()
        {
            Dictionary<GachaType,string> gachaDateDic = GameClient.instance.playerContext.MallInfoGachaDate;
            // Ticks can arrive before the layer finishes loading and the controller exists, so
            // those updates are skipped. The dictionary indexers below throw KeyNotFoundException
            // if any of the three gacha types has no entry.
            if (gachaDateDic == null|| _mallUIController == null)
                return;

            _mallUIController.CommonGachaRootCtrl.SetGachaTime(gachaDateDic[GachaType.Gacha]);
            _mallUIController.RareGachaRootCtrl.SetGachaTime(gachaDateDic[GachaType.RareGacha]);
            _mallUIController.SuperRareGachaRootCtrl.SetGachaTime(gachaDateDic[GachaType.SuperRareGacha]);

            UpdateGachaUI();
        }

        /// <summary>
        /// Ignored while input is blocked or the task is not running.
        /// </summary>
        protected override void OnUIMainUIButtonClick()
        {
            if (_blockUIInput)
                return;

            if (this.state != TaskState.Running)
                return;

            PMCommonUtility.PlaySoundWithID("CommonButton");
            // Ending the guide step first lets its pending pause run before this task stops. The
            // task is then stopped, not paused, and the main scene is started.
            OnUserGuideEnd();
            Stop();
            UITaskManager.Instance.StartUITask<MainSceneUITask>(typeof(MainSceneUITask).Name);
        }

        /// <summary>
        /// Pauses rather than stops, so this task can be resumed when the recharge screen closes.
        /// The recharge task is set up in "Recharge" mode with a null second argument.
        /// </summary>
        private void OnRechargeButtonClick()
        {
            Debug.Log("MallUITask::OnRechargeButtonClick");
            if (_blockUIInput || state != TaskState.Running)
                return;

            PMCommonUtility.PlaySoundWithID("CommonButton");
            OnUserGuideEnd();
            Pause();
            UITaskManager.Instance.StartUITask<RechargeUITask>(typeof(RechargeUITask).Name,
                                                                delegate(RechargeUITask uiTask)
			{
                RechargeUITask task = uiTask as RechargeUITask;
				task.SetupForStart("Recharge",null);
			});
		}

        /// <summary>
        /// Plays the sound, advances the guide and logs an error entry. It does not change the
        /// view.
        /// </summary>
        protected virtual void OnGachaButtonClick()
        {
            PMCommonUtility.PlaySoundWithID("CommonButton");
            OnUserGuideEnd();
            Debug.LogError("ShopUI : OnGachaButtonClick");
        }

        /// <summary>
        /// Opens the item list. The input and running-state guards are applied inside
        /// OnMallItemListButtonClick.
        /// </summary>
        protected virtual void OnItemButtonClick()
        {
            PMCommonUtility.PlaySoundWithID("CommonButton");
            OnUserGuideEnd();
            OnMallItemListButtonClick(MallItemType.ITEM);         
        }

        /// <summary>
        /// Same as the item button, but asks for the gift list.
        /// </summary>
        protected virtual void OnGiftButtonClick()
        {
            PMCommonUtility.PlaySoundWithID("CommonButton");
            OnUserGuideEnd();
            OnMallItemListButtonClick(MallItemType.GIFT);         
        }

        /// <summary>
        /// Blocks input while the list request is in flight. The onStop callback unblocks it for
        /// both success and failure.
        /// </summary>
        internal void OnMallItemListButtonClick(MallItemType type)
        {
            Debug.Log("MallUITask::OnMallItemListButtonClick");
            if (_blockUIInput || state != TaskState.Running)
                return;

            PMCommonUtility.PlaySoundWithID("CommonButton");
            OnUserGuideEnd();
            BlockUIInput();
            
            // A new request task is created on each click. The callback captures type, so GIFT
            // opens "Gift" mode and every other type opens "Item" mode.
            MallItemListReqNetTask task = new MallItemListReqNetTask(type);
			task.onStop += (Task)=>
			{
				UnblockUIInput();

				MallItemListReqNetTask mallItemListReqTask = Task as MallItemListReqNetTask;
				if (mallItemListReqTask.isSuccess)
				{
                    // This task is paused, not stopped, before the list task starts, so it can
                    // resume afterward.
                    Pause();
                    string mode = "Item";
                    if (type == MallItemType.GIFT)
                    {
                        mode = "Gift";
                    }

                    UITaskManager.Instance.StartUITask<MallItemGiftListUITask>(typeof(MallItemGiftListUITask).Name,
                                                                                delegate(MallItemGiftListUITask uiTask)
					{
                        uiTask.SetupForStart(mode);
					});
				}
                else
                {
                    // On failure the message key depends on whether the request flagged a relogin:
                    // "NetTaskFailRelogin" or "NetTaskFail".
                    if (mallItemListReqTask.isRelogin)
                    {
                        TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFailRelogin",string.Empty).Value, 2);
                    }
                    else
                    {
                        TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFail",string.Empty).Value, 2);
                    }

					return;
                }
			};

			task.Start();
		}

		/// <summary>
		/// Single draw of the normal gacha, after the usual guards.
		/// </summary>
		private void OnCommonGachaClick()
		{
            Debug.Log("MallUITask::OnCommonGachaClick");
			if (_blockUIInput || state != TaskState.Running)
				return;

            PMCommonUtility.PlaySoundWithID("CommonButton");
            OnUserGuideEnd();
            OnGachaClick(GachaType.Gacha);
		}

        /// <summary>
        /// Single draw of the rare gacha, after the usual guards.
        /// </summary>
        private void OnRareGachaClick()
		{
            Debug.Log("MallUITask::OnRareGachaClick");
			if (_blockUIInput || state != TaskState.Running)
				return;

            PMCommonUtility.PlaySoundWithID("CommonButton");
            OnUserGuideEnd();
            OnGachaClick(GachaType.RareGacha);
		}

        /// <summary>
        /// Opens the super rare dialog only if the player meets the gacha level requirement. For
        /// example, with NeedLevel 10 and bjLevel 8 the level tip is shown and the dialog stays
        /// closed.
        /// </summary>
        private void OnSuperRareGachaClick()
        {
            PMCommonUtility.PlaySoundWithID("CommonButton");
            OnUserGuideEnd();

            ConfMainSceneUIFunctionLevelRequirement gachaFunc = LogicDataHelper.ConfigDataLoader.GetMainSceneUIFunctionLevelRequirement(UIFunctionType.Gacha);
            if (GameClient.instance.playerContext.bjLevel < gachaFunc.NeedLevel)
            {
                TipsBoxTask.Show(gachaFunc.LowerLevelInfo,2);
                return;            
            }

            _mallUIController.ShowSuperRareGachDlg(true);

            // The dialog has its own guide location, "SuperRareGachaDlg", and it is launched under
            // the same loading-activation rule as the screen guide.
            ConfUserGuideData guideData = UserGuideUITask.QueryUserGuide(UserGuideUITask.GetLocationByUITaskName("SuperRareGachaDlg"));
            if (guideData != null && guideData.IsActivateByUILoading)
            {
                UserGuideUITask.LaunchUserGuide(guideData, null,
                                            () => { BlockUIInput();},
                                            () => { UnblockUIInput(); });
                eventOnUserGuideEnd += () => { UITaskManager.Instance.PauseUITask("UserGuideUITask"); };
            }
        }

		/// <summary>
		/// Super rare single draw. It can be paid with a free count, an item or gold, as decided in
		/// CheckGachaGold.
		/// </summary>
		private void OnSuperRareGachaOneGetClick()
		{
            Debug.Log("MallUITask::OnSuperRareGachaOneGetClick");
			if (_blockUIInput || state != TaskState.Running)
				return;

            OnUserGuideEnd();

            ConfGachaInfo gacha = GameClient.instance.configLoader.GetGachaInfo((int)GachaType.SuperRareGacha);
            OnGachaClick(GachaType.SuperRareGacha, false);
		}

        /// <summary>
        /// Super rare ten-card draw, which is always charged gold through CheckGachaGold.
        /// </summary>
        private void OnSuperRareGachaTenGetClick()
        {
            Debug.Log("MallUITask::OnSuperRareGachaOneGetClick");
            if (_blockUIInput || state != TaskState.Running)
                return;

            OnUserGuideEnd();
            ConfGachaInfo gacha = GameClient.instance.configLoader.GetGachaInfo((int)GachaType.SuperRareGacha);
            OnGachaClick(GachaType.SuperRareGacha, true);
        }

        /// <summary>
        /// Returns whether the draw may be requested, and shows a tip or the lack-money box when it
        /// may not. The normal gacha is free only: it is refused when MallInfo exists and no free
        /// count is left. The rare gacha uses a free count first, then gold.
        /// </summary>
        private bool CheckGachaGold(GachaType type, bool isContinuousGacha)
        {
            if (type == GachaType.Gacha)
            {
                if (GameClient.instance.playerContext.MallInfo != null && GameClient.instance.playerContext.MallInfo.GachaCountLeft <= 0)
                {
                    TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("GachaFreeNumOut",string.Empty).Value,2);
                    return false;
                }
                return true;
            }
            else if (type == GachaType.RareGacha)
            {
                if (GameClient.instance.playerContext.MallInfo.RareGachaCountLeft > 0)
                {
                    return true;
                }

                return CheckGold(GameClient.instance.configLoader.GetGachaInfo((int)type).NeedGold);
            }
            else
            {
                // For a super rare single draw the order is free count, then owned item, then
                // gold. For example, with no free count, 0 items, NeedGold 300 and 250 gold,
                // CheckGold(300) fails.
                ConfGachaInfo gacha = GameClient.instance.configLoader.GetGachaInfo((int)GachaType.SuperRareGacha);
                uint item = GameClient.instance.playerContext.GetItemCountById(gacha.NeedItemId);
                // A ten-card draw uses the configurable constant SRGachaTenDrawGoldCost instead of
                // the config's NeedGold.
                int gold = isContinuousGacha ? LogicDataHelper.ConfigDataLoader.GetConfigableConst(ConfigableConstId.SRGachaTenDrawGoldCost).Value : gacha.NeedGold;

                if (isContinuousGacha)
                {
                    return CheckGold(gold);
                }
                else
                {
                    if (GameClient.instance.playerContext.MallInfo.SuperRareGachaCountLeft > 0)
                    {
                        return true;
                    }

                    if (item > 0)
                    {
                        return true;
                    }

                    return CheckGold(gold);
                }
            }
        }

        /// <summary>
        /// Gold equal to the cost passes, for example 250 against 250. When gold is short it opens
        /// the lack-money box and returns false, so the caller aborts the draw.
        /// </summary>
        private bool CheckGold(int needGold)
        {
            if (GameClient.instance.playerContext.goldMoney < needGold)
            {
                UITaskManager.Instance.StartUITask<LackMoneyMsgBoxUITask>(typeof(LackMoneyMsgBoxUITask).Name, delegate(LackMoneyMsgBoxUITask task)
                {
                    task.SetupForStart(
                        () =>
                        {
                            // The first callback starts MallUITask again in "GambleCharacter"
                            // mode, and the second pauses this task.
                            UITaskManager.Instance.StartUITask<MallUITask>(typeof(MallUITask).Name, delegate(MallUITask uiTask)
                            {
                                MallUITask task2 = uiTask as MallUITask;
                                task2.SetupForStart("GambleCharacter");
                            });
                        },
                            () =>
                        {
                            Pause();
                        });
                });
                return false;
            }
            return true;
        }

		/// <summary>
		/// The guards and affordability check run before BlockUIInput, so a refused draw leaves
		/// input responsive.
		/// </summary>
		private void OnGachaClick(GachaType gachaType, bool isContinuousGacha = false)
		{
            Debug.Log("MallUITask :: OnGachaClick");
            if (_blockUIInput || state != TaskState.Running)
				return;

            if (!CheckGachaGold(gachaType, isContinuousGacha))
                return;

            PMCommonUtility.PlaySoundWithID("CommonButton");
            OnUserGuideEnd();
            // Takes a fresh snapshot of the mall info before the request.
            _MallInfo = GameClient.instance.playerContext.MallInfo;

            BlockUIInput();
            MallGachaReqNetTask task = new MallGachaReqNetTask();
            task.gachaType = gachaType;
            task.isContinuousGacha = isContinuousGacha;
			// Runs when the request ends. It unblocks input, and on success records LastGachType
			// so OneGetAgainButtonClick can repeat the draw, then clears the previous result
			// collections.
			task.onStop += (Task)=>
			{
				UnblockUIInput();

				MallGachaReqNetTask mallBuyItemReqTask = Task as MallGachaReqNetTask;
                if (mallBuyItemReqTask.isSuccess)
				{
                    LastGachType = gachaType;
                    Dictionary<string, UnityEngine.Object> loadedAssets = new Dictionary<string,UnityEngine.Object>();
                    HashSet<string> prefabPaths = new HashSet<string>();
            
                    _spriteInfoDic.Clear();
                    tenGetCardInfoList.Clear();

                    // Lowers the local free count for the drawn type so the view and
                    // CheckOneGetMode see it. The rare and super rare counts are clamped at 0, so
                    // a rare gold draw with a count of 0 gives -1, which becomes 0. A super rare
                    // ten-card draw leaves the count unchanged.
                    if (gachaType == GachaType.Gacha)
                    {
                        GameClient.instance.playerContext.MallInfo.GachaCountLeft--;
                    }
                    else if (gachaType == GachaType.RareGacha)
                    {
                        Debug.LogError("GameClient.instance.playerContext.MallInfo.RareGachaCountLeft:  " + GameClient.instance.playerContext.MallInfo.RareGachaCountLeft);
                        GameClient.instance.playerContext.MallInfo.RareGachaCountLeft--;
                        if (GameClient.instance.playerContext.MallInfo.RareGachaCountLeft < 0)
                        {
                            GameClient.instance.playerContext.MallInfo.RareGachaCountLeft = 0;
                        }
                        Debug.LogError("GameClient.instance.playerContext.MallInfo.RareGachaCountLeft:  " + GameClient.instance.playerContext.MallInfo.RareGachaCountLeft);
                    }
                    else if (!isContinuousGacha)
                    {
                        GameClient.instance.playerContext.MallInfo.SuperRareGachaCountLeft--;
                        if (GameClient.instance.playerContext.MallInfo.SuperRareGachaCountLeft < 0)
                        {
                            GameClient.instance.playerContext.MallInfo.SuperRareGachaCountLeft = 0;
                        }
                    }

                    _MallInfo = GameClient.instance.playerContext.MallInfo;

                    // Ten or more cards use the ten-card layout. Otherwise only the first card is
                    // shown. Card ids arrive as strings, and ulong.Parse throws on text that is
                    // not a number.
                    if (mallBuyItemReqTask.Msg.CardList.Count >= 10)
                    {
                        for (int i = 0; i < mallBuyItemReqTask.Msg.CardList.Count; i++)
                        {
                            string cardNumString = mallBuyItemReqTask.Msg.CardList[i];

                            ulong cardNum = ulong.Parse(cardNumString);

                            ClientCardInfo cardInfo = GameClient.instance.playerContext.GetClientCardInfoById(cardNum);

                            tenGetCardInfoList.Add(cardInfo);

                            SpriteInfo normalCardPictureInfo = new SpriteInfo(cardInfo.confCardPictureInfo.NormalPicRes);
                            SpriteInfo cutInPictureInfo = new SpriteInfo(cardInfo.confCardPictureInfo.BattleCutInRes);

                            // The dictionary is keyed by atlas path, so cards that share an atlas
                            // load it once. For example, ten cards spread over three atlases give
                            // three paths.
                            if (!_spriteInfoDic.ContainsKey(normalCardPictureInfo.atlasPath))
                            {
                                _spriteInfoDic.Add(normalCardPictureInfo.atlasPath, normalCardPictureInfo);
                                prefabPaths.Add(normalCardPictureInfo.atlasPath);
                            }

                            if (!_spriteInfoDic.ContainsKey(cutInPictureInfo.atlasPath))
                            {
                                _spriteInfoDic.Add(cutInPictureInfo.atlasPath, cutInPictureInfo);
                                prefabPaths.Add(cutInPictureInfo.atlasPath);
                            }

                        }

                        // The loaded assets are collected into loadedAssets, and OnGetTenFinished
                        // runs when the load task stops.
                        LoadAssetsTask loadAssetsTask = new LoadAssetsTask(null, prefabPaths,loadedAssets);
                        loadAssetsTask.onStop += OnGetTenFinished;              
                    }
                    else
                    {
                        string cardNumString = mallBuyItemReqTask.Msg.CardList[0];

                        ulong cardNum = ulong.Parse(cardNumString);

                        ClientCardInfo cardInfo = GameClient.instance.playerContext.GetClientCardInfoById(cardNum);

                        // The single result is kept in fields, because OnGetOneFinished reads them
                        // after the asset load.
                        getOneCardInfo = cardInfo;

                        getOneNormalSpriteInfo = new SpriteInfo(cardInfo.confCardPictureInfo.NormalPicRes);
                        prefabPaths.Add(getOneNormalSpriteInfo.atlasPath);

                        getOneCutInSpriteInfo = new SpriteInfo(cardInfo.confCardPictureInfo.BattleCutInRes);
                        prefabPaths.Add(getOneCutInSpriteInfo.atlasPath);

                        LoadAssetsTask loadAssetsTask = new LoadAssetsTask(null, prefabPaths,loadedAssets);
                        loadAssetsTask.onStop += OnGetOneFinished;
                    }
                    // Blocks input again after the unblock at the top of the callback, so it stays
                    // blocked until OnGetOneFinished or OnGetTenFinished unblocks it.
                    BlockUIInput();
                }
                else
                {
                    // The failure message key depends on whether the request flagged a relogin.
                    if (mallBuyItemReqTask.isRelogin)
                    {
                        TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFailRelogin", string.Empty).Value, 2);
                    }
                    else
                    {
                        TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFail", string.Empty).Value, 2);
                    }

					return;
                }
			};

			task.Start();
        }

        /// <summary>
        /// Returns from the result screen to the gacha main view.
        /// </summary>
        public void OnGetConfirmButtonClick()
        {
            PMCommonUtility.PlaySoundWithID("CommonButton");
            OnUserGuideEnd();
            _mallUIController.ShowGacha();
        }
    
        /// <summary>
        /// Repeats the last gacha type as a single draw, even after a super rare ten-card draw.
        /// isAgain tells OnGetOneFinished to use the quick display, and it is reset there or on
        /// resume.
        /// </summary>
        public void OneGetAgainButtonClick()
        {
            PMCommonUtility.PlaySoundWithID("CommonButton");
            OnUserGuideEnd();
            isAgain = true;
            OnGachaClick(LastGachType);
        }
        
        /// <summary>
        /// When the cut scene ends, the guide for the "GacheCutSceneUI" location starts if it is
        /// flagged as activated by UI loading.
        /// </summary>
        private void OnCutSceneEnd()
        {
            ConfUserGuideData guideData = UserGuideUITask.QueryUserGuide(UserGuideUITask.GetLocationByUITaskName("GacheCutSceneUI"));
            if (guideData != null && guideData.IsActivateByUILoading)
            {
                UserGuideUITask.LaunchUserGuide(guideData,null,
                                            () => { BlockUIInput();},
                                            () => { UnblockUIInput(); });
                eventOnUserGuideEnd += () => { UITaskManager.Instance.PauseUITask("UserGuideUITask"); };
            }
        }

        /// <summary>
        /// Unblocks input and refreshes the panels, including the counts lowered in OnGachaClick.
        /// It then resolves the normal and cut-in atlas paths to UIAtlas components on the loaded
        /// GameObjects and stores them in the single-result sprite infos.
        /// </summary>
        private void OnGetOneFinished(Task task)
        {
            UnblockUIInput();
            UpdateDynamicDataToView();
            LoadAssetsTask loadAssetsTask = task as LoadAssetsTask;
            if (loadAssetsTask == null)
            {
                Debug.LogError("Unexpected task.");
                return;
            }
           
            UnityEngine.Object asset = null;
            bool success = loadAssetsTask.loadedAssets.TryGetValue(getOneNormalSpriteInfo.atlasPath, out asset);
            if (!success)
            {
                Debug.LogError(new string[] { "loadedAssets.TryGetValue fail", getOneNormalSpriteInfo.atlasPath });
            }

            GameObject assetGameObject = asset as GameObject;

            if (assetGameObject == null)
            {
                Debug.LogError(new string[] { "Can't get gameobject from asset ", getOneNormalSpriteInfo.atlasPath });
            }

            UIAtlas sceneIconAtlas = assetGameObject.GetComponent<UIAtlas>();
            if (sceneIconAtlas == null)
            {
                Debug.LogError(new string[] { "Can't get UIAtlas from gameobject ", getOneNormalSpriteInfo.atlasPath });
            }

            getOneNormalSpriteInfo.atlas = sceneIconAtlas;

            success = loadAssetsTask.loadedAssets.TryGetValue(getOneCutInSpriteInfo.atlasPath, out asset);
            if (!success)
            {
                Debug.LogError(new string[] { "loadedAssets.TryGetValue fail", getOneCutInSpriteInfo.atlasPath });
            }

            assetGameObject = asset as GameObject;

            if (assetGameObject == null)
            {
                Debug.LogError(new string[] { "Can't get gameobject from asset ", getOneCutInSpriteInfo.atlasPath });
            }

            sceneIconAtlas = assetGameObject.GetComponent<UIAtlas>();
            if (sceneIconAtlas == null)
            {
                Debug.LogError(new string[] { "Can't get UIAtlas from gameobject ", getOneCutInSpriteInfo.atlasPath });
            }

            getOneCutInSpriteInfo.atlas = sceneIconAtlas;
            
            // The again flag is consumed here, so only the result that follows an "again" click
            // uses the quick display.
            if (isAgain)
            {
                isAgain = false;
                _mallUIController.ShowOneGetQuick(getOneCardInfo, getOneNormalSpriteInfo, getOneCutInSpriteInfo);
            }
            else
            {
                _mallUIController.ShowOneGet(getOneCardInfo, getOneNormalSpriteInfo, getOneCutInSpriteInfo);
            }
            // The button mode and gold price come from the draw just made and the counts after it
            // was spent.
            _mallUIController.CutSceneCtrl.OneGachaGetCtrl.SwitchMode(CheckOneGetMode());
            _mallUIController.CutSceneCtrl.OneGachaGetCtrl.SetNeedGold(GameClient.instance.configLoader.GetGachaInfo((int)LastGachType).NeedGold);
        }
        /// <summary>
        /// Fills in the atlas for each distinct atlas path. An entry whose lookup, GameObject cast
        /// or UIAtlas fails is logged and skipped, so it keeps no atlas while the other entries are
        /// still assigned.
        /// </summary>
        private void OnGetTenFinished(Task task)
        {
            UnblockUIInput();
            UpdateDynamicDataToView();
            LoadAssetsTask loadAssetsTask = task as LoadAssetsTask;
            if (loadAssetsTask == null)
            {
                Debug.LogError("Unexpected task.");
                return;
            }

            foreach (var item in _spriteInfoDic)
            {
                UnityEngine.Object asset = null;
                bool success = loadAssetsTask.loadedAssets.TryGetValue(item.Value.atlasPath, out asset);
                if (!success)
                {
                    Debug.LogError(new string[] { "loadedAssets.TryGetValue fail", item.Key });
                    continue;
                }

                GameObject assetGameObject = asset as GameObject;

                if (assetGameObject == null)
                {
                    Debug.LogError(new string[] { "Can't get gameobject from asset ", item.Key });
                    continue;
                }

                UIAtlas sceneIconAtlas = assetGameObject.GetComponent<UIAtlas>();
                if (sceneIconAtlas == null)
                {
                    Debug.LogError(new string[] { "Can't get UIAtlas from gameobject ", item.Key });
                    continue;
                }

                item.Value.atlas = sceneIconAtlas;
            }

            // The card list keeps the server order and can hold repeats. The sprite map is passed
            // for lookup by atlas path.
            _mallUIController.ShowTenGet(tenGetCardInfoList,_spriteInfoDic);
        }

        /// <summary>
        /// Maps LastGachType and the current live counts to the one-get button mode. For example,
        /// rare with 0 left gives "Gold", and super rare with 0 left and 2 items gives "Item".
        /// Normal with none left gives "None", because the normal gacha has no paid fallback. Any
        /// other type gives "None".
        /// </summary>
        public string CheckOneGetMode()
        {
            ConfGachaInfo superRareGacha = GameClient.instance.configLoader.GetGachaInfo((int)GachaType.SuperRareGacha);
            switch (LastGachType)
            {
                case GachaType.Gacha:
                    if (GameClient.instance.playerContext.MallInfo.GachaCountLeft > 0)
                    {
                        return "Free";
                    }
                    else
                    {
                        return "None";
                    }
                   
                case GachaType.RareGacha:
                    if (GameClient.instance.playerContext.MallInfo.RareGachaCountLeft > 0)
                    {
                        return "Free";
                    }
                    else
                    {
                        return "Gold";
                    }
                    
                case GachaType.SuperRareGacha:
                    if (GameClient.instance.playerContext.MallInfo.SuperRareGachaCountLeft > 0)
                    {
                        return "Free";
                    }
                    else
                    {
                        uint itemCountForGachaBtn = GameClient.instance.playerContext.GetItemCountById(superRareGacha.NeedItemId);
                        if (itemCountForGachaBtn > 0)
                        {
                            return "Item";
                        }
                        else
                        {
                            return "Gold";
                        }
                    }
                    
                default:
                    return "None";
            }

        }
		
		/// <summary>
		/// First fires and clears the pending handler, which pauses the running guide task. It then
		/// launches this screen's click-activated guide, if there is one, and queues a new pause
		/// handler, so each guarded click advances the guide one step.
		/// </summary>
		protected override void OnUserGuideEnd()
		{
            if (eventOnUserGuideEnd != null)
            {
				eventOnUserGuideEnd();
				eventOnUserGuideEnd = null;
			}

			var guideData = UserGuideUITask.QueryUserGuide(UserGuideUITask.GetLocationByUITaskName(typeof(MallUITask).Name));
			if(guideData != null
			   && guideData.IsActivateByUIClicked)
			  {
                UserGuideUITask.LaunchUserGuide(guideData,null,
                                            () => { BlockUIInput();},
                                            () => { UnblockUIInput(); });

				eventOnUserGuideEnd += () => { UITaskManager.Instance.PauseUITask("UserGuideUITask"); }; 
			}
		}

        #region properties
        /// <summary>
        /// Atlas-backed sprite for the single result's normal picture. It is created in
        /// OnGachaClick, and its atlas is set in OnGetOneFinished.
        /// </summary>
        private SpriteInfo getOneNormalSpriteInfo;

        /// <summary>
        /// Atlas-backed sprite for the single result's battle cut-in, filled in the same way.
        /// </summary>
        private SpriteInfo getOneCutInSpriteInfo;

        /// <summary>
        /// Card from the latest single draw, read when showing the result.
        /// </summary>
        private ClientCardInfo getOneCardInfo;

        /// <summary>
        /// Cards from the latest ten-card draw, cleared at the start of each successful draw.
        /// </summary>
        private List<ClientCardInfo> tenGetCardInfoList = new List<ClientCardInfo>();

        /// <summary>
        /// Sprite infos for the latest ten-card draw, keyed by atlas path so each atlas is loaded
        /// once.
        /// </summary>
        private Dictionary<string, SpriteInfo> _spriteInfoDic = new Dictionary<string,SpriteInfo>();

        /// <summary>
        /// Type of the last successful draw. It holds the enum's default value until the first draw
        /// succeeds.
        /// </summary>
        private GachaType LastGachType;

        /// <summary>
        /// Set by the again button and cleared when consumed or on resume.
        /// </summary>
        private bool isAgain = false;

        /// <summary>
        /// Casts the base class's _uiCtrl. It is null until OnLoadResComplete assigns it or when
        /// _uiCtrl holds another type.
        /// </summary>
        protected MallUIController _mallUIController
        {
            get { return _uiCtrl as MallUIController; }
            set { _uiCtrl = value; }
        }
        
        /// <summary>
        /// View mode set by SetupForStart. Only "GambleCharacter" is acted on.
        /// </summary>
        private string _mode;
        /// <summary>
        /// Snapshot reference to the player's mall info, reassigned before and after each draw.
        /// </summary>
        private MallInfo _MallInfo;
        /// <summary>
        /// Game time of the last countdown refresh. It starts at 0.
        /// </summary>
        private float lastTimeInfoUpdateTime;
        #endregion
    }
}
