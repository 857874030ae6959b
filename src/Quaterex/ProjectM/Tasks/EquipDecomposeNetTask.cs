/*
 * Sends one equipment decompose request for a list of instance ids and ends on the
 * EquipDecomposeAck, which is kept in Ack.
 */
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.Protocol;
using System;
using System.Collections.Generic;

namespace Quaterex.ProjectM.Tasks
{
    /// <summary>
    /// Decomposes the given equipment in one request; Ack keeps the server's reply with the
    /// items got.
    /// </summary>
    class EquipDecomposeNetTask : NetworkTransactionTask
    {
        private List<ulong> _equipInstanceIdList;
        public EquipDecomposeAck Ack { get; private set; }

        public EquipDecomposeNetTask(List<ulong> equipInstanceIdList) : base(typeof(EquipDecomposeNetTask).Name, 0, 10f, false, null)
        {
            // Stores a reference to the caller's list, not a copy, so later edits to it before
            // sending change what is decomposed.
            _equipInstanceIdList = equipInstanceIdList;
        }

        protected override void RegisterNetworkEvent()
        {
            base.RegisterNetworkEvent();
            GameClient.instance.playerContext.EventOnEquipDecomposeAck += new Action<EquipDecomposeAck>(this.OnEquipDecomposeAck);
        }

        protected override void UnregisterNetworkEvent()
        {
            GameClient.instance.playerContext.EventOnEquipDecomposeAck -= new Action<EquipDecomposeAck>(this.OnEquipDecomposeAck);
            base.UnregisterNetworkEvent();
        }

        protected override void StartNetWorking()
        {
            base.StartNetWorking();
            GameClient.instance.playerContext.OnEquipDecompose(_equipInstanceIdList);
        }

        private void OnEquipDecomposeAck(EquipDecomposeAck msg)
        {
            // A nonzero Result fails the task, yet Ack is still set before Stop, so code that runs
            // when the task stops can read the returned code.
            isSuccess = (msg.Result == 0);
            Ack = msg;
            base.Stop();
        }
    }
}
