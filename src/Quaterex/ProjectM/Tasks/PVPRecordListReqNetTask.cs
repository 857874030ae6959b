/*
 * Requests the PVP record list for one fight type and completes on the player context's list
 * acknowledgement. The handler is attached in RegisterNetworkEvent and removed in
 * UnregisterNetworkEvent, StartNetWorking sends the request, and the reply is kept in Msg before
 * the task stops.
 */
using Quaterex.ProjectM.Config;
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.Protocol;

namespace Quaterex.ProjectM.Tasks
{
    class PVPRecordListReqNetTask : NetworkTransactionTask
    {
        private PVPFightType _fightType;

        public PVPRecordListReqNetTask(PVPFightType fightType)
            : base(typeof(ArenaPVPFightNetTask).Name)
        {
            _fightType = fightType;
        }

        protected override void RegisterNetworkEvent()
        {
            base.RegisterNetworkEvent();
            GameClient.instance.playerContext.EventOnPVPRecordListAck += OnPVPRecordListAck;
        }

        protected override void UnregisterNetworkEvent()
        {
            GameClient.instance.playerContext.EventOnPVPRecordListAck -= OnPVPRecordListAck;
            base.UnregisterNetworkEvent();
        }

        protected override void StartNetWorking()
        {
            base.StartNetWorking();
            GameClient.instance.playerContext.OnPVPRecordListReq(_fightType);
        }

        private void OnPVPRecordListAck(PVPRecordListAck msg)
        {
            Msg = msg;
            // Any reply that arrives is treated as success; no result code in the message is
            // checked here.
            isSuccess = true;
            Stop();
        }

        public PVPRecordListAck Msg { get; private set; }
    }
}
