namespace Quaterex.ProjectM.Config
{
	/// <summary>
	/// A group of treasure hunt circles.
	/// </summary>
	public class ConfTreasureHuntMapCircleGroupInfo
	{
		public int ID;
	}
}
