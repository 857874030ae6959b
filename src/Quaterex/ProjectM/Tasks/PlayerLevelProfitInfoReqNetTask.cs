/*
 * Fetches player-level profit info. It sends the request when networking starts, keeps the first
 * acknowledgement in Msg, marks success and stops.
 */
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.Protocol;
using Quaterex.ProjectM.Config;

namespace Quaterex.ProjectM.Tasks
{
	/// <summary>
	/// 玩家阶段收益信息请求
	/// 回调：OnPlayerLevelProfitInfoAck
	/// </summary>
	internal class PlayerLevelProfitInfoReqNetTask : NetworkTransactionTask
	{
		public PlayerLevelProfitInfoReqNetTask() : base(typeof(PlayerLevelProfitInfoReqNetTask).Name) { }

		public PlayerLevelProfitInfoAck Msg { get; private set; }

		protected override void RegisterNetworkEvent()
		{
			GameClient.instance.playerContext.EventOnPlayerLevelProfitInfoAck += OnPlayerLevelProfitInfoAck;
			base.RegisterNetworkEvent();
		}

		protected override void UnregisterNetworkEvent()
		{
			GameClient.instance.playerContext.EventOnPlayerLevelProfitInfoAck -= OnPlayerLevelProfitInfoAck;
			base.UnregisterNetworkEvent();
		}

		protected override void StartNetWorking()
		{
			base.StartNetWorking();
			GameClient.instance.playerContext.OnPlayerLevelProfitInfoReq();
		}

		private void OnPlayerLevelProfitInfoAck(PlayerLevelProfitInfoAck _msg)
		{
			Msg = _msg;
			// Success is set for any reply; its fields are not checked here.
			isSuccess = true;
			Stop();
		}
	}
}
