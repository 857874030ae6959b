namespace Quaterex.ProjectM.Config
{
	/// <summary>
	/// A random pvp drop from Level on, picked by Weight.
	/// </summary>
	public class ConfPVPRandomDropLevelBase
	{
		public int ID;
		public int Level;
		public int Weight;
		public ItemType Type;
		public int ItemId;
		public uint Num;
	}
}
