/*
 * Asks the server to refresh the card soul shop list, passing whether to use a token and whether
 * to use gold, and succeeds when a shop list acknowledgement arrives. RegisterNetworkEvent
 * subscribes the handler to the player context's shop list event, UnregisterNetworkEvent removes
 * it, and StartNetWorking sends the request. Any ShopListAck counts as success; its contents are
 * not read.
 */
namespace Quaterex.ProjectM.Tasks
{
	internal class CardSoulShopRefreshNetTask : NetworkTransactionTask
	{
		private bool _useToken;
		private bool _useGold;
		public CardSoulShopRefreshNetTask(bool useToken, bool useGold) : base(typeof(CardSoulShopRefreshNetTask).Name, 0, 10f, false, null)
		{
			_useToken = useToken;
			_useGold = useGold;
		}
		protected override void RegisterNetworkEvent()
		{
			base.RegisterNetworkEvent();
			Quaterex.ProjectM.Core.GameClient.instance.playerContext.EventOnShopListAck += new System.Action<Quaterex.ProjectM.Protocol.ShopListAck> (OnShopListAck);
		}
		protected override void UnregisterNetworkEvent()
		{
			// Removal with a new delegate works because delegates are matched by target and
			// method, not by instance.
			Quaterex.ProjectM.Core.GameClient.instance.playerContext.EventOnShopListAck -= new System.Action<Quaterex.ProjectM.Protocol.ShopListAck> (OnShopListAck);
			base.UnregisterNetworkEvent();
		}
		protected override void StartNetWorking()
		{
			base.StartNetWorking();
			Quaterex.ProjectM.Core.GameClient.instance.playerContext.OnCardSoulShopListRefreshReq(_useToken, _useGold);
		}
		private void OnShopListAck(Quaterex.ProjectM.Protocol.ShopListAck msg)
		{
			isSuccess = true;
			Stop();
		}
	}
}
