/*
 * Sends one sweep request for an instance and level through the player context and waits for the
 * matching acknowledgement. The overridden hooks subscribe the acknowledgement handler, issue the
 * request with the three values captured at construction, and detach the handler again. A reply
 * marks success when its Result is zero, keeps the message in Msg and stops the task.
 */
namespace Quaterex.ProjectM.Tasks
{
    using Quaterex.ProjectM.Core;
    using Quaterex.ProjectM.LogicData;
    using Quaterex.ProjectM.Protocol;
    using System;

    internal class JuxianzhuangSweepReqNetTask : NetworkTransactionTask
    {
        private int _instanceId;
        private int _levelId;
        private bool _isDefaultActive;

        public JuxianzhuangSweepReqNetTask(int instanceId, int levelId, bool isDefaultActive) : base(typeof(JuxianzhuangSweepReqNetTask).Name, 0, 10f, false, null)
        {
            this._instanceId = instanceId;
            this._levelId = levelId;
            this._isDefaultActive = isDefaultActive;
        }

        private void OnJuxianzhuangSweepAck(JuxianzhuangSweepAck msg)
        {
            this.isSuccess = msg.Result == 0;
            this.Msg = msg;
            base.Stop();
        }

        protected override void RegisterNetworkEvent()
        {
            base.RegisterNetworkEvent();
            GameClient.instance.playerContext.EventOnJuxianzhuangSweepAck += new Action<JuxianzhuangSweepAck>(this.OnJuxianzhuangSweepAck);
        }

        protected override void StartNetWorking()
        {
            base.StartNetWorking();
            GameClient.instance.playerContext.OnJuxianzhuangSweepReq(this._instanceId, this._levelId, this._isDefaultActive);
        }

        protected override void UnregisterNetworkEvent()
        {
            // A new delegate still removes the earlier subscription, because delegates compare
            // equal when their target and method match.
            GameClient.instance.playerContext.EventOnJuxianzhuangSweepAck -= new Action<JuxianzhuangSweepAck>(this.OnJuxianzhuangSweepAck);
            base.UnregisterNetworkEvent();
        }

        public JuxianzhuangSweepAck Msg { get; private set; }
    }
}
