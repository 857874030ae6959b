namespace Quaterex.ProjectM.Config
{
	/// <summary>
	/// An item a level can drop.
	/// </summary>
	public class PveLevelDropItem
	{
		public ItemType Type;
		public int Id;
	}
}
