/*
 * Fetches the player's arena info and ends on the ArenaInfoAck, keeping it in Msg.
 */
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.Protocol;
using System;

namespace Quaterex.ProjectM.Tasks
{
    /// <summary>
    /// Fetches the player's arena rank and nearby players; any reply counts as success.
    /// </summary>
    class PVPArenaInfoReqNetTask : NetworkTransactionTask
    {
        public ArenaInfoAck Msg { get; private set; }

        public PVPArenaInfoReqNetTask() : base(typeof(PVPArenaInfoReqNetTask).Name, 0, 10f, false, null)
        {
        }

        protected override void RegisterNetworkEvent()
        {
            base.RegisterNetworkEvent();
            GameClient.instance.playerContext.EventOnArenaInfoAck += new Action<ArenaInfoAck>(this.OnArenaInfoAck);
        }

        protected override void UnregisterNetworkEvent()
        {
            GameClient.instance.playerContext.EventOnArenaInfoAck -= new Action<ArenaInfoAck>(this.OnArenaInfoAck);
            base.UnregisterNetworkEvent();
        }

        protected override void StartNetWorking()
        {
            base.StartNetWorking();
            // Sends the request only after base.StartNetWorking, and the handler is already
            // registered by then, so a fast reply is not missed.
            GameClient.instance.playerContext.OnArenaInfoReq();
        }

        private void OnArenaInfoAck(ArenaInfoAck msg)
        {
            // Any ArenaInfoAck counts as success; its contents are left for the caller to read
            // from Msg.
            isSuccess = true;
            Msg = msg;
            base.Stop();
        }
    }
}
