/*
 * Asks for the full replay of one PVP record, identified by its 64-bit instance id, and completes
 * on the player context's replay acknowledgement. The handler is subscribed and unsubscribed
 * around the request, and the received record is exposed through Msg once the task stops.
 */
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.Protocol;

namespace Quaterex.ProjectM.Tasks
{
    class PVPRecordReplayReqNetTask : NetworkTransactionTask
    {
        private ulong _instanceId;

        public PVPRecordReplayReqNetTask(ulong instanceId)
            : base(typeof(ArenaPVPFightNetTask).Name)
        {
            _instanceId = instanceId;
        }

        protected override void RegisterNetworkEvent()
        {
            base.RegisterNetworkEvent();
            GameClient.instance.playerContext.EventOnPVPRecordReplayAck += OnPVPRecordReplayAck;
        }

        protected override void UnregisterNetworkEvent()
        {
            GameClient.instance.playerContext.EventOnPVPRecordReplayAck -= OnPVPRecordReplayAck;
            base.UnregisterNetworkEvent();
        }

        protected override void StartNetWorking()
        {
            base.StartNetWorking();
            GameClient.instance.playerContext.OnPVPRecordReplayReq(_instanceId);
        }

        private void OnPVPRecordReplayAck(PVPRecordReplayAck msg)
        {
            // Every reply that reaches this handler sets isSuccess; no result code is checked.
            isSuccess = true;
            Msg = msg;
            Stop();
        }

        public PVPRecordReplayAck Msg { get; private set; }
    }
}
