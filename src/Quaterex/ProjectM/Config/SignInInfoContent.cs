namespace Quaterex.ProjectM.Config
{
	/// <summary>
	/// An item of a sign-in reward.
	/// </summary>
	public class SignInInfoContent
	{
		public ItemType Type;
		public int Id;
		public uint Num;
	}
}
