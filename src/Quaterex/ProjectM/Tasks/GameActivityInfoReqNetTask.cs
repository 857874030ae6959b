/*
 * Fetches four activity datasets in one task: recharge activity, monthly card, time-limited gacha
 * and player level profit. It subscribes to the four acknowledgements on the player context, sends
 * all four requests when networking starts, and stores each reply in its own property. Every
 * handler checks whether all four properties are filled, so replies may arrive in any order. Only
 * the reply that completes the set marks success and stops the task.
 */
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.Protocol;

namespace Quaterex.ProjectM.Tasks
{
	/// <summary>
	/// 活动总信息请求NetTask
	/// 发送充值信息请求
	/// 发送月卡信息请求
	/// 发送限时神将信息请求
	/// 发送玩家阶段收益信息请求
	/// 回调:OnRechargeActiveInfoAck
	/// 回调:OnMonthVIPInfoAck
	/// 回调:OnTimeLimitedGachaInfoAck
	/// 回调:OnPlayerLevelProfitInfoAck
	/// </summary>
	internal class GameActivityInfoReqNetTask : NetworkTransactionTask
	{
		public GameActivityInfoReqNetTask() : base(typeof(GameActivityInfoReqNetTask).Name) { }

		/// <summary>
		/// Each reply property stays null until its acknowledgement arrives. CheckTaskFinished
		/// reads null as "not yet received", so these must not be preset.
		/// </summary>
		public RechargeActiveInfoAck RechargeMsg { get; private set; }
		public MonthVIPInfoAck MonthVIPMsg { get; private set; }
		public TimeLimitedGachaInfoAck TLGMsg { get; private set; }
		public PlayerLevelProfitInfoAck ProfitMsg { get; private set; }

		protected override void RegisterNetworkEvent()
		{
			// All four handlers are attached before the requests go out in StartNetWorking, so a
			// fast reply is not missed.
			GameClient.instance.playerContext.EventOnRechargeActiveInfoAck += OnRechargeActiveInfoAck;
			GameClient.instance.playerContext.EventOnMonthVIPInfoAck += OnMonthVIPInfoAck;
			GameClient.instance.playerContext.EventOnTimeLimitedGachaInfoAck += OnTimeLimitedGachaInfoAck;
			GameClient.instance.playerContext.EventOnPlayerLevelProfitInfoAck += OnPlayerLevelProfitInfoAck;
			base.RegisterNetworkEvent();
		}

		protected override void UnregisterNetworkEvent()
		{
			GameClient.instance.playerContext.EventOnRechargeActiveInfoAck -= OnRechargeActiveInfoAck;
			GameClient.instance.playerContext.EventOnMonthVIPInfoAck -= OnMonthVIPInfoAck;
			GameClient.instance.playerContext.EventOnTimeLimitedGachaInfoAck -= OnTimeLimitedGachaInfoAck;
			GameClient.instance.playerContext.EventOnPlayerLevelProfitInfoAck -= OnPlayerLevelProfitInfoAck;
			base.UnregisterNetworkEvent();
		}

		protected override void StartNetWorking()
		{
			base.StartNetWorking();
			// The four requests are sent back to back without waiting on each other; completion is
			// decided later by CheckTaskFinished.
			GameClient.instance.playerContext.OnRechargeActiveInfoReq();
			GameClient.instance.playerContext.OnMonthVIPInfoReq();
			GameClient.instance.playerContext.OnTimeLimitedGachaInfoReq();
			GameClient.instance.playerContext.OnPlayerLevelProfitInfoReq();
		}

		/// <summary>
		/// Stores the reply, then finishes only if it was the last of the four. For example, if
		/// this arrives second, CheckTaskFinished is false and the task keeps running. A repeated
		/// reply overwrites the stored message.
		/// </summary>
		private void OnRechargeActiveInfoAck(RechargeActiveInfoAck _msg)
		{
			RechargeMsg = _msg;
			if (CheckTaskFinished())
			{
				isSuccess = true;
				Stop();
			}
		}

		private void OnMonthVIPInfoAck(MonthVIPInfoAck _msg)
		{
			MonthVIPMsg = _msg;
			if (CheckTaskFinished())
			{
				isSuccess = true;
				Stop();
			}
		}

		private void OnTimeLimitedGachaInfoAck(TimeLimitedGachaInfoAck _msg)
		{
			TLGMsg = _msg;
			if (CheckTaskFinished())
			{
				isSuccess = true;
				Stop();
			}
		}

		private void OnPlayerLevelProfitInfoAck(PlayerLevelProfitInfoAck _msg)
		{
			ProfitMsg = _msg;
			if (CheckTaskFinished())
			{
				isSuccess = true;
				Stop();
			}
		}

		/// <summary>
		/// True only when all four replies are non-null. Three of four received returns false.
		/// </summary>
		private bool CheckTaskFinished()
		{
			if (RechargeMsg != null &&
				MonthVIPMsg != null &&
				TLGMsg != null &&
				ProfitMsg != null)//四条信息都收到了
				return true;
			else
				return false;
		}
	}
}
