/*
 * Two UI tasks for a kongfu rob PVP feature: a result screen shown after a fight, and a dialog
 * listing fight records for replay. The result task gets its fight, drop and fragment data through
 * SetupForStart, collects drop icon paths so their sprites can be loaded, and pushes its prefab
 * layer. When the drop info reports a player level-up, it also pushes a level-up layer that is
 * shown once the win tween ends. A close button is routed to one of four follow-up screens: the
 * enemy formation, the rob or opponent list, a replay, or a new fight. On a win with no card
 * flipped yet, a random card is flipped first and the close waits for that rotation. The replay
 * dialog maps each record to its enemy leader icon, shows only records whose self team index is 1,
 * and on a replay click fetches the record from the server, pauses itself and starts the battle
 * task.
 */
using System;
using System.Collections.Generic;
using Quaterex;
using Quaterex.ProjectM;
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.LogicData;
using Quaterex.ProjectM.Config;
using Quaterex.ProjectM.CommonUtility;
using Quaterex.ProjectM.Protocol;
using Quaterex.ProjectM.ClientLogicData;
using DeInt = System.Int32;
using DeUInt = System.UInt32;
using DeFloat = System.Single;
using DeVector2 = UnityEngine.Vector2;
using DeVector3 = UnityEngine.Vector3;
using DeBool = System.Boolean;

namespace Quaterex.ProjectM.Tasks
{
    /// <summary>
    /// Result screen for one kongfu rob fight; it keeps its own copies of all fight data so that
    /// any follow-up screen, including a restart of this one, can be set up after this task stops.
    /// </summary>
    public class KongfuRobBattleResultTask : UITaskBase
    {
        private ProPVPFightInfo _fightInfo;
        private ProPVPFightDropInfo _dropInfo;
        private ProDropItemInfo _fragmentInfo;
        private string _team0Name;
        private string _team1Name;
        /// <summary>
        /// Compared with _fightInfo.Result in OnBattleResultUIClose to decide whether the close
        /// follows the win path with its card flip.
        /// </summary>
        private DeInt _selfTeamIndex;
        /// <summary>
        /// Passed to InitBattleResultUI as the boolean `_battleResult == 0`, separately from the
        /// win test used when closing.
        /// </summary>
        private DeInt _battleResult;
        private DeUInt _opponentIndex;
        /// <summary>
        /// Icon paths of the drops in order; duplicates and missing icons are possible, so readers
        /// guard against repeated keys.
        /// </summary>
        private List<string> _dropItemIconPath = new List<string>();
        private DeBool _isReplay;
        /// <summary>
        /// True once a card has been flipped, or from the start when replaying; while true a win
        /// close skips the automatic flip and further card clicks send no request.
        /// </summary>
        private DeBool _flippingCardTouched = false;
        /// <summary>
        /// Holds the pressed button between the close click and the possibly delayed close that
        /// runs after the card rotation finishes.
        /// </summary>
        private KongfuRobBattleResultUIController.EButtonType _closeBtnType;

        /// <summary>
        /// Only created when the drop info reports a level-up; OnStop and OnPause test it for null
        /// before touching the level-up UI.
        /// </summary>
        private QuaterexScreenLayer _expressLevelUpLayer;
        private ExpressLevelUpUIController _expressLevelUpUICtrl;

        public KongfuRobBattleResultTask() : base(typeof(KongfuRobBattleResultTask).Name)
        { }

        /// <summary>
        /// Pending action that pauses the user guide task; OnUserGuideEnd runs it once and clears
        /// it, and stop and pause drop it so it cannot fire after this task comes back.
        /// </summary>
        private event Action eventOnUserGuideEnd;

        /// <summary>
        /// Hides the result UI, clears and destroys the level-up layer if one exists, and removes
        /// the close handler before the base stop runs.
        /// </summary>
        protected override void OnStop()
        {
            _baseController.Hide();
            if (_expressLevelUpLayer != null)
            {
                // The context is cleared and the reference dropped before the layer is destroyed,
                // so nothing keeps using a controller whose layer is gone.
                _expressLevelUpUICtrl.ClearContext();
                _expressLevelUpUICtrl = null;
                SceneManager.instance.DestroyLayer(_expressLevelUpLayer);
            }
            _baseController.CloseResultUIEvent -= OnBattleResultUIClose;

            eventOnUserGuideEnd = null;
            base.OnStop();
        }

        /// <summary>
        /// Unlike OnStop, the level-up layer is only taken off the screen stack and its controller
        /// is kept rather than destroyed.
        /// </summary>
        protected override void OnPause()
        {
            _baseController.Hide();
            if (_expressLevelUpLayer != null)
            {
                SceneManager.instance.RemoveFromStack(_expressLevelUpLayer);
            }
            eventOnUserGuideEnd = null; 
            base.OnPause();
        }

