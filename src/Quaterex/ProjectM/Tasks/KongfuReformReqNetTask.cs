/*
 * Sends a kongfu reform request for one instance id and finishes when the reform acknowledgement
 * arrives. The ack handler is subscribed after base registration and removed before base teardown.
 * StartNetWorking sends the request, and the handler stores the ack, sets isSuccess and calls
 * Stop.
 */
using System.Collections.Generic;
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.Protocol;

namespace Quaterex.ProjectM.Tasks
{
    class KongfuReformReqNetTask : NetworkTransactionTask
    {
        private ulong _kongfuInstanceId;
        private List<ulong> _costKongfuList = new List<ulong>();

        public KongfuReformReqNetTask(ulong kongfuInstanceId)
            : base(typeof(KongfuReformReqNetTask).Name, (int)AckErrorCode.OK)
        {
            _kongfuInstanceId = kongfuInstanceId;
        }

        protected override void RegisterNetworkEvent()
        {
            base.RegisterNetworkEvent();
            GameClient.instance.playerContext.EventOnKongfuReformAck += OnKongfuReformAck;
        }

        protected override void UnregisterNetworkEvent()
        {
            GameClient.instance.playerContext.EventOnKongfuReformAck -= OnKongfuReformAck;
            base.UnregisterNetworkEvent();
        }

        protected override void StartNetWorking()
        {
            base.StartNetWorking();
            GameClient.instance.playerContext.OnKongfuReform(_kongfuInstanceId);
        }

        private void OnKongfuReformAck(KongfuReformAck msg)
        {
            // Only an OK result counts as success; the ack is stored either way, so callers can
            // read its code from Msg.
            isSuccess = msg.Result == OK;
            Msg = msg;
            Stop();
        }

        public KongfuReformAck Msg { get; private set; }
    }
}
