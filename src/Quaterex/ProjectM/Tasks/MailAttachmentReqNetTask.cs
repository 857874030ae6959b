/*
 * Asks the server for a mail's attachments. StartNetWorking sends the request for MailInstanceId,
 * so that id must be set before Start. When the reply arrives, the ack handler keeps it in Msg,
 * sets isSuccess from its Result and stops the task. The handler is subscribed after the base
 * registration and removed before the base unregistration.
 */
using System;

using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.LogicData;
using Quaterex.ProjectM.Protocol;

namespace Quaterex.ProjectM.Tasks
{
    class MailAttachmentReqNetTask : NetworkTransactionTask
    {
        public MailAttachmentReqNetTask()
            : base(typeof(MailAttachmentReqNetTask).Name)
        {
        }

        protected override void RegisterNetworkEvent()
        {
            base.RegisterNetworkEvent();

            GameClient.instance.playerContext.EventOnMailAttachmentAck += OnMailAttachmentInfoAck;
        }

        protected override void UnregisterNetworkEvent()
        {
            GameClient.instance.playerContext.EventOnMailAttachmentAck -= OnMailAttachmentInfoAck;

            base.UnregisterNetworkEvent();
        }

        protected override void StartNetWorking()
        {
            base.StartNetWorking();

            GameClient.instance.playerContext.OnMailAttachmentReq(MailInstanceId);
        }

        void OnMailAttachmentInfoAck(MailAttachmentAck _msg)
        {
            Msg = _msg;

            // Only Result 0 counts as success. Any other value is a failure, but Msg still holds
            // the reply.
            isSuccess = (_msg.Result == 0) ? true : false;

            Stop();
        }

        //req
        public UInt64 MailInstanceId
        {
            get;
            set;
        }

        //ack
        public MailAttachmentAck Msg
        {
            get;
            // Only the ack handler writes Msg, so it stays null until a reply arrives.
            private set;
        }
    }
}
