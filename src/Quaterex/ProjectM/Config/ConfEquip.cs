namespace Quaterex.ProjectM.Config
{
	/// <summary>
	/// An equipment.
	/// </summary>
	public class ConfEquip
	{
		public int ID;
		public string Name;
		public string BriefDesc;
		public string DetailDesc;
		public string IconRes;
		public EquipSubType SubType;
		public int Star;
		public int SubStar;
		public int PropertiesGrowsTemplateId;
		public int ReformTemplateId;
		public int InitPropertiesHP;
		public int InitPropertiesAttack;
		public int Price;
		/// <summary>
		/// Fragments per equipment.
		/// </summary>
		public int CombineCount;
		/// <summary>
		/// -1 keeps it out of the book.
		/// </summary>
		public int BookSort;
	}
}
