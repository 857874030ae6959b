/*
 * Sends a list of card instance ids to be sold, then keeps the server's CardSellAck reply for the
 * caller once the task stops.
 */
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.Protocol;
using System;
using System.Collections.Generic;
using UnityEngine;


namespace Quaterex.ProjectM.Tasks
{
    class CardSellNetTask : NetworkTransactionTask
    {
        private List<ulong> _cardInstanceIdList;
        /// <summary>
        /// Set only in OnCardSellAck, so read it after the task has finished with isSuccess true.
        /// </summary>
        public CardSellAck Msg { get; private set; }
        public CardSellNetTask(List<ulong> cardInstanceIdList) : base(typeof(CardSellNetTask).Name, 0, 10f, false, null)
        {
            // Only the list reference is stored, so changes the caller makes before
            // StartNetWorking runs reach the request.
            this._cardInstanceIdList = cardInstanceIdList;
        }

        protected override void RegisterNetworkEvent()
        {
            base.RegisterNetworkEvent();
            GameClient.instance.playerContext.EventOnCardSellAck += new Action<CardSellAck>(this.OnCardSellAck);
        }

        protected override void UnregisterNetworkEvent()
        {
            GameClient.instance.playerContext.EventOnCardSellAck -= new Action<CardSellAck>(this.OnCardSellAck);
            base.UnregisterNetworkEvent();
        }

        protected override void StartNetWorking()
        {
            base.StartNetWorking();
            GameClient.instance.playerContext.OnCardSell(this._cardInstanceIdList);
        }

        private void OnCardSellAck(CardSellAck msg)
        {
            base.isSuccess = true;
            // Msg is stored before Stop, so it is already set when the task stops.
            Msg = msg;
            base.Stop();
        }
    }
}
