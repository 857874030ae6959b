/*
 * Sends a kongfu unset request for one slot of a battle-team card and reports the server's answer
 * through isSuccess. The ack subscription lasts from RegisterNetworkEvent to
 * UnregisterNetworkEvent. StartNetWorking sends the request, and the ack handler ends the task.
 */
using UnityEngine;
using Quaterex.ProjectM.ClientLogicData;
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.Protocol;

namespace Quaterex.ProjectM.Tasks
{
    class KongfuUnsetNetTask : NetworkTransactionTask
    {
        private ClientCardInfo _cardInfo;
        /// <summary>
        /// Slot index as computed by the caller, SubType - 1.
        /// </summary>
        private int _kongfuIndex;

        public KongfuUnsetNetTask(ClientCardInfo cardInfo, int kongfuIndex)
            : base(typeof(KongfuUnsetNetTask).Name)
        {
            _cardInfo = cardInfo;
            _kongfuIndex = kongfuIndex;
        }

        #region 网络通讯时间
        protected override void RegisterNetworkEvent()
        {
            base.RegisterNetworkEvent();

            GameClient.instance.playerContext.EventOnKongfuUnSetAck += OnKongfuUnsetAck;
        }

        protected override void UnregisterNetworkEvent()
        {
            GameClient.instance.playerContext.EventOnKongfuUnSetAck -= OnKongfuUnsetAck;

            base.UnregisterNetworkEvent();
        }

        protected override void StartNetWorking()
        {
            base.StartNetWorking();

            GameClient.instance.playerContext.OnBattleTeamKongfuUnSet(_cardInfo.BattleTeamSlotIndex, _kongfuIndex);
        }
        #endregion
        /// <summary>
        /// Result 0 means success and any other value means failure; Stop ends the task in both
        /// cases, so onStop handlers can read isSuccess.
        /// </summary>
        void OnKongfuUnsetAck(KongfuUnSetAck msg)
        {
            Debug.Log("KongfuUnsetNetTask OnKongfuUnsetAck");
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
