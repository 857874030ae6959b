/*
 * Runs one card evolution request as a network transaction. RegisterNetworkEvent subscribes to the
 * evolution ack, and StartNetWorking sends the request for the stored card instance id. The ack
 * handler stores the reply, sets success from its result code and stops the task.
 */
using System;

namespace Quaterex.ProjectM.Tasks
{
    /// <summary>
    /// 卡牌的进化
    /// </summary>
    class CardEvolutionReqTask : NetworkTransactionTask
    {
        public Quaterex.ProjectM.Protocol.CardEvolutionAck Msg { get; private set; }
        private UInt64 _cardInstanceId;
        public CardEvolutionReqTask(UInt64 cardInstanceId) : base(typeof(CardEvolutionReqTask).Name)
        {
            _cardInstanceId = cardInstanceId;
        }

        protected override void RegisterNetworkEvent()
        {
            base.RegisterNetworkEvent();
            ProjectM.Core.GameClient.instance.playerContext.EventOnCardEvolutionAck += OnCardEvolutionAck;
        }
        protected override void UnregisterNetworkEvent()
        {
            // The handler is removed before the base cleanup, the reverse of the order used when
            // registering.
            ProjectM.Core.GameClient.instance.playerContext.EventOnCardEvolutionAck -= OnCardEvolutionAck;
            base.UnregisterNetworkEvent();
        }

        protected override void StartNetWorking()
        {
            base.StartNetWorking();
            ProjectM.Core.GameClient.instance.playerContext.OnCardEvolutionReq(_cardInstanceId);
        }

        void OnCardEvolutionAck(Quaterex.ProjectM.Protocol.CardEvolutionAck msg)
        {
            // Only a Result of 0 is success; the ack is stored in Msg whatever its result.
            this.isSuccess = (msg.Result == 0);
            Msg = msg;
            Stop();
        }
    }
}
