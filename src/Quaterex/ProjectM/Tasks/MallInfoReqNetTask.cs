/*
 * Requests the mall info with no parameters and waits for the reply, relying on the shared network
 * task for the waiting UI, timeout and relogin handling.
 */
#region Usings

using Quaterex.ProjectM.Core;

#endregion

namespace Quaterex.ProjectM.Tasks
{
    internal class MallInfoReqNetTask : NetworkTransactionTask
    {
        #region User Properties
        public MallInfo Msg { get; private set; }

        #endregion

        #region Constructors

        public MallInfoReqNetTask()
            : base(typeof(MallInfoReqNetTask).Name, 0)
        {
        }


        #endregion

        #region Private & Protected

        protected override void RegisterNetworkEvent()
        {
            base.RegisterNetworkEvent();
            GameClient.instance.playerContext.EventOnMallInfoAck += OnMallInfoAck;
        }

        protected override void UnregisterNetworkEvent()
        {
            GameClient.instance.playerContext.EventOnMallInfoAck -= OnMallInfoAck;
            base.UnregisterNetworkEvent();
        }

        protected override void StartNetWorking()
        {
            base.StartNetWorking();
            GameClient.instance.playerContext.OnMallInfoReq(); 
        }

        private void OnMallInfoAck(MallInfo msg)
        {
            Msg = msg;
            // Any reply counts as success, because the message is not checked for an error code
            // before Stop.
            isSuccess = true;
            Stop();
        }

        #endregion
    }
}
