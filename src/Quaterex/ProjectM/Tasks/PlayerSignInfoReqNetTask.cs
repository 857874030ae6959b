/*
 * Asks the server for the player's sign-in state and finishes on the acknowledgement. The ack
 * handler is attached and detached around the base class's own hooks, the request goes out through
 * the player context, and the handler marks success and stops the task whatever the reply holds.
 */
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.Protocol;
using System;

namespace Quaterex.ProjectM.Tasks
{
    /// <summary>
    /// Fetches the sign-in state; any reply counts as success.
    /// </summary>
    class PlayerSignInfoReqNetTask : NetworkTransactionTask
    {
        public PlayerSignInfoReqNetTask() : base(typeof(PlayerSignInfoReqNetTask).Name, 0, 10f, false, null)
        {
        }

        protected override void RegisterNetworkEvent()
        {
            base.RegisterNetworkEvent();
            GameClient.instance.playerContext.EventOnSignInInfoAck += new Action<PlayerSignInfoAck>(this.OnPlayerSignInfoAck);
        }

        protected override void UnregisterNetworkEvent()
        {
            // A new delegate built from the same instance method compares equal to the one added,
            // so this removes the earlier subscription.
            GameClient.instance.playerContext.EventOnSignInInfoAck -= new Action<PlayerSignInfoAck>(this.OnPlayerSignInfoAck);
            base.UnregisterNetworkEvent();
        }

        protected override void StartNetWorking()
        {
            base.StartNetWorking();
            GameClient.instance.playerContext.OnSignInReq();
        }

        private void OnPlayerSignInfoAck(PlayerSignInfoAck msg)
        {
            isSuccess = true;
            base.Stop();
        }
    }
}
