namespace Quaterex.ProjectM.Config
{
	/// <summary>
	/// A kongfu.
	/// </summary>
	public class ConfKongfu
	{
		public int ID;
		public string Name;
		public string BriefDesc;
		public string DetailDesc;
		public string IconRes;
		public KongfuSubType SubType;
		public int Star;
		public int EnhanceTemplateId;
		public int EnhanceLevelMax;
		public int ReformLevelMax;
		public int ReformPropertiesGrowHP;
		public int ReformPropertiesGrowAttack;
		public int ReformPropertiesGrowDefence;
		public bool IsFragmentKeepExsit;
		/// <summary>
		/// -1 keeps it out of the book.
		/// </summary>
		public int BookSort;
		public int SubStar;
		/// <summary>
		/// Fragments per kongfu.
		/// </summary>
		public int FragmentCount;
		/// <summary>
		/// Exp it gives when used to enhance another.
		/// </summary>
		public int EnhanceProvideExp;
		public int ReformTemplateId;
	}
}
