namespace Quaterex.ProjectM.Config
{
	/// <summary>
	/// A text shown to the player.
	/// </summary>
	public class ConfStringTable
	{
		public string ID;
		public string Value;
	}
}
