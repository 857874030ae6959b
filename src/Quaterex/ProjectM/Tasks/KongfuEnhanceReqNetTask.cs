/*
 * Sends a kongfu enhance request with a target instance id and the ids to consume, then finishes
 * when the matching acknowledgement arrives. The ack handler is subscribed after base registration
 * and removed before base teardown. StartNetWorking sends the request, and the handler stores the
 * ack, sets isSuccess and calls Stop.
 */
using System.Collections.Generic;
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.Protocol;

namespace Quaterex.ProjectM.Tasks
{
    class KongfuEnhanceReqNetTask : NetworkTransactionTask
    {
        private ulong _kongfuInstanceId;
        private List<ulong> _costKongfuList = new List<ulong>();

        public KongfuEnhanceReqNetTask(ulong kongfuInstanceId, List<ulong> costKongfus)
            : base(typeof(KongfuEnhanceReqNetTask).Name, (int)AckErrorCode.OK)
        {
            _kongfuInstanceId = kongfuInstanceId;
            // Copies the ids into the task's own list, so later changes to the caller's list do
            // not alter the request; a null list throws here.
            _costKongfuList.AddRange(costKongfus);
        }

        protected override void RegisterNetworkEvent()
        {
            base.RegisterNetworkEvent();
            GameClient.instance.playerContext.EventOnKongfuEnhanceAck += OnKongfuEnhanceAck;
        }

        protected override void UnregisterNetworkEvent()
        {
            GameClient.instance.playerContext.EventOnKongfuEnhanceAck -= OnKongfuEnhanceAck;
            base.UnregisterNetworkEvent();
        }

        protected override void StartNetWorking()
        {
            base.StartNetWorking();
            GameClient.instance.playerContext.OnKongfuEnhance(_kongfuInstanceId, _costKongfuList);
        }

        private void OnKongfuEnhanceAck(KongfuEnhanceAck msg)
        {
            // Result codes OK and -4 both count as success; any other code leaves isSuccess false,
            // though Msg still holds the ack.
            isSuccess = msg.Result == OK || msg.Result == -4;
            Msg = msg;
            Stop();
        }

        public KongfuEnhanceAck Msg { get; private set; }
    }
}
