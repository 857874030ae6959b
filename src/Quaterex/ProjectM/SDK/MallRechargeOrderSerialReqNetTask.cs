/*
 * Requests a recharge order serial from the game server as a network task. Registering subscribes
 * to the player context's ack event, starting sends the request, and the ack stores the reply and
 * stops the task. Only the ack handler here sets isSuccess, so SDKManager's onStop handler treats
 * any stop without an ack as a failure.
 */
using Quaterex.ProjectM.Tasks;
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.Protocol;
using UnityEngine;

namespace Quaterex.ProjectM.SDK
{
    class MallRechargeOrderSerialReqNetTask : NetworkTransactionTask
    {
        public MallRechargeOrderSerialReqNetTask()
            : base(typeof(MallRechargeOrderSerialReqNetTask).Name, 0, 10f, false, null)
        {
       
        }

        protected override void RegisterNetworkEvent()
        {
            base.RegisterNetworkEvent();
            GameClient.instance.playerContext.EventOnMallRechargeOrderSerialAck += OnMallRechargeOrderSerialAck;
        }

        protected override void UnregisterNetworkEvent()
        {
            // Unsubscribes before the base teardown, in the reverse order of RegisterNetworkEvent,
            // so a later ack no longer reaches this task.
            GameClient.instance.playerContext.EventOnMallRechargeOrderSerialAck -= OnMallRechargeOrderSerialAck;
            base.UnregisterNetworkEvent();
        }

        protected override void StartNetWorking()
        {
            base.StartNetWorking();
            GameClient.instance.playerContext.OnMallRechargeOrderSerialReq();
        }



        void OnMallRechargeOrderSerialAck(MallRechargeOrderSerialAck msg)
        {
            isSuccess = true;
            Msg = msg;
            // Msg is assigned before Stop so that the onStop handler can read OrderSerial from it.
            Stop();
        }


        public MallRechargeOrderSerialAck Msg { get; private set; }
    }
}
