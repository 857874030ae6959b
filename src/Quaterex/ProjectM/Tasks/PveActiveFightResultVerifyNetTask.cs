/*
 * Wraps two server checks of a finished PVE fight as network transaction tasks: one for the
 * active-fight mode and one for the Juxianzhuang mode. Each task keeps the ids and simulation
 * context given to its constructor. It subscribes to its ack event on the shared player context
 * when network events are registered, and sends the request in StartNetWorking. When the ack
 * arrives it stores the message in Ack, sets isSuccess and stops itself, and callers then read
 * Ack.
 */
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.Protocol;
using Quaterex.ProjectM.ClientLogicData;
using Quaterex.ProjectM.BattleSimulater;
using Quaterex.ProjectM.Config;

namespace Quaterex.ProjectM.Tasks
{
    class PveActiveFightResultVerifyNetTask : NetworkTransactionTask
    {
        private int _instanceId;
        private int _levelId;
        private PveBattleSimCtx _simCtx;

        public PveActiveFightResultVerifyNetTask(int instanceId, int levelId, PveBattleSimCtx simCtx)
            :base(typeof(PveActiveFightResultVerifyNetTask).Name)
        {
            _instanceId = instanceId;
            _levelId = levelId;
            _simCtx = simCtx;
        }

        /// <summary>
        /// The handler is added after the base registration and removed before the base
        /// unregistration in UnregisterNetworkEvent, so the two overrides mirror each other.
        /// Without the removal, the player context would keep a reference to this task and keep
        /// calling it on later acks.
        /// </summary>
        protected override void RegisterNetworkEvent()
        {
            base.RegisterNetworkEvent();
            GameClient.instance.playerContext.EventOnPVEActiveFightResultVerifyAck += OnPVEActiveFightResultVerifyAck;
        }

        protected override void UnregisterNetworkEvent()
        {
            GameClient.instance.playerContext.EventOnPVEActiveFightResultVerifyAck -= OnPVEActiveFightResultVerifyAck;
            base.UnregisterNetworkEvent();
        }

        protected override void StartNetWorking()
        {
            base.StartNetWorking();
            GameClient.instance.playerContext.OnPveActiveFightResultVerify(_instanceId, _levelId, _simCtx);
        }

        public PVEActiveFightResultVerifyAck Ack
        {
            get;
            private set;
        }
        /// <summary>
        /// Any ack counts as success here. The message's result is not inspected, so callers must
        /// check the fields of Ack themselves.
        /// </summary>
        void OnPVEActiveFightResultVerifyAck(PVEActiveFightResultVerifyAck msg)
        {
            isSuccess = true;
            Ack = msg;
            Stop();
        }
    }

    class JuxianzhuangFightResultVerifyReqNetTask : NetworkTransactionTask
    {
        private int _instanceId;
        private int _levelId;
        private PveBattleSimCtx _simCtx;
        /// <summary>
        /// Passed unchanged into the request; this task makes no other use of it.
        /// </summary>
        private bool _isDefaultInstance;

        public JuxianzhuangFightResultVerifyReqNetTask(int instanceId, int levelId, PveBattleSimCtx simCtx ,bool isDefaultInstance)
            : base(typeof(JuxianzhuangFightResultVerifyReqNetTask).Name)
        {
            _instanceId = instanceId;
            _levelId = levelId;
            _simCtx = simCtx;
            _isDefaultInstance = isDefaultInstance;
        }

        protected override void RegisterNetworkEvent()
        {
            base.RegisterNetworkEvent();
            GameClient.instance.playerContext.EventOnJuxianzhuangFightResultVerifyAck += OnJuxianzhuangFightResultVerifyAck;
        }

        protected override void UnregisterNetworkEvent()
        {
            GameClient.instance.playerContext.EventOnJuxianzhuangFightResultVerifyAck -= OnJuxianzhuangFightResultVerifyAck;
            base.UnregisterNetworkEvent();
        }

        protected override void StartNetWorking()
        {
            base.StartNetWorking();
            GameClient.instance.playerContext.OnJuxianzhuangFightResultVerifyReq(_instanceId,_levelId,_simCtx,_isDefaultInstance);
        }

        public JuxianzhuangFightResultVerifyAck Ack
        {
            get;
            private set;
        }
        void OnJuxianzhuangFightResultVerifyAck(JuxianzhuangFightResultVerifyAck msg)
        {
            isSuccess = true;
            Ack = msg;
            Stop();
        }
    }
}
