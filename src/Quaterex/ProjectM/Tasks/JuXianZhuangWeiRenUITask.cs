/*
 * Drives a PvE event screen that lists instances, each showing a boss drop icon, with a remaining
 * challenge count and a countdown to the event's end. It loads three UI layers: the main list, a
 * difficulty-select popup and a level-action popup. The main controller is reached through
 * `_uiCtrl`, and all three controllers are bound once resources finish loading. `SetupForStart`
 * must supply the event info before the task starts, because the cache step reads it to build one
 * display item per instance. Button handlers open the popups, start battles or sweeps, buy extra
 * challenges, or send a network request and move to other UI tasks. Challenge-count refreshes go
 * through the small network transaction task at the end of the file.
 */
using System.Collections.Generic;
using UnityEngine;
using Quaterex.ProjectM.LogicData;
using Quaterex.ProjectM.Protocol;
using Quaterex.ProjectM.Config;
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.CommonUtility;

namespace Quaterex.ProjectM.Tasks
{
    public class JuXianZhuangWeiRenUITask : UITaskBaseWithLoading
    {
        /// <summary>
        /// The task name is the class name, which is the same string the handlers below pass to
        /// `StartUITask` when they reopen this screen.
        /// </summary>
        public JuXianZhuangWeiRenUITask()
            : base(typeof(JuXianZhuangWeiRenUITask).Name)
        {
        }

        /// <summary>
        /// Typed view of the base class's `_uiCtrl`, so setting this to null also clears `_uiCtrl`.
        /// The getter returns null if `_uiCtrl` holds some other controller type.
        /// </summary>
        protected JuXianZhuangWeiRenUIController _baseController
        {
            get
            {
                return _uiCtrl as JuXianZhuangWeiRenUIController;
            }
            set
            {
                _uiCtrl = value;
            }
        }

        /// <summary>
        /// Event data from the server. It is read by the cache, view and tick steps, and is passed
        /// on unchanged whenever this screen is restarted from a callback.
        /// </summary>
        ProJuxianzhuangActiveInfo _instanceInfo;
        /// <summary>
        /// Forwarded to the refresh, sweep and battle requests, and kept when the screen is
        /// restarted, so later requests target the same kind of event.
        /// </summary>
        bool _isDefaultInstance;

        protected QuaterexScreenLayer _difficultSelectLayer;
        protected QuaterexScreenLayer _levelActionLayer;

        protected JuXianZhuangDifficultSelectUIController _difficultSelectController;
        protected JuXianZhuangLevelActionUIController _levelActionController;

        /// <summary>
        /// Must run before the task starts or resumes: `UpdateDynamicDataCacheImpl` and `OnTick`
        /// dereference `_instanceInfo` without a null check.
        /// </summary>
        public void SetupForStart(ProJuxianzhuangActiveInfo instanceInfo, bool isDefaultInstance)
        {
            _instanceInfo = instanceInfo;
            _isDefaultInstance = isDefaultInstance;
        }

        /// <summary>
        /// Clears the three controllers and then destroys the two popup layers. Nulling the
        /// controllers makes `OnLoadResComplete` look them up and subscribe to their events again
        /// on the next load.
        /// </summary>
        protected override void OnStop()
        {
            if (null != _baseController)
            {
                _baseController.ClearContext();
                _baseController = null;
            }
            if (null != _difficultSelectController)
            {
                _difficultSelectController.ClearContext();
                _difficultSelectController = null;
            }
            if (null != _levelActionController)
            {
                _levelActionController.ClearContext();
                _levelActionController = null;
            }

            SceneManager scene = SceneManager.instance;
            scene.DestroyLayer(_difficultSelectLayer);
            scene.DestroyLayer(_levelActionLayer);
            eventOnUserGuideEnd = null;
        }

        /// <summary>
        /// Pausing only takes the popups off the screen stack; the layers and controllers are kept,
        /// so a resume reuses them. Any pending guide-end action is dropped rather than run.
        /// </summary>
        protected override void OnPause()
        {
            SceneManager scene = SceneManager.instance;
            scene.RemoveFromStack(_difficultSelectLayer);
            scene.RemoveFromStack(_levelActionLayer);
            eventOnUserGuideEnd = null;
            base.OnPause();
        }

