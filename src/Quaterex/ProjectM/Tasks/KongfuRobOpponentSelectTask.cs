/*
 * Shows the list of opponents to rob, with up to three card icons each, along with energy, today's
 * win count and three winning-streak boxes, and routes clicks to fights, box popups, help, refresh
 * and energy purchase. SetupForStart stores the player list and either derives each box's state
 * from a bit set or takes states that were computed earlier. Loading builds each opponent's card
 * icon names, collects their sprites, and waits for both the main layer and a help layer before
 * binding controllers and filling the view. A refresh sets _isOnlyRefreshOpponentList so that the
 * next load completion redraws only the opponents. Pending user-guide handlers sit in
 * eventOnUserGuideEnd and are fired and cleared by OnUserGuideEnd, which most click handlers call
 * first.
 */
using System;
using System.Collections.Generic;
using Quaterex.ProjectM.Core;
using UnityEngine;
using Quaterex.ProjectM.LogicData;
using Quaterex.ProjectM.Config;
using Quaterex.ProjectM.Protocol;
using Quaterex.ProjectM.CommonUtility;

namespace Quaterex.ProjectM.Tasks
{
    public class KongfuRobOpponentSelectTask : UITaskBaseWithLoading
    {
        /// <summary>
        /// The three winning-streak boxes: ConfStaticBox id and the wins each needs.
        /// </summary>
        public KongfuRobOpponentSelectTask() : base(typeof(KongfuRobOpponentSelectTask).Name)
        {
            // Every box starts in state 0. This list, _boxIdAndWinCountList and the view all index
            // boxes by position 0 to 2.
            _boxState = new List<byte> { 0, 0, 0 };
            _boxIdAndWinCountList = new List<KeyValuePair<int, int>>
            {
                new KeyValuePair<int, int>(801, 1), new KeyValuePair<int, int>(802, 2), new KeyValuePair<int, int>(803, 3)
            };
            _playerCardSpriteDic = new Dictionary<uint, List<string>>();
        }

        /// <summary>
        /// Holds handlers that pause UserGuideUITask after a guide has been launched.
        /// OnUserGuideEnd fires and clears them, while OnPause and OnStop clear them without
        /// firing.
        /// </summary>
        private event Action eventOnUserGuideEnd;

        private KongfuOpponentSelectUIController _baseController
        {
            set
            {
                this._uiCtrl = value as UIControllerBase;
            }
            get
            {
                return this._uiCtrl as KongfuOpponentSelectUIController;
            }
        }
        
        /// <summary>
        /// Tears down the help layer, which this task owns, and then lets the base task stop the
        /// main layer.
        /// </summary>
        protected override void OnStop()
        {
            if (this._helpInfoController != null)
            {
                this._helpInfoController.ClearContext();
                this._helpInfoController = null;
            }
            
            SceneManager sceneMgr = SceneManager.instance;
            sceneMgr.DestroyLayer(this._helpInfoLayer);
            eventOnUserGuideEnd = null;
            base.OnStop();
        }

        /// <summary>
        /// On pause the help layer is only taken off the stack, so it can be shown again after a
        /// resume without being reloaded.
        /// </summary>
        protected override void OnPause()
        {
            SceneManager sceneMgr = SceneManager.instance;
            sceneMgr.RemoveFromStack(this._helpInfoLayer);
            eventOnUserGuideEnd = null;
            base.OnPause();
        }
        
        /// <summary>
        /// Box i reads bit i of boxStateBitSet, and bits above the third are ignored. Example with
        /// bits 0b010 and winCount 1: box 0 has no bit and 1 &gt;= 1 gives state 1. Box 1 has its
        /// bit set and gets state 2. Box 2 has no bit and 1 &lt; 3 gives state 0.
        /// </summary>
        public void SetupForStart(List<ProKongfuRobPlayerInfo> playerList, uint boxStateBitSet, int winCount, Action returnAction)
        {
            this._playerList = playerList;
            this._returnAction = returnAction;
            this._currWinCount = winCount;

            for (int i = 0; i < 3; ++i)
            {
                uint currBit = boxStateBitSet & 0x1;
                if (currBit == 1)
                {
                    this._boxState[i] = 2;
                }
                else
                {
                    if (this._currWinCount >= this._boxIdAndWinCountList[i].Value)
                    {
                        this._boxState[i] = 1;
                    }
                    else
                    {
                        this._boxState[i] = 0;
                    }
                }

                // The shift moves the next box's bit into the lowest position for the next pass.
                boxStateBitSet >>= 1;
            }
        }

