/*
 * Asks the server for one mail's details. StartNetWorking sends MailInstanceId, which must be set
 * before Start. The ack handler keeps the reply in Msg and marks success when its Result is 0,
 * then stops the task. MailListUITask reads Msg.MailInfo from it afterwards.
 */
using System;

using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.LogicData;
using Quaterex.ProjectM.Protocol;

namespace Quaterex.ProjectM.Tasks
{
    class MailDetailInfoReqNetTask : NetworkTransactionTask
    {
        public MailDetailInfoReqNetTask()
            : base(typeof(MailDetailInfoReqNetTask).Name)
        {
        }

        protected override void RegisterNetworkEvent()
        {
            base.RegisterNetworkEvent();

            GameClient.instance.playerContext.EventOnMailDetailInfoAck += OnMailDetailInfoAck;
        }

        protected override void UnregisterNetworkEvent()
        {
            GameClient.instance.playerContext.EventOnMailDetailInfoAck -= OnMailDetailInfoAck;

            base.UnregisterNetworkEvent();
        }

        protected override void StartNetWorking()
        {
            base.StartNetWorking();

            GameClient.instance.playerContext.OnMailDetailInfoReq(MailInstanceId);
        }

        void OnMailDetailInfoAck(MailDetailInfoAck _msg)
        {
            Msg = _msg;

            // Reads Result through the Msg just stored. Any non-zero value is a failure.
            isSuccess = (Msg.Result == 0) ? true : false;

            Stop();
        }

        //req
        public UInt64 MailInstanceId
        {
            get;
            set;
        }

        //ack
        public MailDetailInfoAck Msg
        {
            get;
            private set;
        }
    }
}
