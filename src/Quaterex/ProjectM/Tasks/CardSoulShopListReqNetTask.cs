/*
 * Requests the card soul shop list and ends on the first ShopListAck, without keeping the reply.
 */
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.Protocol;
using System;

namespace Quaterex.ProjectM.Tasks
{
    /// <summary>
    /// Fetches the card soul shop list; any shop list reply counts as success.
    /// </summary>
    class CardSoulShopListReqNetTask : NetworkTransactionTask
    {
        public CardSoulShopListReqNetTask() : base(typeof(CardSoulShopListReqNetTask).Name, 0, 10f, false, null)
        {
        }

        protected override void RegisterNetworkEvent()
        {
            base.RegisterNetworkEvent();
            // EventOnShopListAck is shared by every shop list reply, and the handler never looks
            // at the message. Any such reply that arrives while this task is subscribed ends it as
            // a success.
            GameClient.instance.playerContext.EventOnShopListAck += new Action<ShopListAck>(this.OnShopListAck);
        }

        protected override void UnregisterNetworkEvent()
        {
            GameClient.instance.playerContext.EventOnShopListAck -= new Action<ShopListAck>(this.OnShopListAck);
            base.UnregisterNetworkEvent();
        }

        protected override void StartNetWorking()
        {
            base.StartNetWorking();
            GameClient.instance.playerContext.OnCardSoulShopListReq();
        }

        private void OnShopListAck(ShopListAck msg)
        {
            isSuccess = true;
            base.Stop();
        }
    }
}
