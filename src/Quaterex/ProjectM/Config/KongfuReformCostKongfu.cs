namespace Quaterex.ProjectM.Config
{
	/// <summary>
	/// Kongfu a reform step consumes.
	/// </summary>
	public class KongfuReformCostKongfu
	{
		public int KongfuId;
		public uint Num;
	}
}
