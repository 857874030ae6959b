namespace Quaterex.ProjectM.Config
{
	/// <summary>
	/// An item in a random box, drawn with a chance of Weight out of the box's total.
	/// </summary>
	public class RandomBoxContent
	{
		public ItemType Type;
		public int Id;
		public uint Num;
		public int Weight;
	}
}
