/*
 * Asks the server to combine card fragments for the given card id, then waits for the player
 * context's combine acknowledgement and ends the task.
 */
using Quaterex.ProjectM.Core;
using System;
using UnityEngine;


namespace Quaterex.ProjectM.Tasks
{
    class CardFragmentCombineNetTask : NetworkTransactionTask
    {
        private int _cardId;
        public CardFragmentCombineNetTask(int cardId) : base(typeof(CardFragmentCombineNetTask).Name, 0, 10f, false, null)
        {
            this._cardId = cardId;
        }

        protected override void RegisterNetworkEvent()
        {
            base.RegisterNetworkEvent();
            GameClient.instance.playerContext.EventOnCardFragmentCombineAck += new Action(this.OnCardFragmentCombineAck);
        }

        protected override void UnregisterNetworkEvent()
        {
            // A new delegate removes the earlier subscription, since both wrap the same method on
            // this instance.
            GameClient.instance.playerContext.EventOnCardFragmentCombineAck -= new Action(this.OnCardFragmentCombineAck);
            base.UnregisterNetworkEvent();
        }

        protected override void StartNetWorking()
        {
            base.StartNetWorking();
            GameClient.instance.playerContext.OnCardFragmentCombine(this._cardId);
        }

        private void OnCardFragmentCombineAck()
        {
            // The acknowledgement carries no result code, so its arrival alone marks success
            // before Stop ends the task.
            base.isSuccess = true;
            base.Stop();
        }
    }
}
