/*
 * Runs one card overfly request as a network transaction. RegisterNetworkEvent subscribes to the
 * overfly ack, and StartNetWorking sends the request for the stored card instance id. The ack
 * handler stores the reply, sets success from its result code and stops the task.
 */
using System;

namespace Quaterex.ProjectM.Tasks
{
    /// <summary>
    /// 卡牌的飞升
    /// </summary>
    class CardOverflyReqTask : NetworkTransactionTask
    {
        public Quaterex.ProjectM.Protocol.CardOverFlyAck Msg { get; private set; }
        private UInt64 _cardInstanceId;
        public CardOverflyReqTask(UInt64 cardInstanceId) : base(typeof(CardOverflyReqTask).Name)
        {
            _cardInstanceId = cardInstanceId;
        }

        protected override void RegisterNetworkEvent()
        {
            base.RegisterNetworkEvent();
            ProjectM.Core.GameClient.instance.playerContext.EventOnCardOverFlyAck += OnCardOverFlyAck;
        }
        protected override void UnregisterNetworkEvent()
        {
            ProjectM.Core.GameClient.instance.playerContext.EventOnCardOverFlyAck -= OnCardOverFlyAck;
            base.UnregisterNetworkEvent();
        }

        protected override void StartNetWorking()
        {
            base.StartNetWorking();
            ProjectM.Core.GameClient.instance.playerContext.OnCardOverFlyReq(_cardInstanceId);
        }

        void OnCardOverFlyAck(Quaterex.ProjectM.Protocol.CardOverFlyAck msg)
        {
            // Only a Result of 0 is success; any other code marks failure, and Msg still holds the
            // ack.
            this.isSuccess = (msg.Result == 0);
            Msg = msg;
            Stop();
        }
    }
}
