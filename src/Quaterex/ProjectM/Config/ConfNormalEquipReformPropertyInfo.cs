namespace Quaterex.ProjectM.Config
{
	/// <summary>
	/// Normal equipment reform settings of one property.
	/// </summary>
	public class ConfNormalEquipReformPropertyInfo
	{
		public EquipReformPropertyId PropertyId;
	}
}
