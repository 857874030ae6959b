/*
 * Asks the server to reborn one card by instance id and finishes on the CardRebornAck. The reply
 * is kept in Ack, and any nonzero Result marks the task failed.
 */
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.Protocol;
using System;

namespace Quaterex.ProjectM.Tasks
{
    /// <summary>
    /// Reborns one card; Ack keeps the server's reply with the items got.
    /// </summary>
    class CardRebornNetTask : NetworkTransactionTask
    {
        private ulong _cardInstanceId;
        public CardRebornAck Ack { get; private set; }

        public CardRebornNetTask(ulong cardInstanceId) : base(typeof(CardRebornNetTask).Name, 0, 10f, false, null)
        {
            _cardInstanceId = cardInstanceId;
        }

        protected override void RegisterNetworkEvent()
        {
            base.RegisterNetworkEvent();
            // Subscribes after the base setup and is removed before the base teardown, so the
            // handler's lifetime sits inside the base's. A fresh delegate still unsubscribes,
            // because delegates compare equal by target and method.
            GameClient.instance.playerContext.EventOnCardRebornAck += new Action<CardRebornAck>(this.OnCardRebornAck);
        }

        protected override void UnregisterNetworkEvent()
        {
            GameClient.instance.playerContext.EventOnCardRebornAck -= new Action<CardRebornAck>(this.OnCardRebornAck);
            base.UnregisterNetworkEvent();
        }

        protected override void StartNetWorking()
        {
            base.StartNetWorking();
            GameClient.instance.playerContext.OnCardRebornReq(_cardInstanceId);
        }

        private void OnCardRebornAck(CardRebornAck msg)
        {
            isSuccess = (msg.Result == 0);
            Ack = msg;
            base.Stop();
        }
    }
}
