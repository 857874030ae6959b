namespace Quaterex.ProjectM.Config
{
	/// <summary>
	/// A reward of a recharge event.
	/// </summary>
	public class ConfRechargeActiveRewardInfo
	{
		public int ID;
		public int ActiveId;
		/// <summary>
		/// The recharge that opens the ConfStaticBox BoxId.
		/// </summary>
		public int AchieveNum;
		public int BoxId;
	}
}
