/*
 * Holds two recharge-activity network tasks: one fetches activity info and one opens a bonus gift
 * box. Each task subscribes to its acknowledgement, sends its request when networking starts,
 * stores the first reply in Msg and stops. The info task succeeds on any reply. The gift-box task
 * succeeds only when Result is 0.
 */
using Quaterex.ProjectM.Core;
using UnityEngine;
using Quaterex.ProjectM.Protocol;
using Quaterex.ProjectM.Config;
using Quaterex.ProjectM.CommonUtility;

namespace Quaterex.ProjectM.Tasks
{
    /// <summary>
    /// 充值活动信息请求
    /// 回调：OnRechargeActiveInfoAck
    /// </summary>
    internal class RechargeActiveInfoReqNetTask : NetworkTransactionTask
    {

        public RechargeActiveInfoReqNetTask() : base(typeof(RechargeActiveInfoReqNetTask).Name) { }

        public RechargeActiveInfoAck Msg { get; private set; }

        protected override void RegisterNetworkEvent()
        {
            base.RegisterNetworkEvent();
            GameClient.instance.playerContext.EventOnRechargeActiveInfoAck += OnRechargeActiveInfoAck;
        }

        protected override void UnregisterNetworkEvent()
        {
            GameClient.instance.playerContext.EventOnRechargeActiveInfoAck -= OnRechargeActiveInfoAck;
            base.UnregisterNetworkEvent();
        }

        protected override void StartNetWorking()
        {
            base.StartNetWorking();
            GameClient.instance.playerContext.OnRechargeActiveInfoReq();
        }

        private void OnRechargeActiveInfoAck(RechargeActiveInfoAck _msg)
        {
            Msg = _msg;
            // Any reply counts as success without checking its content.
            isSuccess = true;
            Stop();
        }
    }

    /// <summary>
    /// 充值活动打开额外奖励请求
    /// 回调：OnRechargeActiveGiftBoxOpenAck
    /// </summary>
    internal class RechargeBonusOpenReqNetTask : NetworkTransactionTask
    {
        /// <summary>
        /// Read in StartNetWorking and forwarded to OnRechargeActiveInfoGiftBoxOpenReq, so it must
        /// be set before the task starts.
        /// </summary>
        public int AchieveNum { get; set; }
        public RechargeBonusOpenReqNetTask() : base(typeof(RechargeBonusOpenReqNetTask).Name) { }

        public RechargeActiveGiftBoxOpenAck Msg { get; private set; }

        protected override void RegisterNetworkEvent()
        {
            base.RegisterNetworkEvent();
            GameClient.instance.playerContext.EventOnRechargeActiveGiftBoxOpenAck += OnRechargeActiveBonusOpenAck;
        }

        protected override void UnregisterNetworkEvent()
        {
            GameClient.instance.playerContext.EventOnRechargeActiveGiftBoxOpenAck -= OnRechargeActiveBonusOpenAck;
            base.UnregisterNetworkEvent();
        }

        protected override void StartNetWorking()
        {
            base.StartNetWorking();
            GameClient.instance.playerContext.OnRechargeActiveInfoGiftBoxOpenReq(AchieveNum);
        }

        private void OnRechargeActiveBonusOpenAck(RechargeActiveGiftBoxOpenAck _msg)
        {
            Msg = _msg;
            // A non-zero Result fails the task; Msg still holds the reply for the caller.
            isSuccess = Msg.Result == 0;
            Stop();
        }
    }
}
