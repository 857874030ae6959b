/*
 * Shows the seven-day sign-in panel, built from the player's sign-in list and the sign-in config,
 * and claims the day's reward over the network. StartLoadLayerRes creates the layer and
 * CollectAllSpriteForLoadDynamicRes gathers the sprite paths the view reads. OnLoadResComplete
 * binds the controller once, then fills the view through UpdateDynamicDataToViewImpl. A Get click
 * runs PlayerSignInRewardReqNetTask, whose ack marks the player as signed in today. On success the
 * task opens GetItemUITask with the drops and redraws the panel. A user guide may launch on load
 * or after clicks, and actions queued in eventOnUserGuideEnd run once when OnUserGuideEnd fires.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Quaterex.ProjectM.ClientLogicData;
using Quaterex.ProjectM.CommonUtility;
using Quaterex.ProjectM.Config;
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.LogicData;
using Quaterex.ProjectM.Protocol;
using SceneManager = Quaterex.ProjectM.Core.SceneManager;

namespace Quaterex.ProjectM.Tasks
{
    public class SignInUITask: UITaskBase
    {
        /// <summary>
        /// Typed view of the base _uiCtrl; the as-cast yields null until OnLoadResComplete finds
        /// and stores the controller.
        /// </summary>
        protected SignInUIController _signInUIController
        {
            get { return _uiCtrl as SignInUIController; }
            set { _uiCtrl = value; }
        }

        public SignInUITask():base(typeof(SignInUITask).Name)
        {
        }

        /// <summary>
        /// Set once a day has been given an enabled Get button. Only OnPause resets it, so redraws
        /// within the same run leave at most one Get button enabled.
        /// </summary>
        private bool signInOnce = false;
        /// <summary>
        /// Raised after a sign-in reward claim succeeds, before the drop dialog opens.
        /// </summary>
        public event Action EventOnSignInStateUpdate;
        /// <summary>
        /// Actions queued when a user guide is launched from this panel; OnUserGuideEnd runs and
        /// clears them, while OnStop and OnPause drop them without running them.
        /// </summary>
        private event Action eventOnUserGuideEnd;

        protected override bool OnStart()
        {
            Debug.Log("SignInUITask::OnStart");
            return base.OnStart();
        }

        protected override void OnStop()
        {
            Debug.Log("SignInUITask::OnStop");
            base.OnStop();

            // The controller can still be null here if the task stops before its layer finished
            // loading.
            if (_signInUIController != null)
            {
                _signInUIController.ClearContext();
            }

            eventOnUserGuideEnd = null;
        }

        protected override bool OnResume()
        {
            Debug.Log("SignInUITask::OnResume");
            return base.OnResume();
        }

        protected override void OnPause()
        {
            Debug.Log("SignInUITask::OnPause");
            // Resetting here lets the next view pass choose the enabled Get day afresh once the
            // panel is resumed.
            signInOnce = false;
            eventOnUserGuideEnd = null;
            base.OnPause();
        }

        protected override bool IsNeedReloadDynamicRes()
        {
            return true;
        }

        protected override bool IsNeedUpdateDynamicDataCache()
        {
            return true;
        }

        protected override void StartLoadLayerRes(ScreenLayerDelegate OnLayerLoadFinished)
        {
            Debug.Log("SignInUITaskMallUITask::StartLoadLayerRes");
            SceneManager sceneMgr = SceneManager.instance;
            // The layer is found by name or created from its resource path; the load handler is
            // added on every load and removed in OnLayerLoadFinished once loading succeeds.
            _uiLayer = sceneMgr.FindOrCreateLayer("SignInItemUI", ScreenLayerType.UI,
                                                  ResourcePathHelper.GetResPath("SignInItemUI"));
            _uiLayer.events += OnLayerLoadFinished;            
        }

        /// <summary>
        /// Gathers the sprite paths UpdateDynamicDataToViewImpl later reads from _spriteDict, using
        /// the same lookups: long and normal pictures for cards, the type-based detail sprite for
        /// everything else. Empty paths and paths already present are skipped, so content shared by
        /// several days is added once.
        /// </summary>
        protected override void CollectAllSpriteForLoadDynamicRes(Dictionary<string, SpriteInfo> spriteDict)
        {
            List<ProSignInInfo> signInInfoList = GameClient.instance.playerContext.SigInInfoList;
            if (signInInfoList != null)
            {
                // Days run 1 to 7 but index day - 1, so the list must hold at least seven entries;
                // each entry's SignInDay selects its config row.
                for (int day = 1; day <= 7; day++)
                {
                    ConfSignInInfo confSignInInfo = LogicDataHelper.ConfigDataLoader.GetSignInInfo(signInInfoList[day - 1].SignInDay);
                    List<SignInInfoContent> signInInfoContent = confSignInInfo.Content;
                    foreach (SignInInfoContent signInInfoFromLogin in signInInfoContent)
                    {
                        
                        string spriteResPath = null;
                        string description = null;
                        bool clothStrength = false;
                        if (signInInfoFromLogin.Type == ItemType.Card)
                        {
                            PlayerContext.GetDetailLongPicFromCardID(signInInfoFromLogin.Id, out spriteResPath, out description);
                            if (!string.IsNullOrEmpty(spriteResPath) && !spriteDict.ContainsKey(spriteResPath))
                            {
                                spriteDict.Add(spriteResPath, new SpriteInfo(spriteResPath));
                            }
                            PlayerContext.GetDetailNormalPicFromCardID(signInInfoFromLogin.Id, out spriteResPath,out description);
                            if (!string.IsNullOrEmpty(spriteResPath) && !spriteDict.ContainsKey(spriteResPath))
                            {
                                spriteDict.Add(spriteResPath, new SpriteInfo(spriteResPath));
                            }
                        }
                        else
                        {
                            PlayerContext.GetDetailFromItemIdAndType(signInInfoFromLogin.Type, signInInfoFromLogin.Id, out spriteResPath, out description,ref clothStrength);
                            if (!string.IsNullOrEmpty(spriteResPath) && !spriteDict.ContainsKey(spriteResPath))
                            {
                                spriteDict.Add(spriteResPath, new SpriteInfo(spriteResPath));
                            }
                        }
                    }
                }        
            }
            
        }

        protected override void OnLayerLoadFinished(string layerName, string eventName, string param)
        {
            Debug.Log("SignInUITaskMallUITask::OnLayerLoadFinished");
            // After a successful load the handler added in StartLoadLayerRes is removed, so
            // repeated loads of the same layer do not stack subscriptions; a stopped task leaves
            // it attached. The base handler runs in every case.
            if (layerName == _uiLayer.name)
            {
                if (eventName == ScreenLayerEvent.LoadOk)
                {
                    if (state != TaskState.Stopped)
                    {                        
                        _uiLayer.events -= OnLayerLoadFinished;                       
                    }
                }
            }
            base.OnLayerLoadFinished(layerName, eventName, param);
        }

        protected override void OnLoadResComplete()
        {
            Debug.Log("SignInUITask::OnLoadResComplete");
            SceneManager sceneMgr = SceneManager.instance;
            // The layer goes on the scene stack before the controller is fetched and the view
            // filled.
            sceneMgr.PushStack(_uiLayer);           

            // Controller lookup and event binding run only while no controller is held, so later
            // loads do not bind the click handlers twice.
            if (_signInUIController == null)
            {
                SignInUIController[] signInUIControllers = _uiLayer.GetComponentsInChildren<SignInUIController>(true);
                if (signInUIControllers.Length == 0)
                {
                    throw new Exception("ShopUIController can not find");
                }
                _signInUIController = signInUIControllers[0];

                _signInUIController.EventOnCloseButtonClik += OnCloseButtonClick;

                // Each day item forwards its Get click and the clicks on its three item slots to
                // this task.
                for (int i = 0; i < _signInUIController.SignInItemUIControllerList.Count; i++)
                {
                    _signInUIController.SignInItemUIControllerList[i].EventOnGetButtonClick += OnGetButtonClick;
                    _signInUIController.SignInItemUIControllerList[i].ItemSprite1.EventOnItemButtonClick +=
                        OnItemButtonClick;
                    _signInUIController.SignInItemUIControllerList[i].ItemSprite2.EventOnItemButtonClick +=
                        OnItemButtonClick;
                    _signInUIController.SignInItemUIControllerList[i].ItemSprite3.EventOnItemButtonClick +=
                        OnItemButtonClick;
                }                                       
            }          
            // Input is unblocked only after the view has been filled.
            UpdateDynamicDataToView(string.Empty);
            UnblockUIInput();
        }




        /// <summary>
        /// Redraws all seven day items from the player's sign-in list: item slots, display mode,
        /// Get button state and, on precious-gift days, the super gift panel; then it may launch a
        /// user guide. OnGetButtonClick also calls it directly after a successful claim.
        /// </summary>
        protected override void UpdateDynamicDataToViewImpl(string param = "")
        {
            // Scrolling is re-enabled on each redraw; it is disabled again below only when a guide
            // launches on load.
            _signInUIController.EnableAllScrollView();

            List<ProSignInInfo> signInInfoFromLoginList = GameClient.instance.playerContext.SigInInfoList;
            if (signInInfoFromLoginList != null)
            {
                for (int day = 0; day < 7; day++)
                {
                    ConfSignInInfo confSignInInfo =
                        LogicDataHelper.ConfigDataLoader.GetSignInInfo(signInInfoFromLoginList[day].SignInDay);
                    if (confSignInInfo == null)
                    {
                        Debug.LogError("Get SignInInfo Conf Fail");
                    }

                    List<SignInInfoContent> signInInfoContent = confSignInInfo.Content;

                    int todayDay = 0;

                    // Slot i shows content entry i; slots past the content count are hidden, so
                    // two entries on a three-slot day hide the third slot.
                    for (int spriteIndex = 0; 
                        spriteIndex < _signInUIController.SignInItemUIControllerList[day].ItemSpriteList.Length;
                        spriteIndex++)
                    {
                        SignInItemInfoUIController itemInfo =
                            _signInUIController.SignInItemUIControllerList[day].ItemSpriteList[spriteIndex];

                        if (spriteIndex < signInInfoContent.Count)
                        {
                            SignInInfoContent signInInfoFromLogin = signInInfoContent[spriteIndex];

                            

                            string spriteResPath = null;
                            string description = null;                         
                            bool clothStrength = false;
                            if (signInInfoFromLogin.Type == ItemType.Card)
                            {
                                // SwitchMode runs for each filled slot, so the type of the last
                                // content entry decides the day's final mode.
                                _signInUIController.SignInItemUIControllerList[day].SwitchMode("Day7");
                                PlayerContext.GetDetailLongPicFromCardID(signInInfoFromLogin.Id, out spriteResPath, out description);
                                // For a card the long picture and description go to the day's card
                                // info rather than into the slot.
                                _signInUIController.SignInItemUIControllerList[day].SetCardInfo(description,_spriteDict[spriteResPath]);
                            }
                            else
                            {
                                _signInUIController.SignInItemUIControllerList[day].SwitchMode("Day");
                                PlayerContext.GetDetailFromItemIdAndType(signInInfoFromLogin.Type, signInInfoFromLogin.Id, out spriteResPath, out description, ref clothStrength);
                                itemInfo.gameObject.SetActive(true);

                                // The id and type are packed into a drop-item record handed to the
                                // slot with its display data; OnItemButtonClick later shows the
                                // slot's ItemInfo.
                                ProDropItemInfo tmpItemInfo = new ProDropItemInfo();
                                tmpItemInfo.Id = signInInfoFromLogin.Id;
                                tmpItemInfo.Type = (int)signInInfoFromLogin.Type;
                                itemInfo.UpdateItemInfo(confSignInInfo.Day, description, _spriteDict[spriteResPath], (int)signInInfoFromLogin.Num, tmpItemInfo, clothStrength);                            
                            }                                                       
                        }
                        else
                        {
                            itemInfo.gameObject.SetActive(false);
                        }
                    }

                    // Get is enabled only when the player has not signed in today, and then only
                    // on the first day in list order not yet signed in; signInOnce holds back
                    // later days. Example: days 0 to 2 signed in, not signed in today, gives day 3
                    // the only enabled button.
                    bool getEnable = false;
                    if (GameClient.instance.playerContext.HasSignInToday)
                    {
                        getEnable = false;
                    }
                    else
                    {
                        if (!signInInfoFromLoginList[day].HasSignIn && !signInOnce) //New Sign In Day
                        {
                            getEnable = true;
                            signInOnce = true;
                        }
                        else
                        {
                            getEnable = false;
                        }
                    }                                                         

                    // todayDay is reset to 0 for each day, so isTodayAfter is true for day 0 and
                    // for any day already signed in: signed-in day 3 gives 3 >= 3, while unsigned
                    // day 4 gives 0 >= 4, which is false.
                    if(signInInfoFromLoginList[day].HasSignIn)
                    {
                        todayDay = day;
                    }

                    bool isTodayAfter = (todayDay >= day);
                    
                    _signInUIController.SignInItemUIControllerList[day].ActiveGet(getEnable,isTodayAfter);

                    // Precious-gift days also fill the shared super gift panel, using only the
                    // last content entry.
                    if (confSignInInfo.IsPreciousGift)
                    {
                        for (int spriteIndex = 0; spriteIndex < signInInfoContent.Count; spriteIndex++)
                        {
                            SignInInfoContent signInInfoFromLogin = signInInfoContent[spriteIndex];
                            string spriteResPath = null;
                            string description = null;
                            bool clothStrength = false;
                            if (spriteIndex == signInInfoContent.Count - 1) // only becomes item
                            {
                                if (signInInfoFromLogin.Type == ItemType.Card)
                                {
                                    _signInUIController.UpdateMode("Card");
                                    PlayerContext.GetDetailLongPicFromCardID(signInInfoFromLogin.Id, out spriteResPath, out description);                                  
                                    _signInUIController.SignInItemUIControllerList[day].SetCardInfo(description, _spriteDict[spriteResPath]);

                                    //从 logic data 获得 基本卡牌属性信息
                                    ProCardInfo protoCardInfo = new ProCardInfo();
                                    // The card shown in the gift panel is built from its id at
                                    // level 1.
                                    protoCardInfo.CardId = signInInfoFromLogin.Id;
                                    protoCardInfo.Level = 1;
                                    ClientCardInfo cardInfo = new ClientCardInfo(protoCardInfo);       // 根据信息创建一张新的卡片                                   

                                    PlayerContext.GetDetailNormalPicFromCardID(signInInfoFromLogin.Id, out spriteResPath,out description);

                                    _signInUIController.UpdateSupperGift(cardInfo, _spriteDict[spriteResPath]);

                                }
                                else
                                {                                    
                                    string itemPropertyName = string.Empty;
                                    string itemDetailDesc = string.Empty;
                                    // Name and detail text come from the Kongfu, Equip or general
                                    // item config by type; a missing general item leaves both
                                    // empty.
                                    if (signInInfoFromLogin.Type == ItemType.Kongfu)
                                    {
                                        ConfKongfu confKongfu = LogicDataHelper.ConfigDataLoader.GetKongfuInfo(signInInfoFromLogin.Id);
                                        itemPropertyName = confKongfu.Name;
                                        itemDetailDesc = confKongfu.DetailDesc;
                                    }
                                    else if (signInInfoFromLogin.Type == ItemType.Equip)
                                    {
                                        ConfEquip confEquip = LogicDataHelper.ConfigDataLoader.GetEquipInfo(signInInfoFromLogin.Id);
                                        itemPropertyName = confEquip.Name;
                                        itemDetailDesc = confEquip.DetailDesc;
                                    }                                    
                                    else
                                    {
                                        ConfItem confItem = LogicDataHelper.ConfigDataLoader.GetItemInfo(signInInfoFromLogin.Id);

                                        if (confItem != null)
                                        {
                                            itemPropertyName = confItem.Name;
                                            itemDetailDesc = confItem.DetailDesc;
                                        }
                                    }

                                    _signInUIController.UpdateMode("Item");

                                    PlayerContext.GetDetailFromItemIdAndType(signInInfoFromLogin.Type, signInInfoFromLogin.Id, out spriteResPath,
                                                                out description, ref clothStrength);                                    
                                    _signInUIController.UpdateSupperGift(itemPropertyName, itemDetailDesc, _spriteDict[spriteResPath]);
                                }
                            }
                        }
                    }
                }
            }

            // A guide tied to this task and set to start on UI loading disables scrolling and is
            // given callbacks that block and unblock input. A pause of UserGuideUITask is queued
            // for OnUserGuideEnd.
            ConfUserGuideData userGuideData = UserGuideUITask.QueryUserGuide(UserGuideUITask.GetLocationByUITaskName(typeof(SignInUITask).Name));
            if (userGuideData != null && userGuideData.IsActivateByUILoading)
            {
                _signInUIController.DisableAllScrollView();
                UserGuideUITask.LaunchUserGuide(userGuideData, null, () =>
                    {
                        BlockUIInput();
                    }, ()=>
                    {
                        UnblockUIInput();
                    }
                    );
                eventOnUserGuideEnd += () => UITaskManager.Instance.PauseUITask("UserGuideUITask");
            }
        }

        int GetSignInDay()
        {
            int days = 0;

            List<ProSignInInfo> signInInfoFromLoginList = GameClient.instance.playerContext.SigInInfoList;
            foreach (ProSignInInfo signInInfo in signInInfoFromLoginList)
            {
                if (signInInfo.HasSignIn == true)
                {
                    days++;
                }
            }

            return days;
        }

        /// <summary>
        /// Ignored while input is blocked or the task is not running; any guide step is ended
        /// before the panel pauses.
        /// </summary>
        private void OnCloseButtonClick()
        {
            Debug.Log("SignInUITask :: OnCloseButtonClick");

            if (_blockUIInput || state != TaskState.Running)
                return;

            PMCommonUtility.PlaySoundWithID("CancelButton");
            OnUserGuideEnd();
            Pause();           
        }

        /// <summary>
        /// Queued guide actions run and input is blocked before the claim request starts; the
        /// onStop handler unblocks input whatever the outcome.
        /// </summary>
        void OnGetButtonClick(int day)
        {
            if (_blockUIInput || state != TaskState.Running)
                return;

            PMCommonUtility.PlaySoundWithID("CommonButton");
            OnUserGuideEnd();
            BlockUIInput();

            PlayerSignInRewardReqNetTask task = new PlayerSignInRewardReqNetTask();
            task.onStop +=
                (Task t) =>
                {
                    UnblockUIInput();
                    PlayerSignInRewardReqNetTask taskReturn = t as PlayerSignInRewardReqNetTask;
                    // On success the ack has already set HasSignInToday, so the redraw below
                    // disables every Get button. Listeners are notified first, then GetItemUITask
                    // opens with the drops.
                    if(taskReturn.isSuccess)
                    {
                        if(EventOnSignInStateUpdate!=null)
                        {
                            EventOnSignInStateUpdate();
                        }
                        UITaskManager.Instance.StartUITask<GetItemUITask>(typeof(GetItemUITask).Name, (getitemTask) =>
                            {
                                getitemTask.SetupForStart(taskReturn.DropInfoList);
                            });
                        UpdateDynamicDataToViewImpl(string.Empty);
                    }
                    else
                    {
                        // Failure shows either the relogin message or the general network-failure
                        // message, both read from the string table.
                        if (taskReturn.isRelogin)
                        {
                            TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFailRelogin",string.Empty).Value,
                                             TipsStyle.Error);
                        }
                        else
                        {
                            TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFail",string.Empty).Value,
                                             TipsStyle.Error);
                        }
                    }                    
                };
            task.Start();
        }

        /// <summary>
        /// Shows details for the drop-item record held by the clicked slot.
        /// </summary>
        void OnItemButtonClick(SignInItemInfoUIController siginInItemInfoUICtrl)
        {            
            UITaskManager.ShowProDropItem(siginInItemInfoUICtrl.ItemInfo);                    
        }

        /// <summary>
        /// Called on close and Get clicks. A guide with the matching parameter is paused first.
        /// Queued actions run once and are cleared, then a guide set to start on UI clicks may
        /// launch and queue its own pause.
        /// </summary>
        protected override void OnUserGuideEnd()
        {
            if(UserGuideUITask.GetUserGuideParamInfo() == "GetItemForSignInUI")
            {
                UITaskManager.Instance.PauseUITask("UserGuideUITask");
            }
            if(eventOnUserGuideEnd != null)
            {
                eventOnUserGuideEnd();
                eventOnUserGuideEnd = null;
            }
            ConfUserGuideData userGuideData = UserGuideUITask.QueryUserGuide(UserGuideUITask.GetLocationByUITaskName(typeof(SignInUITask).Name));
            if (userGuideData != null && userGuideData.IsActivateByUIClicked)
            {
                UserGuideUITask.LaunchUserGuide(userGuideData, null, () =>
                    {
                        BlockUIInput();
                    }, ()=>
                    {
                        UnblockUIInput();
                    }
                    );
                eventOnUserGuideEnd += () => UITaskManager.Instance.PauseUITask("UserGuideUITask");
            }
        }       
    }


    /// <summary>
    /// Network transaction that sends the sign-in reward request and ends when the matching ack
    /// arrives.
    /// </summary>
    class PlayerSignInRewardReqNetTask : NetworkTransactionTask
    {
        /// <summary>
        /// Filled from the ack whether or not the claim succeeded.
        /// </summary>
        public List<ProDropItemInfo> DropInfoList;

        public PlayerSignInRewardReqNetTask() : base(typeof(PlayerSignInRewardReqNetTask).Name)
        { }
               
        protected override void RegisterNetworkEvent()
        {
            base.RegisterNetworkEvent();
            // The ack handler is attached only while the transaction's network events are
            // registered.
            GameClient.instance.playerContext.EventOnPlayerSignInRewardAck += OnPlayerSignInRewardAck;
        }

        protected override void UnregisterNetworkEvent()
        {
            base.UnregisterNetworkEvent();
            GameClient.instance.playerContext.EventOnPlayerSignInRewardAck -= OnPlayerSignInRewardAck;
        }

        protected override void StartNetWorking()
        {
            base.StartNetWorking();
            GameClient.instance.playerContext.OnSignInRewardReq();
        }

        void OnPlayerSignInRewardAck(PlayerSignInRewardAck ack)
        {
            // Success means the result equals the OK error code; only then is the player flagged
            // as signed in today. Stop ends the transaction, and the caller reads isSuccess and
            // DropInfoList in its onStop handler.
            isSuccess = ack.Result == (int)ProErrorCode.Code_OK;
            if(isSuccess)
            {
                GameClient.instance.playerContext.HasSignInToday = true;
            }
            DropInfoList = ack.DropInfo;
            Stop();
        }
    }

}
