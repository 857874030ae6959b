namespace Quaterex.ProjectM.Config
{
	/// <summary>
	/// Items a kongfu reform step needs.
	/// </summary>
	public class KongfuReformCostItem
	{
		public int ItemId;
		public uint Num;
	}
}