        /// <summary>
        /// Must run before the task loads, which is why callers call it from the StartUITask setup
        /// callback. A replay also marks the card as already flipped, so replays never auto-flip or
        /// send a drop choice.
        /// </summary>
        public void SetupForStart(ProPVPFightInfo fightInfo, ProPVPFightDropInfo dropInfo, ProDropItemInfo fragmentInfo, string name0, string name1, DeInt selfTeamIndex, DeInt result, DeUInt opponentIndex, DeBool isReplay = false)
        {
            _fightInfo = fightInfo;
            _dropInfo = dropInfo;
            _team0Name = name0;
            _team1Name = name1;
            _fragmentInfo = fragmentInfo;
            _selfTeamIndex = selfTeamIndex;
            _battleResult = result;
            _opponentIndex = opponentIndex;
            _isReplay = isReplay;
            _flippingCardTouched = isReplay;
        }

        /// <summary>
        /// Both layers report to the same load-finished callback; the level-up layer is requested
        /// only when drop info exists and flags a level-up.
        /// </summary>
        protected override void StartLoadLayerRes(ScreenLayerDelegate OnLayerLoadFinished)
        {
            SceneManager sceneMgr = SceneManager.instance;
            _uiLayer = sceneMgr.FindOrCreateLayer("KongfuRobBattleResultUIPrefab", ScreenLayerType.UI, new string[] { ResourcePathHelper.GetResPath("KongfuRobBattleResultUIPrefab") });
            _uiLayer.events += OnLayerLoadFinished;

            if (_dropInfo != null && _dropInfo.IsPlayerLevelUp)
            {
                _expressLevelUpLayer = null;
                _expressLevelUpLayer = sceneMgr.FindOrCreateLayer("ExpressLevelUpUI", ScreenLayerType.UI, new string[] { ResourcePathHelper.GetResPath("ExpressLevelUpUI") });
                _expressLevelUpLayer.events += OnLayerLoadFinished;
            }
        }

        /// <summary>
        /// Rebuilds the icon list from a temporary list of the random drops with the fragment
        /// appended last. Only items whose details are found and whose icon is non-empty are kept.
        /// For example, two random drops plus a fragment where one drop has no icon yield two
        /// paths.
        /// </summary>
        protected override void UpdateDynamicDataCacheImpl()
        {
            _dropItemIconPath.Clear();
            if (_dropInfo != null)
            {
                foreach (var dropItemInfo in new List<ProDropItemInfo>(_dropInfo.RandomDrop) { _fragmentInfo })
                {
                    string iconStr, nameStr;
                    DeBool isFragment = false;
                    if (PlayerContext.GetDetailFromDropItemInfo(dropItemInfo, out iconStr, out nameStr, ref isFragment) && !string.IsNullOrEmpty(iconStr))
                    {
                        _dropItemIconPath.Add(iconStr);
                    }
                }
            }
        }

        /// <summary>
        /// Adds each non-empty path only if it is not already a key, because Dictionary.Add would
        /// throw on a repeated icon.
        /// </summary>
        protected override void CollectAllSpriteForLoadDynamicRes(Dictionary<string, SpriteInfo> spriteDict)
        {
            foreach (var _str in _dropItemIconPath)
            {
                if (!string.IsNullOrEmpty(_str) && !spriteDict.ContainsKey(_str))
                {
                    spriteDict.Add(_str, new SpriteInfo(_str));
                }
            }
        }