        /// <summary>
        /// Stores the caller's list reference itself, not a copy. OnEnergyRefreshConfirm uses this
        /// overload to reopen the screen with states that were already derived.
        /// </summary>
        public void SetupForStart(
            List<ProKongfuRobPlayerInfo> playerList, List<byte> boxState, int winCount, Action returnAction)
        {
            this._playerList = playerList;
            this._returnAction = returnAction;
            this._currWinCount = winCount;
            this._boxState = boxState;
        }

        protected override void StartLoadLayerRes(ScreenLayerDelegate OnLayerLoadFinished)
        {
            SceneManager sceneMgr = SceneManager.instance;
            this._uiLayer = sceneMgr.FindOrCreateLayer(
                "KongfuOpponentSelectPrefab", 
                ScreenLayerType.UI, 
                ResourcePathHelper.GetResPath("KongfuOpponentSelectPrefab"));

            this._uiLayer.events += OnLayerLoadFinished;

            // Both layers feed the same OnLayerLoadFinished. The overridden CheckLoadResComplete
            // also waits for this help layer.
            this._helpInfoLayer = sceneMgr.FindOrCreateLayer(
                "KongfuRobHelpInfoUIPrefab", 
                ScreenLayerType.UI, 
                ResourcePathHelper.GetResPath("KongfuRobHelpInfoUIPrefab"));

            this._helpInfoLayer.events += OnLayerLoadFinished;
        }

        protected override void UpdateDynamicDataCacheImpl()
        {
            // Keys are opponent Index values. Add throws if two opponents in one list share an
            // Index.
            this._playerCardSpriteDic.Clear();

            foreach (ProKongfuRobPlayerInfo playerInfo in this._playerList)
            {
                this._playerCardSpriteDic.Add(playerInfo.Index, new List<string>());
                // At most the first three team members are shown: a team of 5 yields 3 names, and
                // a team of 2 yields 2.
                int cardCount = Math.Min(playerInfo.BattleTeam.Count, 3);
                for (int i = 0; i < cardCount; ++i )
                {
                    // The lookup runs card id to card info to picture id to picture info, and
                    // takes the picture's IconRes name.
                    int iconId = LogicDataHelper.ConfigDataLoader.GetCardInfo(playerInfo.BattleTeam[i].Card.Card.CardId).CardPictureId;
                    string urlKey = LogicDataHelper.ConfigDataLoader.GetCardPictureInfo(iconId).IconRes;
                    this._playerCardSpriteDic[playerInfo.Index].Add(urlKey);
                }
            }
        }

        protected override void CollectAllSpriteForLoadDynamicRes(Dictionary<string, SpriteInfo> spriteDict)
        {
            foreach (KeyValuePair<uint, List<string>> pair in this._playerCardSpriteDic)
            {
                foreach (string key in pair.Value)
                {
                    // Empty names are skipped and each shared icon is added once.
                    if (!string.IsNullOrEmpty(key) && !spriteDict.ContainsKey(key))
                    {
                        spriteDict.Add(key, new SpriteInfo(key));
                    }
                }
            }
        }

        protected override void OnLoadResComplete()
        {
            Debug.Log("KongfuOpponentSelectTask::OnLoadResComplete");

            // A normal load pushes the layer, binds controllers and fills every part of the view.
            // A refresh load reuses the bound controllers and redraws only the opponents.
            if (!this._isOnlyRefreshOpponentList)
            {
                SceneManager sceneMgr = SceneManager.instance;

                sceneMgr.PushStack(this._uiLayer);
                // Each controller is looked up and subscribed only once, so handlers are not
                // attached twice across resumes.
                if (this._baseController == null)
                {
                    KongfuOpponentSelectUIController[] uiControllerArray = this._uiLayer.GetComponentsInChildren<KongfuOpponentSelectUIController>(true);
                    if (uiControllerArray.Length == 0)
                    {
                        throw new Exception("KongfuOpponentSelectUIController can not find");
                    }
                    this._baseController = uiControllerArray[0];
                    this._baseController.eventOnInfoButtonClick += this.OnInfoButtonClick;
                    this._baseController.eventOnMainUIButtonClick += this.OnUIMainUIButtonClick;
                    this._baseController.eventOnRefreshButtonClick += this.OnRefreshButtonClick;
                    this._baseController.eventOnReturnButtonClick += this.OnReturnButtonClick;
                }

                if (this._helpInfoController == null)
                {
                    KongfuRobHelpInfoUIController[] uiControllerArray = this._helpInfoLayer.GetComponentsInChildren<KongfuRobHelpInfoUIController>(true);
                    if (uiControllerArray.Length == 0)
                    {
                        throw new Exception("KongfuRobHelpInfoController can not find");
                    }

                    this._helpInfoController = uiControllerArray[0];
                    this._helpInfoController.eventOnKongRobHelpInfoButtonCloseClick += this.OnKongfuRobHelpInfoButtonCloseClick;
                }

                this.UpdateDynamicDataToView();
                this.UnblockUIInput();
            }
            else
            {
                // The flag is reset after use, so a later resume goes down the full path again.
                this.UpdateDynamicDataToView("onlyUpdateEnemys");
                this._isOnlyRefreshOpponentList = false;
                this.UnblockUIInput();
            }
        }

