/*
 * Asks the server to combine fragments for one kongfu id and waits for the matching
 * acknowledgement. The ack handler is hooked before StartNetWorking sends the request and removed
 * on unregister; when the ack arrives the task stores its code and stops, so onStop listeners can
 * read isSuccess and Result.
 */
using Quaterex.ProjectM.Config;
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.Protocol;

namespace Quaterex.ProjectM.Tasks
{
	/// <summary>
	/// 碎片合成
	/// </summary>
	internal class KongfuFragmentCombineReqNetTask : NetworkTransactionTask
	{
		private int _kongfuId;

		public KongfuFragmentCombineReqNetTask(int kongfuId) : base(typeof(KongfuFragmentCombineReqNetTask).Name)
		{
			_kongfuId = kongfuId;
		}

		protected override void RegisterNetworkEvent()
		{
			base.RegisterNetworkEvent();
			GameClient.instance.playerContext.EventOnKongfuFragmentCombineAck += OnKongfuFragmentCombineAck;
		}

		protected override void UnregisterNetworkEvent()
		{
			GameClient.instance.playerContext.EventOnKongfuFragmentCombineAck -= OnKongfuFragmentCombineAck;
			base.UnregisterNetworkEvent();
		}

		protected override void StartNetWorking()
		{			
			base.StartNetWorking();
			GameClient.instance.playerContext.OnKongfuFragmentCombineReq(_kongfuId);
		}

		private void OnKongfuFragmentCombineAck(KongfuFragmentCombineAck msg)
		{
			// Only a Result of exactly zero counts as success; the raw code stays readable through
			// Result.
			isSuccess = msg.Result == 0;
			Result = msg.Result;
			Stop();
		}

		public int Result { get; private set; }
	}
}
