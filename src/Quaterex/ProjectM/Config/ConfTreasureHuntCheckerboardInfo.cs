namespace Quaterex.ProjectM.Config
{
	/// <summary>
	/// A square of the treasure hunt board.
	/// </summary>
	public class ConfTreasureHuntCheckerboardInfo
	{
		public int ID;
		public CheckerboardType EventType;
		public string Name;
		public string Desc;
		public string IconPath;
		public ItemType ItemType;
		public int ItemId;
		public int ItemNum;
		public int SortId;
	}
}
