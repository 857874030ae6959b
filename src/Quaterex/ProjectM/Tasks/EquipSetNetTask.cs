/*
 * Sends a change-equipment request for one equip position of a battle-team slot and stops on
 * EquipSetAck. The card supplies the slot index, while the equip index and equipment instance ID
 * are sent as given. Registration, sending and unsubscribing follow the NetworkTransactionTask
 * sequence. Success is a Result of 0.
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
    internal class EquipSetNetTask : NetworkTransactionTask
    {
        /// <summary>
        /// Only BattleTeamSlotIndex is read from the card. It is read in StartNetWorking rather
        /// than the constructor, so the slot value at send time is used.
        /// </summary>
        ClientCardInfo _cardInfo;
        int _equipIndex;
        ulong _equipInstanceId;

        public EquipSetNetTask(ClientCardInfo cardInfo, int equipIndex, ulong equipInstanceId) : base(typeof(EquipSetNetTask).Name)
        {
            this._cardInfo = cardInfo;
            this._equipIndex = equipIndex;
            this._equipInstanceId = equipInstanceId;
        }

        #region implements of base class
        protected override void RegisterNetworkEvent()
        {
            base.RegisterNetworkEvent();
            GameClient.instance.playerContext.EventOnEquipSetAck += new Action<EquipSetAck>(OnEquipSetAck);
        }

        protected override void UnregisterNetworkEvent()
        {
            GameClient.instance.playerContext.EventOnEquipSetAck -= new Action<EquipSetAck>(OnEquipSetAck);
            base.UnregisterNetworkEvent();
        }

        protected override void StartNetWorking()
        {
            base.StartNetWorking();
            // The arguments are the team slot, the equip position within it, and the equipment
            // instance to place there.
            GameClient.instance.playerContext.OnBattleTeamChangeEquip(
                _cardInfo.BattleTeamSlotIndex,
                _equipIndex,
                _equipInstanceId
            );
        }
        #endregion implements of base class

        private void OnEquipSetAck(EquipSetAck msg)
        {
            Debug.Log("EquipSetNetTask OnEquipSetAck");
            // Any non-zero Result marks the task as failed. In both cases Stop is called
            // afterwards.
            if (msg.Result == 0)
            {
                // logic success
                this.isSuccess = true;
            }
            else
            {
                this.isSuccess = false;
            }
            Stop();
        }
    }
}
