namespace Quaterex.ProjectM.Config
{
	/// <summary>
	/// A tunable constant.
	/// </summary>
	public class ConfConfigableConst
	{
		public ConfigableConstId ID;
		public int Value;
	}
}
