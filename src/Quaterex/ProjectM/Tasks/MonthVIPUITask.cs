/*
 * Holds two monthly-card network tasks: one fetches card info and one claims the daily bonus. Each
 * task subscribes to its acknowledgement, sends its request when networking starts, stores the
 * first reply in Msg and stops. The info task succeeds on any reply. The bonus task succeeds only
 * when Result is 0.
 */
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.Protocol;
using UnityEngine;
using Quaterex.ProjectM.Config;
using Quaterex.ProjectM.CommonUtility;

namespace Quaterex.ProjectM.Tasks
{
	/// <summary>
	/// 月卡信息请求
	/// 回调：OnMonthVIPInfoAck
	/// </summary>
	internal class MonthVIPInfoReqNetTask : NetworkTransactionTask
	{

		public MonthVIPInfoReqNetTask() : base(typeof(MonthVIPInfoReqNetTask).Name) { }

		public MonthVIPInfoAck Msg { get; private set; }

		protected override void RegisterNetworkEvent()
		{
			GameClient.instance.playerContext.EventOnMonthVIPInfoAck += OnMonthVIPInfoAck;
			base.RegisterNetworkEvent();
		}

		protected override void UnregisterNetworkEvent()
		{
			GameClient.instance.playerContext.EventOnMonthVIPInfoAck -= OnMonthVIPInfoAck;
			base.UnregisterNetworkEvent();
		}

		protected override void StartNetWorking()
		{
			base.StartNetWorking();
			GameClient.instance.playerContext.OnMonthVIPInfoReq();
		}

		private void OnMonthVIPInfoAck(MonthVIPInfoAck _msg)
		{
			Msg = _msg;
			// Success is set for any reply, without inspecting its content.
			isSuccess = true;
			Stop();
		}
	}

	/// <summary>
	/// 月卡领取每日奖励请求
	/// 回调：OnMonthVIPBonusAck
	/// </summary>
	internal class MonthVIPDailyBonusReqNetTask : NetworkTransactionTask
	{

		public MonthVIPDailyBonusReqNetTask() : base(typeof(MonthVIPDailyBonusReqNetTask).Name) { }

		public MonthVIPBounusAck Msg { get; private set; }

		protected override void RegisterNetworkEvent()
		{
			GameClient.instance.playerContext.EventOnMonthVIPBonusAck += OnMonthVIPDailyBonusAck;
			base.RegisterNetworkEvent();
		}

		protected override void UnregisterNetworkEvent()
		{
			GameClient.instance.playerContext.EventOnMonthVIPBonusAck -= OnMonthVIPDailyBonusAck;
			base.UnregisterNetworkEvent();
		}

		protected override void StartNetWorking()
		{
			base.StartNetWorking();
			GameClient.instance.playerContext.OnMonthVIPBonusReq();
		}

		private void OnMonthVIPDailyBonusAck(MonthVIPBounusAck _msg)
		{
			Msg = _msg;
			// Result 0 is success; any other value fails the task but leaves the reply readable in
			// Msg.
			isSuccess = Msg.Result == 0;
			Stop();
		}
	}
	
	
}