        /// <summary>
        /// Pushes the result layer and, on first load, finds its controller and hooks the close and
        /// card-click events. It throws if the prefab lacks the controller. The view is filled
        /// before input is unblocked.
        /// </summary>
        protected override void OnLoadResComplete()
        {
            Debug.Log("KongfuRobBattleResultTask::OnLoadResComplete");

            SceneManager sceneMgr = SceneManager.instance;
            sceneMgr.PushStack(_uiLayer);

            // The controller lookup and event hookup run only while no controller is set, so later
            // loads reuse the existing ones.
            if (_baseController == null)
            {
                KongfuRobBattleResultUIController[] battleResultUICtrls = _uiLayer.GetComponentsInChildren<KongfuRobBattleResultUIController>(true);
                if (battleResultUICtrls.Length == 0)
                {
                    throw new Exception("KongfuRobBattleResultUIController can not find");
                }

                _baseController = battleResultUICtrls[0];
                _baseController.CloseResultUIEvent += OnBattleResultUIClose;
                _baseController.EventFlippingCardOnClick += OnFlippingCardClick;
            }

            // The extra null check on the level-up controller makes the lookup and push happen
            // once per level-up layer; the win tween event is what later triggers the level-up
            // display.
            if (_dropInfo != null && _dropInfo.IsPlayerLevelUp && _expressLevelUpUICtrl == null)
            {
                _baseController.OnWinPatternTweenFinishedEvent += OnUIWinPatternTweenFinished;
                ExpressLevelUpUIController[] expressLevelUpUICtrls = _expressLevelUpLayer.GetComponentsInChildren<ExpressLevelUpUIController>(true);
                if (expressLevelUpUICtrls.Length == 0)
                {
                    throw new Exception("ExpressLevelUpUIController can not find");
                }
                _expressLevelUpUICtrl = expressLevelUpUICtrls[0];
                SceneManager.instance.PushStack(_expressLevelUpLayer);
            }

            UpdateDynamicDataToView();
            UnblockUIInput();
        }

        /// <summary>
        /// Runs when the win pattern tween finishes and shows the move from the original to the new
        /// player level.
        /// </summary>
        private void OnUIWinPatternTweenFinished()
        {
            if (_dropInfo != null && _dropInfo.IsPlayerLevelUp)
            {
                _expressLevelUpUICtrl.ShowExpressLevelUpUI(_dropInfo.OrgPlayerLevel, _dropInfo.NewPlayerLevel);
            }
        }

        /// <summary>
        /// Builds a map from icon path to loaded sprite, or null, passes it to the controller, then
        /// launches any guide set to start on UI loading and queues the action that pauses it.
        /// </summary>
        protected override void UpdateDynamicDataToViewImpl(string param = "")
        {
            Dictionary<string, SpriteInfo> _spriteInfoDict = new Dictionary<string, SpriteInfo>();
            foreach (var _str in _dropItemIconPath)
            {
                SpriteInfo _spriteInfo;
                // Example: paths ["a","a","b"] with only "a" loaded give {a: sprite, b: null}. The
                // second "a" fails both tests because the key already exists, and "b" fails the
                // lookup and gets null.
                if (!string.IsNullOrEmpty(_str) && _spriteDict.TryGetValue(_str, out _spriteInfo) && !_spriteInfoDict.ContainsKey(_str))
                {
                    _spriteInfoDict.Add(_str, _spriteInfo);
                }
                else if (!_spriteInfoDict.ContainsKey(_str))
                {
                    _spriteInfoDict.Add(_str, null);
                }
            }
            _baseController.InitBattleResultUI((_battleResult == 0), _dropInfo, _fragmentInfo, _spriteInfoDict, _isReplay);

            ConfUserGuideData _userGuideInfo = UserGuideUITask.QueryUserGuide(UserGuideUITask.GetLocationByUITaskName(typeof(KongfuRobBattleResultTask).Name));
            if (_userGuideInfo != null && _userGuideInfo.IsActivateByUILoading)
            {
                // The two callbacks block input while the guide runs and unblock it afterwards.
                UserGuideUITask.LaunchUserGuide(_userGuideInfo, null,
                    () =>
                    {
                        BlockUIInput();
                    },
                    () =>
                    {
                        UnblockUIInput();
                    }
                );
                eventOnUserGuideEnd += () =>
                    {
                        UITaskManager.Instance.PauseUITask(typeof(UserGuideUITask).Name);
                    };
            }
        }

        /// <summary>
        /// Both checks return true unconditionally, so the icon cache and sprites are never treated
        /// as up to date.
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
        /// Ignored while input is blocked or the task is not running. Otherwise it plays the sound,
        /// ends any guide, and records the button. It closes at once on a loss or when a card was
        /// already flipped. On a win with no flip, it flips a random card and defers the close
        /// until the rotation ends.
        /// </summary>
        private void OnBattleResultUIClose(KongfuRobBattleResultUIController.EButtonType _btnType)
        {
            if (_blockUIInput || state != TaskState.Running)
            {
                return;
            }

            PMCommonUtility.PlaySoundWithID("CommonButton");

            OnUserGuideEnd();

            _closeBtnType = _btnType;

            //胜利界面
            if (_fightInfo.Result == _selfTeamIndex)
            {
                //翻牌过了，直接关闭UI
                if(_flippingCardTouched)
                {
                    OnBattleResultUICloseImpl();
                }
                else
                {
                    List<FlippingCardController> _flippingCard = _baseController.FlippingCards;
                    // Next(Count) returns an index from 0 to Count-1, so with three cards it picks
                    // 0, 1 or 2.
                    FlippingCardController _optionalCard = _flippingCard[ThreadSafeRandom.ThisThreadsRandom.Next(_flippingCard.Count)];

                    // The close action waits on this event, so the follow-up screen opens only
                    // after the flip animation; OnNextFlippingCardRotationFinished then calls
                    // OnBattleResultUICloseImpl.
                    _baseController.OnNextFlippingCardRotateFinished += OnNextFlippingCardRotationFinished;
                    _baseController.OnFlippingCardTouched(_optionalCard.gameObject);
                }
            }
            else
            {
                OnBattleResultUICloseImpl();
            }
        }