        /// <summary>
        /// Requests all three prefabs and routes each layer's load events to the same callback.
        /// Loading finishes only when `CheckLoadResComplete` sees all three layers loaded.
        /// </summary>
        protected override void StartLoadLayerRes(ScreenLayerDelegate OnLayerLoadFinished)
        {
            var scene = SceneManager.instance;
            string prefabName = "JuXianZhuangWeiRenUIPrefab";
            _uiLayer = scene.FindOrCreateLayer(
                prefabName,
                ScreenLayerType.UI,
                ResourcePathHelper.GetResPath(prefabName)
                );
            _uiLayer.events += OnLayerLoadFinished;

            prefabName = "JuXianZhuangDifficultSelectUIPrefab";
            _difficultSelectLayer = scene.FindOrCreateLayer(
                prefabName,
                ScreenLayerType.UI,
                ResourcePathHelper.GetResPath(prefabName)
                );
            _difficultSelectLayer.events += OnLayerLoadFinished;

            prefabName = "JuXianZhuangLevelActionUIPrefab";
            _levelActionLayer = scene.FindOrCreateLayer(
                prefabName,
                ScreenLayerType.UI,
                ResourcePathHelper.GetResPath(prefabName)
                );
            _levelActionLayer.events += OnLayerLoadFinished;
        }

        /// <summary>
        /// One entry per instance id, in the order of `InstanceIdList`. It is rebuilt on every
        /// cache update and shared by sprite collection and the view update.
        /// </summary>
        List<JuXianZhuangWeiRenUIController.JuXiangZhuangInstanceItemInfo> _instanceItemList = new List<JuXianZhuangWeiRenUIController.JuXiangZhuangInstanceItemInfo>();
        /// <summary>
        /// For each instance, scans that instance's levels in config for the first boss wave and
        /// uses that level's first boss drop as the item shown. For example, if instance 5 has
        /// levels A and B and only B's battle has a boss wave, then B's first drop is used. An
        /// instance with no matching level or no boss wave keeps a default item with no icon path.
        /// </summary>
        protected override void UpdateDynamicDataCacheImpl()
        {
            _instanceItemList.Clear();
            foreach(int instanceId in _instanceInfo.InstanceIdList)
            {
                JuXianZhuangWeiRenUIController.JuXiangZhuangInstanceItemInfo itemInfo = new JuXianZhuangWeiRenUIController.JuXiangZhuangInstanceItemInfo();
                itemInfo.InstanceId = instanceId;
                // Shared by the wave loop and the level loop, so the first boss wave found ends
                // the search for this instance.
                bool isFind = false;
                foreach(ProJuxianzhuangLevelInfo levelInfo in _instanceInfo.LevelInfo)
                {
                    if(levelInfo.InstanceId == instanceId)
                    {
                       ConfPveLevelInfo conflevelInfo = LogicDataHelper.ConfigDataLoader.GetPveLevelInfo(levelInfo.LevelId);
                       ConfBattleInfo batenfo = LogicDataHelper.ConfigDataLoader.GetBattleInfo(conflevelInfo.BattleId);
                       foreach(int waveId in batenfo.WaveIdList)
                       {
                           ConfBattleWaveInfo wavemsg = LogicDataHelper.ConfigDataLoader.GetBattleWaveInfo(waveId);
                           if(wavemsg.IsBossWave == 1)
                           {
                               // The flag is set before the item lookup. If the lookup fails, the
                               // search still stops and the item is left without an icon.
                               isFind = true;
                               string iconPath;
                               string itemName;
                               bool isBwpl = false;
                               if (PlayerContext.GetDetailFromItemIdAndType(conflevelInfo.BossItemDropList[0].Type, conflevelInfo.BossItemDropList[0].Id, out iconPath, out itemName, ref isBwpl))
                               {
                                   itemInfo.ItemType = conflevelInfo.BossItemDropList[0].Type;
                                   itemInfo.ItemId = conflevelInfo.BossItemDropList[0].Id;
                                   itemInfo.ItemIconPath = iconPath;
                               }
                               break;
                           }
                       }
                    }
                    // Checked after every level, so later levels of the same instance are never
                    // examined once a boss wave has been found.
                    if(isFind)
                    {
                        break;
                    }
                }
                _instanceItemList.Add(itemInfo);
            }
        }

