/*
 * Drives the screen that lists the levels of one PVE instance at one difficulty, and sends the
 * player from it to battle, sweep, reward boxes and refill dialogs. SetupForStart stores the
 * instance id, difficulty and optional selected level before the task starts. The loading base
 * class then calls StartLoadLayerRes, OnLayerLoadFinished, the dynamic-resource hooks and finally
 * OnLoadResComplete, which wires the UI controllers and renders through
 * UpdateDynamicDataToViewImpl. Boss drop names, icons and fragment flags are cached per level id
 * in three parallel dictionaries, which every "level selected" display reads. Input handlers
 * return early while _blockUIInput is set, and each network request blocks input until its onStop
 * callback runs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using Quaterex.ProjectM;
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.LogicData;
using Quaterex.ProjectM.CommonUtility;
using Quaterex.ProjectM.Config;
using Quaterex.ProjectM.ClientLogicData;
using Quaterex.ProjectM.ConfigDataLoader;

namespace Quaterex.ProjectM.Tasks
{  
    /// <summary>
    /// UI task for the level list of a single instance. Its state is the instance id, the current
    /// difficulty name and the selected level id. Leaving the screen pauses it and starts another
    /// UI task.
    /// </summary>
    public class PveInstanceLevelsTask:UITaskBaseWithLoading
    {
        #region Task内部的通用用法

        /// <summary>
        /// Registers the task under its class name, the same string other code passes to
        /// StartUITask&lt;PveInstanceLevelsTask&gt; to start or restart it.
        /// </summary>
        public PveInstanceLevelsTask()
            : base(typeof(PveInstanceLevelsTask).Name)
        {
        }

        /// <summary>
        /// Must be called before the task starts, normally from the setup callback of StartUITask,
        /// as OnStrengthRefreshConfirm does. A null levelId leaves the choice to
        /// UpdateDynamicDataToViewImpl, which picks the last unlocked level. A non-null
        /// returnAction replaces the default return to PveInstanceTask.
        /// </summary>
        public void SetupForStart(int instanceId,int? levelId=null, 
            string difficulty=null, Action returnAction=null)
        {
            _instanceId = instanceId;
            // A missing difficulty falls back to "Easy", the first tab and the first entry in the
            // instance's difficulty list.
            _currDifficult = (difficulty==null) ? "Easy" : difficulty;
            _currSelectedLevelId = levelId;
            _returnAction=returnAction;
        }

        protected override bool OnStart()
        {
            Debug.Log("PveInstanceLevelsTask::OnStart");          
            return base.OnStart();
        }

        /// <summary>
        /// Full teardown. It stops scroll motion, releases the unlock-tips controller so the next
        /// OnLoadResComplete looks it up again, and destroys the tips layer. It also drops any
        /// queued guide-end handlers and clears _isDynamicResLoaded so sprites are loaded again on
        /// the next start.
        /// </summary>
        protected override void OnStop()
        {
            Debug.Log("PveInstanceLevelsTask::OnStop");
            _pveInstanceLevelsUICtrl.StopScrollViewMoveProcess();

            if (_pveInstanceUnlockTipsController != null)
            {
                _pveInstanceUnlockTipsController.ClearContext();
                _pveInstanceUnlockTipsController = null;
            }
            SceneManager.instance.DestroyLayer(_pveInstanceUnlockTipsLayer);
            
            eventOnUserGuideEnd = null;

            _isDynamicResLoaded = false;

            base.OnStop();
        }

        /// <summary>
        /// Restarts the level-screen music, which another screen may have changed while this task
        /// was paused.
        /// </summary>
        protected override bool OnResume()
        {
            PMCommonUtility.PlayBackgroundMusicWithID("PVEBattleReadyBG");
            Debug.Log("PveInstanceLevelsTask::OnResume");
            return base.OnResume();
        }

        /// <summary>
        /// Lighter than OnStop. The tips layer and its controller are kept and only taken off the
        /// scene stack. Clearing _isDynamicResLoaded makes the dynamic sprites reload when the task
        /// resumes.
        /// </summary>
        protected override void OnPause()
        {
            _pveInstanceLevelsUICtrl.StopScrollViewMoveProcess();
            Debug.Log("PveInstanceLevelsTask::OnPause");

            SceneManager.instance.RemoveFromStack(_pveInstanceUnlockTipsLayer);

            eventOnUserGuideEnd = null;
            _isDynamicResLoaded = false;

            base.OnPause();
        }

        /// <summary>
        /// Rebuilds the boss-drop caches from the player context. For each level id, index i of the
        /// name, icon and fragment lists describes the same bonus item. For example, a level with
        /// two boss bonus items gets three lists of length 2.
        /// </summary>
        protected override void UpdateDynamicDataCacheImpl()
        {
            // The caches are emptied first so levels or items removed since the last build do not
            // linger.
            _bossDropItemIcon.Clear();
            _bossDropItemIsFragment.Clear();
            _bossDropItemName.Clear();

            ClientPveInstanceInfo instance = GameClient.instance.playerContext.GetInstanceInfoById(_instanceId);
            foreach (ClientPveInstanceDifficultInfo diff in instance.DifficultList)
            {
                foreach(ClientPveLevelInfo level in diff.LevelList)
                {
                    // A level id already filled while walking an earlier difficulty is skipped.
                    // The first difficulty containing that id supplies its drop list.
                    if (!_bossDropItemName.ContainsKey(level.LevelId))
                    {
                        _bossDropItemName.Add(level.LevelId, new List<string>());
                        _bossDropItemIcon.Add(level.LevelId, new List<string>());
                        _bossDropItemIsFragment.Add(level.LevelId, new List<bool>());

                        foreach (KeyValuePair<ItemType, int> pair in level.BossbonusItemList)
                        {
                            string icon=null;
                            string name=null;
                            bool isFragment=false;

                            // Icon and name are filled by the player context and may come back
                            // null or empty. Readers check with IsNullOrEmpty before using an icon
                            // as a sprite key.
                            PlayerContext.GetDetailFromItemIdAndType(pair.Key, pair.Value, out icon, out name, ref isFragment);

                            _bossDropItemIcon[level.LevelId].Add(icon);
                            _bossDropItemName[level.LevelId].Add(name);
                            _bossDropItemIsFragment[level.LevelId].Add(isFragment);
                        }
                    }                       
                }
            }
        }

        /// <summary>
        /// Runs once both layers have loaded. It pushes the main layer, then finds each UI
        /// controller and subscribes its events only while the field is still null. A later load
        /// that still holds the controller does not add the same handlers twice.
        /// </summary>
        protected override void OnLoadResComplete()
        {
            SceneManager.instance.PushStack(_uiLayer);

            if (_pveInstanceLevelsUICtrl == null)
            {
                // The true argument includes inactive children, so the controller is found even if
                // its object starts hidden.
                PveInstanceLevelsUIController[] ins =
                    _uiLayer.GetComponentsInChildren<PveInstanceLevelsUIController>(true);

                if (ins.Length == 0)
                {
                    // A missing controller is fatal here, because every later render and handler
                    // dereferences it.
                    throw new System.Exception("PveInstanceLevelsUIController can not find");
                }
                _pveInstanceLevelsUICtrl = ins[0];              
                _pveInstanceLevelsUICtrl.EventOnReturnButtonClick += OnUIReturnButtonClick;
                _pveInstanceLevelsUICtrl.EventOnMainSceneButtonClick += OnUIMainUIButtonClick;               
                _pveInstanceLevelsUICtrl.EventOnPlayButtonClick += OnUIPlayButtonClick;
                _pveInstanceLevelsUICtrl.EventOnSweepButtonClick += OnUISweepButtonClick;
                _pveInstanceLevelsUICtrl.EventOnDifficultHellTabClick += OnUIDifficultHellTabClick;
                _pveInstanceLevelsUICtrl.EventOnDifficultHardTabClick += OnUIDifficultHardTabClick;
                _pveInstanceLevelsUICtrl.EventOnDifficultEasyTabClick += OnUIDifficultEasyTabClick;
            }

            if (_pveInstanceUnlockTipsController == null)
            {
                PveInstanceNextUnlockUIController[] ins = 
                    _pveInstanceUnlockTipsLayer.GetComponentsInChildren<PveInstanceNextUnlockUIController>(true);

                if (ins.Length == 0)
                {
                    throw new System.Exception("PveInstanceNextUnlockUIController can not find");
                }
                _pveInstanceUnlockTipsController = ins[0];
                _pveInstanceUnlockTipsController.eventOnContinueButtonClick += OnUnlockUIContinueButtonClick;
                _pveInstanceUnlockTipsController.eventOnStayHereButtonClick += OnUnlockUIStayHereButtonClick;
            }

            // "UpdateAllLevel" makes the render rebuild every level item rather than only the
            // selected one.
            UpdateDynamicDataToView("UpdateAllLevel");
            // Input is allowed only after the first full render.
            UnblockUIInput();

            PMCommonUtility.PlayBackgroundMusicWithID("PVEBattleReadyBG");
        }

        /// <summary>
        /// Renders the screen from player data. If param contains "UpdateAllLevel", the whole level
        /// list is rebuilt and click handlers are attached. Otherwise only the selected level and
        /// the one after it are refreshed, which requires _currSelectedLevelId to already hold a
        /// value. Then it shows the selected level's drops, the new-level sign, the difficulty star
        /// boxes, the unlock tips and any loading-triggered user guide.
        /// </summary>
        protected override void UpdateDynamicDataToViewImpl(string param="")
        {
            Debug.Log("UpdateDynamicDataToView");

            _pveInstanceLevelsUICtrl.EnableAllScrollView();
            PlayerContext playerctx = GameClient.instance.playerContext;
            ClientPveInstanceInfo instance = GameClient.instance.playerContext.GetInstanceInfoById(_instanceId);
            ClientPveInstanceDifficultInfo difficult=instance.GetDifficultInfo(_currDifficult);


            // The background sprite must already be in _spriteDict.
            // CollectAllSpriteForLoadDynamicRes always adds it.
            _pveInstanceLevelsUICtrl.SetBackGround(_spriteDict[instance.ConfPveInstanceInfo.LevelsUIBackGround]);
            _pveInstanceLevelsUICtrl.SetInstanceName(instance.ConfPveInstanceInfo.Name);
            _pveInstanceLevelsUICtrl.SetStrength(playerctx.strength,playerctx.strengthMax);
            _pveInstanceLevelsUICtrl.SetDiffcult(_currDifficult);
            _pveInstanceLevelsUICtrl.SetStarCount(difficult.StarNumCurr, difficult.StarNumMax);
            // A second configured difficulty is Hard and a third is Hell. Each tab's lock state
            // mirrors whether the first level of that difficulty is locked.
            if (instance.ConfPveInstanceInfo.InstanceDifficultList.Count >= 2)
            {
                _pveInstanceLevelsUICtrl.SetDifficultHardTabLockState
                    (instance.GetDifficultInfo("Hard").LevelList[0].IsLock);
            }
            if (instance.ConfPveInstanceInfo.InstanceDifficultList.Count >= 3)
            {
                 _pveInstanceLevelsUICtrl.SetDifficultHellTabLockState
                     (instance.GetDifficultInfo("Hell").LevelList[0].IsLock);
            }
                        


            if(param.Contains("UpdateAllLevel"))
            {
                // The level items are rebuilt for the current difficulty's list, using the loaded
                // sprites for their pictures.
                _pveInstanceLevelsUICtrl.UpdateLevels(difficult.LevelList, _spriteDict);

                foreach(PveInstanceLevelItemUIController ctrl in _pveInstanceLevelsUICtrl.LevelCtrlList)
                {
                    // After a rebuild, every level item controller reports clicks to
                    // OnUILevelClick.
                    ctrl.EventOnLevelClick+=OnUILevelClick;
                }
            }
            else
            {
                 // 更新 当前选择的 level  和 下一个 level (下一个可能不存在)
                 _pveInstanceLevelsUICtrl.UpdateSingleLevel(difficult.GetLevelById(_currSelectedLevelId.Value));

                 // The next level may not exist when the selected level is the last in the
                 // difficulty, so it is refreshed only if found.
                 ClientPveLevelInfo nextLevel=difficult.GetNextLevelById(_currSelectedLevelId.Value);
                 if( nextLevel!=null)
                 {
                     _pveInstanceLevelsUICtrl.UpdateSingleLevel(nextLevel);
                 }
            }
            

            // With no selection yet, as on a first start without a levelId, the last unlocked
            // level is chosen.
            if (_currSelectedLevelId == null)
            {
                _currSelectedLevelId = difficult.GetLastUnlockedLevel();
            }
            ClientPveLevelInfo currSelectedLevel = difficult.GetLevelById(_currSelectedLevelId.Value);


            List<SpriteInfo> images = new List<SpriteInfo>();
            // Produces one entry per cached icon. A missing or empty icon adds null, so images
            // stays index-aligned with the name and fragment lists passed alongside it.
            foreach (string itemName in _bossDropItemIcon[currSelectedLevel.LevelId])
            {
                SpriteInfo sprite;
                if (!string.IsNullOrEmpty(itemName) && _spriteDict.TryGetValue(itemName, out sprite))
                {
                    images.Add(sprite);
                }
                else
                {
                    images.Add(null);
                }
            }
            
            // The fifth argument is true only on a full rebuild. Level clicks pass false here.
            _pveInstanceLevelsUICtrl.SetLevelSelected(currSelectedLevel,
                _bossDropItemName[currSelectedLevel.LevelId],images
                ,_bossDropItemIsFragment[currSelectedLevel.LevelId], 
                param.Contains("UpdateAllLevel"),false,null);



            // 是否需要提示new sign
            ClientPveInstanceDifficultInfo unFinishedLevelDiff;
            ClientPveLevelInfo unFinishedLevel;
            // Looks up the player's last unfinished level across the instance and its difficulty.
            GameClient.instance.playerContext.GetLastUnFinishedLevelInfo(_instanceId,out unFinishedLevelDiff, out unFinishedLevel);

            // The sign is shown only when that level belongs to the difficulty on screen and is
            // still not completed. The difficulty is matched by comparing the enum's ToString with
            // the current difficulty name.
            if (unFinishedLevelDiff != null && unFinishedLevel != null
                && _currDifficult == unFinishedLevelDiff.diffcultType.ToString()
                && unFinishedLevel.IsCompleted == false )
            {
                _pveInstanceLevelsUICtrl.SetNewSignPveLevel(unFinishedLevel);
            }



            // 设置 难度奖励
            List<KeyValuePair<int, int>> allBoxConfig = new List<KeyValuePair<int, int>>();
            // Each reward box pairs its item id with the star count needed to open it. Box states
            // are copied in the same order, so box i uses config entry i and state i.
            List<byte> boxStates = new List<byte>();
            foreach (PveLevelListInfoReward reward in difficult.ConfPveLevelListInfo.Reward)
            {
                allBoxConfig.Add(new KeyValuePair<int, int>(reward.ItemId, (int)reward.StarNum));
            }
            foreach (byte state in difficult.boxState)
            {
                boxStates.Add(state);
            }
            _pveInstanceLevelsUICtrl.SetDifficultyBoxInfo(allBoxConfig, boxStates, difficult.StarNumMax);
            // Box clicks go to OnBoxItemClick, which opens the reward task for the clicked box.
            _pveInstanceLevelsUICtrl.RegBoxItemClickEvent(OnBoxItemClick);


            // Any value other than -1 means a next-unlock notice is pending, so the tips layer is
            // pushed above the level list.
            if (GameClient.instance.playerContext.ReadNextUnlockInstanceInfo() != -1)
            {
                SceneManager.instance.PushStack(_pveInstanceUnlockTipsLayer);
            }

            // 用户引导检测
            ConfUserGuideData guideData =
                UserGuideUITask.QueryUserGuide(UserGuideUITask.GetLocationByUITaskName(typeof(PveInstanceLevelsTask).Name));
            // A guide marked to start on UI loading disables scrolling and blocks input while it
            // runs. It queues a handler that pauses UserGuideUITask the next time OnUserGuideEnd
            // runs.
            if (guideData != null && guideData.IsActivateByUILoading == true)
            {
                _pveInstanceLevelsUICtrl.DisableAllScrollView();
                UserGuideUITask.LaunchUserGuide(guideData,
                    null, () => { BlockUIInput(); }, () => { UnblockUIInput(); });
                eventOnUserGuideEnd+=()=>{UITaskManager.Instance.PauseUITask(typeof(UserGuideUITask).Name);};
            }
    }
        #endregion

        /// <summary>
        /// Finds or creates both layers and routes both load events to the same callback. Loading
        /// counts as complete only when CheckLoadResComplete sees both layers ready.
        /// </summary>
        protected override void StartLoadLayerRes(ScreenLayerDelegate OnLayerLoadFinished)
        {
            ClientPveInstanceInfo instance = GameClient.instance.playerContext.GetInstanceInfoById(_instanceId);

            SceneManager sceneMgr = SceneManager.instance;

            _uiLayer = sceneMgr.FindOrCreateLayer("PveInstanceLevelsUI",
                ScreenLayerType.UI, ResourcePathHelper.GetResPath("PveInstanceLevelsUI"));
            _uiLayer.events += OnLayerLoadFinished;

            _pveInstanceUnlockTipsLayer = sceneMgr.FindOrCreateLayer("PveInstanceNextUnlockTips",
                ScreenLayerType.UI, ResourcePathHelper.GetResPath("PveInstanceNextUnlockTips"));
            _pveInstanceUnlockTipsLayer.events += OnLayerLoadFinished;
        }

        /// <summary>
        /// Called for each layer event. A layer that reports LoadOk while the task is not stopped
        /// has the callback removed, so it fires only once per load. The full-load step,
        /// PreOnLoadResComplete followed by OnLoadResComplete, runs only on the call where both
        /// layers are ready.
        /// </summary>
        protected override void OnLayerLoadFinished(string layerName, string eventName, string param)
        {
            Debug.Log("PveInstanceLevelsTask::OnLayerLoadFinished");
            if (layerName == _uiLayer.name && eventName == ScreenLayerEvent.LoadOk
                && state != TaskState.Stopped)
            {
                _uiLayer.events -= new ScreenLayerDelegate(OnLayerLoadFinished);
            }
            base.OnLayerLoadFinished(layerName, eventName,param);

            if (layerName == _pveInstanceUnlockTipsLayer.name && eventName == ScreenLayerEvent.LoadOk
                && state != TaskState.Stopped)
            {
                _pveInstanceUnlockTipsLayer.events -= new ScreenLayerDelegate(OnLayerLoadFinished);
            }
            base.OnLayerLoadFinished(layerName, eventName,param);
            if (CheckLoadResComplete())
            {
                PreOnLoadResComplete();
                OnLoadResComplete();
            }
        }

        protected override bool CheckLoadResComplete()
        {
            // The base check covers the main layer. The tips layer must be loaded too before the
            // screen is built.
            return base.CheckLoadResComplete() && _pveInstanceUnlockTipsLayer.isLoaded;
        }

        protected override bool IsNeedReloadDynamicRes()
        {
            // Always true, so the sprites are gathered again on every start and resume, matching
            // the _isDynamicResLoaded reset in OnStop and OnPause.
            return true;
        }

        /// <summary>
        /// Reports whether any sprite the screen needs is missing from _spriteDict, meaning the
        /// background or the picture of any level in any configured difficulty.
        /// </summary>
        protected override bool IsNeedUpdateDynamicDataCache()
        {
            ClientPveInstanceInfo instance = GameClient.instance.playerContext.GetInstanceInfoById(_instanceId);
            if (!_spriteDict.ContainsKey(instance.ConfPveInstanceInfo.LevelsUIBackGround))
            {
                return true;
            }

            // A difficulty's position in the config list maps to its name: 0 is Easy, 1 is Hard, 2
            // is Hell. CollectAllSpriteForLoadDynamicRes uses the same mapping.
            for (int i = 0; i < instance.ConfPveInstanceInfo.InstanceDifficultList.Count; i++)
            {
                string difficultType=null;
                if (i == 0)
                {
                    difficultType = "Easy";
                }
                else if (i == 1)
                {
                    difficultType = "Hard";
                }
                else if (i == 2)
                {
                    difficultType = "Hell";
                }
                ClientPveInstanceDifficultInfo difficult = instance.GetDifficultInfo(difficultType);
                foreach (ClientPveLevelInfo level in difficult.LevelList)
                {
                    if (!_spriteDict.ContainsKey(level.ConfPveLevelInfo.Picture))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Fills spriteDict with every sprite name to load: the instance background, each level
        /// picture across all difficulties, and every non-empty boss drop icon. Dictionary.Add
        /// throws on a duplicate key, so the later adds check ContainsKey first, since levels and
        /// drops often share images.
        /// </summary>
        protected override void CollectAllSpriteForLoadDynamicRes(Dictionary<string, SpriteInfo> spriteDict)
        {
            ClientPveInstanceInfo instance =
                GameClient.instance.playerContext.GetInstanceInfoById(_instanceId);

            spriteDict.Add(instance.ConfPveInstanceInfo.LevelsUIBackGround, new SpriteInfo(instance.ConfPveInstanceInfo.LevelsUIBackGround));

            for (int i = 0; i < instance.ConfPveInstanceInfo.InstanceDifficultList.Count; i++)
            {
                string difficultType = null;
                if (i == 0)
                {
                    difficultType = "Easy";
                }
                else if (i == 1)
                {
                    difficultType = "Hard";
                }
                else if (i == 2)
                {
                    difficultType = "Hell";
                }
                ClientPveInstanceDifficultInfo difficult = instance.GetDifficultInfo(difficultType);
                foreach (ClientPveLevelInfo level in difficult.LevelList)
                {
                    if (!spriteDict.ContainsKey(level.ConfPveLevelInfo.Picture))
                    {
                        spriteDict.Add(level.ConfPveLevelInfo.Picture, new SpriteInfo(level.ConfPveLevelInfo.Picture));
                    }
                }
            }

            // Reads the icon cache built by UpdateDynamicDataCacheImpl, so drop icons are
            // requested only for entries already in that cache.
            foreach (KeyValuePair<int, List<string>> pair in _bossDropItemIcon)
            {
                foreach (string image in pair.Value)
                {
                    if (!string.IsNullOrEmpty(image) && !spriteDict.ContainsKey(image))
                    {
                        spriteDict.Add(image, new SpriteInfo(image));
                    }
                }
            }
        }

        #region 用户引导相关
        /// <summary>
        /// One-shot handlers queued when a user guide is launched. OnUserGuideEnd invokes them once
        /// and clears them, and OnStop and OnPause also clear them.
        /// </summary>
        private event System.Action eventOnUserGuideEnd;
        #endregion

        #region UI Event Handle

        /// <summary>
        /// Each difficulty tab forwards its fixed name to the shared handler.
        /// </summary>
        private void OnUIDifficultEasyTabClick()
        {
            OnUIDifficultTabClick("Easy");
        }

        private void OnUIDifficultHardTabClick()
        {
            OnUIDifficultTabClick("Hard");
        }

        private void OnUIDifficultHellTabClick()
        {
            OnUIDifficultTabClick("Hell");
        }


        /// <summary>
        /// Ends the current guide step, then opens the reward task for the clicked box, passing the
        /// box's item id, index, star threshold and state together with the current instance and
        /// difficulty.
        /// </summary>
        private void OnBoxItemClick(PveInstanceLevelsBoxItemController sender)
        {
            OnUserGuideEnd();
            UITaskManager.Instance.StartUITask<PveInstanceLevelsBoxRewardUITask>
            (typeof(PveInstanceLevelsBoxRewardUITask).Name, (task) =>
            {
                task.SetupForStart(sender.BoxItemId, _instanceId, _currDifficult, sender.BoxIndex,
                 sender.StarNum, (byte)sender.BoxState, sender);
            });
        }

        /// <summary>
        /// Switches the difficulty shown. It is ignored while input is blocked, though a click
        /// still ends a guide step. Clicking the current tab stops there, and an unknown difficulty
        /// is ignored. If the first level of the target difficulty is locked, the configured unlock
        /// condition is shown for Hard or Hell and nothing changes. Otherwise the last unlocked
        /// level of the new difficulty is selected and the list is fully rebuilt.
        /// </summary>
        private void OnUIDifficultTabClick(string difficultName)
        {
            if (_blockUIInput) return;
            OnUserGuideEnd();

            if (_currDifficult == difficultName)
            {
                return;
            }

            PMCommonUtility.PlaySoundWithID("CommonButton");

            PlayerContext playerctx = GameClient.instance.playerContext;
            ClientPveInstanceInfo instance = GameClient.instance.playerContext.GetInstanceInfoById(_instanceId);
            ClientPveInstanceDifficultInfo difficult = instance.GetDifficultInfo(difficultName);
            if (difficult == null)
            {
                return;
            }

            if(difficult.LevelList[0].IsLock)
            {
                if (difficultName == "Hard")
                {
                    TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("PveLevelDifficultyUnlockCondition_Hard", string.Empty).Value);
                }
                else if (difficultName == "Hell")
                {
                    TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("PveLevelDifficultyUnlockCondition_Hell", string.Empty).Value);
                }

                return;
            }


            if (_currDifficult != difficultName)
            {
                // Stops coroutines still running on the view for the previous difficulty before
                // the list is rebuilt.
                _pveInstanceLevelsUICtrl.StopAllCoroutines();
                _currDifficult=difficultName;
                _currSelectedLevelId = difficult.GetLastUnlockedLevel();

                UpdateDynamicDataToView("UpdateAllLevel");
            }
        }


        /// <summary>
        /// Sweeps the selected level. Players who do not meet the multi-sweep condition get
        /// single-sweep checks in order: player level, level completed, one remaining challenge,
        /// strength for one run. The first failure shows a tip or a refill window. Players who
        /// qualify for multi-sweep pass the completion and challenge checks and then pick once or
        /// several in a dialog.
        /// </summary>
        private void OnUISweepButtonClick()
        {
            if (_blockUIInput)
                return;

            PMCommonUtility.PlaySoundWithID("CommonButton");

            OnUserGuideEnd();

            PlayerContext playerctx = GameClient.instance.playerContext;
            ClientPveInstanceInfo instance = GameClient.instance.playerContext.GetInstanceInfoById(_instanceId);
            ClientPveInstanceDifficultInfo difficult = instance.GetDifficultInfo(_currDifficult);
            // Requires a selected level. OnLoadResComplete's render always sets one before input
            // is unblocked.
            ClientPveLevelInfo level = difficult.GetLevelById(_currSelectedLevelId.Value);

            if (!CheckMultiSweepCondition())
            {
                if (!CheckSingleSweepCondition())
                {
                    // The tip is formatted with the configured player level needed for a single
                    // sweep.
                    TipsBoxTask.Show(string.Format(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("SweepCondCheck_BjLevelNotEnough", "SweepCondCheck_BjLevelNotEnough(needLevel {0})").Value,
                                                    LogicDataHelper.ConfigDataLoader.GetConfigableConst(ConfigableConstId.InstanceSweepOnePlayerLevel).Value));
                    return;
                }

                if (!CheckSweepPveLevelIsFinished(level))
                {
                    TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("SweepCondCheck_PveLevelNotFinished","SweepCondCheck_PveLevelNotFinished").Value);
                    return;
                }

                if (!CheckSweepChallengeCount(level, 1))
                {
                    // No challenges left, so the player is offered a paid refresh of today's count
                    // instead.
                    ShowWindowForPveLevelsRefresh(instance.InstanceId, difficult.diffcultType, level.LevelId);
                    return;
                }

                if (!CheckSweepStrength(level,1))
                {
                    ShowWindowForStrengthRefresh();
                    return;
                }

                BeginLevelSweepProcess(instance, difficult, level, 1);
            }                      
            else
            {
                if (!CheckSweepPveLevelIsFinished(level))
                {
                    TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("SweepCondCheck_PveLevelNotFinished", "SweepCondCheck_PveLevelNotFinished").Value);
                    return;
                }

                if (!CheckSweepChallengeCount(level, 1))
                {
                    ShowWindowForPveLevelsRefresh(instance.InstanceId, difficult.diffcultType, level.LevelId);
                    return;
                }

                UITaskManager.Instance.StartUITask<SimpleFunctionalDlgUITask>(typeof(SimpleFunctionalDlgUITask).Name, (task) =>
                    {
                        // Offers at most 5 sweeps, capped by today's remaining challenges. For
                        // example, MaxChallengeCount 10 with CompletedCountToday 7 gives min(5, 3)
                        // = 3. The check above guarantees at least 1.
                        int releaseSweepCount = Math.Min(5, (int)(level.MaxChallengeCount - level.CompletedCountToday));

                        Dictionary<string, string> param = new Dictionary<string, string>();
                        param["SweepMultiLabel"] = string.Format(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("SweepNumSelect", string.Empty).Value, releaseSweepCount.ToString());

                        task.SetupForStart(SimpleFunctionalDlgUITask.FunctionalDlgType.SweepCountSelectionDlg,
                            (buttonName) =>
                            {
                                switch (buttonName)
                                {
                                    case "ButtonSweepOnce":
                                        {
                                            // Strength is checked only once the count is chosen,
                                            // because the cost scales with it.
                                            if (!CheckSweepStrength(level, 1))
                                            {
                                                ShowWindowForStrengthRefresh();
                                                return;
                                            }

                                            BeginLevelSweepProcess(instance, difficult, level, 1);
                                        }
                                        break;
                                    case "ButtonSweepMulti":
                                        {
                                            // The multi option checks strength for the full count.
                                            // For example, a cost of 6 per run with 3 sweeps needs
                                            // 18 strength.
                                            if (!CheckSweepStrength(level, releaseSweepCount))
                                            {
                                                ShowWindowForStrengthRefresh();
                                                return;
                                            }

                                            BeginLevelSweepProcess(instance, difficult, level, releaseSweepCount);
                                        }
                                        break;
                                    // Closing the dialog, or any unknown button, does nothing.
                                    case "ButtonClose":
                                    default:
                                        return;
                                }
                            }, param);
                    });
            }
        }

        /// <summary>
        /// Hides the unlock tips, pauses this task and opens the instance list so the player can go
        /// to the newly unlocked instance.
        /// </summary>
        private void OnUnlockUIContinueButtonClick()
        {
            if (_blockUIInput)
                return;

            OnUserGuideEnd();

            SceneManager.instance.RemoveFromStack(_pveInstanceUnlockTipsLayer);
            Pause();
            UITaskManager.Instance.StartUITask<PveInstanceTask>(typeof(PveInstanceTask).Name);
        }

        /// <summary>
        /// Clears the stored next-unlock info before hiding the tips layer, then keeps the player
        /// on this screen.
        /// </summary>
        private void OnUnlockUIStayHereButtonClick()
        {
            if (_blockUIInput)
                return;

            OnUserGuideEnd();

            GameClient.instance.playerContext.DeleteNextUnlockInstanceInfo();
            SceneManager.instance.RemoveFromStack(_pveInstanceUnlockTipsLayer);
        }

        /// <summary>
        /// Multi-sweep needs both the configured VIP level and the single-sweep player level, so
        /// passing it also satisfies CheckSingleSweepCondition.
        /// </summary>
        private bool CheckMultiSweepCondition()
        {
            return GameClient.instance.playerContext.VIPLevel >= LogicDataHelper.ConfigDataLoader.GetConfigableConst(ConfigableConstId.InstanceSweepTenVIPLevel).Value &&
                    GameClient.instance.playerContext.bjLevel >= LogicDataHelper.ConfigDataLoader.GetConfigableConst(ConfigableConstId.InstanceSweepOnePlayerLevel).Value;
        }

        private bool CheckSingleSweepCondition()
        {
            return GameClient.instance.playerContext.bjLevel >= LogicDataHelper.ConfigDataLoader.GetConfigableConst(ConfigableConstId.InstanceSweepOnePlayerLevel).Value;
        }

        private bool CheckSweepPveLevelIsFinished(ClientPveLevelInfo levelInfo)
        {
            return levelInfo.IsCompleted;
        }

        /// <summary>
        /// The cost is multiplied in long, so a large per-run cost times the sweep count cannot
        /// overflow int. For example, cost 6 with num 5 needs strength of at least 30.
        /// </summary>
        private bool CheckSweepStrength(ClientPveLevelInfo levelInfo, int num)
        {
            return GameClient.instance.playerContext.strength >= (long)levelInfo.ConfPveLevelInfo.StrengthCost * (long)num;
        }

        /// <summary>
        /// The remaining count is MaxChallengeCount minus CompletedCountToday, compared with num as
        /// unsigned. For example, 10 - 7 = 3, which covers num 1 or 3 but not 4.
        /// </summary>
        private bool CheckSweepChallengeCount(ClientPveLevelInfo levelInfo, int num)
        {
            return (levelInfo.MaxChallengeCount - levelInfo.CompletedCountToday) >= (uint)num;
        }

        /// <summary>
        /// Opens the challenge-refresh confirmation with today's remaining refresh count and its
        /// gold cost. The confirm handler is removed before being added, so a reused dialog task
        /// holds it only once.
        /// </summary>
        private void ShowWindowForPveLevelsRefresh(int instanceId, InstanceDifficultType difficulty, int levelId)
        {
            int releaseRefreshCount = GameClient.instance.playerContext.GetPveLevelReleaseRefreshCount(instanceId, difficulty, levelId);
            int refreshCost = GameClient.instance.playerContext.GetPveLevelRefreshCost(instanceId, difficulty, levelId);

            UITaskManager.Instance.StartUITask<TipsWindowUITask>(typeof(TipsWindowUITask).Name, (task) =>
                 {
                     task.SetupForStartByPveLevelsRefresh(_instanceId, (uint)difficulty, levelId, releaseRefreshCount, refreshCost);
                     task.EventOnConfirm -= OnPveLevelRefreshConfirm;
                     task.EventOnConfirm += OnPveLevelRefreshConfirm;
                 });
        }

        /// <summary>
        /// Opens the strength-refill confirmation with the configured supplement amount, the
        /// player's remaining supplement count and the cost. The same remove-then-add pattern keeps
        /// a single confirm handler.
        /// </summary>
        private void ShowWindowForStrengthRefresh()
        {
            UITaskManager.Instance.StartUITask<TipsWindowUITask>(typeof(TipsWindowUITask).Name, (task) =>
            {
                int supplementCount = LogicDataHelper.ConfigDataLoader.GetConfigableConst(ConfigableConstId.StrengthSupplementNum).Value;
                int releaseSupplementCount = GameClient.instance.playerContext.GetReleaseStrengthSupplementCount(); 
                int supplementCost = GameClient.instance.playerContext.GetStrengthSupplementCost();
                task.SetupForStartByStrengthRefresh(supplementCount, releaseSupplementCount, supplementCost);

                task.EventOnConfirm -= OnStrengthRefreshConfirm;
                task.EventOnConfirm += OnStrengthRefreshConfirm;
            });
        }

        /// <summary>
        /// Sends the sweep request for num runs with input blocked. On success it opens the sweep
        /// result task. That task's setup refreshes strength, remaining challenges and the level
        /// item from the player context, and input unblocks only when the result view calls back.
        /// On failure input unblocks at once and a relogin or generic network tip is shown.
        /// </summary>
        private void BeginLevelSweepProcess(ClientPveInstanceInfo instance, ClientPveInstanceDifficultInfo difficulty, ClientPveLevelInfo level, int num)
        {
            BlockUIInput();

            InstanceSweepReqNetTask task = new InstanceSweepReqNetTask(instance.InstanceId, difficulty.diffcultType, level.LevelId, num);

            task.onStop += (task_) =>
            {
                InstanceSweepReqNetTask returnTask = task_ as InstanceSweepReqNetTask;
                if (returnTask.isSuccess)
                {                  
                    UITaskManager.Instance.StartUITask<PveInstanceLeveSweepResultUITask>(typeof(PveInstanceLeveSweepResultUITask).Name, (newTask) =>
                        {
                            PlayerContext playerctx = GameClient.instance.playerContext;
                            _pveInstanceLevelsUICtrl.SetStrength(playerctx.strength, playerctx.strengthMax);
                            _pveInstanceLevelsUICtrl.SetLevelRemainedChallengeCount((int)(level.MaxChallengeCount - level.CompletedCountToday));
                            _pveInstanceLevelsUICtrl.UpdateSingleLevel(level);

                            newTask.SetupForStart(returnTask.Msg.DropInfo, level.LevelName, name, () =>
                            {
                                UnblockUIInput();
                            });
                        });
                }
                else
                {
                    UnblockUIInput();
                    if (returnTask.isRelogin)
                    {
                        TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFailRelogin", string.Empty).Value);
                    }
                    else
                    {
                        TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFail", string.Empty).Value);
                    }
                }
            };

            task.Start();
        }

        /// <summary>
        /// Play button. It ignores clicks while input is blocked, ends any guide step, and hands
        /// over to the shared battle-start path also used by double-clicking a level.
        /// </summary>
        private void OnUIPlayButtonClick()
        {
            if (_blockUIInput)
                return;
            OnUserGuideEnd();

            PlayerContext playerctx = GameClient.instance.playerContext;
            ClientPveInstanceInfo instance = GameClient.instance.playerContext.GetInstanceInfoById(_instanceId);
            ClientPveInstanceDifficultInfo difficult = instance.GetDifficultInfo(_currDifficult);
            ClientPveLevelInfo level = difficult.GetLevelById(_currSelectedLevelId.Value);

            DoStartPveBattleProcess();
        }

        /// <summary>
        /// Starts a battle on the selected level if the player can afford one run. Missing strength
        /// opens the strength refill, and an exhausted daily count opens the challenge refresh. A
        /// pre-battle story configured for the level plays once before the battle, and the battle
        /// starts when it ends.
        /// </summary>
        private void DoStartPveBattleProcess()
        {
            PlayerContext playerctx = GameClient.instance.playerContext;
            ClientPveInstanceInfo instance = GameClient.instance.playerContext.GetInstanceInfoById(_instanceId);
            ClientPveInstanceDifficultInfo difficult = instance.GetDifficultInfo(_currDifficult);
            ClientPveLevelInfo level = difficult.GetLevelById(_currSelectedLevelId.Value);


            #region 体力和挑战次数是否足够检查
            if (playerctx.strength < (long)level.ConfPveLevelInfo.StrengthCost)
            {
                PMCommonUtility.PlaySoundWithID("CommonButton");
                ShowWindowForStrengthRefresh();
                return;
            }

            if (level.CompletedCountToday == level.MaxChallengeCount)
            {
                PMCommonUtility.PlaySoundWithID("CommonButton");
                ShowWindowForPveLevelsRefresh(instance.InstanceId, difficult.diffcultType, level.LevelId);
                return;
            }
            #endregion
            //// 播放剧情
            ConfBattleStory battleStory = (LogicDataHelper.ConfigDataLoader as ClientConfigDataLoader).GetBattleStoryWithLevelIdAndStoryType
                (_currSelectedLevelId.Value, StoryTriggerType.BeforeBattle);

            // The PlayerPrefs key is built from the level id and the BeforeBattle trigger, so the
            // "story seen" flag is stored per level on this device.
            string battleStoryPref = ClientDefine.GetStoryBoardPlayerPrefKey(
                _currSelectedLevelId.Value, StoryTriggerType.BeforeBattle.ToString(), 0);
            // 0 or a missing key means the story has not been seen. Setting the key to 1 after the
            // story ends makes later starts go straight to battle.
            if (battleStory != null && PlayerPrefs.GetInt(battleStoryPref, 0) == 0)
            {
                StoryBoardTask task = UITaskManager.Instance.StartUITask<StoryBoardTask>(typeof(StoryBoardTask).Name,(newTask)=>
                {
                    newTask.SetupForStart(battleStory.StoryBoardId);
                });

                task.OnStoryEndEvent += () =>
                {
                    PlayerPrefs.SetInt(battleStoryPref, 1);
                    StartPveBattleTask(instance, difficult, level);
                };
            }
            else
            {
                StartPveBattleTask(instance, difficult, level);
            }
        }

        /// <summary>
        /// Pauses this task and starts the battle task with the chosen instance, difficulty and
        /// level. While _specialGuideBattleActive is set by a TriggerSpecialBattle guide step, the
        /// guided battle task runs instead of the normal one.
        /// </summary>
        private void StartPveBattleTask(ClientPveInstanceInfo _instance, ClientPveInstanceDifficultInfo _difficult, ClientPveLevelInfo _level)
        {
            PMCommonUtility.PlaySoundWithID("BattleButton");
            Pause();

            if (!_specialGuideBattleActive)
            {
                UITaskManager.Instance.StartUITask<PveBattleTask>(typeof(PveBattleTask).Name, (task) =>
                {
                    task.SetupForStart(_instance, _difficult, _level);
                });
            }
            else
            {
                UITaskManager.Instance.StartUITask<UserGuidePveBattleTask>(typeof(UserGuidePveBattleTask).Name, (task) =>
                {
                    task.SetupForStart(_instance, _difficult, _level);
                });
            }
        }

        /// <summary>
        /// Confirms a strength refill. With no supplements left it only shows a tip. With too
        /// little gold it opens the lack-of-money box: its first callback restarts this task with
        /// the same instance, level, difficulty and return action, and its second pauses this task.
        /// Otherwise it sends the request and redraws strength on success.
        /// </summary>
        private void OnStrengthRefreshConfirm()
        {
            int releaseSupplementCount = GameClient.instance.playerContext.GetReleaseStrengthSupplementCount();
            if (releaseSupplementCount == 0)
            {
                TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("StrengthRefreshCountMax", "StrengthRefreshCountMax").Value);
                return;
            }

            int supplementCost = GameClient.instance.playerContext.GetStrengthSupplementCost();
            if (GameClient.instance.playerContext.goldMoney < supplementCost)
            {
                UITaskManager.Instance.StartUITask<LackMoneyMsgBoxUITask>(typeof(LackMoneyMsgBoxUITask).Name, (task) =>
                {
                    task.SetupForStart(() =>
                    {
                        UITaskManager.Instance.StartUITask<PveInstanceLevelsTask>(typeof(PveInstanceLevelsTask).Name, (pveInstanceLevelsTask) =>
                        {
                            pveInstanceLevelsTask.SetupForStart(_instanceId, _currSelectedLevelId, _currDifficult, _returnAction);
                        });
                    }, () =>
                    {
                        Pause();
                    });
                });
                return;
            }

            BlockUIInput();

            StrengthEnergySupplementReqNetTask task = new StrengthEnergySupplementReqNetTask(true, false);
            task.onStop += task_ =>
            {
                UnblockUIInput();

                StrengthEnergySupplementReqNetTask taskWithResult = task_ as StrengthEnergySupplementReqNetTask;
                if (taskWithResult.isSuccess)
                {
                    PlayerContext playerctx = GameClient.instance.playerContext;
                    _pveInstanceLevelsUICtrl.SetStrength(playerctx.strength, playerctx.strengthMax);
                }
                else if (taskWithResult.isRelogin)
                {
                    TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFailRelogin", string.Empty).Value);
                }
                else
                {
                    TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFail", string.Empty).Value);
                }
            };
            task.Start();
        }

        /// <summary>
        /// Confirms a challenge-count refresh for the selected level, using the same sequence as
        /// the strength refill: a tip when no refreshes are left, the lack-of-money box when gold
        /// is short, otherwise the request. On success the remaining count and the level item are
        /// redrawn.
        /// </summary>
        private void OnPveLevelRefreshConfirm()
        {
            PlayerContext playerctx = GameClient.instance.playerContext;
            ClientPveInstanceInfo instance = GameClient.instance.playerContext.GetInstanceInfoById(_instanceId);
            ClientPveInstanceDifficultInfo difficult = instance.GetDifficultInfo(_currDifficult);
            ClientPveLevelInfo level = difficult.GetLevelById(_currSelectedLevelId.Value);

            int releaseRefreshCount = GameClient.instance.playerContext.GetPveLevelReleaseRefreshCount(_instanceId, difficult.diffcultType, _currSelectedLevelId.Value);
            int refreshCost = GameClient.instance.playerContext.GetPveLevelRefreshCost(_instanceId, difficult.diffcultType, _currSelectedLevelId.Value);

            if (releaseRefreshCount == 0)
            {
                TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("PveLevelsRefreshCountMax", "PveLevelsRefreshCountMax").Value);
                return;
            }

            if (GameClient.instance.playerContext.goldMoney < refreshCost)
            {
                UITaskManager.Instance.StartUITask<LackMoneyMsgBoxUITask>(typeof(LackMoneyMsgBoxUITask).Name, (task) =>
                {
                    task.SetupForStart(() =>
                    {
                        UITaskManager.Instance.StartUITask<PveInstanceLevelsTask>(typeof(PveInstanceLevelsTask).Name, (pveInstanceLevelsTask) =>
                        {
                            pveInstanceLevelsTask.SetupForStart(_instanceId, _currSelectedLevelId, _currDifficult, _returnAction);
                        });
                    }, () =>
                    {
                        Pause();
                    });
                });
                return;
            }

            BlockUIInput();

            // The difficulty enum is sent as its unsigned numeric value, alongside the instance
            // and selected level ids.
            InstanceChallengeRefreshReqNetTask task = new InstanceChallengeRefreshReqNetTask(_instanceId, (uint)difficult.diffcultType, _currSelectedLevelId.Value);
            task.onStop += task_ =>
            {
                UnblockUIInput();

                InstanceChallengeRefreshReqNetTask taskWithResult = task_ as InstanceChallengeRefreshReqNetTask;
                if (taskWithResult.isSuccess)
                {
                    _pveInstanceLevelsUICtrl.SetLevelRemainedChallengeCount((int)(level.MaxChallengeCount - level.CompletedCountToday));
                    _pveInstanceLevelsUICtrl.UpdateSingleLevel(level);
                }
                else if (taskWithResult.isRelogin)
                {
                    TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFailRelogin", string.Empty).Value);
                }
                else
                {
                    TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFail", string.Empty).Value);
                }
            };
            task.Start();
        }

        /// <summary>
        /// Goes to the main scene, but only from the Running state, so a click arriving while
        /// paused or stopping cannot start a second task.
        /// </summary>
        protected override void  OnUIMainUIButtonClick()
        {
            if (_blockUIInput)
                return;

            PMCommonUtility.PlaySoundWithID("CancelButton");
            OnUserGuideEnd();

            if(state!=TaskState.Running)
            {
                return;
            }
            // 暂停Task
            Pause();
            UITaskManager.Instance.StartUITask<MainSceneUITask>(typeof(MainSceneUITask).Name);
        }

        /// <summary>
        /// Returns through the caller-supplied action if one was given at setup, otherwise to the
        /// instance list. This task is paused first in either case.
        /// </summary>
        private void OnUIReturnButtonClick()
        {
            if (_blockUIInput)
                return;

            PMCommonUtility.PlaySoundWithID("CancelButton");
            OnUserGuideEnd();

            // 暂停Task

            Pause();
            if (_returnAction != null)
            {
                _returnAction();
            }
            else
            {
                UITaskManager.Instance.StartUITask<PveInstanceTask>(typeof(PveInstanceTask).Name);
            }
        }

        /// <summary>
        /// Selects a level. A locked level shows its unlock condition, named after the level just
        /// before it in the difficulty's list. Clicking the already selected level plays the
        /// selection effect with a callback that starts the battle, so a second click acts like the
        /// play button. Either way the click is recorded as the new selection and the level's drops
        /// are shown.
        /// </summary>
        private void OnUILevelClick(int levelId)
        {
            if (_blockUIInput)
                return;

            PMCommonUtility.PlaySoundWithID("PageButton");
            OnUserGuideEnd();

            PlayerContext playerctx = GameClient.instance.playerContext;
            ClientPveInstanceInfo instance = GameClient.instance.playerContext.GetInstanceInfoById(_instanceId);
            ClientPveInstanceDifficultInfo difficult = instance.GetDifficultInfo(_currDifficult);
            ClientPveLevelInfo level = difficult.GetLevelById(levelId);

            if (level.IsLock)
            {
                ClientPveLevelInfo prevLevel = difficult.LevelList[difficult.LevelList.IndexOf(level) - 1];
                TipsBoxTask.Show(string.Format(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("PveLevelUnlockCondition", string.Empty).Value, prevLevel.LevelName));
                return;
            }
            // Built as in the render: one entry per cached icon, with null for missing sprites, so
            // it stays aligned with the name and fragment lists.
            List<SpriteInfo> images = new List<SpriteInfo>();
            foreach (string itemName in _bossDropItemIcon[levelId])
            {
                SpriteInfo sprite;
                if (!string.IsNullOrEmpty(itemName) && _spriteDict.TryGetValue(itemName, out sprite))
                {
                    images.Add(sprite);
                }
                else
                {
                    images.Add(null);
                }
            }
            if (_currSelectedLevelId == levelId)
            {
                // Input stays blocked until the selection callback has started the battle.
                BlockUIInput();

                _pveInstanceLevelsUICtrl.SetLevelSelected(level, _bossDropItemName[levelId], images, _bossDropItemIsFragment[levelId],
                    false,true, delegate()
                {
                    DoStartPveBattleProcess();
                    UnblockUIInput();
                });
            }
            _currSelectedLevelId = levelId;
            _pveInstanceLevelsUICtrl.SetLevelSelected(level, _bossDropItemName[levelId], images, _bossDropItemIsFragment[levelId],
                false,true,null);
        }
        #endregion

        /// <summary>
        /// Runs at the start of every user action on this screen. The current guide parameter can
        /// pause the guide task, or set the flag that sends the next battle to the guided battle
        /// task. Queued guide-end handlers then run once and are cleared. Finally, a guide
        /// configured to start on a UI click is launched and queues its own pause handler for the
        /// next call.
        /// </summary>
        protected override void OnUserGuideEnd()
        {
            string userGuideParam = UserGuideUITask.GetUserGuideParamInfo();
            switch (userGuideParam)
            {
                case "GetItemForPveInstanceLevelsUI":
                    UITaskManager.Instance.PauseUITask(typeof(UserGuideUITask).Name);
                    break;
                case "TriggerSpecialBattle1":               
                case "TriggerSpecialBattle2":
                    _specialGuideBattleActive = true;
                    break;
                default:
                    break;
            }

            // The handler list is cleared right after it runs, so each queued handler fires at
            // most once.
            if (eventOnUserGuideEnd != null)
            {
                eventOnUserGuideEnd();
                eventOnUserGuideEnd = null;
            }

            // 用户引导检测
            ConfUserGuideData guideData =
                UserGuideUITask.QueryUserGuide(UserGuideUITask.GetLocationByUITaskName(typeof(PveInstanceLevelsTask).Name));
            if (guideData != null && guideData.IsActivateByUIClicked == true)
            {
                UserGuideUITask.LaunchUserGuide(guideData,
                    null, () => { BlockUIInput(); }, () => { UnblockUIInput(); });
                eventOnUserGuideEnd+=()=>{UITaskManager.Instance.PauseUITask(typeof(UserGuideUITask).Name);};
            }
        }


        #region private Fields

        /// <summary>
        /// Typed view of the base class's _uiCtrl. The as cast yields null if _uiCtrl holds a
        /// different controller type.
        /// </summary>
        private PveInstanceLevelsUIController _pveInstanceLevelsUICtrl
        {
            get { return _uiCtrl as PveInstanceLevelsUIController; }
            set { _uiCtrl=value; }
        }
        /// <summary>
        /// Set only by SetupForStart. Every lookup of instance data goes through
        /// GetInstanceInfoById with this id.
        /// </summary>
        private int _instanceId = 0;
        /// <summary>
        /// One of "Easy", "Hard" or "Hell", matching the names passed to GetDifficultInfo and the
        /// tab handlers.
        /// </summary>
        private string _currDifficult = "Easy";
        /// <summary>
        /// Null until a level is chosen, either by SetupForStart, the render's fallback to the last
        /// unlocked level, a difficulty switch or a level click.
        /// </summary>
        private int? _currSelectedLevelId=null;

        /// <summary>
        /// Second layer holding the next-unlock tips. It is loaded alongside the main layer and
        /// pushed only when a notice is pending.
        /// </summary>
        private LavaScreenLayer _pveInstanceUnlockTipsLayer;
        private PveInstanceNextUnlockUIController _pveInstanceUnlockTipsController;
        private System.Action _returnAction = null;

        /// <summary>
        /// The three dictionaries share the same level-id keys and parallel lists, all filled
        /// together by UpdateDynamicDataCacheImpl.
        /// </summary>
        private Dictionary<int, List<string>> _bossDropItemName = new Dictionary<int, List<string>>();
        private Dictionary<int, List<string>> _bossDropItemIcon = new Dictionary<int, List<string>>();
        private Dictionary<int, List<bool>> _bossDropItemIsFragment = new Dictionary<int, List<bool>>();
        /// <summary>
        /// Set by OnUserGuideEnd for the TriggerSpecialBattle guide steps and read when a battle
        /// starts.
        /// </summary>
        private bool _specialGuideBattleActive = false;


        #endregion
    }
}
