/*
 * Asks the server for the brief mail list. The task stops when the player context raises its
 * brief-info ack. The ack carries no arguments, so nothing is stored here.
 */
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.LogicData;
using Quaterex.ProjectM.Protocol;

namespace Quaterex.ProjectM.Tasks
{
    class MailBriefInfoListReqNetTask : NetworkTransactionTask
    {
        public MailBriefInfoListReqNetTask()
            : base(typeof(MailBriefInfoListReqNetTask).Name)
        { }

        protected override void RegisterNetworkEvent()
        {
            base.RegisterNetworkEvent();

            GameClient.instance.playerContext.EventOnMailBriefInfoAck += OnMailBriefInfoAck;
        }

        protected override void UnregisterNetworkEvent()
        {
            GameClient.instance.playerContext.EventOnMailBriefInfoAck -= OnMailBriefInfoAck;

            base.UnregisterNetworkEvent();
        }

        protected override void StartNetWorking()
        {
            base.StartNetWorking();

            GameClient.instance.playerContext.OnMailBriefListReq();
        }

        void OnMailBriefInfoAck()
        {
            // Because no result code comes with the event, its arrival alone marks the transaction
            // as successful.
            isSuccess = true;
            Stop();
        }
    }
}