        /// <summary>
        /// Collects each distinct non-empty icon path once. Two instances with the same boss drop
        /// share one `SpriteInfo`, and items without an icon add nothing.
        /// </summary>
        protected override void CollectAllSpriteForLoadDynamicRes(Dictionary<string, SpriteInfo> spriteDict)
        {
            foreach (JuXianZhuangWeiRenUIController.JuXiangZhuangInstanceItemInfo itemInfo in _instanceItemList)
            {
                if (!string.IsNullOrEmpty(itemInfo.ItemIconPath) && !spriteDict.ContainsKey(itemInfo.ItemIconPath))
                {
                    spriteDict.Add(itemInfo.ItemIconPath, new SpriteInfo(itemInfo.ItemIconPath));
                }
            }
        }

        /// <summary>
        /// Runs only after all three layers and the dynamic sprites are ready. It pushes just the
        /// main layer; the popups are pushed on demand by the button handlers.
        /// </summary>
        protected override void OnLoadResComplete()
        {
            Debug.Log("JuXianZhuangWeiRenUITask::OnLoadResComplete");
            var scene = SceneManager.instance;
            scene.PushStack(_uiLayer);
      
            // The null checks make binding happen only once per load cycle, so a
            // paused-and-resumed task does not subscribe its handlers twice. A prefab with no
            // matching controller throws.
            if (_baseController == null)
            {
                JuXianZhuangWeiRenUIController[] ctrls = _uiLayer.GetComponentsInChildren<JuXianZhuangWeiRenUIController>(true);
                if (ctrls.Length == 0)
                {
                    throw new System.Exception("JuXianZhuangWeiRenUIController can not find");
                }
                _baseController = ctrls[0];
                _baseController.eventOnMainUIButtonClick += OnUIMainUIButtonClick;
                _baseController.eventOnReturnButtonClick += OnReturnButtonClick;
            }

            if(_difficultSelectController == null)
            {
                JuXianZhuangDifficultSelectUIController[] difCtrls = _difficultSelectLayer.GetComponentsInChildren<JuXianZhuangDifficultSelectUIController>(true);
                if (difCtrls.Length == 0)
                {
                    throw new System.Exception("JuXianZhuangDifficultUIController can not find");
                }
                _difficultSelectController = difCtrls[0];
                _difficultSelectController.eventOnCloseButtonClick += OnDifficultSelectCloseButtonClick;
            }

            if(_levelActionController == null)
            {
                JuXianZhuangLevelActionUIController[] levelCtrls = _levelActionLayer.GetComponentsInChildren<JuXianZhuangLevelActionUIController>(true);
                if(levelCtrls.Length == 0)
                {
                    throw new System.Exception("JuXianZhuangLevelActionUIController can not find");
                }
                _levelActionController = levelCtrls[0];
                _levelActionController.eventOnButtonCloseClick += OnLevelActionCloseButtonClick;
                _levelActionController.eventOnButtonFightClick += OnLevelActionFightButtonClick;
                _levelActionController.eventOnButtonSweepClick += OnLevelActionSweepButtonClick;
            }

            // The view is filled before input is unblocked, so the first click always sees
            // populated data.
            UpdateDynamicDataToView(string.Empty);
            UnblockUIInput();
        }

        /// <summary>
        /// A layer's handler is removed only when that layer reports `LoadOk` while the task is not
        /// stopped. Other events on that layer leave it subscribed. The completion check then runs
        /// on every call, so whichever layer loads last triggers `OnLoadResComplete`.
        /// </summary>
        protected override void OnLayerLoadFinished(string layerName, string eventName, string param)
        {
            if (layerName == _uiLayer.name && eventName == ScreenLayerEvent.LoadOk && state != TaskState.Stopped)
            {
                _uiLayer.events -= OnLayerLoadFinished;
            }
            if (layerName == _difficultSelectLayer.name && eventName == ScreenLayerEvent.LoadOk && state != TaskState.Stopped)
            {
                _difficultSelectLayer.events -= OnLayerLoadFinished;
            }
            if (layerName == _levelActionLayer.name && eventName == ScreenLayerEvent.LoadOk && state != TaskState.Stopped)
            {
                _levelActionLayer.events -= OnLayerLoadFinished;
            }

            if (CheckLoadResComplete())
            {
                PreOnLoadResComplete();
                OnLoadResComplete();
            }
        }

