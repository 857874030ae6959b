/*
 * Claims one player-level profit entry. The index given to the constructor is sent with the
 * request, the acknowledgement is stored in Msg, and the task succeeds only when Result is 0.
 */
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.Protocol;

namespace Quaterex.ProjectM.Tasks
{
	/// <summary>
	/// 玩家阶段收益领取请求请求NetTask
	/// 发送玩家阶段收益领取请求
	/// 回调:OnPlayerLevelProfitGetAck
	/// </summary>
	internal class PlayerLevelProfitGetReqNetTask : NetworkTransactionTask
	{
		/// <summary>
		/// Fixed at construction and passed unchanged to OnPlayerLevelProfitGetReq.
		/// </summary>
		protected int _index;
		public PlayerLevelProfitGetReqNetTask(int index) : base(typeof(PlayerLevelProfitGetReqNetTask).Name)
		{
			_index = index;
		}

		public PlayerLevelProfitGetAck Msg { get; private set; }

		protected override void RegisterNetworkEvent()
		{
			GameClient.instance.playerContext.EventOnPlayerLevelProfitGetAck += OnPlayerLevelProfitGetAck;
			base.RegisterNetworkEvent();
		}

		protected override void UnregisterNetworkEvent()
		{
			GameClient.instance.playerContext.EventOnPlayerLevelProfitGetAck -= OnPlayerLevelProfitGetAck;
			base.UnregisterNetworkEvent();
		}

		protected override void StartNetWorking()
		{
			base.StartNetWorking();
			GameClient.instance.playerContext.OnPlayerLevelProfitGetReq(_index);
		}

		private void OnPlayerLevelProfitGetAck(PlayerLevelProfitGetAck _msg)
		{
			Msg = _msg;
			// Any non-zero Result fails the task; the reply stays available in Msg.
			isSuccess = _msg.Result == 0;
			Stop();
		}
	}
}
