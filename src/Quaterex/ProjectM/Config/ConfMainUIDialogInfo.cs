namespace Quaterex.ProjectM.Config
{
	/// <summary>
	/// A dialog of the main scene.
	/// </summary>
	public class ConfMainUIDialogInfo
	{
		public int ID;
	}
}
