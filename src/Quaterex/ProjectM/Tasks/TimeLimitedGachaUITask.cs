/*
 * Holds two time-limited gacha network tasks: one fetches gacha info and one performs a draw. Each
 * task subscribes to its acknowledgement, sends its request when networking starts, keeps the
 * first reply in Msg and stops. The info task succeeds on any reply. The draw task succeeds only
 * when Result is 0.
 */
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.Protocol;

namespace Quaterex.ProjectM.Tasks
{
	/// <summary>
	/// 限时神将信息请求
	/// 回调：OnTimeLimitedGachaInfoAck
	/// </summary>
	internal class TimeLimitedGachaInfoReqNetTask : NetworkTransactionTask
	{

		public TimeLimitedGachaInfoReqNetTask() : base(typeof(TimeLimitedGachaInfoReqNetTask).Name) { }

		public TimeLimitedGachaInfoAck Msg { get; private set; }

		protected override void RegisterNetworkEvent()
		{
			GameClient.instance.playerContext.EventOnTimeLimitedGachaInfoAck += OnTimeLimitedGachaInfoAck;
			base.RegisterNetworkEvent();
		}

		protected override void UnregisterNetworkEvent()
		{
			GameClient.instance.playerContext.EventOnTimeLimitedGachaInfoAck -= OnTimeLimitedGachaInfoAck;
			base.UnregisterNetworkEvent();
		}

		protected override void StartNetWorking()
		{
			base.StartNetWorking();
			GameClient.instance.playerContext.OnTimeLimitedGachaInfoReq();
		}

		private void OnTimeLimitedGachaInfoAck(TimeLimitedGachaInfoAck _msg)
		{
			Msg = _msg;
			// Success is set for any reply, without checking its content.
			isSuccess = true;
			Stop();
		}
	}

	/// <summary>
	/// 限时十连神将请求
	/// 回调：OnTimeLimitedGachaAck
	/// </summary>
	internal class TimeLimitedSRGachaReqNetTask : NetworkTransactionTask
	{
		/// <summary>
		/// Read in StartNetWorking and forwarded to OnTimeLimitedGachaReq, so it must be set before
		/// the task starts.
		/// </summary>
		public bool IsContinuousGacha { get; set; }
		public TimeLimitedSRGachaReqNetTask() : base(typeof(TimeLimitedSRGachaReqNetTask).Name) { }

		public TimeLimitedGachaAck Msg { get; private set; }

		protected override void RegisterNetworkEvent()
		{
			base.RegisterNetworkEvent();
			GameClient.instance.playerContext.EventOnTimeLimitedGachaAck += OnTimeLimitedGachaAck;
		}

		protected override void UnregisterNetworkEvent()
		{
			GameClient.instance.playerContext.EventOnTimeLimitedGachaAck -= OnTimeLimitedGachaAck;
			base.UnregisterNetworkEvent();
		}

		protected override void StartNetWorking()
		{
			base.StartNetWorking();
			GameClient.instance.playerContext.OnTimeLimitedGachaReq(IsContinuousGacha);
		}

		private void OnTimeLimitedGachaAck(TimeLimitedGachaAck _msg)
		{
			Msg = _msg;
			// A non-zero Result fails the task while keeping the reply in Msg for the caller.
			isSuccess = Msg.Result == 0;
			Stop();
		}
	}
}