        /// <summary>
        /// All four conditions must hold. Dynamic sprites count as one of them, so a layer event
        /// arriving before the sprites load does not complete the load.
        /// </summary>
        protected override bool CheckLoadResComplete()
        {
            return _uiLayer.isLoaded && _difficultSelectLayer.isLoaded && _levelActionLayer.isLoaded && _isDynamicResLoaded;
        }

        /// <summary>
        /// Pushes the challenge count, the countdown text and the item list, along with the sprites
        /// loaded for them and the two click callbacks, to the main controller. It then checks for
        /// a guide that starts when this UI loads.
        /// </summary>
        protected override void UpdateDynamicDataToViewImpl(string param = "")
        {
            _baseController.SetReleaseChallengeCount(GameClient.instance.playerContext.JuXianZhuangRemainChallengeCount);
            _baseController.SetReleaseFreshTime(GetReleaseRefreshTimeString(_instanceInfo.ActiveEndTime));
            _baseController.UpdateJuXianZhuangInstanceItems(_instanceItemList, _spriteDict,
                OnInstanceItemSpriteClick, OnInstanceChallengeButtonClick);
        
            // A guide found for this screen's location and flagged to start on UI load is launched
            // with callbacks that block and then unblock input. A one-shot action is queued that
            // pauses the guide task the next time `OnUserGuideEnd` runs.
            ConfUserGuideData guideData = UserGuideUITask.QueryUserGuide(UserGuideUITask.GetLocationByUITaskName(typeof(JuXianZhuangWeiRenUITask).Name));
            if (null != guideData && guideData.IsActivateByUILoading)
            {
                UserGuideUITask.LaunchUserGuide(guideData, null, 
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

        /// <summary>
        /// `endTime` is treated as `DateTime` ticks. The remaining time is shown in its largest
        /// whole unit, followed by a localized unit string. For example, 1 day 5 hours gives "1"
        /// plus the Day string, 3h20m gives "3" plus the Hour string, and 45 minutes gives "45"
        /// plus the Minute string. An expired event gives "0".
        /// </summary>
        string GetReleaseRefreshTimeString(long endTime)
        {
            System.DateTime curTime = GameClient.instance.playerContext.CurrentServerTime;
            System.DateTime endDateTime = new System.DateTime(endTime);           
            string str = null;
            if (endDateTime <= curTime)
            {
                str += "0";
            }
            else
            {
                System.TimeSpan dif = endDateTime - curTime;
                if (dif.TotalDays >= 1)
                {
                    str += ((int)dif.TotalDays).ToString() + LogicDataHelper.ConfigDataLoader.GetStringTableInfo("Day", string.Empty).Value;
                }
                else if (dif.TotalHours >= 1)
                {
                    str += ((int)dif.TotalHours).ToString() + LogicDataHelper.ConfigDataLoader.GetStringTableInfo("Hour", string.Empty).Value;
                }
                else if (dif.TotalMinutes > 0)
                {
                    str += ((int)dif.TotalMinutes).ToString() + LogicDataHelper.ConfigDataLoader.GetStringTableInfo("Minute", string.Empty).Value;
                }
            }
            return str;
        }

        protected override bool IsNeedReloadDynamicRes()
        {
            return true;
        }

        protected override bool IsNeedUpdateDynamicDataCache()
        {
            return true;
        }

        /// <summary>
        /// Time of the last countdown refresh, in Unity `Time.time` seconds.
        /// </summary>
        float _lastTickTime = 0.0f;
        /// <summary>
        /// Refreshes the countdown about once per second. The timestamp moves only when the
        /// controller exists, so while it is null the check passes on every tick until binding
        /// happens. The method always returns true.
        /// </summary>
        protected override bool OnTick()
        {
            if(Time.time - _lastTickTime >= 1.0f)
            {
                if (null != _baseController)
                {
                    _lastTickTime = Time.time;
                    _baseController.SetReleaseFreshTime(GetReleaseRefreshTimeString(_instanceInfo.ActiveEndTime));
                }
            }
            return true;
        }

        /// <summary>
        /// Every click handler below first ignores input unless the task is running and input is
        /// unblocked, then ends any active guide step. Card items pause this screen and give the
        /// card view a callback that restarts this screen with the same event info. Equip, kongfu
        /// and plain item views open without pausing this task.
        /// </summary>
        void  OnInstanceItemSpriteClick(ItemType itemType, int itemId)
        {
            if(state != TaskState.Running)
            {
                return;
            }
            if(_blockUIInput)
            {
                return;
            }
            OnUserGuideEnd();
            switch(itemType)
            {
                case ItemType.Card:
                case ItemType.CardFragment:
                    Pause();
                    ConfCardInfo cardInfo = LogicDataHelper.ConfigDataLoader.GetCardInfo(itemId);
                    UITaskManager.Instance.StartUITask<CardInfoUITask>(typeof(CardInfoUITask).Name,
                        task => {
                            task.SetupOnStart(cardInfo, string.Empty,
                                () =>
                                {
                                    UITaskManager.Instance.StartUITask<JuXianZhuangWeiRenUITask>(typeof(JuXianZhuangWeiRenUITask).Name, returnTask =>
                                         {
                                             returnTask.SetupForStart(_instanceInfo, _isDefaultInstance);
                                         });
                                }, null);
                        });
                    break;
                case ItemType.Equip:
                case ItemType.EquipFragment:
                    ConfEquip equipInfo = LogicDataHelper.ConfigDataLoader.GetEquipInfo(itemId);
                    UITaskManager.Instance.StartUITask<EquipKongfuDetailUITask>(typeof(EquipKongfuDetailUITask).Name,
                        task =>
                        {
                            task.SetupForStart(equipInfo, string.Empty);
                        });
                    break;
                case ItemType.Kongfu:
                case ItemType.KongfuFragment:
                    ConfKongfu kongfuInfo = LogicDataHelper.ConfigDataLoader.GetKongfuInfo(itemId);
                    UITaskManager.Instance.StartUITask<EquipKongfuDetailUITask>(typeof(EquipKongfuDetailUITask).Name,
                        task =>
                        {
                            task.SetupForStart(kongfuInfo, string.Empty);
                        });
                    break;
                case ItemType.Item:
                    ConfItem itemInfo = LogicDataHelper.ConfigDataLoader.GetItemInfo(itemId);
                    UITaskManager.Instance.StartUITask<ItemInfoUITask>(typeof(ItemInfoUITask).Name, task =>
                    {
                        task.SetupForStart(itemInfo);
                    });
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// With challenges left, the difficulty popup is filled with only the levels of the clicked
        /// instance and then pushed. With none left, a tips window offers a refresh. Its cost is
        /// taken from the VIP privilege table, indexed by how many refreshes have been used; for
        /// example, after 2 refreshes the cost is element 2.
        /// </summary>
        void OnInstanceChallengeButtonClick(int instanceId)
        {
            if(state != TaskState.Running)
            {
                return;
            }
            if(_blockUIInput)
            {
                return;
            }

            PMCommonUtility.PlaySoundWithID("CommonButton");            
            OnUserGuideEnd();
         
            if (GameClient.instance.playerContext.JuXianZhuangRemainChallengeCount > 0)
            {
                _difficultSelectController.UpdateLevelList(_instanceInfo.LevelInfo.FindAll(elem => elem.InstanceId == instanceId), OnDifficultSelectSpriteClick);
                SceneManager.instance.PushStack(_difficultSelectLayer);
            }
            else
            {
                ConfVIPPrivilege privilege = LogicDataHelper.ConfigDataLoader.GetVIPPrivilege(GameClient.instance.playerContext.VIPLevel);
                int refreshCost = privilege.JuxianzhuangChallengeRefreshCost[GameClient.instance.playerContext.JuXianZhuangUsedRefreshCount];
                UITaskManager.Instance.StartUITask<TipsWindowUITask>(typeof(TipsWindowUITask).Name, 
                    task=>{
                        task.SetupForStartByJuXianZhuangChallengeCountRefresh(GameClient.instance.playerContext.JuXianZhuangRemainRefreshCount, refreshCost);
                        // Removing before adding keeps the confirm handler subscribed once even if
                        // the tips task instance is reused.
                        task.EventOnConfirm -= OnJuXianZhuangChallengeCountRefreshConfirm;
                        task.EventOnConfirm += OnJuXianZhuangChallengeCountRefreshConfirm;
                });
            }
        }

        /// <summary>
        /// Checks run in order: first whether any refresh remains, then whether gold covers the
        /// cost at the current used-refresh index, and only then is the refresh request sent.
        /// </summary>
        void OnJuXianZhuangChallengeCountRefreshConfirm()
        {
            ConfVIPPrivilege privilege = LogicDataHelper.ConfigDataLoader.GetVIPPrivilege(GameClient.instance.playerContext.VIPLevel);
            int refreshCount = GameClient.instance.playerContext.JuXianZhuangRemainRefreshCount;
            if(refreshCount == 0)
            {
                TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("JuXianZhuangRefreshCountMax", "JuXianZhuangRefreshCountMax").Value, 2);
                return;
            }
            if(GameClient.instance.playerContext.goldMoney < privilege.JuxianzhuangChallengeRefreshCost[GameClient.instance.playerContext.JuXianZhuangUsedRefreshCount])
            {
                // The first callback fetches fresh event info and restarts this screen with it,
                // using the default event when present and otherwise the dynamic one. The second
                // callback pauses this task.
                UITaskManager.Instance.StartUITask<LackMoneyMsgBoxUITask>(typeof(LackMoneyMsgBoxUITask).Name, task=>{
                    task.SetupForStart(
                        ()=>{
                            JuxianzhuangActiveInfoReqNetTask netTask = new JuxianzhuangActiveInfoReqNetTask();
                            netTask.onStop += returnTask =>
                            {
                                JuxianzhuangActiveInfoReqNetTask ret = returnTask as JuxianzhuangActiveInfoReqNetTask;
                                if(ret.isSuccess)
                                {
                                    UITaskManager.Instance.StartUITask<JuXianZhuangWeiRenUITask>(typeof(JuXianZhuangWeiRenUITask).Name, newTask =>
                                    {
                                         ProJuxianzhuangActiveInfo activeInfo = ret.Msg.DefaultActive == null ? ret.Msg.DynamicActive : ret.Msg.DefaultActive;
                                         bool isDefaultActive = ret.Msg.DefaultActive == null ? false : true;
                                          newTask.SetupForStart(activeInfo, isDefaultActive);
                                    });                                    
                                }
                                else
                                {
                                    if(ret.isRelogin)
                                    {
                                         TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFailRelogin", string.Empty).Value, 2);
                                    }
                                    else
                                    {
                                         TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFail", string.Empty).Value, 2);
                                    }                                   
                                }
                            };                            
                            netTask.Start();
                        }, 
                        ()=>{
                            Pause();
                        }
                        );
                    });
                return;
            }

            // Input stays blocked until the server answers. On success only the challenge count
            // label is updated; the item list is not rebuilt.
            BlockUIInput();
            JuxianzhuangChallengeNumRefreshReqNetTask refreshChallengeTask = new JuxianzhuangChallengeNumRefreshReqNetTask(_isDefaultInstance);
            refreshChallengeTask.onStop += task =>
                {
                    UnblockUIInput();                    
                    refreshChallengeTask = task as JuxianzhuangChallengeNumRefreshReqNetTask;
                    if(refreshChallengeTask.isSuccess)
                    {
                        _baseController.SetReleaseChallengeCount(GameClient.instance.playerContext.JuXianZhuangRemainChallengeCount);
                    }
                    else
                    {
                        TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFail", string.Empty).Value, 2);
                    }
                };
            refreshChallengeTask.Start();
        }

        /// <summary>
        /// Fetches the current event info before leaving, and hands the reply to `PVEEventUITask`.
        /// This task is paused only on success, so after a failure the screen stays open with input
        /// unblocked.
        /// </summary>
        void OnReturnButtonClick()
        {
            if(state != TaskState.Running)
            {
                return;
            }
            if(_blockUIInput)
            {
                return;
            }
            PMCommonUtility.PlaySoundWithID("CancelButton");            
            OnUserGuideEnd();
            BlockUIInput();
            JuxianzhuangActiveInfoReqNetTask netTask = new JuxianzhuangActiveInfoReqNetTask();
            netTask.onStop += task =>
                {
                    UnblockUIInput();                   
                    JuxianzhuangActiveInfoReqNetTask returnTask = task as JuxianzhuangActiveInfoReqNetTask;
                    if(returnTask.isSuccess)
                    {
                        Pause();
                        UITaskManager.Instance.StartUITask<PVEEventUITask>(typeof(PVEEventUITask).Name, startTask => {
                            startTask.SetupForStart(returnTask.Msg);
                        });
                    }
                    else
                    {    
                        if(returnTask.isRelogin)
                         {
                                TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFailRelogin", string.Empty).Value, 2);
                         }
                        else
                         {
                                 TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFail", string.Empty).Value, 2);
                         }
                    }
                };
            netTask.Start();
        }

        /// <summary>
        /// Closes only the difficulty popup; the main list stays on the stack.
        /// </summary>
        void OnDifficultSelectCloseButtonClick()
        {
            if(state != TaskState.Running)
            {
                return;
            }
            if(_blockUIInput)
            {
                return;
            }
            PMCommonUtility.PlaySoundWithID("CancelButton");            
            OnUserGuideEnd();
            SceneManager.instance.RemoveFromStack(_difficultSelectLayer);
        }

        /// <summary>
        /// The difficulty popup is removed first in both branches. A completed level opens the
        /// fight/sweep popup; an uncompleted level pauses this screen and goes straight to battle.
        /// </summary>
        void OnDifficultSelectSpriteClick(ProJuxianzhuangLevelInfo levelInfo)
        {
            if(state != TaskState.Running)
            {
                return;
            }
            if(_blockUIInput)
            {
                return;
            }
            OnUserGuideEnd();            
            SceneManager.instance.RemoveFromStack(_difficultSelectLayer);
            if(levelInfo.IsCompleted)
            {
                _levelActionController.SetLevelInfo(levelInfo);
                SceneManager.instance.PushStack(_levelActionLayer);
            }
            else
            {              
                Pause();
                UITaskManager.Instance.StartUITask<PveBattleTask>(typeof(PveBattleTask).Name, task=>{
                    task.SetupForStartJuXianZhuang(levelInfo.InstanceId, levelInfo, _isDefaultInstance);
                });
            }
        }

        void OnLevelActionCloseButtonClick()
        {
            if(state != TaskState.Running)
            {
                return;
            }
            if(_blockUIInput)
            {
                return;
            }
            PMCommonUtility.PlaySoundWithID("CancelButton");            
            OnUserGuideEnd();
            SceneManager.instance.RemoveFromStack(_levelActionLayer);
        }

        /// <summary>
        /// Same battle entry as an uncompleted level in `OnDifficultSelectSpriteClick`, reached
        /// here through the level-action popup.
        /// </summary>
        void OnLevelActionFightButtonClick(ProJuxianzhuangLevelInfo levelInfo)
        {
            if(state != TaskState.Running)
            {
                return;
            }
            if(_blockUIInput)
            {
                return;
            }
            PMCommonUtility.PlaySoundWithID("BattleButton");            
            OnUserGuideEnd();
            Pause();
            UITaskManager.Instance.StartUITask<PveBattleTask>(typeof(PveBattleTask).Name, task => {
                task.SetupForStartJuXianZhuang(levelInfo.InstanceId, levelInfo, _isDefaultInstance);
            });
        }

        /// <summary>
        /// Input stays blocked through the request. On success, the sweep result window's callback
        /// unblocks it, and the challenge count is updated right away. On failure, input is
        /// unblocked here and an error tip is shown.
        /// </summary>
        void OnLevelActionSweepButtonClick(ProJuxianzhuangLevelInfo levelInfo)
        {
            if(state != TaskState.Running)
            {
                return;
            }
            if(_blockUIInput)
            {
                return;
            }
            PMCommonUtility.PlaySoundWithID("CommonButton");            
            OnUserGuideEnd();
            BlockUIInput();
            SceneManager.instance.RemoveFromStack(_levelActionLayer);
            JuxianzhuangSweepReqNetTask netTask = new JuxianzhuangSweepReqNetTask(levelInfo.InstanceId, levelInfo.LevelId, _isDefaultInstance);
            netTask.onStop += task =>
                {
                    JuxianzhuangSweepReqNetTask returnTask = netTask;
                    if(returnTask.isSuccess)
                    {
                        ConfJuxianzhuangInstanceInfo instanceinfo = LogicDataHelper.ConfigDataLoader.GetJuxianzhuangInstanceInfo(levelInfo.InstanceId);
                        UITaskManager.Instance.StartUITask<PveInstanceLeveSweepResultUITask>(
                            typeof(PveInstanceLeveSweepResultUITask).Name, sweepTask =>
                        {
                            sweepTask.SetupForStart(returnTask.Msg.DropInfo,
                            instanceinfo.Name, name, ()=>{UnblockUIInput();});
                        });
                        _baseController.SetReleaseChallengeCount(GameClient.instance.playerContext.JuXianZhuangRemainChallengeCount);
                    }
                    else
                    {
                        UnblockUIInput();
                        if(returnTask.isRelogin)
                        {
                            TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFailRelogin", string.Empty).Value, 2);
                        }
                        else
                        {
                            TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFail", string.Empty).Value, 2);
                        }
                    }
                };
            netTask.Start();
        }

        /// <summary>
        /// One-shot action queued when a guide launches. It pauses the guide task and is cleared
        /// after running or when this task pauses or stops.
        /// </summary>
        event System.Action eventOnUserGuideEnd;
        /// <summary>
        /// Runs the queued guide action once, then checks whether this location has a guide that
        /// starts on a UI click. If so, that guide is launched and a new one-shot action is queued,
        /// so each click can move the guide forward one step.
        /// </summary>
        protected override void OnUserGuideEnd()
        {
            if (null != eventOnUserGuideEnd)
            {
                eventOnUserGuideEnd();
                eventOnUserGuideEnd = null;
            }

            ConfUserGuideData guideData = UserGuideUITask.QueryUserGuide(UserGuideUITask.GetLocationByUITaskName(typeof(JuXianZhuangWeiRenUITask).Name));
            if (null != guideData && guideData.IsActivateByUIClicked)
            {
                UserGuideUITask.LaunchUserGuide(guideData, null, 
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
    }

    /// <summary>
    /// Network transaction that asks the server to reset the challenge count and completes when the
    /// matching acknowledgement arrives.
    /// </summary>
    class JuxianzhuangChallengeNumRefreshReqNetTask : NetworkTransactionTask
    {
        bool _isDefaultActive = false;
         public JuxianzhuangChallengeNumRefreshReqNetTask(bool isDefaultActive)
             : base(typeof(JuxianzhuangChallengeNumRefreshReqNetTask).Name, 0, 10)
        {
            _isDefaultActive = isDefaultActive;
         }

         /// <summary>
         /// The acknowledgement handler is attached before the request is sent from
         /// `StartNetWorking`, so a fast reply is not missed.
         /// </summary>
         protected override void RegisterNetworkEvent()
         {
             base.RegisterNetworkEvent();
             GameClient.instance.playerContext.EventOnJuxianzhuangChallengeNumRefreshAck += OnJuxianzhuangChallengeNumRefreshAck;
         }

         protected override void UnregisterNetworkEvent()
         {
             GameClient.instance.playerContext.EventOnJuxianzhuangChallengeNumRefreshAck -= OnJuxianzhuangChallengeNumRefreshAck;
             base.UnregisterNetworkEvent();
         }

         protected override void StartNetWorking()
         {
             base.StartNetWorking();
             GameClient.instance.playerContext.OnJuxianzhuangChallengeNumRefreshReq(_isDefaultActive);
         }

         /// <summary>
         /// A result code of 0 marks success; any other value is failure. The message is stored
         /// before `Stop`, so `onStop` handlers can read both `isSuccess` and `Msg`.
         /// </summary>
         void OnJuxianzhuangChallengeNumRefreshAck(JuxianzhuangChallengeNumRefreshAck msg)
         {
             isSuccess = msg.Result == 0 ? true : false;
             Msg = msg;
             Stop();
         }

         public JuxianzhuangChallengeNumRefreshAck Msg { get; private set; }
    }    
}
