namespace Quaterex.ProjectM.Config
{
	/// <summary>
	/// Properties a kongfu gives: init plus grow per enhance level.
	/// </summary>
	public class ConfKongfuEnhanceTemplate
	{
		public int ID;
		public PropertiesId PropertiesId1;
		public int PropertiesValueInit1;
		public int PropertiesValueGrow1;
		public PropertiesId PropertiesId2;
		public int PropertiesValueInit2;
		public int PropertiesValueGrow2;
		public PropertiesId PropertiesId3;
		public int PropertiesValueInit3;
		public int PropertiesValueGrow3;
	}
}
