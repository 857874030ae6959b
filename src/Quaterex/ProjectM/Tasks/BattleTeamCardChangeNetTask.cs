/*
 * Asks the server to swap cards in a battle team slot, then waits for the player context's
 * change-card acknowledgement before ending the task. Subscribing the handler, sending the request
 * from StartNetWorking and receiving the reply all go through the shared
 * GameClient.instance.playerContext.
 */
using Quaterex.ProjectM.Core;
using System;
using UnityEngine;


namespace Quaterex.ProjectM.Tasks
{
    class BattleTeamCardChangeNetTask : NetworkTransactionTask
    {
        public int iResult;
        private ulong _destCardInstanceId;
        private int _index;
        private ulong _srcCardInstanceId;
        public BattleTeamCardChangeNetTask(int index, ulong srcCardInstanceId, ulong destCardInstanceId) : base(typeof(BattleTeamCardChangeNetTask).Name, 0, 10f, false, null)
        {
            _index = index;
            _srcCardInstanceId = srcCardInstanceId;
            _destCardInstanceId = destCardInstanceId;
        }

        protected override void RegisterNetworkEvent()
        {
            base.RegisterNetworkEvent();
            GameClient.instance.playerContext.EventOnBattleTeamChangeCardAck += new Action<int>(this.OnBattleTeamChangeCardAck);
        }

        protected override void UnregisterNetworkEvent()
        {
            // A new delegate still removes the earlier subscription, because delegates over the
            // same method and instance compare equal.
            GameClient.instance.playerContext.EventOnBattleTeamChangeCardAck -= new Action<int>(this.OnBattleTeamChangeCardAck);
            base.UnregisterNetworkEvent();
        }

        protected override void StartNetWorking()
        {
            base.StartNetWorking();
            GameClient.instance.playerContext.OnBattleTeamChangeCard((uint)this._index, this._srcCardInstanceId, this._destCardInstanceId);
        }

        private void OnBattleTeamChangeCardAck(int ret)
        {
            // Only a return code of zero counts as success, so a code of 3 gives false; Stop runs
            // in either case.
            base.isSuccess = ret == 0;
            base.Stop();
        }
    }
}
