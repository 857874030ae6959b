/*
 * Shows what one winning-streak box contains and lets the player ask the server for that box's
 * bonus. The opener calls SetupForStart first. The overrides then supply the prefab layer, a
 * reward list read from the box's static config, and the icon sprites to load. When loading
 * completes, the controller is bound and the stored values are written to the view. Claiming sends
 * a KongfuRobWinningStreakBonusReqNetTask for the box index. On success the popup pauses, the
 * caller's box item is set to state 2, and a GetItemUITask shows the returned items.
 */
using System;
using System.Collections.Generic;
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.LogicData;
using UnityEngine;
using Quaterex.ProjectM.Config;
using Quaterex.ProjectM.CommonUtility;

namespace Quaterex.ProjectM.Tasks
{
    class KongfuRobOpponentSelectBoxRewardUITask : UITaskBase
    {
        /// <summary>
        /// Typed view of the base field _uiCtrl. The getter yields null until OnLoadResComplete
        /// assigns a controller, and also when _uiCtrl holds a controller of another type.
        /// </summary>
        private KongfuOpponentSelectBoxRewardUIController _baseController
        {
            set
            {
                this._uiCtrl = value as UIControllerBase;
            }
            get
            {
                return this._uiCtrl as KongfuOpponentSelectBoxRewardUIController;
            }
        }

        public KongfuRobOpponentSelectBoxRewardUITask()
            : base(typeof(KongfuRobOpponentSelectBoxRewardUITask).Name)
        {
            
        }

        /// <summary>
        /// Must run before the task starts: UpdateDynamicDataCacheImpl reads _boxItemId, and the
        /// view reads the index, state and win counts. boxController is kept so that a successful
        /// claim can change that box item's state directly.
        /// </summary>
        public void SetupForStart(int boxItemId, int boxIndex, int needWinCount, int currWinCount, byte boxState, KongfuOpponentSelectBoxItemController boxController)
        {
            this._boxItemId = boxItemId;
            this._boxIndex = boxIndex;
            this._needWinCount = needWinCount;
            this._currWinCount = currWinCount;
            this._boxState = boxState;
            this._boxController = boxController;
        } 

        protected override void StartLoadLayerRes(ScreenLayerDelegate OnLayerLoadFinished)
        {
            SceneManager sceneMgr = SceneManager.instance;
            this._uiLayer = sceneMgr.FindOrCreateLayer(
                "KongfuOpponentSelectBoxRewardUIPrefab", 
                ScreenLayerType.UI, 
                ResourcePathHelper.GetResPath("KongfuOpponentSelectBoxRewardUIPrefab"));

            // The base callback is attached to the layer's events so that the base task learns
            // when the prefab has loaded.
            this._uiLayer.events += OnLayerLoadFinished;
        }

        protected override void UpdateDynamicDataCacheImpl()
        {
            // IsNeedUpdateDynamicDataCache always returns true, so the cache is rebuilt on every
            // start. Clearing first stops a restart from appending a second copy of the rewards.
            this._rewardItemList.Clear();
            ConfStaticBox boxInfo = LogicDataHelper.ConfigDataLoader.GetStaticBoxInfo(this._boxItemId);
            foreach (StaticBoxContent content in boxInfo.Content)
            {
                string iconSprite;
                string qualitySprite;
                bool isPiece = false;
                // isPiece and qualitySprite are filled but not used. Only the icon name and the
                // count are kept, one pair per content entry, even when the icon name comes back
                // empty.
                PlayerContext.GetDetailFromItemIdAndType(content.Type, content.Id, out iconSprite, out qualitySprite, ref isPiece);
                this._rewardItemList.Add(new KeyValuePair<string, uint>(iconSprite, content.Num));
            }
        }