        /// <summary>
        /// Dispatches on the button saved by the close handler; any other value does nothing and
        /// leaves the screen open.
        /// </summary>
        private void OnBattleResultUICloseImpl()
        {
            switch (_closeBtnType)
            {
                case KongfuRobBattleResultUIController.EButtonType.eCheckFormation:
                    OnCheckFormationButtonClick();
                    break;
                case KongfuRobBattleResultUIController.EButtonType.eConfirm:
                    OnConfirmButtonClick();
                    break;
                case KongfuRobBattleResultUIController.EButtonType.eReplay:
                    OnReplayButtonClick();
                    break;
                case KongfuRobBattleResultUIController.EButtonType.eFightAgain:
                    OnFightAgainButtonClick();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Snapshots all fields, stops, and opens the team screen with only the enemy team. Its
        /// return action restarts this result screen with the same data and isReplay true, so no
        /// second card flip happens.
        /// </summary>
        private void OnCheckFormationButtonClick()
        {
            if (_blockUIInput || state != TaskState.Running)
            {
                return;
            }

            ProPVPFightInfo fightInfo = _fightInfo;
            ProPVPFightDropInfo dropInfo = _dropInfo;
            ProDropItemInfo fragmentInfo = _fragmentInfo;
            string name0 = _team0Name;
            string name1 = _team1Name;
            DeInt selfTeam = _selfTeamIndex;
            DeInt result = _battleResult;
            DeUInt opponentIndex = _opponentIndex;
            Stop();

            //跳转到新的battle team界面，但是只有敌方队伍
            UITaskManager.Instance.StartUITask<BattleTeamUITask>(typeof(BattleTeamUITask).Name, (task) => {
                task.SetupForStartByAnotherTeam(_fightInfo.Team1, () =>
                {
                    UITaskManager.Instance.StartUITask<KongfuRobBattleResultTask>(typeof(KongfuRobBattleResultTask).Name, (returnTask) =>
                    {
                        returnTask.SetupForStart(fightInfo, dropInfo, fragmentInfo, name0, name1, selfTeam, result, opponentIndex, true);
                    });
                });
            });
        }

        /// <summary>
        /// With a fragment Num of zero, it requests the player list for the fragment's id and
        /// kongfu index and opens the opponent selection, whose return action opens the rob screen.
        /// Otherwise it stops and opens the rob screen with the fragment's id.
        /// </summary>
        private void OnConfirmButtonClick()
        {
            if (_blockUIInput || state != TaskState.Running)
            {
                return;
            }

            if (_fragmentInfo.Num == 0)
            {
                // Input stays blocked until the request ends; Stop is called only on success, so
                // on failure the player stays here and sees a tip.
                BlockUIInput();
                KongfuRobPlayerListReqNetTask netTask = new KongfuRobPlayerListReqNetTask(_fragmentInfo.Id,_fragmentInfo.KongfuIndex);
                netTask.onStop += (task) =>
                {
                    KongfuRobPlayerListReqNetTask returnNetTask = task as KongfuRobPlayerListReqNetTask;
                    UnblockUIInput();
                    if (returnNetTask.isSuccess == true)
                    {
                        Stop();
                        //跳转到选手列表
                        UITaskManager.Instance.StartUITask<KongfuRobOpponentSelectTask>(typeof(KongfuRobOpponentSelectTask).Name, selectTask =>
                        {
                            selectTask.SetupForStart(returnNetTask.Msg.PlayerList, returnNetTask.Msg.BonusTaken, returnNetTask.Msg.WinningStreakCount, () =>
                            {
                                UITaskManager.Instance.StartUITask<KongfuRobUITask>(typeof(KongfuRobUITask).Name, returnUITask =>
                                {
                                    returnUITask.SetupForStartWithOldReturnAction(GameClient.instance.playerContext.clientKongfuFragmentList, GameClient.instance.playerContext.avoidBattleEndTime);
                                });
                            });
                        });
                    }
                    else
                    {
                        if (returnNetTask.isRelogin == true)
                        {
                            // The relogin case and other failures show different string table
                            // messages, both with the same second argument of 2.
                            TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFailRelogin").Value, 2);
                        }
                        else
                        {
                            TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFail").Value, 2);
                        }
                    }
                };
                netTask.Start();
            }
            else
            {
                Stop();
                //跳转到武功抢夺界面
                UITaskManager.Instance.StartUITask<KongfuRobUITask>(typeof(KongfuRobUITask).Name, (task) =>
                {
                    task.SetupForStartWithOldReturnAction(GameClient.instance.playerContext.clientKongfuFragmentList, GameClient.instance.playerContext.avoidBattleEndTime, _fragmentInfo.Id);
                });
            }
        }

        /// <summary>
        /// Stops and starts the battle task in replay mode with the saved fight and drop data; the
        /// self team is passed as 0 regardless of _selfTeamIndex.
        /// </summary>
        private void OnReplayButtonClick()
        {
            if (_blockUIInput || state != TaskState.Running)
            {
                return;
            }

            Stop();

            ProPVPFightInfo fightInfo = _fightInfo;
            ProPVPFightDropInfo dropInfo = _dropInfo;
            ProDropItemInfo fragmentInfo = _fragmentInfo;
            string name0 = _team0Name;
            string name1 = _team1Name;
            DeInt selfTeam = 0;
            DeUInt opponentIndex = _opponentIndex;
            UITaskManager.Instance.StartUITask<PvpBattleKongfuRobTask>(typeof(PvpBattleKongfuRobTask).Name, (newTask) =>
            {
                newTask.SetupForStart(fightInfo, dropInfo, fragmentInfo, name0, name1, selfTeam, opponentIndex, true);
            });
        }

        //继续战斗
        private void OnFightAgainButtonClick()
        {
            // Fight again requires a fragment Num of zero; with any other value the click is
            // silently ignored.
            if (_blockUIInput || state != TaskState.Running)
            {
                return;
            }
            if (_fragmentInfo.Num != 0)
            {
                return;
            }
            
            var energyCost = LogicDataHelper.ConfigDataLoader.GetConfigableConst(ConfigableConstId.KongfuRobEnergyCost).Value;
            // If energy is below the configured rob cost, an energy refresh window opens instead
            // of a fight. For example, with 5 energy and a cost of 6, the window opens and no
            // request is sent.
            if (GameClient.instance.playerContext.energy < energyCost)
            {
                PMCommonUtility.PlaySoundWithID("CommonButton");

                UITaskManager.Instance.StartUITask<TipsWindowUITask>(typeof(TipsWindowUITask).Name, (task) =>
                {
                    task.SetupForStartByEnergyRefresh(
                        LogicDataHelper.ConfigDataLoader.GetConfigableConst(ConfigableConstId.EnergySupplementNum).Value,
                        GameClient.instance.playerContext.GetReleaseEnergySupplementCount(), 
                        GameClient.instance.playerContext.GetEnergySupplementCost());
                    // Removing before adding keeps exactly one confirm handler from this task on
                    // the window, even if its setup runs again on the same task instance.
                    task.EventOnConfirm -= OnEnergyRefreshConfirm;
                    task.EventOnConfirm += OnEnergyRefreshConfirm;
                });
            }
            else
            {
                PMCommonUtility.PlaySoundWithID("BattleButton");

                // Input stays blocked until the fight request answers; onStop unblocks it before
                // checking success.
                BlockUIInput();

                //发送战斗请求并且跳转战斗界面
                KognfuRobPVPFightReqNetTask fightReqTask = new KognfuRobPVPFightReqNetTask(_opponentIndex);
                fightReqTask.onStop += (task) =>
                {
                    UnblockUIInput();
                    KognfuRobPVPFightReqNetTask returnTask = task as KognfuRobPVPFightReqNetTask;
                    if (returnTask.isSuccess == true)
                    {
                        Stop();
                        ProPVPFightInfo fightInfo = returnTask.Msg.FightInfo;
                        ProPVPFightDropInfo dropInfo = returnTask.Msg.DropInfo;
                        ProDropItemInfo fragmentInfo = returnTask.Msg.KongfuFragment;
                        // The new fight uses the player's own name for team 0, keeps the opponent
                        // name and index, and is not a replay.
                        string name0 = GameClient.instance.playerContext.bjName;
                        string name1 = _team1Name;
                        DeInt selfTeam = 0;
                        DeUInt opponentIndex = _opponentIndex;
                        UITaskManager.Instance.StartUITask<PvpBattleKongfuRobTask>(typeof(PvpBattleKongfuRobTask).Name, (newTask) =>
                        {
                            newTask.SetupForStart(fightInfo, dropInfo, fragmentInfo, name0, name1, selfTeam, opponentIndex, false);
                        });
                    }
                    else
                    {
                        if (returnTask.isRelogin == true)
                        {
                            TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFailRelogin").Value, 2);
                        }
                        else
                        {
                            TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFail").Value, 2);
                        }
                    }
                };
                fightReqTask.Start();
            }
        }

        /// <summary>
        /// Handles the energy refresh confirm in three cases. With no supplements left it shows a
        /// tip. With too little gold it opens the lack-money box, whose two actions either restart
        /// this result screen with the current data or stop this task. Otherwise it requests a
        /// supplement.
        /// </summary>
        private void OnEnergyRefreshConfirm()
        {
            if(GameClient.instance.playerContext.GetReleaseEnergySupplementCount() == 0)
            {
                TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("EnergyRefreshCountMax", "EnergyRefreshCountMax").Value, 2);
                UnblockUIInput();
            }            
            else if (GameClient.instance.playerContext.goldMoney < GameClient.instance.playerContext.GetEnergySupplementCost())
            {
                UITaskManager.Instance.StartUITask<LackMoneyMsgBoxUITask>(typeof(LackMoneyMsgBoxUITask).Name, (task) =>
                    {
                        task.SetupForStart(()=>
                            {
                                UITaskManager.Instance.StartUITask<KongfuRobBattleResultTask>(typeof(KongfuRobBattleResultTask).Name, (KongfuRobBattleResultTask) =>
                                {
                                    // isReplay is left at its default of false here, so the
                                    // restarted screen starts with no card marked as flipped.
                                    KongfuRobBattleResultTask.SetupForStart(_fightInfo, _dropInfo, _fragmentInfo, _team0Name, _team1Name, _selfTeamIndex, _battleResult, _opponentIndex);
                                });
                            }
                            ,
                            ()=>
                            {
                                Stop();
                            }
                        );
                    });
            }
            else
            {
                BlockUIInput();
                // The success branch is empty, so after a successful supplement this screen just
                // becomes usable again.
                StrengthEnergySupplementReqNetTask netTask = new StrengthEnergySupplementReqNetTask(false,true);
                netTask.onStop += (task) =>
                {
                    UnblockUIInput();
                    StrengthEnergySupplementReqNetTask returnTask = task as StrengthEnergySupplementReqNetTask;
                    if (returnTask.isSuccess == true)
                    {
                    }
                    else
                    {
                        if (returnTask.isRelogin == true)
                        {
                            TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFailRelogin").Value, 2);
                        }
                        else
                        {
                            TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFail").Value, 2);
                        }
                    }
                };
                netTask.Start();
            }        
        }

        /// <summary>
        /// Only the first card click counts. It marks the card as flipped, ends any guide, and
        /// sends the chosen index through the player context; later clicks are ignored.
        /// </summary>
        private void OnFlippingCardClick( int _idx )
        {
            if(!_flippingCardTouched)
            {
                _flippingCardTouched = true;

                OnUserGuideEnd();
                //发送翻牌的队友序号
                GameClient.instance.playerContext.OnPvpFightChooseDropItemReq(_idx);  
            }
        }
        /// <summary>
        /// Runs and clears the pending guide action, so the current guide is paused exactly once.
        /// It then launches any guide set to start on a UI click and queues a new pause action for
        /// it, so each call ends one guide and may start the next.
        /// </summary>
        protected override void OnUserGuideEnd()
        {
            if (eventOnUserGuideEnd != null)
            {
                eventOnUserGuideEnd();

                eventOnUserGuideEnd = null;
            }

            ConfUserGuideData _userGuideInfo = UserGuideUITask.QueryUserGuide(UserGuideUITask.GetLocationByUITaskName(typeof(KongfuRobBattleResultTask).Name));
            if (_userGuideInfo != null && _userGuideInfo.IsActivateByUIClicked)
            {
                UserGuideUITask.LaunchUserGuide(_userGuideInfo, null,
                    () =>
                    {
                        BlockUIInput();
                    },
                    () =>
                    {
                        UnblockUIInput();
                    }
                );
                eventOnUserGuideEnd += () =>
                {
                    UITaskManager.Instance.PauseUITask(typeof(UserGuideUITask).Name);
                };
                
            }
        }

        /// <summary>
        /// Continuation after the automatic card flip; it performs the close that
        /// OnBattleResultUIClose deferred.
        /// </summary>
        private void OnNextFlippingCardRotationFinished()
        {
            OnBattleResultUICloseImpl();
        }
        

        /// <summary>
        /// Typed view of the base _uiCtrl; the getter returns null while nothing is set or when
        /// _uiCtrl holds another type, which OnLoadResComplete treats as not yet found.
        /// </summary>
        private KongfuRobBattleResultUIController _baseController
        {
            get { return _uiCtrl as KongfuRobBattleResultUIController; }
            set { _uiCtrl = value; }
        }
    }

