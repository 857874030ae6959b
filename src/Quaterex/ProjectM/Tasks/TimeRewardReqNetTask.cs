/*
 * Claims the timed reward from the server and keeps the items the reply drops. The request goes
 * through the player context, and the acknowledgement handler records the result, takes the item
 * list and stops the task.
 */
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.Protocol;
using System;
using System.Collections.Generic;

namespace Quaterex.ProjectM.Tasks
{
    /// <summary>
    /// Claims the timed reward; ItemList takes the reply's drops.
    /// </summary>
    class TimeRewardReqNetTask : NetworkTransactionTask
    {
        /// <summary>
        /// Starts as an empty list, so a reader sees no items before any reply.
        /// </summary>
        public List<ProDropItemInfo> ItemList = new List<ProDropItemInfo>();

        public TimeRewardReqNetTask() : base(typeof(TimeRewardReqNetTask).Name, 0, 10f, false, null)
        {
        }

        protected override void RegisterNetworkEvent()
        {
            base.RegisterNetworkEvent();
            GameClient.instance.playerContext.EventOnTimeRewardAck += new Action<TimeRewardAck>(this.OnTimeRewardAck);
        }

        protected override void UnregisterNetworkEvent()
        {
            GameClient.instance.playerContext.EventOnTimeRewardAck -= new Action<TimeRewardAck>(this.OnTimeRewardAck);
            base.UnregisterNetworkEvent();
        }

        protected override void StartNetWorking()
        {
            base.StartNetWorking();
            GameClient.instance.playerContext.OnTimeRewardReq();
        }

        private void OnTimeRewardAck(TimeRewardAck msg)
        {
            // Success needs Result 0, but the reply's item list replaces ItemList either way.
            isSuccess = (msg.Result == 0);
            ItemList = msg.ItemList;
            base.Stop();
        }
    }
}
