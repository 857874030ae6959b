namespace Quaterex.ProjectM.Config
{
	/// <summary>
	/// A VIP random box.
	/// </summary>
	public class ConfVIPRandomBoxInfo
	{
		public int ID;
	}
}
