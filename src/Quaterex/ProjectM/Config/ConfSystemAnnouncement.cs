namespace Quaterex.ProjectM.Config
{
	/// <summary>
	/// A system announcement.
	/// </summary>
	public class ConfSystemAnnouncement
	{
		public int ID;
		public string Content;
		/// <summary>
		/// Shown until the server sends one.
		/// </summary>
		public bool ClientOnly;
	}
}
