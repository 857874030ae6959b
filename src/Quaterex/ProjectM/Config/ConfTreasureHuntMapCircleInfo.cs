namespace Quaterex.ProjectM.Config
{
	/// <summary>
	/// A circle of the treasure hunt map.
	/// </summary>
	public class ConfTreasureHuntMapCircleInfo
	{
		public int ID;
	}
}
