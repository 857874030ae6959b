/*
 * Fetches the Juxianzhuang event's state and ends on the JuxianzhuangActiveInfoAck, keeping it in
 * Msg.
 */
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.Protocol;
using System;

namespace Quaterex.ProjectM.Tasks
{
    /// <summary>
    /// Fetches the Juxianzhuang event's state; any reply counts as success.
    /// </summary>
    class JuxianzhuangActiveInfoReqNetTask : NetworkTransactionTask
    {
        public JuxianzhuangActiveInfoAck Msg { get; private set; }

        public JuxianzhuangActiveInfoReqNetTask() : base(typeof(JuxianzhuangActiveInfoReqNetTask).Name, 0, 10f, false, null)
        {
        }

        protected override void RegisterNetworkEvent()
        {
            base.RegisterNetworkEvent();
            // The event is spelled EventOnJuXianZhuangActiveInfoAck, and the same name is used
            // when the handler is removed in UnregisterNetworkEvent.
            GameClient.instance.playerContext.EventOnJuXianZhuangActiveInfoAck += new Action<JuxianzhuangActiveInfoAck>(this.OnJuxianzhuangActiveInfoAck);
        }

        protected override void UnregisterNetworkEvent()
        {
            GameClient.instance.playerContext.EventOnJuXianZhuangActiveInfoAck -= new Action<JuxianzhuangActiveInfoAck>(this.OnJuxianzhuangActiveInfoAck);
            base.UnregisterNetworkEvent();
        }

        protected override void StartNetWorking()
        {
            base.StartNetWorking();
            GameClient.instance.playerContext.OnJuxianzhuangActiveInfoReq();
        }

        private void OnJuxianzhuangActiveInfoAck(JuxianzhuangActiveInfoAck msg)
        {
            // Arrival alone marks success; the contents of msg are not checked before Stop.
            isSuccess = true;
            Msg = msg;
            base.Stop();
        }
    }
}
