/*
 * Sends one sweep request for an instance, difficulty and level with a repeat count, and completes
 * when the player context raises the sweep acknowledgement. The constructor turns the difficulty
 * enum and the count into unsigned values for the request. The ack handler is attached in
 * RegisterNetworkEvent and removed in UnregisterNetworkEvent, and on a reply it records the
 * outcome and the message before stopping the task.
 */
using Quaterex.ProjectM.Config;
using Quaterex.ProjectM.Core;
using UnityEngine;
using Quaterex.ProjectM.Protocol;

namespace Quaterex.ProjectM.Tasks
{
    /// <summary>
    /// 副本扫荡协议
    /// </summary>
    class InstanceSweepReqNetTask : NetworkTransactionTask
    {
        /// <summary>
        /// 实例Id
        /// </summary>
        private int _instanceId;
        /// <summary>
        /// 难度类型
        /// </summary>
        private uint _difficulty;
        /// <summary>
        /// 关卡Id
        /// </summary>
        private int _levelId;
        /// <summary>
        /// 扫荡次数
        /// </summary>
        private uint sweepNum;


        public InstanceSweepReqNetTask(int instanceId, InstanceDifficultType difficulty, int levelId, int num)
            : base(typeof(InstanceSweepReqNetTask).Name)
        {
            _instanceId = instanceId;
            _difficulty = (uint)difficulty;
            _levelId = levelId;
            sweepNum = (uint)num;
        }

        protected override void RegisterNetworkEvent()
        {
            base.RegisterNetworkEvent();
            GameClient.instance.playerContext.EventOnInstanceSweepAck += OnInstanceSweepAck;
        }

        protected override void UnregisterNetworkEvent()
        {
            // Removing the handler added in RegisterNetworkEvent keeps later sweep replies from
            // reaching this task after it unregisters.
            GameClient.instance.playerContext.EventOnInstanceSweepAck -= OnInstanceSweepAck;
            base.UnregisterNetworkEvent();
        }

        protected override void StartNetWorking()
        {
            base.StartNetWorking();
            GameClient.instance.playerContext.OnInstanceSweepReq(_instanceId, _difficulty, _levelId, sweepNum);
        }

        private void OnInstanceSweepAck(InstanceSeepAck msg)
        {
            // Only a Result of zero counts as success; for any other code isSuccess is false, but
            // Msg still holds the reply for the caller to read.
            isSuccess = msg.Result == 0;
            Msg = msg;
            Stop();
        }

        public InstanceSeepAck Msg { get; private set; }
    }
}
