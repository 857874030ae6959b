namespace Quaterex.ProjectM.Config
{
	/// <summary>
	/// A juxianzhuang instance.
	/// </summary>
	public class ConfJuxianzhuangInstanceInfo
	{
		public int ID;
		public string Name;
	}
}
