/*
 * Requests the players who can be robbed for one fragment of a kongfu, and finishes when the list
 * arrives. The constructor stores both values, StartNetWorking sends them in id-then-index order,
 * and the ack handler keeps the whole message for the caller. KongfuRobUITask passes the fragment
 * index already reduced by one.
 */
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.Protocol;
using Quaterex.ProjectM.Config;

namespace Quaterex.ProjectM.Tasks
{
	/// <summary>
	/// 武器争霸匹配
	/// </summary>
	internal class KongfuRobPlayerListReqNetTask : NetworkTransactionTask
	{
		private int _kongfuId;
		private int _kongfuFragmentIndex;

		public KongfuRobPlayerListReqNetTask(int kongfuId, int kongfuFragmentIndex) : base(typeof(KongfuRobPlayerListReqNetTask).Name)
		{
			_kongfuFragmentIndex = kongfuFragmentIndex;
			_kongfuId = kongfuId;
		}

		protected override void RegisterNetworkEvent()
		{
			base.RegisterNetworkEvent();
			GameClient.instance.playerContext.EventOnKongfuRobPlayerListAck += OnKongfuRobPlayerListAck;
		}

		protected override void UnregisterNetworkEvent()
		{
			GameClient.instance.playerContext.EventOnKongfuRobPlayerListAck -= OnKongfuRobPlayerListAck;
			base.UnregisterNetworkEvent();
		}

		protected override void StartNetWorking()
		{			
			base.StartNetWorking();
			GameClient.instance.playerContext.OnKongfuRobPlayerListReq(_kongfuId, _kongfuFragmentIndex);
		}

		private void OnKongfuRobPlayerListAck(KongfuRobPlayerListAck msg)
		{
			Msg = msg;
			// Any arriving acknowledgement marks success; no field of the message is checked.
			isSuccess = true;
			Stop();
		}

		public KongfuRobPlayerListAck Msg { get; private set; }
	}
}
