namespace Quaterex.ProjectM.Config
{
	/// <summary>
	/// An item in a box.
	/// </summary>
	public class StaticBoxContent
	{
		public ItemType Type;
		public int Id;
		public uint Num;
	}
}