    /// <summary>
    /// Dialog listing PVP records; replaying one pauses this dialog rather than stopping it.
    /// </summary>
    public class KongfuRobDlgReplayListUITask : UITaskBase
    {
        public KongfuRobDlgReplayListUITask() : base(typeof(KongfuRobDlgReplayListUITask).Name)
        { }

        /// <summary>
        /// SetupForStart appends to this list without clearing it, so calling it twice on the same
        /// instance keeps the earlier records too.
        /// </summary>
        private List<ClientPVPRecordInfo> _pvpRecordList = new List<ClientPVPRecordInfo>();
        /// <summary>
        /// Record instance id to the enemy leader's icon path, with string.Empty standing for no
        /// icon.
        /// </summary>
        private Dictionary<ulong, string> _pvpRecordInstanceId2Icon = new Dictionary<ulong, string>();

        public void SetupForStart(List<ProPVPRecordListBriefInfo> pvpRecordList)
        {
            foreach (var _protocolInfo in pvpRecordList)
            {
                _pvpRecordList.Add(new ClientPVPRecordInfo(_protocolInfo));
            }
        }

        protected override void StartLoadLayerRes(ScreenLayerDelegate OnLayerLoadFinished)
        {
            _uiLayer = SceneManager.instance.FindOrCreateLayer("KongfuRobDlgReplayListUIPrefab", ScreenLayerType.UI, new string[] { ResourcePathHelper.GetResPath("KongfuRobDlgReplayListUIPrefab") });
            _uiLayer.events += OnLayerLoadFinished;
        }

