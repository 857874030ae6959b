namespace Quaterex.ProjectM.Config
{
	/// <summary>
	/// A gacha.
	/// </summary>
	public class ConfGachaInfo
	{
		public GachaType GachaType;
		public int NeedGold;
		public int NeedItemId;
		/// <summary>
		/// Seconds.
		/// </summary>
		public int FreeDrawInterval;
		public int FreeDrawMax;
	}
}
