namespace Quaterex.ProjectM.Config
{
	/// <summary>
	/// Gold cost of the next strength or energy purchase.
	/// </summary>
	public class ConfStrengthEnergySupplement
	{
		public int BuyCount;
		public int StrengthSupplementCost;
		public int EnergySupplementCost;
	}
}
