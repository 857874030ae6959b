/*
 * Sends an item-use request for one item type and count, then stops when ItemUseAck arrives.
 * Success is a Result of 0, and the whole ack is kept in Msg. The item info stays public so an
 * onStop handler can branch on its UseFunId and read the returned item list. The register, send
 * and unregister steps follow the NetworkTransactionTask sequence.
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
    internal class ItemUseNetTask : NetworkTransactionTask
    {
        /// <summary>
        /// Public so callers can read back which item was used once the task stops.
        /// </summary>
        public ClientItemInfo ItemInfo; 
        int _count = 0;

        public ItemUseNetTask(ClientItemInfo itemInfo, int count)
            : base(typeof(ItemUseNetTask).Name)
        {
            this.ItemInfo = itemInfo;
            this._count = count;
        }

        #region implements of base class
        protected override void RegisterNetworkEvent()
        {
            base.RegisterNetworkEvent();
            GameClient.instance.playerContext.EventOnItemUseAck += new Action<ItemUseAck>(OnItemUseAck);
        }

        protected override void UnregisterNetworkEvent()
        {
            GameClient.instance.playerContext.EventOnItemUseAck -= new Action<ItemUseAck>(OnItemUseAck);
            base.UnregisterNetworkEvent();
        }

        protected override void StartNetWorking()
        {
            base.StartNetWorking();
            // The request carries the item's config ID, not an instance, along with the count
            // exactly as given. The quantity picker keeps that count between 1 and the allowed
            // maximum.
            GameClient.instance.playerContext.OnItemUseReq(
                ItemInfo.confItem.ID, _count
            );
        }
        #endregion implements of base class

        private void OnItemUseAck(ItemUseAck msg)
        {
            Debug.Log("KongfuSetNetTask OnKongfuSetAck");
            // Msg is stored even on failure, and both values are set before Stop so they are in
            // place when the task finishes.
            this.isSuccess = msg.Result == 0;
            Msg = msg;
            Stop();
        }

        /// <summary>
        /// Null until an ack has been received.
        /// </summary>
        public ItemUseAck Msg{ get; private set; }
    }
}