        protected override void CollectAllSpriteForLoadDynamicRes(Dictionary<string, SpriteInfo> spriteDict)
        {
            foreach (KeyValuePair<string, uint> itemInfo in this._rewardItemList)
            {
                // Empty names are skipped and each name is added once. Two rewards that share an
                // icon therefore load a single sprite.
                if (!string.IsNullOrEmpty(itemInfo.Key) && !spriteDict.ContainsKey(itemInfo.Key))
                {
                    spriteDict.Add(itemInfo.Key, new SpriteInfo(itemInfo.Key));
                }
            }
        }

        protected override void OnLoadResComplete()
        {
            Debug.Log("KongfuOpponentSelectBoxRewardUITask::OnLoadResComplete");

            SceneManager sceneMgr = SceneManager.instance;

            sceneMgr.PushStack(this._uiLayer);
            // The lookup and the event subscriptions run only on the first load. Later loads reuse
            // the stored controller, so the handlers are never attached twice.
            if (this._baseController == null)
            {
                // Passing true also searches inactive children. Only the first match is used.
                KongfuOpponentSelectBoxRewardUIController[] uiControllerArray = this._uiLayer.GetComponentsInChildren<KongfuOpponentSelectBoxRewardUIController>(true);
                if (uiControllerArray.Length == 0)
                {
                    throw new Exception("KongfuOpponentSelectBoxRewardUIController can not find");
                }
                this._baseController = uiControllerArray[0];
                this._baseController.eventOnCloseButtonClick += this.OnCloseButtonClick;
                this._baseController.eventOnConfirmButtonClick += this.OnConfirmButtonClick;
                this._baseController.eventOnGetButtonClick += this.OnGetButtonClick;
            }

            // The view is filled before input is unblocked, so no click can reach a half-filled
            // popup.
            this.UpdateDynamicDataToView();
            this.UnblockUIInput();
        }

        protected override void UpdateDynamicDataToViewImpl(string param = "")
        {
            this._baseController.SetBaseInfo(this._boxIndex, this._boxState);
            this._baseController.SetNeedWinCount(this._needWinCount, this._currWinCount);
            List<SpriteInfo> iconSpriteList = new List<SpriteInfo>();
            List<uint> numList = new List<uint>();
            foreach (KeyValuePair<string, uint> itemInfo in this._rewardItemList)
            {
                // The two lists stay index-aligned with _rewardItemList. A reward with no icon
                // name adds null instead of being skipped, so icon i and count i always describe
                // the same reward. A non-empty name uses the indexer, which needs that sprite to
                // have been collected and loaded under the same key.
                if (!string.IsNullOrEmpty(itemInfo.Key))
                {
                    iconSpriteList.Add(this._spriteDict[itemInfo.Key]);
                }
                else
                {
                    iconSpriteList.Add(null);
                }
                
                numList.Add(itemInfo.Value);
            }

            this._baseController.UpdateRewardItems(iconSpriteList, numList);
        }

        /// <summary>
        /// Returning true makes every start reload the icon sprites for the freshly rebuilt reward
        /// list.
        /// </summary>
        protected override bool IsNeedReloadDynamicRes()
        {
            return true;
        }

        protected override bool IsNeedUpdateDynamicDataCache()
        {
            return true;
        }

        private void OnCloseButtonClick()
        {
            // Clicks are ignored while input is blocked, for example while a claim request is in
            // flight.
            if (this._blockUIInput)
            {
                return;
            }

            PMCommonUtility.PlaySoundWithID("CancelButton");

            this.Pause();
        }

        private void OnConfirmButtonClick()
        {
            if (this._blockUIInput)
            {
                return;
            }

            PMCommonUtility.PlaySoundWithID("CommonButton");

            this.Pause();
        }

