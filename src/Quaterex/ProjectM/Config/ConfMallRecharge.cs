namespace Quaterex.ProjectM.Config
{
	/// <summary>
	/// A recharge offer.
	/// </summary>
	public class ConfMallRecharge
	{
		public int ID;
		public int SortId;
		public int RechargeGoldNum;
		public int RMBCostNum;
	}
}
