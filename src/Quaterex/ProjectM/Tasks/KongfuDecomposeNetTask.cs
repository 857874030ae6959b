/*
 * Sends one kongfu decompose request for a list of instance ids and ends on the
 * KongfuDecomposeAck, which is kept in Ack.
 */
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.Protocol;
using System;
using System.Collections.Generic;

namespace Quaterex.ProjectM.Tasks
{
    /// <summary>
    /// Decomposes the given kongfu in one request; Ack keeps the server's reply with the items got.
    /// </summary>
    class KongfuDecomposeNetTask : NetworkTransactionTask
    {
        private List<ulong> _kongfuInstanceIdList;
        public KongfuDecomposeAck Ack { get; private set; }

        public KongfuDecomposeNetTask(List<ulong> kongfuInstanceIdList) : base(typeof(KongfuDecomposeNetTask).Name, 0, 10f, false, null)
        {
            // Keeps the caller's list by reference, so whatever it holds when StartNetWorking runs
            // is what is sent.
            _kongfuInstanceIdList = kongfuInstanceIdList;
        }

        protected override void RegisterNetworkEvent()
        {
            base.RegisterNetworkEvent();
            GameClient.instance.playerContext.EventOnKongfuDecomposeAck += new Action<KongfuDecomposeAck>(this.OnKongfuDecomposeAck);
        }

        protected override void UnregisterNetworkEvent()
        {
            GameClient.instance.playerContext.EventOnKongfuDecomposeAck -= new Action<KongfuDecomposeAck>(this.OnKongfuDecomposeAck);
            base.UnregisterNetworkEvent();
        }

        protected override void StartNetWorking()
        {
            base.StartNetWorking();
            GameClient.instance.playerContext.OnKongfuDecompose(_kongfuInstanceIdList);
        }

        private void OnKongfuDecomposeAck(KongfuDecomposeAck msg)
        {
            // Only Result 0 is success. Ack is stored on failure too and set before Stop, so code
            // reacting to the stop sees the server's code.
            isSuccess = (msg.Result == 0);
            Ack = msg;
            base.Stop();
        }
    }
}
