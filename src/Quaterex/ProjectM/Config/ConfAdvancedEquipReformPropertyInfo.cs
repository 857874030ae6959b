namespace Quaterex.ProjectM.Config
{
	/// <summary>
	/// Advanced equipment reform settings of one property.
	/// </summary>
	public class ConfAdvancedEquipReformPropertyInfo
	{
		public EquipReformPropertyId PropertyId;
	}
}
