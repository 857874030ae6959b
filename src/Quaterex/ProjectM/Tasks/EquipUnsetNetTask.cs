/*
 * Sends an unequip request for one equipment slot of a battle-team card and reports the server's
 * answer through isSuccess. The ack subscription lasts from RegisterNetworkEvent to
 * UnregisterNetworkEvent. StartNetWorking sends the request, and the ack handler ends the task.
 */
using UnityEngine;
using Quaterex.ProjectM.ClientLogicData;
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.Protocol;

namespace Quaterex.ProjectM.Tasks
{
    class EquipUnsetNetTask : NetworkTransactionTask
    {
        private ClientCardInfo _cardInfo;
        /// <summary>
        /// Slot index as computed by the caller, SubType - 1.
        /// </summary>
        private int _equipIndex;

        public EquipUnsetNetTask(ClientCardInfo cardInfo, int equipIndex)
            : base(typeof(EquipUnsetNetTask).Name)
        {
            _cardInfo = cardInfo;
            _equipIndex = equipIndex;
        }

        #region 网络通讯时间
        protected override void RegisterNetworkEvent()
        {
            base.RegisterNetworkEvent();

            GameClient.instance.playerContext.EventOnEquipUnSetAck += OnEquipUnsetAck;
        }

        protected override void UnregisterNetworkEvent()
        {
            GameClient.instance.playerContext.EventOnEquipUnSetAck -= OnEquipUnsetAck;

            base.UnregisterNetworkEvent();
        }

        protected override void StartNetWorking()
        {
            base.StartNetWorking();

            GameClient.instance.playerContext.OnBattleTeamEquipUnSet(_cardInfo.BattleTeamSlotIndex, _equipIndex);
        }
        #endregion
        /// <summary>
        /// Result 0 means success and any other value means failure; Stop ends the task in both
        /// cases, so onStop handlers can read isSuccess.
        /// </summary>
        void OnEquipUnsetAck(EquipUnSetAck msg)
        {
            Debug.Log("EquipUnsetNetTask OnEquipUnsetAck");
            if (msg.Result == 0)
            {
                isSuccess = true;
            }
            else
            {
                isSuccess = false;
            }
            Stop();
        }
    }
}
