namespace Quaterex.ProjectM.Config
{
	/// <summary>
	/// Name of a property.
	/// </summary>
	public class ConfPropertiesNameInfo
	{
		public PropertiesId ID;
		public string PropertiesName;
		/// <summary>
		/// 0 shows the value as a number, else as a percentage.
		/// </summary>
		public int PropertiesType;
	}
}
