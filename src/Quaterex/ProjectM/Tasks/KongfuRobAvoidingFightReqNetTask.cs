/*
 * Sends a parameterless request to avoid a kongfu rob fight and completes when the matching
 * acknowledgement arrives. It subscribes the ack handler after base registration, removes it
 * before base teardown, sends from StartNetWorking, and ends in the handler.
 */
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.Protocol;

namespace Quaterex.ProjectM.Tasks
{
    class KongfuRobAvoidingFightReqNetTask : NetworkTransactionTask
    {
        public KongfuRobAvoidingFightReqNetTask() : base(typeof(KongfuRobAvoidingFightReqNetTask).Name, (int)AckErrorCode.OK)
        {
        }

        protected override void RegisterNetworkEvent()
        {
            base.RegisterNetworkEvent();
            GameClient.instance.playerContext.EventOnKongfuRobAvoidingFightAck += OnKongfuRobAvoidingFightAck;
        }

        protected override void UnregisterNetworkEvent()
        {
            GameClient.instance.playerContext.EventOnKongfuRobAvoidingFightAck -= OnKongfuRobAvoidingFightAck;
            base.UnregisterNetworkEvent();
        }

        protected override void StartNetWorking()
        {
            base.StartNetWorking();
            GameClient.instance.playerContext.OnKongfuRobAvoidingFightReq();
        }

        private void OnKongfuRobAvoidingFightAck(KongfuRobAvoidingFightAck msg)
        {
            UnityEngine.Debug.Log("KongfuRobAvoidingFightReqNetTask KongfuRobAvoidingFightAck");
            // Only OK is success; Msg keeps the ack regardless, and Stop is called in every case,
            // so onStop listeners such as the message box always run.
            isSuccess = msg.Result == OK;
            Msg = msg;
            Stop();
        }

        public KongfuRobAvoidingFightAck Msg { get; private set; }
    }
}
