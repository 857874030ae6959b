/*
 * Claims the reward of one daily task type and ends on the DailyTaskSingleRewardAck, storing that
 * reply in Msg.
 */
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.Protocol;
using System;

namespace Quaterex.ProjectM.Tasks
{
    /// <summary>
    /// Claims the reward of one daily task type; Msg keeps the reply with the dropped items.
    /// </summary>
    class DailyTaskSingleRewardReqNetTask : NetworkTransactionTask
    {
        private int _taskType;
        public DailyTaskSingleRewardAck Msg { get; private set; }

        public DailyTaskSingleRewardReqNetTask(int taskType) : base(typeof(DailyTaskSingleRewardReqNetTask).Name, 0, 10f, false, null)
        {
            _taskType = taskType;
        }

        protected override void RegisterNetworkEvent()
        {
            base.RegisterNetworkEvent();
            GameClient.instance.playerContext.EventOnDailyTaskSingleRewardAck += new Action<DailyTaskSingleRewardAck>(this.OnDailyTaskSingleRewardAck);
        }

        protected override void UnregisterNetworkEvent()
        {
            GameClient.instance.playerContext.EventOnDailyTaskSingleRewardAck -= new Action<DailyTaskSingleRewardAck>(this.OnDailyTaskSingleRewardAck);
            base.UnregisterNetworkEvent();
        }

        protected override void StartNetWorking()
        {
            base.StartNetWorking();
            // The task type goes to the server unchanged; nothing here checks its range.
            GameClient.instance.playerContext.OnDailyTaskSingleRewardReq(_taskType);
        }

        private void OnDailyTaskSingleRewardAck(DailyTaskSingleRewardAck msg)
        {
            // Only Result 0 succeeds, but Msg is kept either way so the caller can read a failure
            // code from it.
            isSuccess = (msg.Result == 0);
            Msg = msg;
            base.Stop();
        }
    }
}
