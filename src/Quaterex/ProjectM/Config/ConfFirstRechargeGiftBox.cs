namespace Quaterex.ProjectM.Config
{
	/// <summary>
	/// An item of the first recharge gift.
	/// </summary>
	public class ConfFirstRechargeGiftBox
	{
		public int ID;
		public ItemType ItemType;
		public int ItemId;
		public int ItemNum;
	}
}
