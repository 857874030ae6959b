/*
 * Sends a fight request against the opponent at the given index and finishes when the matching
 * acknowledgement arrives. The ack handler is attached on register and removed on unregister;
 * StartNetWorking sends the request, and the handler records the outcome and calls Stop.
 */
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.Protocol;

namespace Quaterex.ProjectM.Tasks
{
	/// <summary>
	/// 武侠争霸对战
	/// </summary>
	internal class KognfuRobPVPFightReqNetTask : NetworkTransactionTask
	{
		public KognfuRobPVPFightReqNetTask(uint index) : base(typeof(KognfuRobPVPFightReqNetTask).Name)
		{
			OpponentIndex = index;
		}

		protected override void RegisterNetworkEvent()
		{
			base.RegisterNetworkEvent();
			GameClient.instance.playerContext.EventOnKongfuRobPVPFightAck += OnKongfuRobPVPFightAck;
		}

		protected override void UnregisterNetworkEvent()
		{
			GameClient.instance.playerContext.EventOnKongfuRobPVPFightAck -= OnKongfuRobPVPFightAck;
			base.UnregisterNetworkEvent();
		}

		protected override void StartNetWorking()
		{
			base.StartNetWorking();
			GameClient.instance.playerContext.OnKognfuRobPVPFightReq(OpponentIndex);
		}

		private void OnKongfuRobPVPFightAck(KognfuRobPVPFightAck msg)
		{
			// Any non-negative Result counts as success, so 1 succeeds and -1 fails; Msg is kept
			// either way.
			isSuccess = msg.Result >= 0;
			Msg = msg;
			Stop();
		}

        public uint OpponentIndex { get; private set; }

		public KognfuRobPVPFightAck Msg { get; private set; }
	}
}
