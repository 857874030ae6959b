/*
 * Sends one card decompose request for a list of card instance ids and ends when the
 * CardSacrificeAck arrives, keeping it in Ack. The base task drives the hooks in order: subscribe,
 * send, then the handler records the outcome and stops.
 */
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.Protocol;
using System;
using System.Collections.Generic;

namespace Quaterex.ProjectM.Tasks
{
    /// <summary>
    /// Decomposes the given cards in one request; Ack keeps the server's reply with the items got.
    /// </summary>
    class CardDecomposeNetTask : NetworkTransactionTask
    {
        private List<ulong> _cardInstanceIdList;
        public CardSacrificeAck Ack { get; private set; }

        public CardDecomposeNetTask(List<ulong> cardInstanceIdList) : base(typeof(CardDecomposeNetTask).Name, 0, 10f, false, null)
        {
            // Keeps the caller's list itself, not a copy, so changes made to it before
            // StartNetWorking runs go into the request.
            _cardInstanceIdList = cardInstanceIdList;
        }

        protected override void RegisterNetworkEvent()
        {
            base.RegisterNetworkEvent();
            GameClient.instance.playerContext.EventOnCardDecomposeAck += new Action<CardSacrificeAck>(this.OnCardSacrificeAck);
        }

        protected override void UnregisterNetworkEvent()
        {
            GameClient.instance.playerContext.EventOnCardDecomposeAck -= new Action<CardSacrificeAck>(this.OnCardSacrificeAck);
            base.UnregisterNetworkEvent();
        }

        protected override void StartNetWorking()
        {
            base.StartNetWorking();
            GameClient.instance.playerContext.OnCardDecomposeReq(_cardInstanceIdList);
        }

        private void OnCardSacrificeAck(CardSacrificeAck msg)
        {
            // Result 0 counts as success, and any other code fails the task. Ack is set either
            // way, before Stop, so code run on stopping can read both.
            isSuccess = (msg.Result == 0);
            Ack = msg;
            base.Stop();
        }
    }
}
