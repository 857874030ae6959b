namespace Quaterex.ProjectM.Config
{
	/// <summary>
	/// Model of a card or monster.
	/// </summary>
	public class ConfAvatarInfo
	{
		public int ID;
		public string BodyModelRes;
	}
}
