namespace Quaterex.ProjectM.Config
{
	/// <summary>
	/// A random box.
	/// </summary>
	public class ConfRandomBox
	{
		public int ID;
	}
}
