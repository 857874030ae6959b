namespace Quaterex.ProjectM.Config
{
	/// <summary>
	/// Property growth per level.
	/// </summary>
	public class ConfPropertiesGrowsTemplate
	{
		public int ID;
		public int PropertiesHPGrows;
		public int PropertiesAttackGrows;
		public int PropertiesDefendGrows;
	}
}
