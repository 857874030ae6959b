using System.Collections.Generic;

namespace Quaterex.ProjectM.Config
{
	/// <summary>
	/// Cost of a kongfu reform.
	/// </summary>
	public class ConfKongfuReformCost
	{
		public int ID;
		public int GameMoney;
		public List<KongfuReformCostItem> ItemList = new List<KongfuReformCostItem>();
		public List<KongfuReformCostKongfu> KongfuList = new List<KongfuReformCostKongfu>();
	}
}
