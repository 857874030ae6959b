/*
 * Asks the server to exchange a shop item and keeps the server's answer. The constructor stores
 * the shop type, item and count. StartNetWorking sends these together with the item's ShopItemId
 * and Index. RegisterNetworkEvent and UnregisterNetworkEvent attach and detach the acknowledgement
 * handler. The handler sets isSuccess when Result is zero, then returns to login if Result is
 * -100, or otherwise stores the message in AckMsg and stops.
 */
namespace Quaterex.ProjectM.Tasks
{
	internal class ShopItemExchangeNetTask : NetworkTransactionTask
	{
		public Quaterex.ProjectM.ClientLogicData.ClientShopItemInfo _shopItem;
		private int _shopNum;
		public Quaterex.ProjectM.Protocol.ShopExchangeAck AckMsg;
		private int _shopType;
		public ShopItemExchangeNetTask(int shopType, Quaterex.ProjectM.ClientLogicData.ClientShopItemInfo shopItem, int num) : base(typeof(ShopItemExchangeNetTask).Name, 0, 10f, false, null)
		{
			_shopType = shopType;
			_shopNum = num;
			_shopItem = shopItem;
		}
		protected override void RegisterNetworkEvent()
		{
			base.RegisterNetworkEvent();
			Quaterex.ProjectM.Core.GameClient.instance.playerContext.EventOnShopExchangeAck += new System.Action<Quaterex.ProjectM.Protocol.ShopExchangeAck>(OnShopExchangeAck);
		}
		protected override void UnregisterNetworkEvent()
		{
			Quaterex.ProjectM.Core.GameClient.instance.playerContext.EventOnShopExchangeAck -= new System.Action<Quaterex.ProjectM.Protocol.ShopExchangeAck>(OnShopExchangeAck);
			base.UnregisterNetworkEvent();
		}
		protected override void StartNetWorking()
		{
			base.StartNetWorking();
			Quaterex.ProjectM.Core.GameClient.instance.playerContext.OnShopExchangeReq(_shopType, _shopItem.ShopItemId, _shopItem.Index, _shopNum);
		}
		private void OnShopExchangeAck(Quaterex.ProjectM.Protocol.ShopExchangeAck msg)
		{
			isSuccess = msg.Result == 0;
			// For -100, isSuccess is already false, and this handler neither stops the task nor
			// sets AckMsg.
			if (msg.Result == -100)
			{
				base.ReturnToLoginByDirtyData();
			}
			else
			{
				AckMsg = msg;
				Stop();
			}
		}
	}
}
