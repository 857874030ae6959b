/*
 * Fetches the gallery info and ends on the GalleryInfoAck, keeping it in Msg.
 */
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.Protocol;
using System;

namespace Quaterex.ProjectM.Tasks
{
    /// <summary>
    /// Fetches the gallery (collected cards, kongfu, equipment); any reply counts as success.
    /// </summary>
    class GalleryInfoReqNetTask : NetworkTransactionTask
    {
        public GalleryInfoAck Msg { get; private set; }

        public GalleryInfoReqNetTask() : base(typeof(GalleryInfoReqNetTask).Name, 0, 10f, false, null)
        {
        }

        protected override void RegisterNetworkEvent()
        {
            base.RegisterNetworkEvent();
            // Attached after the base registration and detached before the base unregistration,
            // mirroring the order in UnregisterNetworkEvent.
            GameClient.instance.playerContext.EventOnGalleryInfoAck += new Action<GalleryInfoAck>(this.OnGalleryInfoAck);
        }

        protected override void UnregisterNetworkEvent()
        {
            GameClient.instance.playerContext.EventOnGalleryInfoAck -= new Action<GalleryInfoAck>(this.OnGalleryInfoAck);
            base.UnregisterNetworkEvent();
        }

        protected override void StartNetWorking()
        {
            base.StartNetWorking();
            GameClient.instance.playerContext.OnGalleryInfoReq();
        }

        private void OnGalleryInfoAck(GalleryInfoAck msg)
        {
            // Success is set without looking inside the reply. A caller that needs more than the
            // fact of arrival must read Msg.
            isSuccess = true;
            Msg = msg;
            base.Stop();
        }
    }
}
