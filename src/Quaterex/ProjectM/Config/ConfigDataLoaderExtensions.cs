using Quaterex.ProjectM.ConfigDataLoader;

namespace Quaterex.ProjectM.Config
{
	/// <summary>
	/// Lookups by the enums that name table ids.
	/// </summary>
	public static class ConfigDataLoaderExtensions
	{
		public static ConfGachaInfo GetGachaInfo(this IConfigDataLoader loader, GachaType gachaType)
		{
			return loader.GetGachaInfo((int)gachaType);
		}

		public static ConfMallRecharge GetMallRechargeInfo(this IConfigDataLoader loader, MallRechargeTypeId rechargeId)
		{
			return loader.GetMallRechargeInfo((int)rechargeId);
		}
	}
}