        /// <summary>
        /// For each record it looks up the enemy leader card, then that card's picture info, and
        /// stores the picture's icon resource under the record's instance id.
        /// </summary>
        protected override void UpdateDynamicDataCacheImpl()
        {
            _pvpRecordInstanceId2Icon.Clear();
            foreach (var _record in _pvpRecordList)
            {
                var _leaderCardPictureId = LogicDataHelper.ConfigDataLoader.GetCardInfo(_record.GetPVPRecordEnemyTeamLeaderCardId()).CardPictureId;
                var _pictureIconRes = LogicDataHelper.ConfigDataLoader.GetCardPictureInfo(_leaderCardPictureId).IconRes;
                // A null or empty icon is normalized to string.Empty, the exact value the view
                // step compares against.
                _pvpRecordInstanceId2Icon.Add(_record.GetPVPRecordInstanceId(),string.IsNullOrEmpty(_pictureIconRes) ? string.Empty : _pictureIconRes);
            }
        }

        /// <summary>
        /// Registers each distinct non-empty icon once, since several records can share an enemy
        /// leader.
        /// </summary>
        protected override void CollectAllSpriteForLoadDynamicRes(Dictionary<string, SpriteInfo> spriteDict)
        {
            foreach (var _kv in _pvpRecordInstanceId2Icon)
            {
                if (!string.IsNullOrEmpty(_kv.Value) && !spriteDict.ContainsKey(_kv.Value))
                {
                    spriteDict.Add(_kv.Value, new SpriteInfo(_kv.Value));
                }
            }
        }