        /// <summary>
        /// The handler is removed from each layer once that layer reports LoadOk, unless the task
        /// has stopped. OnLoadResComplete is called only when CheckLoadResComplete, which includes
        /// the help layer, returns true.
        /// </summary>
        protected override void OnLayerLoadFinished(string layerName, string eventName, string param)
        {
            if ((layerName == this._uiLayer.name) && (eventName == ScreenLayerEvent.LoadOk) && (this.state != TaskState.Stopped))
            {
                this._uiLayer.events -= this.OnLayerLoadFinished;
            }

            if ((layerName == this._helpInfoLayer.name) && (eventName == ScreenLayerEvent.LoadOk) && (this.state != TaskState.Stopped))
            {
                this._helpInfoLayer.events -= this.OnLayerLoadFinished;
            }

            if (CheckLoadResComplete())
            {
                OnLoadResComplete();
            }
        }

        protected override void UpdateDynamicDataToViewImpl(string param = "")
        {
            // The energy, win count and box header are skipped on the "onlyUpdateEnemys" path.
            if (param != "onlyUpdateEnemys")
            {
                this._baseController.SetEnergyValue(GameClient.instance.playerContext.energy, GameClient.instance.playerContext.energyMax);
                // The current win count is passed with 3 as the second value, the same count as
                // the number of boxes.
                this._baseController.SetTodayWinCount(this._currWinCount, 3);
                this._baseController.SetWinRewardBoxInfo(
                    this._boxIdAndWinCountList, this._boxState, 3);
            }

            Dictionary<uint, List<SpriteInfo>> playerCardDict = new Dictionary<uint, List<SpriteInfo>>();
            SpriteInfo currSpriteInfo;
            foreach (KeyValuePair<uint, List<string>> pair in this._playerCardSpriteDic)
            {
                playerCardDict.Add(pair.Key, new List<SpriteInfo>());
                foreach (string key in pair.Value)
                {
                    
                    // TryGetValue returns no sprite for a name that failed to load. The null added
                    // in that case keeps each sprite at the same position as its card name.
                    if (!string.IsNullOrEmpty(key) && this._spriteDict.TryGetValue(key, out currSpriteInfo))
                    {
                        playerCardDict[pair.Key].Add(currSpriteInfo);
                    }
                    else
                    {
                        playerCardDict[pair.Key].Add(null);
                    }
                }
            }
            
            this._baseController.UpdateOpponentEnemys(this._playerList, playerCardDict);

            // Box and rob button handlers are registered only on the full path. The refresh path
            // leaves the earlier registrations in place.
            if (param != "onlyUpdateEnemys")
            {
                this._baseController.RegBoxItemClickEvent(OnBoxItemClick);
                this._baseController.RegOpponentRobButtonClickEvent(OnOpponentRobButtonClick);
            }
            
            // A guide set to start on UI loading is launched here. Its second and third delegates
            // block and unblock this screen's input, and a handler is queued so that the next
            // OnUserGuideEnd pauses UserGuideUITask.
            ConfUserGuideData userGuide = UserGuideUITask.QueryUserGuide(
                UserGuideUITask.GetLocationByUITaskName(typeof(KongfuRobOpponentSelectTask).Name));
            if (userGuide != null && userGuide.IsActivateByUILoading)
            {
                UserGuideUITask.LaunchUserGuide(
                    userGuide,
                    delegate
                    {

                    },
                    delegate
                    {
                        this.BlockUIInput();
                    },
                    delegate
                    {
                        this.UnblockUIInput();
                    });
                this.eventOnUserGuideEnd += delegate ()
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

        protected override bool CheckLoadResComplete()
        {
            // The help layer must have loaded as well as whatever the base task checks.
            return base.CheckLoadResComplete() && this._helpInfoLayer.isLoaded;
        }

        private void OnReturnButtonClick()
        {
            // Each click handler ignores clicks unless the task is running and input is unblocked.
            if (this.state != TaskState.Running)
            {
                return;
            }

            if (this._blockUIInput)
            {
                return;
            }
            
            PMCommonUtility.PlaySoundWithID("CancelButton");
            this.OnUserGuideEnd();
            // The task pauses and runs the return action only when one was given. With a null
            // action the click only plays a sound and ends the guide.
            if (this._returnAction != null)
            {
                this.Pause();
                this._returnAction();
            }
        }

        private void OnOpponentRobButtonClick(KongfuOpponentSelectEnemyItemController sender)
        {
            if (this.state != TaskState.Running)
            {
                return;
            }

            if (this._blockUIInput)
            {
                return;
            }

            this.OnUserGuideEnd();
            
            // When energy is below the configured KongfuRobEnergyCost, an energy purchase window
            // opens instead of a fight starting.
            if (GameClient.instance.playerContext.energy < LogicDataHelper.ConfigDataLoader.GetConfigableConst(ConfigableConstId.KongfuRobEnergyCost).Value)
            {
                PMCommonUtility.PlaySoundWithID("CommonButton");
                UITaskManager.Instance.StartUITask<TipsWindowUITask>(typeof(TipsWindowUITask).Name, delegate(TipsWindowUITask task)
                {
                    task.SetupForStartByEnergyRefresh(
                        LogicDataHelper.ConfigDataLoader.GetConfigableConst(ConfigableConstId.EnergySupplementNum).Value,
                        GameClient.instance.playerContext.GetReleaseEnergySupplementCount(),
                        GameClient.instance.playerContext.GetEnergySupplementCost());
                    // Removing the handler before adding it keeps OnEnergyRefreshConfirm
                    // subscribed only once, even if the same window instance is set up again.
                    task.EventOnConfirm -= this.OnEnergyRefreshConfirm;
                    task.EventOnConfirm += this.OnEnergyRefreshConfirm;
                });

                return;
            }

            PMCommonUtility.PlaySoundWithID("BattleButton");

            this.BlockUIInput();
            
            // The opponent is identified by the index held on the clicked enemy item.
            KognfuRobPVPFightReqNetTask networkTask = new KognfuRobPVPFightReqNetTask(sender.OpponentIndex);
            networkTask.onStop += delegate(Task task)
            {
                this.UnblockUIInput();
                KognfuRobPVPFightReqNetTask returnTask = task as KognfuRobPVPFightReqNetTask;
                if (returnTask.isSuccess)
                {
                    this.Pause();
                    // The ack parts and names are copied into locals before the battle task
                    // starts. The battle task's setup delegate then uses these values, together
                    // with team index 0 and false.
                    ProPVPFightInfo fightInfo = returnTask.Msg.FightInfo;
                    ProPVPFightDropInfo dropInfo = returnTask.Msg.DropInfo;
                    ProDropItemInfo fragmentInfo = returnTask.Msg.KongfuFragment;
                    string selfName = GameClient.instance.playerContext.bjName;
                    string opponentName = sender.PlayerName;
                    int selfTeamIndex = 0;
                    uint opponentIndex = sender.OpponentIndex;
                    
                    UITaskManager.Instance.StartUITask<PvpBattleKongfuRobTask>(typeof(PvpBattleKongfuRobTask).Name, delegate(PvpBattleKongfuRobTask newTask)
                    {
                        newTask.SetupForStart(fightInfo, dropInfo, fragmentInfo, selfName, opponentName, selfTeamIndex, opponentIndex, false);
                    });
                }
                else
                {
                    if (returnTask.isRelogin)
                    {
                        TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFailRelogin", string.Empty).Value, 2);
                    }
                    else
                    {
                        // Msg is checked for null because a failed task may have no ack. A Result
                        // of -3 shows AvoidBattleTips and then refreshes the list. That refresh
                        // passes its own checks because input was already unblocked and this task
                        // is still running.
                        if (returnTask.Msg != null && returnTask.Msg.Result == -3)
                        {
                            TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("AvoidBattleTips", string.Empty).Value, 2);
                            this.OnRefreshButtonClick();
                        }
                        else
                        {
                            TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFail", string.Empty).Value, 2);
                        }
                    }
                }
            };

            networkTask.Start();
        }

        private void OnEnergyRefreshConfirm()
        {
            // The checks run in order: remaining supplement count first, then gold against the
            // supplement cost, and only then the request.
            if (GameClient.instance.playerContext.GetReleaseEnergySupplementCount() == 0)
            {
                TipsBoxTask.Show(
                    LogicDataHelper.ConfigDataLoader.GetStringTableInfo("EnergyRefreshCountMax", "EnergyRefreshCountMax").Value, 2);
                return;
            }
            if (GameClient.instance.playerContext.goldMoney < GameClient.instance.playerContext.GetEnergySupplementCost())
            {
                // The money box receives two delegates. The first starts a new
                // KongfuRobOpponentSelectTask with this task's current players, box states, wins
                // and return action. The second pauses this task.
                UITaskManager.Instance.StartUITask<LackMoneyMsgBoxUITask>(typeof(LackMoneyMsgBoxUITask).Name, delegate(LackMoneyMsgBoxUITask task)
                {
                    task.SetupForStart(
                        delegate()
                        {
                            UITaskManager.Instance.StartUITask<KongfuRobOpponentSelectTask>(typeof(KongfuRobOpponentSelectTask).Name, delegate(KongfuRobOpponentSelectTask kongfuOpponentSelectTask)
                            {
                                kongfuOpponentSelectTask.SetupForStart(this._playerList, this._boxState,
                                                    this._currWinCount, this._returnAction);
                            });
                        },
                        delegate()
                        {
                            this.Pause();
                        });
                });
                return;
            }

            this.BlockUIInput();
            
            StrengthEnergySupplementReqNetTask networkTask = new StrengthEnergySupplementReqNetTask(false, true);
            networkTask.onStop += delegate(Task task)
            {
                this.UnblockUIInput();
                StrengthEnergySupplementReqNetTask returnTask = task as StrengthEnergySupplementReqNetTask;
                if (returnTask.isSuccess)
                {
                    PlayerContext playerCtx = GameClient.instance.playerContext;
                    // On success only the energy header is rewritten, from the player context
                    // values.
                    this._baseController.SetEnergyValue(playerCtx.energy, playerCtx.energyMax);
                }
                else
                {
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

        private void OnBoxItemClick(KongfuOpponentSelectBoxItemController sender)
        {
            if (this.state != TaskState.Running)
            {
                return;
            }

            if (this._blockUIInput)
            {
                return;
            }
            PMCommonUtility.PlaySoundWithID("CommonButton");

            this.OnUserGuideEnd();
            
            // The popup receives the clicked item's id, index, needed wins and state, plus this
            // task's current wins and the item itself, so a successful claim there can update the
            // item directly.
            UITaskManager.Instance.StartUITask<KongfuRobOpponentSelectBoxRewardUITask>(typeof(KongfuRobOpponentSelectBoxRewardUITask).Name,
                                                    delegate(KongfuRobOpponentSelectBoxRewardUITask task)
                                                    {
                                                        task.SetupForStart(sender.BoxItemId, sender.BoxIndex, sender.WinCount,
                                                            this._currWinCount, (byte)sender.BoxState, sender);
                                                    });
        }

        private void OnInfoButtonClick()
        {
            if (this.state != TaskState.Running)
            {
                return;
            }

            if (this._blockUIInput)
            {
                return;
            }

            PMCommonUtility.PlaySoundWithID("CommonButton");
            
            this.OnUserGuideEnd();
            
            // Help is shown by pushing its preloaded layer. The help close button removes the
            // layer from the stack again.
            SceneManager.instance.PushStack(this._helpInfoLayer);
        }
        
        private void OnRefreshButtonClick()
        {
            if (this.state != TaskState.Running)
            {
                return;
            }

            if (this._blockUIInput)
            {
                return;
            }
            
            PMCommonUtility.PlaySoundWithID("CommonButton");
            this.OnUserGuideEnd();
            this.BlockUIInput();
            
            KongfuRobRefreshReqNetTask networkTask = new KongfuRobRefreshReqNetTask();
            networkTask.onStop += delegate(Task task)
            {
                this.UnblockUIInput();
                KongfuRobRefreshReqNetTask returnTask = task as KongfuRobRefreshReqNetTask;
                if (returnTask.isSuccess)
                {
                    // The flag is set before the reload so that OnLoadResComplete takes the
                    // opponent-only path. The new list, the BonusTaken bits and the streak count
                    // go through the bit-set overload, which recomputes _boxState.
                    this._isOnlyRefreshOpponentList = true;
                    this.SetupForStart(returnTask.Msg.PlayerList, returnTask.Msg.BonusTaken,
                                       returnTask.Msg.WinningStreakCount, this._returnAction);

                    // The card icon names are rebuilt and their sprites loaded directly, with
                    // OnDynamicResLoadFinished as the callback, instead of restarting the task.
                    this.UpdateDynamicDataCache();
                    this.StartLoadDynamicRes(this.OnDynamicResLoadFinished);
                }
                else
                {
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

        private void OnKongfuRobHelpInfoButtonCloseClick()
        {
            if (this.state != TaskState.Running)
            {
                return;
            }

            if (this._blockUIInput)
            {
                return;
            }
            
            this.OnUserGuideEnd();
            SceneManager.instance.RemoveFromStack(this._helpInfoLayer);
        }

        /// <summary>
        /// The pending pause handler is fired and cleared before any new guide is queued, so each
        /// queued pause runs once. A guide set to start on UI clicks is then launched and a fresh
        /// pause handler is queued.
        /// </summary>
        protected override void OnUserGuideEnd()
        {
            if(this.eventOnUserGuideEnd != null)
            {
                this.eventOnUserGuideEnd();
                this.eventOnUserGuideEnd = null;
            }

            ConfUserGuideData userGuide = UserGuideUITask.QueryUserGuide(
                UserGuideUITask.GetLocationByUITaskName(typeof(KongfuRobOpponentSelectTask).Name));
            if (userGuide != null && userGuide.IsActivateByUIClicked)
            {
                UserGuideUITask.LaunchUserGuide(
                    userGuide,
                    delegate
                    {

                    },
                    delegate
                    {
                        this.BlockUIInput();
                    },
                    delegate
                    {
                        this.UnblockUIInput();
                    });
                this.eventOnUserGuideEnd += delegate ()
                {
                    UITaskManager.Instance.PauseUITask("UserGuideUITask");
                };
            }
        }

        /// <summary>
        /// Loaded together with the main layer, pushed and removed by the help handlers, and
        /// destroyed in OnStop.
        /// </summary>
        private LavaScreenLayer _helpInfoLayer;

        private KongfuRobHelpInfoUIController _helpInfoController;

        private List<ProKongfuRobPlayerInfo> _playerList;

        /// <summary>
        /// One state per box, at the same positions as _boxIdAndWinCountList.
        /// </summary>
        private List<byte> _boxState;

        private List<KeyValuePair<int, int>> _boxIdAndWinCountList;

        private int _currWinCount;

        private Action _returnAction;

        /// <summary>
        /// Maps each opponent Index to its card icon names, at most three per opponent.
        /// </summary>
        private Dictionary<uint, List<string>> _playerCardSpriteDic;

        /// <summary>
        /// True only between a successful refresh and the OnLoadResComplete that follows it.
        /// </summary>
        private bool _isOnlyRefreshOpponentList;
    }

    /// <summary>
    /// Network transaction for a refresh of the opponent list. Any KongfuRobPlayerListAck received
    /// while it is registered counts as success, with no result check.
    /// </summary>
    class KongfuRobRefreshReqNetTask : NetworkTransactionTask
    {
        public Quaterex.ProjectM.Protocol.KongfuRobPlayerListAck Msg
        {
            get;
            private set;
        }

        public KongfuRobRefreshReqNetTask()
            : base(typeof(KongfuRobRefreshReqNetTask).Name, 0, 10f)
        {
            
        }

        protected override void RegisterNetworkEvent()
        {
            base.RegisterNetworkEvent();
            PlayerContext playerCtx = GameClient.instance.playerContext;
            playerCtx.EventOnKongfuRobPlayerListAck += this.OnKongfuRobPlayerListAck;
        }

        protected override void UnregisterNetworkEvent()
        {
            PlayerContext playerCtx = GameClient.instance.playerContext;
            playerCtx.EventOnKongfuRobPlayerListAck -= this.OnKongfuRobPlayerListAck;
            base.UnregisterNetworkEvent();
        }

        protected override void StartNetWorking()
        {
            base.StartNetWorking();
            PlayerContext playerCtx = GameClient.instance.playerContext;
            playerCtx.OnKongfuRobRefreshReq();
        }

        private void OnKongfuRobPlayerListAck(Quaterex.ProjectM.Protocol.KongfuRobPlayerListAck msg)
        {
            this.Msg = msg;
            this.isSuccess = true;
            this.Stop();
        }
    }
}
