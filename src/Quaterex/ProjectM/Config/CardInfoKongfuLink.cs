namespace Quaterex.ProjectM.Config
{
	/// <summary>
	/// Kongfu link of a card: wearing KongfuId adds BufId.
	/// </summary>
	public class CardInfoKongfuLink
	{
		public int KongfuId;
		public int BufId;
		public string LinkName;
		public string LinkDes;
	}
}
