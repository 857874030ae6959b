namespace Quaterex.ProjectM.Config
{
	/// <summary>
	/// Texts of a system mail.
	/// </summary>
	public class ConfMailInfo
	{
		public int ID;
		public MailType Type;
		public string Title;
		public string SenderName;
		public string Content;
		public bool DeleteAfterRead;
	}
}
