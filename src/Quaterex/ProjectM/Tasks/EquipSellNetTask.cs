/*
 * Sends a sell request for a list of equipment instance IDs and stops when EquipSellAck arrives,
 * keeping the ack in Msg. It follows the same register, send, ack and stop sequence as the other
 * network tasks. The handler is subscribed in RegisterNetworkEvent and removed in
 * UnregisterNetworkEvent, and StartNetWorking passes the list to playerContext.
 */
using System;
using System.Collections.Generic;
using Quaterex;
using Quaterex.ProjectM;
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.Protocol;
using Quaterex.ProjectM.LogicData;
using Quaterex.ProjectM.ClientLogicData;
using Quaterex.ProjectM.CommonUtility;
using Quaterex.ProjectM.Config;
using UnityEngine;

namespace Quaterex.ProjectM.Tasks
{
    internal class EquipSellNetTask : NetworkTransactionTask
    {
        List<ulong> _equipInstanceIdList;

        public EquipSellNetTask(List<ulong> equipInstanceIdList) : base(typeof(EquipSellNetTask).Name)
        {
            // The list is stored by reference, not copied. Whatever it holds when StartNetWorking
            // runs is what gets sent.
            this._equipInstanceIdList = equipInstanceIdList;
        }

        #region implements of base class
        protected override void RegisterNetworkEvent()
        {
            base.RegisterNetworkEvent();
            GameClient.instance.playerContext.EventOnEquipSellAck += new Action<EquipSellAck>(OnEquipSellAck);
        }

        protected override void UnregisterNetworkEvent()
        {
            GameClient.instance.playerContext.EventOnEquipSellAck -= new Action<EquipSellAck>(OnEquipSellAck);
            base.UnregisterNetworkEvent();
        }

        protected override void StartNetWorking()
        {
            base.StartNetWorking();
            GameClient.instance.playerContext.OnEquipSell(
                _equipInstanceIdList
            );
        }
        #endregion implements of base class

        private void OnEquipSellAck(EquipSellAck msg)
        {
            // Any arriving ack sets isSuccess. The outcome the ack carries is left in Msg for the
            // caller, and both are set before Stop.
            isSuccess = true;
            Msg = msg;
            Stop();
        }

        /// <summary>
        /// Null until an ack has been received.
        /// </summary>
        public EquipSellAck Msg{ get; private set; }
    }
}
