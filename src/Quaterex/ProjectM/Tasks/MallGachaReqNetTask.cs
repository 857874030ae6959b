/*
 * Sends a mall gacha request and waits for its reply, relying on the shared network task for the
 * waiting UI, timeout and relogin handling. The two public fields must be set before the task
 * starts, because StartNetWorking builds the request from them. The ack handler stores the reply,
 * sets the result and stops the task.
 */
#region Usings

using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.Config;
using Quaterex.ProjectM.Protocol;

#endregion

namespace Quaterex.ProjectM.Tasks
{
    class MallGachaReqNetTask : NetworkTransactionTask
    {
        #region User Properties
        public GachaType gachaType;
        public bool isContinuousGacha;
        public MallGachaReturnInfo Msg { get; private set; }

        #endregion

        #region Constructors

        public MallGachaReqNetTask()
            : base(typeof(MallGachaReqNetTask).Name, 0)
        {
        }


        #endregion

        #region Private & Protected

        protected override void RegisterNetworkEvent()
        {
            base.RegisterNetworkEvent();
            GameClient.instance.playerContext.EventOnMallGachaReturnInfo += OnMallGachaReturnInfoAck;
        }

        protected override void UnregisterNetworkEvent()
        {
            GameClient.instance.playerContext.EventOnMallGachaReturnInfo -= OnMallGachaReturnInfoAck;
            base.UnregisterNetworkEvent();
        }

        protected override void StartNetWorking()
        {
            base.StartNetWorking();
            var req = new MallGachaReq();
            req.GachaType = (int)gachaType;
            req.IsContinuousGacha = isContinuousGacha;
            GameClient.instance.playerContext.OnMallGachaReq(req);
        }

        private void OnMallGachaReturnInfoAck(MallGachaReturnInfo msg)
        {
            Msg = msg;
            // The reply's isSuccess field uses 0 for success, so a value of 0 gives isSuccess true
            // and any other value, such as 1, gives false.
            isSuccess = (Msg.isSuccess == 0);
            Stop();
        }

        #endregion
    }
}
