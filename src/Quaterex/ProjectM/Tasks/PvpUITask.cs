/*
 * Provides the data and tasks behind the arena PVP screens. ArenaEnemyInfo wraps one server rank
 * record and derives display values from its battle team through config lookups: icon and picture
 * paths, and a fight power that is computed once and cached. The three network tasks follow the
 * same cycle: subscribe to a playerContext ack event, send the request, and on the ack set
 * isSuccess and call Stop, then unsubscribe in reverse order. PvpBattleKongfuRobTask ends a rob
 * battle by opening either a result screen or a replay result screen. PvpBattleReplayResultUITask
 * shows win or loss and sends its buttons to the opponent team view, a fresh arena info request
 * that reopens the arena UI, or a replay of the same fight.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Quaterex.ProjectM.Protocol;
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.Config;
using Quaterex.ProjectM.LogicData;
using Quaterex.ProjectM.CommonUtility;
using Quaterex.ProjectM.BattleSimulater;
using Quaterex.ProjectM.ClientLogicData;

namespace Quaterex.ProjectM.Tasks
{
    /// <summary>
    /// 竞技场对战信息，用于界面信息显示
    /// </summary>
    public class ArenaEnemyInfo
    {
        /// <summary>
        /// Null until FightPower is first read; after that the summed value is reused for the life
        /// of this object.
        /// </summary>
        private int? _fightPower;       //战力（总合）

        /// <summary>
        /// Every property reads this record and none checks it for null, so the constructor
        /// argument must not be null.
        /// </summary>
        private ProArenaPlayerRankInfo _protoInfo;
        public ArenaEnemyInfo(ProArenaPlayerRankInfo protoInfo)
        {
            _protoInfo = protoInfo;
        }

        //对手Id
        public string EnemyId
        {
            get { return _protoInfo.PlayerUserId; }
        }

        //对手排名
        public int EnemyRank
        {
            get { return _protoInfo.Rank; }
        }

        //对手等级
        public uint EnemyLevel
        {
            get { return _protoInfo.PlayerLevel; }
        }

        //对手名字
        public string EnemyName
        {
            get { return _protoInfo.PlayerName; }
        }

        //对手icon图
        public string EnemyIconPath
        {
            get 
            {
                int slot = 0; //竞技场约定使用第一个武将
                ConfCardPictureInfo pictureInfo = GetCardPictureInfo(slot);
                // Null when the team has no slot 0 or a config lookup fails, so callers must
                // accept a null path.
                return pictureInfo != null ? pictureInfo.IconRes : null;
            }
        }
                
        //对手立牌大图
        public string EnemyMainPicturePath
        {
            get
            {
                int slot = 0; //竞技场约定使用第一个武将
                ConfCardPictureInfo pictureInfo = GetCardPictureInfo(slot);
                // Uses the same slot 0 lookup as EnemyIconPath, so it is null in the same cases.
                return pictureInfo != null ? pictureInfo.BattleCutInRes : null;
            }
        }

        //战力
        public int FightPower
        {
            get
            {
                if(_fightPower == null)
                {
                    // Builds a client-side team from the raw slot list so that each card's Power
                    // can be read from a ClientCardInfo.
                    PlayerBattleTeamInfo teamInfo = new PlayerBattleTeamInfo();
                    PlayerContext.InitTeamInfoFromSlotInfo(teamInfo, _protoInfo.BattleTeam);

                    int value = 0;
                    foreach (var cardInfo in teamInfo.CardInfoList)
                    {
                        // Adds up the Power of every card in the team; for example, cards of 1200
                        // and 800 give 2000.
                        value += (cardInfo as ClientCardInfo).Power;
                    }
                    _fightPower = value;
                }

                // The cast is valid because the branch above always assigns a value before this
                // line.
                return (int)_fightPower;
            }
        }
                
        //icon图
        public List<string> EnemyTeamIconsPath
        {
            get 
            {
                List<string> enemyTeamIcons = new List<string>();
                
                // Only slots whose Index is below BattleTeamFightingCount add an entry, so list
                // positions need not match slot numbers. For example, with a count of 3 and slot
                // indexes 0, 4 and 1, the list has two entries, for slots 0 and 2. An entry can
                // itself be null when its lookup fails.
                for (int slot = 0; slot < _protoInfo.BattleTeam.Count; slot++)
                {
                    //只加载布阵武将的icon图，其他武将空着（用以节省icon图加载资源）
                    if (_protoInfo.BattleTeam[slot].Index < ConstDefine.BattleTeamFightingCount)
                    {
                         ConfCardPictureInfo pictureInfo = GetCardPictureInfo(slot);
                         enemyTeamIcons.Add(pictureInfo != null ? pictureInfo.IconRes : null);
                    }
                }
        
                return enemyTeamIcons; 
            }
        }
        
        public List<ProBattleSlotInfo> EnemyBattleTeamInfo
        {
            get { return _protoInfo.BattleTeam; }
        }

        /// <summary>
        /// Follows slot, then card id, then ConfCardInfo, then CardPictureId, then
        /// ConfCardPictureInfo. A missing step returns null, and each of the two config misses also
        /// logs a warning.
        /// </summary>
        private ConfCardPictureInfo GetCardPictureInfo(int slot)
        {
            //对于竞技场匹配到未布阵玩家：直接返回空，在UI界面不显示
            //说明：当前如果布阵玩家很少，目标玩家无法匹配时，PVP匹配逻辑服务器将匹配该玩家
            //该玩家实际上属于暂时没有布阵也没有武将的玩家，服务器没有区分处理，只是简单用排行榜最高级执行匹配
            //因此客户端这里将做屏蔽处理，不显示对手信息
            if (slot >= _protoInfo.BattleTeam.Count)
            {
                return null;
            }

            // The card id sits two levels deep in the slot's Card.Card path.
            ConfCardInfo cardCfg = LogicDataHelper.ConfigDataLoader.GetCardInfo(_protoInfo.BattleTeam[slot].Card.Card.CardId);
            if (cardCfg == null)
            {
                Debug.LogWarning(string.Format
                    ("GetCardPictureInfo when cardId={0}, ConfCardInfo is null", _protoInfo.BattleTeam[slot].Card.Card.CardId.ToString()));

                return null;
            }
            
            ConfCardPictureInfo confInfo = LogicDataHelper.ConfigDataLoader.GetCardPictureInfo(cardCfg.CardPictureId);
            if(confInfo == null)
            {
                Debug.LogWarning(string.Format
                    ("GetCardPictureInfo when cardId={0}, cardPicId={1}, ConfCardInfo is null", 
                    _protoInfo.BattleTeam[slot].Card.Card.CardId.ToString(), cardCfg.CardPictureId));

                return null;
            }

            return confInfo;
        }
    }

    /// <summary>
    /// PVP竞技场PVP
    /// </summary>
    class ArenaPVPFightNetTask : NetworkTransactionTask
    {
        /// <summary>
        /// Subscribes after the base registration; UnregisterNetworkEvent removes the handler
        /// before the base cleanup, in reverse order.
        /// </summary>
        protected override void RegisterNetworkEvent()
        {
            base.RegisterNetworkEvent();
            GameClient.instance.playerContext.EventOnArenaPVPFightAck += OnArenaPVPFightAck;
        }

        protected override void UnregisterNetworkEvent()
        {
            GameClient.instance.playerContext.EventOnArenaPVPFightAck -= OnArenaPVPFightAck;
            base.UnregisterNetworkEvent();
        }

        protected override void StartNetWorking()
        {
            base.StartNetWorking();
            // Sends the enemy id and rank that were stored by the constructor.
            GameClient.instance.playerContext.OnArenaPVPFightReq(_enemyId, _enemyRank);
        }

        private void OnArenaPVPFightAck(ArenaPVPFightAck msg)
        {
            // A Result of zero or more counts as success. Msg is stored in both cases, so callers
            // can still read a negative result.
            isSuccess = (msg.Result >= 0);
            Msg = msg;
            
            Stop();
        }

        /// <summary>
        /// Holds the ack for whoever inspects the task after it stops; it stays null until the ack
        /// arrives.
        /// </summary>
        public ArenaPVPFightAck Msg { private set; get; }
        
        public ArenaPVPFightNetTask(string enemyId, int enemyRank)
            : base(typeof(ArenaPVPFightNetTask).Name)
        {
            _enemyId = enemyId;
            _enemyRank = enemyRank;
        }

        string _enemyId;
        int _enemyRank;
    }

    class PvpCreditShopListReqNetTask : NetworkTransactionTask
    {
        public PvpCreditShopListReqNetTask()
            : base(typeof(PvpCreditShopListReqNetTask).Name)
        {
        }

        protected override void RegisterNetworkEvent()
        {
            base.RegisterNetworkEvent();
            GameClient.instance.playerContext.EventOnShopListAck += OnShopListAck;
        }

        protected override void UnregisterNetworkEvent()
        {
            GameClient.instance.playerContext.EventOnShopListAck -= OnShopListAck;
            base.UnregisterNetworkEvent();
        }

        protected override void StartNetWorking()
        {
            base.StartNetWorking();
            GameClient.instance.playerContext.OnPvpCreditShopListReq();
        }

        /// <summary>
        /// Any ack counts as success; its contents are neither checked nor kept on this task.
        /// </summary>
        private void OnShopListAck(ShopListAck msg)
        {
            isSuccess = true;
            Stop();
        }
    }

    class ArenaTopRankReqNetTask : NetworkTransactionTask
    {
        public ArenaTopRankReqNetTask()
            : base(typeof(ArenaTopRankReqNetTask).Name)
        {
        }

        protected override void RegisterNetworkEvent()
        {
            base.RegisterNetworkEvent();
            GameClient.instance.playerContext.EventOnArenaTopRankAck += OnArenaTopRankAck;
        }

        protected override void UnregisterNetworkEvent()
        {
            GameClient.instance.playerContext.EventOnArenaTopRankAck -= OnArenaTopRankAck;
            base.UnregisterNetworkEvent();
        }

        protected override void StartNetWorking()
        {
            base.StartNetWorking();
            GameClient.instance.playerContext.OnArenaTopRankReq();
        }

        private void OnArenaTopRankAck(ArenaTopRankAck msg)
        {
            // The ack is kept in Msg before Stop so that it is available to stop handlers.
            Msg = msg;
            isSuccess = true;
            Stop();
        }

        public ArenaTopRankAck Msg { private set; get; }
    }

    class PvpBattleKongfuRobTask : PvpBattleTask
    {
        ProDropItemInfo _dropFragmentInfo;
        uint _opponentIndex;
        bool _isReplay;

        public PvpBattleKongfuRobTask() : base(typeof(PvpBattleKongfuRobTask))
        {
        }

        /// <summary>
        /// Passes GetType() to the base overload so the base records this subclass's type, then
        /// stores the rob-specific fields.
        /// </summary>
        public void SetupForStart(ProPVPFightInfo fightInfo, ProPVPFightDropInfo dropInfo,ProDropItemInfo dropFragmentInfo, string name0, string name1, int selfTeamIndex, uint opponentIndex, bool isReplay = false)
        {
            SetupForStart(fightInfo, dropInfo, name0, name1, selfTeamIndex, GetType());
            _dropFragmentInfo = dropFragmentInfo;
            _opponentIndex = opponentIndex;
            _isReplay = isReplay;
        }

        protected override void OnBattleEndCutSceneOver()
        {
            //播放剧情结束，表现恢复1:1
            Time.timeScale = 1.0f;
            // Starting the result screen stops this task, which clears the fight fields.
            var fightInfo = _fightInfo;
            var dropInfo = _dropInfo;
            if(!_isReplay)
            {
                // 0 means the fight's Result named our team and 1 means it did not. For example,
                // with selfTeamIndex 1 and Result 0, result is 1.
                var result = 0;
                if (_fightInfo.Result != _selfTeamIndex)
                {
                    result = 1;
                }

                UITaskManager.Instance.StartUITask<KongfuRobBattleResultTask>(typeof(KongfuRobBattleResultTask).Name, (task) =>
                {
                    // The lambda reads the fight data from the locals captured above and the other
                    // values from this task's fields.
                    task.SetupForStart(fightInfo, dropInfo, _dropFragmentInfo, this._team0Name, this._team1Name, this._selfTeamIndex, result, _opponentIndex, _isReplay);
                });
            }
            else
            {
                UITaskManager.Instance.StartUITask<KongfuRobReplayResultUITask>(typeof(KongfuRobReplayResultUITask).Name, (task) =>
                {
                    // The replay result screen is given no drop info.
                    task.SetupForStart(fightInfo, null, _selfTeamIndex, this._team0Name, this._team1Name);
                });
            }
            // Stops this battle task after the next screen has been requested.
            Stop();
        }
    }

    class PvpBattleReplayResultUITask : UITaskBase
    {
        protected ProPVPFightInfo _fightInfo;
        protected ProPVPFightDropInfo _dropInfo;
        protected int _selfTeamIndex;
        protected string _team0Name;
        protected string _team1Name;

        public PvpBattleReplayResultUITask()
            : base(typeof(PvpBattleReplayResultUITask).Name)
        {
        }

        /// <summary>
        /// Lets subclasses register under their own type name instead of this class's name.
        /// </summary>
        protected PvpBattleReplayResultUITask(System.Type actualType)
            : base(actualType.Name)
        {
        }

        /// <summary>
        /// Must be called before the screen shows data, because UpdateDynamicDataToViewImpl and the
        /// button handlers read these fields.
        /// </summary>
        public void SetupForStart(ProPVPFightInfo fightInfo, ProPVPFightDropInfo dropInfo, int selfTeamId, string team0Name, string team1Name)
        {
            _fightInfo = fightInfo;
            _dropInfo = dropInfo;
            _selfTeamIndex = selfTeamId;
            _team0Name = team0Name;
            _team1Name = team1Name;
        }

        protected override void StartLoadLayerRes(ScreenLayerDelegate OnLayerLoadFinished)
        {
            SceneManager sceneManager = SceneManager.instance;

            // Reuses the layer if one with this name exists, otherwise creates it from the
            // resource path; load completion is reported through the layer's events.
            _uiLayer = sceneManager.FindOrCreateLayer("PvpBattleReplayResultUI", ScreenLayerType.UI,
                ResourcePathHelper.GetResPath("PvpBattleReplayResultUI")
            );
            _uiLayer.events += OnLayerLoadFinished;
        }

        protected override void CollectAllSpriteForLoadDynamicRes(Dictionary<string, SpriteInfo> _spriteDict)
        { 
           //初始化时不需要加载动态资源     
        }

        /// <summary>
        /// Clearing _uiCtrl makes OnLoadResComplete look up the controller again and reattach its
        /// button handlers on the next load.
        /// </summary>
        protected override void ClearDynamicRes()
        {
            if (_uiCtrl != null)
            {
                _uiCtrl.ClearContext();
                _uiCtrl = null;
            }

            _spriteDict.Clear();
        }

        protected override void OnLoadResComplete()
        {
            SceneManager sceneManager = SceneManager.instance;
            sceneManager.PushStack(_uiLayer);
            
            // Handlers are attached only when the controller is looked up fresh, so repeated loads
            // of a kept controller do not subscribe twice.
            if (_uiCtrl == null)
            {
                // Passing true also searches inactive children; the first match is used, and
                // having none is treated as a fatal error.
                var controllers = _uiLayer.GetComponentsInChildren<PvpBattleReplayResultUIController>(true);

                if (controllers.Length == 0)
                    throw new Exception("PvpBattleReplayResultController can not find");
                
                _uiCtrl = controllers[0];
                
                (_uiCtrl as PvpBattleReplayResultUIController).eventOnButtonBattleTeamClick += OnButtonBattleTeamClick;
                (_uiCtrl as PvpBattleReplayResultUIController).eventOnButtonConfirmClick += OnButtonConfirmClick;
                (_uiCtrl as PvpBattleReplayResultUIController).eventOnButtonReplayClick += OnButtonReplayClick;
            }

        
            //除了初始化数据，每次界面打开后都要执行的更新界面数据的逻辑
            UpdateDynamicDataToView(string.Empty);

            //解锁用户输入屏蔽
            UnblockUIInput();
        }
        
        /// <summary>
        /// Shows a win when the fight's Result equals our team index.
        /// </summary>
        protected override void UpdateDynamicDataToViewImpl(string param = "") 
        {
            (_uiCtrl as PvpBattleReplayResultUIController).SetBattleResult(_fightInfo.Result == _selfTeamIndex);
        }

        protected virtual void OnButtonBattleTeamClick()
        {
            // Clicks are ignored while input is blocked, for example while the arena request from
            // OnButtonConfirmClick is running.
            if (_blockUIInput)
                return;

            PMCommonUtility.PlaySoundWithID("CommonButton");

            // Pauses this screen and opens the opposing team: Team1 when we are team 0, otherwise
            // Team0. The return callback starts this screen type again with the same fight data.
            Pause();
            UITaskManager.Instance.StartUITask<BattleTeamUITask>(typeof(BattleTeamUITask).Name, (task) =>
            {
                var team = _selfTeamIndex == 0 ? _fightInfo.Team1 : _fightInfo.Team0;
                task.SetupForStartByAnotherTeam(team, () =>
                {
                    UITaskManager.Instance.StartUITask<PvpBattleReplayResultUITask>(typeof(PvpBattleReplayResultUITask).Name,
                        returnTask => returnTask.SetupForStart(_fightInfo, _dropInfo, _selfTeamIndex, _team0Name, _team1Name));
                });
            });
        }

        /// <summary>
        /// 界面关闭
        /// </summary>
        protected virtual void OnButtonConfirmClick()
        {
            if (_blockUIInput)
                return;

            PMCommonUtility.PlaySoundWithID("CommonButton");

            //请求竞技场信息，成功后重新打开竞技场界面
            BlockUIInput();

            // Input stays blocked until the request stops; the onStop handler unblocks it on both
            // success and failure.
            var pvpArenaTask = new PVPArenaInfoReqNetTask();
            pvpArenaTask.onStop += (task) =>
            {
                UnblockUIInput();

                var networkTask = task as PVPArenaInfoReqNetTask;
                if (networkTask.isSuccess)
                {
                    //关闭界面
                    Stop();

                    UITaskManager.Instance.StartUITask<PvpArenaUITask>(typeof(PvpArenaUITask).Name, (uiTask) =>
                    {
                        //由于PvpBattleReplayResultTask打开时，ArenaUITask已经关闭，因此点击回放是需要在重新打开PVP界面
                        //设置回调：当任务初始化数据设置完成后，模拟用户点击“战斗回放”按钮
                        uiTask.eventOnDynamicDataToViewFinished += (newTask) => newTask.OnRecordButtonClick();
                        // The handler is attached before the data is set up, so once the reopened
                        // arena screen first fills its view it simulates a click on the record
                        // button.
                        uiTask.SetupForStart(networkTask.Msg);
                    }); // 启动ARenaUI                    
                }
                else
                {
                    // A relogin failure and other failures show different string-table messages,
                    // both with a single confirm button.
                    if (networkTask.isRelogin)
                    {
                        TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFailRelogin", string.Empty).Value,PMConstDefine.ModalDialogButtonType.Confirm);//2是弹窗提示
                    }
                    else
                    {
                        TipsBoxTask.Show(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("NetTaskFail", string.Empty).Value, PMConstDefine.ModalDialogButtonType.Confirm);
                    }
                }
            };
            // Started only after onStop is attached, so the completion handler cannot be missed.
            pvpArenaTask.Start();
        }

        //重播一场战斗
        protected virtual void OnButtonReplayClick()
        {
            if (_blockUIInput)
                return;

            PMCommonUtility.PlaySoundWithID("CommonButton");

            // Replays from the stored fight data. The last argument is this result screen's type,
            // and unlike the team button this path neither pauses the screen nor blocks input.
            UITaskManager.Instance.StartUITask<PvpBattleTask>(typeof(PvpBattleTask).Name, (task) =>
            {
                task.SetupForStart(_fightInfo, _dropInfo, _team0Name, _team1Name, _selfTeamIndex, typeof(PvpBattleReplayResultUITask));
            });
        }

        /// <summary>
        /// Returning true makes resources reload each time the screen opens.
        /// </summary>
        protected override bool IsNeedReloadDynamicRes()
        {
            return true;
        }

        /// <summary>
        /// Returning true refreshes the dynamic data cache each time the screen opens.
        /// </summary>
        protected override bool IsNeedUpdateDynamicDataCache()
        {
            return true;
        }
    }
}