        private void OnGetButtonClick(KongfuOpponentSelectBoxRewardUIController sender)
        {
            if( _blockUIInput )
            {
                return ;
            }

            PMCommonUtility.PlaySoundWithID("CommonButton");

            // Input stays blocked until the request stops, so a second tap cannot send a second
            // claim.
            this.BlockUIInput();
            
            KongfuRobWinningStreakBonusReqNetTask networkTask = new KongfuRobWinningStreakBonusReqNetTask(this._boxIndex);
            // onStop runs on both success and failure. Input is unblocked first so that either
            // path leaves the popup usable.
            networkTask.onStop += delegate(Task task)
            {
                this.UnblockUIInput();
                KongfuRobWinningStreakBonusReqNetTask returnTask = task as KongfuRobWinningStreakBonusReqNetTask;
                if (returnTask.isSuccess)
                {
                    this.Pause();
                    // State 2 is the same value that KongfuRobOpponentSelectTask.SetupForStart
                    // gives a box whose bit is set in the server's bit set.
                    this._boxController.SetBoxState(2);
                    
                    UITaskManager.Instance.StartUITask<GetItemUITask>(typeof(GetItemUITask).Name, delegate(GetItemUITask getItemTask)
                    {
                        getItemTask.SetupForStart(returnTask.Msg.ItemList);
                    });
                }
                else
                {
                    // isRelogin only chooses which string-table message is shown. Both messages
                    // display with the same second argument, 2.
                    if (returnTask.isRelogin)
                    {
                        TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFailRelogin", string.Empty).Value, 2);
                    }
                    else
                    {
                        TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFail", string.Empty).Value, 2);
                    }
                }
            };

            networkTask.Start();
        }
        
        private int _boxItemId;

        private int _boxIndex;

        private int _needWinCount;

        private int _currWinCount;

        private byte _boxState;

        private KongfuOpponentSelectBoxItemController _boxController;

        private List<KeyValuePair<string, uint>> _rewardItemList = new List<KeyValuePair<string, uint>>();
    }

    /// <summary>
    /// Network transaction that sends the bonus request for one box index and finishes when a
    /// KongfuRobWinningStreakBonusAck arrives through the player context.
    /// </summary>
    class KongfuRobWinningStreakBonusReqNetTask : NetworkTransactionTask
    {
        private int _boxIndex;

        public Quaterex.ProjectM.Protocol.KongfuRobWinningStreakBonusAck Msg
        {
            get;
            private set;
        }
        
        public KongfuRobWinningStreakBonusReqNetTask(int boxIndex)
            : base(typeof(KongfuRobWinningStreakBonusReqNetTask).Name, 0, 10f)
        {
            this._boxIndex = boxIndex;
        }
        
        /// <summary>
        /// Paired with UnregisterNetworkEvent. The ack handler is added to the player context event
        /// here and removed there, after which the base unregistration runs.
        /// </summary>
        protected override void RegisterNetworkEvent()
        {
            base.RegisterNetworkEvent();
            PlayerContext playerCtx = GameClient.instance.playerContext;
            playerCtx.EventOnKongfuRobWinningStreakBonusAck += this.OnKongfuRobWinningStreakBonusAck;
        }

        protected override void UnregisterNetworkEvent()
        {
            PlayerContext playerCtx = GameClient.instance.playerContext;
            playerCtx.EventOnKongfuRobWinningStreakBonusAck -= this.OnKongfuRobWinningStreakBonusAck;
            base.UnregisterNetworkEvent();
        }

        protected override void StartNetWorking()
        {
            base.StartNetWorking();
            PlayerContext playerCtx = GameClient.instance.playerContext;
            // The int index is cast to uint for the request, so a negative index would wrap to a
            // large value.
            playerCtx.OnKongfuRobWinningStreakBonusReq((uint)this._boxIndex);
        }

        private void OnKongfuRobWinningStreakBonusAck(Quaterex.ProjectM.Protocol.KongfuRobWinningStreakBonusAck msg)
        {
            // A Result of 0 means success and any other value means failure. Msg is stored in both
            // cases, and Stop ends the task, which raises onStop for the caller.
            this.isSuccess = (msg.Result == 0);
            this.Msg = msg;
            this.Stop();
        }
    }
}
