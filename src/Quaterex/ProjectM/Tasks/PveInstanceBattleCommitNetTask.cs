/*
 * Reports a completed PVE instance level to the server as a network transaction task and waits for
 * the common fight-result verification ack. The instance id, difficulty, level info and battle
 * simulation context are captured at construction and handed to the player context when networking
 * starts. The ack handler stores the reply in Ack, marks the task successful and stops it.
 */
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.Protocol;
using Quaterex.ProjectM.ClientLogicData;
using Quaterex.ProjectM.BattleSimulater;
using Quaterex.ProjectM.Config;

namespace Quaterex.ProjectM.Tasks
{
    class PveInstanceBattleCommitNetTask : NetworkTransactionTask
    {
        private int _instanceId;
        private InstanceDifficultType _difficultType;
        private ClientPveLevelInfo _levelInfo;
        private PveBattleSimCtx _simCtx;

        public PveInstanceBattleCommitNetTask(int instanceId, InstanceDifficultType difficultType, ClientPveLevelInfo levelInfo, PveBattleSimCtx simCtx)
            :base(typeof(PveInstanceBattleCommitNetTask).Name)
        {
            _instanceId = instanceId;
            _difficultType = difficultType;
            _levelInfo = levelInfo;
            _simCtx = simCtx;
        }

        protected override void RegisterNetworkEvent()
        {
            base.RegisterNetworkEvent();
            GameClient.instance.playerContext.EventOnPVECommonFightResultVerifyAck += OnPVECommonFightResultVerifyAck;
        }

        protected override void UnregisterNetworkEvent()
        {
            GameClient.instance.playerContext.EventOnPVECommonFightResultVerifyAck -= OnPVECommonFightResultVerifyAck;
            base.UnregisterNetworkEvent();
        }

        protected override void StartNetWorking()
        {
            base.StartNetWorking();
            GameClient.instance.playerContext.OnPveInstanceLevelComplete(_instanceId, _difficultType, _levelInfo, _simCtx);
        }

        public PVECommonFightResultVerifyAck Ack
        {
            get;
            private set;
        }
        /// <summary>
        /// isSuccess is set for every ack received, whatever the reply contains.
        /// </summary>
        void OnPVECommonFightResultVerifyAck(PVECommonFightResultVerifyAck msg)
        {
            isSuccess = true;
            Ack = msg;
            Stop();
        }
    }
}
