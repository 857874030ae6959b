/*
 * Runs one card enhance request as a network transaction. RegisterNetworkEvent subscribes to the
 * player context's enhance ack, and StartNetWorking sends the request for the stored card instance
 * id and continuous flag. The ack handler then records the outcome and stops the task.
 */
using System;

namespace Quaterex.ProjectM.Tasks
{
    /// <summary>
    /// 卡牌的增幅
    /// </summary>
    class CardEnhanceReqTask : NetworkTransactionTask
    {
        public Quaterex.ProjectM.Protocol.CardEnhanceAck Msg { get; private set; }
        private UInt64 _cardInstanceId;
        private bool _isContinuous = false;
        /// <summary>
        /// IsContinuous defaults to false, so callers that omit it send the request with the
        /// continuous flag off.
        /// </summary>
        public CardEnhanceReqTask(UInt64 cardInstanceId, bool IsContinuous = false) : base(typeof(CardEnhanceReqTask).Name)
        {
            _cardInstanceId = cardInstanceId;
            _isContinuous = IsContinuous;
        }

        protected override void RegisterNetworkEvent()
        {
            base.RegisterNetworkEvent();
            ProjectM.Core.GameClient.instance.playerContext.EventOnCardEnhanceAck += OnCardEnhanceAck;
        }
        protected override void UnregisterNetworkEvent()
        {
            ProjectM.Core.GameClient.instance.playerContext.EventOnCardEnhanceAck -= OnCardEnhanceAck;
            base.UnregisterNetworkEvent();
        }

        protected override void StartNetWorking()
        {
            base.StartNetWorking();
            ProjectM.Core.GameClient.instance.playerContext.OnCardEnhanceReq(_cardInstanceId, _isContinuous);
        }

        void OnCardEnhanceAck(Quaterex.ProjectM.Protocol.CardEnhanceAck msg)
        {
            // A Result of 0 counts as success and any other code as failure. The ack is kept in
            // Msg either way, so callers can read its result.
            this.isSuccess = (msg.Result == 0);
            this.Msg = msg;
            Stop();
        }
    }
}
