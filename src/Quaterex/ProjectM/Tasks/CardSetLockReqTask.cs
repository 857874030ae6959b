/*
 * Sends a lock or unlock request for one card instance as a network transaction. It subscribes to
 * the set-lock ack before sending, then stores the ack and stops when the reply arrives.
 */
using System;

namespace Quaterex.ProjectM.Tasks
{
    /// <summary>
    /// 卡牌的锁定
    /// </summary>
    class CardSetLockReqTask : NetworkTransactionTask
    {
        public Quaterex.ProjectM.Protocol.CardSetLockAck Msg { get; private set; }
        private UInt64 _cardInstanceId;
        /// <summary>
        /// True asks the server to lock the card and false to unlock it; the value is passed
        /// unchanged to OnCardSetLock.
        /// </summary>
        private bool _isLock;
        public CardSetLockReqTask(UInt64 cardInstanceId, bool isLock) : base(typeof(CardSetLockReqTask).Name)
        {
            _cardInstanceId = cardInstanceId;
            _isLock = isLock;
        }

        protected override void RegisterNetworkEvent()
        {
            base.RegisterNetworkEvent();
            ProjectM.Core.GameClient.instance.playerContext.EventOnCardSetLockAck += OnCardSetLockAck;
        }
        protected override void UnregisterNetworkEvent()
        {
            ProjectM.Core.GameClient.instance.playerContext.EventOnCardSetLockAck -= OnCardSetLockAck;
            base.UnregisterNetworkEvent();
        }

        protected override void StartNetWorking()
        {
            base.StartNetWorking();
            ProjectM.Core.GameClient.instance.playerContext.OnCardSetLock(_cardInstanceId, _isLock);
        }

        void OnCardSetLockAck(Quaterex.ProjectM.Protocol.CardSetLockAck msg)
        {
            // Success is set on any ack that arrives, because no result code is read from the
            // message here.
            this.isSuccess = true;
            Msg = msg;
            Stop();
        }
    }
}
