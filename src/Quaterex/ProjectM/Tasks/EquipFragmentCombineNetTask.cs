/*
 * Sends one equipment fragment combine request for an equip ID and finishes when the matching ack
 * arrives. The base NetworkTransactionTask drives the sequence. RegisterNetworkEvent subscribes
 * the ack handler, and StartNetWorking sends the request through playerContext. The handler then
 * records success and calls Stop, and UnregisterNetworkEvent detaches it.
 */
using System;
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
    internal class EquipFragmentCombineNetTask : NetworkTransactionTask
    {
        int _equipId;
        
        public EquipFragmentCombineNetTask(int equipId) : base(typeof(EquipFragmentCombineNetTask).Name)
        {
            this._equipId = equipId;
            
        }

        #region implements of base class
        protected override void RegisterNetworkEvent()
        {
            base.RegisterNetworkEvent();
            // Subscribed after the base registration. UnregisterNetworkEvent undoes the two steps
            // in the reverse order.
            GameClient.instance.playerContext.EventOnEquipFragmentCombineAck += new Action<EquipFragmentCombineAck>(OnEquipFragmentCombineAck);
        }

        protected override void UnregisterNetworkEvent()
        {
            // Removing a freshly created delegate still detaches the handler added earlier,
            // because C# delegate equality compares the target object and the method.
            GameClient.instance.playerContext.EventOnEquipFragmentCombineAck -= new Action<EquipFragmentCombineAck>(OnEquipFragmentCombineAck);
            base.UnregisterNetworkEvent();
        }

        protected override void StartNetWorking()
        {
            base.StartNetWorking();
            GameClient.instance.playerContext.OnEquipFragmentCombine(
                _equipId
            );
        }
        #endregion implements of base class

        private void OnEquipFragmentCombineAck(EquipFragmentCombineAck msg)
        {
            // Only a Result of 0 counts as success, and no other ack data is kept. The flag is set
            // before Stop so it is in place when the task finishes.
            isSuccess = msg.Result == 0;
            Stop();
        }
    }
}
