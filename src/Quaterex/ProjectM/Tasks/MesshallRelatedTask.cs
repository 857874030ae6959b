/*
 * Holds two mess-hall network tasks: one fetches mess-hall info and one claims a meal. Each task
 * subscribes to its acknowledgement on the player context and sends its request when networking
 * starts. The first reply is stored in Msg and stops the task. The info task treats any reply as
 * success, while the meal task succeeds only when the reply's Result is 0.
 */
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.CommonUtility;
using Quaterex.ProjectM.Config;
using Quaterex.ProjectM.Protocol;

namespace Quaterex.ProjectM.Tasks
{
	#region Networktasks

	/// <summary>
	/// 食堂信息请求NetTask
	/// 发送食堂信息请求
	/// 回调:OnMesshallInfoAck
	/// </summary>
	internal class MesshallInfoReqNetTask : NetworkTransactionTask
	{
		public MesshallInfoReqNetTask() : base(typeof(MesshallInfoReqNetTask).Name) { }

		public MesshallInfoAck Msg { get; private set; }

		protected override void RegisterNetworkEvent()
		{
			base.RegisterNetworkEvent();
			GameClient.instance.playerContext.EventOnMesshallInfoAck += OnMesshallInfoAck;
		}

		protected override void UnregisterNetworkEvent()
		{
			GameClient.instance.playerContext.EventOnMesshallInfoAck -= OnMesshallInfoAck;
			base.UnregisterNetworkEvent();
		}

		protected override void StartNetWorking()
		{
			base.StartNetWorking();
			GameClient.instance.playerContext.OnMesshallInfoReq();
		}

		private void OnMesshallInfoAck(MesshallInfoAck _msg)
		{
			Msg = _msg;
			// Any reply counts as success; its content is not checked here.
			isSuccess = true;
			Stop();
		}
	}

	/// <summary>
	/// 食堂领取食物请求NetTask
	/// 发送领取食物请求
	/// 回调:OnMesshallMealAck
	/// </summary>
	internal class MesshallMealReqNetTask : NetworkTransactionTask
	{
		/// <summary>
		/// Read in StartNetWorking and forwarded to OnMesshallHaveMealReq, so it must be set before
		/// the task starts.
		/// </summary>
		public bool IsLunch { get; set; }
		public MesshallMealReqNetTask() : base(typeof(MesshallMealReqNetTask).Name) { }

		public MesshallMealAck Msg { get; private set; }

		protected override void RegisterNetworkEvent()
		{
			base.RegisterNetworkEvent();
			GameClient.instance.playerContext.EventOnMesshallMealAck += OnMesshallMealAck;
		}

		protected override void UnregisterNetworkEvent()
		{
			GameClient.instance.playerContext.EventOnMesshallMealAck -= OnMesshallMealAck;
			base.UnregisterNetworkEvent();
		}

		protected override void StartNetWorking()
		{
			base.StartNetWorking();
			GameClient.instance.playerContext.OnMesshallHaveMealReq(IsLunch);
		}

		private void OnMesshallMealAck(MesshallMealAck _msg)
		{
			Msg = _msg;
			// A non-zero Result marks failure. Msg is still kept so the caller can read the
			// result.
			isSuccess = Msg.Result == 0;
			Stop();
		}
	}
	#endregion
}