        protected override void OnLoadResComplete()
        {
            Debug.Log("CardInfoUITask::OnLoadResComplete");

            // Pushes the list layer and, on first load only, finds its controller (throwing if
            // missing) and hooks the close button.
            SceneManager.instance.PushStack(_uiLayer);

            if (_baseController == null)
            {
                KongfuRobDlgReplayListUIController[] dlgReplayCtrl = _uiLayer.GetComponentsInChildren<KongfuRobDlgReplayListUIController>(true);
                if (dlgReplayCtrl.Length == 0)
                {
                    throw new Exception("KongfuRobDlgReplayListUIController can not find");
                }

                _baseController = dlgReplayCtrl[0];
                _baseController.eventOnButtonCloseClick += OnButtonCloseClick;
            }

            UpdateDynamicDataToView();
            UnblockUIInput();
        }

        /// <summary>
        /// Maps each record id to its loaded sprite, or null when it has no icon, filters the
        /// records, hands both to the controller, and hooks the replay click of every list item.
        /// </summary>
        protected override void UpdateDynamicDataToViewImpl(string param = "")
        {
            Dictionary<ulong, SpriteInfo> _spriteInfoDict = new Dictionary<ulong,SpriteInfo>();
            foreach (var _kv in _pvpRecordInstanceId2Icon)
            {
                if (_kv.Value != string.Empty)
                {
                    _spriteInfoDict.Add(_kv.Key, _spriteDict[_kv.Value]);
                }
                else
                {
                    _spriteInfoDict.Add(_kv.Key, null);
                }
            }

            //过滤Record只保留防御方（自己）的
            List<ClientPVPRecordInfo> needRecordList = new List<ClientPVPRecordInfo>();
            // Only records whose self team index is 1 are shown; the others still get sprite map
            // entries but are not listed.
            _pvpRecordList.ForEach(elem =>
            {
                if (elem.GetPVPRecordSelfTeamIndex() == 1)
                {
                    needRecordList.Add(elem);
                }
            });

            _baseController.UpdatePVPRecords(needRecordList, _spriteInfoDict);

            foreach (var _uitext in _baseController.itemList)
            {
                _uitext.eventOnReplayButtonClick += OnReplayButtonClick;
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

        /// <summary>
        /// Ignored unless running with input unblocked; otherwise it plays the cancel sound and
        /// stops the dialog.
        /// </summary>
        private void OnButtonCloseClick()
        {
            if (state != TaskState.Running || _blockUIInput)
            {
                return;
            }

            PMCommonUtility.PlaySoundWithID("CancelButton");

            Stop();
        }

        /// <summary>
        /// Ignored unless running with input unblocked. It requests the record by the item's
        /// instance id with input blocked. On success it pauses this dialog, finds the local record
        /// and starts the battle task in replay mode; on failure it shows a tip.
        /// </summary>
        private void OnReplayButtonClick(KongfuRobDlgReplayListItemController sender)
        {
            if (state != TaskState.Running)
            {
                return;
            }

            if (_blockUIInput)
            {
                return;
            }

            PMCommonUtility.PlaySoundWithID("CommonButton");

            BlockUIInput();

            PVPRecordReplayReqNetTask replayReqTask = new PVPRecordReplayReqNetTask(sender.recordInstanceId);
            replayReqTask.onStop += (task) =>
            {
                UnblockUIInput();
                PVPRecordReplayReqNetTask returnTask = task as PVPRecordReplayReqNetTask;
                if (returnTask.isSuccess == true)
                {
                    Pause();
                    ClientPVPRecordInfo _enemyRecordInfo = null;
                    // Scans the whole list, so if several records share the id, the last one wins.
                    _pvpRecordList.ForEach(elem =>
                    {
                        if (elem.GetPVPRecordInstanceId() == sender.recordInstanceId)
                        {
                            _enemyRecordInfo = elem;
                        }
                    });

                    DeInt _team = _enemyRecordInfo.GetPVPRecordSelfTeamIndex();
                    string _selfName = GameClient.instance.playerContext.bjName;
                    string _enemyName = _enemyRecordInfo.GetPVPRecordEnemyName();
                    ProPVPFightInfo fightInfo = returnTask.Msg.Record;
                    // Team index 0 or 2 puts the player on team 0: name0 is the player, name1 the
                    // enemy, and selfTeam is 0. Any other index swaps them; for example, index 1
                    // gives name0 the enemy, name1 the player, and selfTeam 1.
                    string name0 = (_team == 0 || _team == 2) ? _selfName : _enemyName;                   
                    string name1 = (_team == 0 || _team == 2) ? _enemyName : _selfName;
                    DeInt selfTeam = (_team == 0 || _team == 2) ? 0 : 1;
                    UITaskManager.Instance.StartUITask<PvpBattleKongfuRobTask>(typeof(PvpBattleKongfuRobTask).Name, (battleTask) =>
                    {
                        // A record replay passes no drop or fragment info, an opponent index of 0,
                        // and the replay flag true.
                        battleTask.SetupForStart(fightInfo,null,null,name0,name1,selfTeam,0,true);
                    });
                }
                else
                {
                    if (returnTask.isRelogin == true)
                    {
                        TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFailRelogin").Value, 2);
                    }
                    else
                    {
                        TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFail").Value, 2);
                    }
                }
            };
            replayReqTask.Start();
        }

        /// <summary>
        /// Same typed wrapper over _uiCtrl as in the result task; null means the controller has not
        /// been found yet.
        /// </summary>
        private KongfuRobDlgReplayListUIController _baseController
        {
            get { return _uiCtrl as KongfuRobDlgReplayListUIController; }
            set { _uiCtrl = value; }
        }
    }
}
