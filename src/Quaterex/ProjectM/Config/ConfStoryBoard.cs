namespace Quaterex.ProjectM.Config
{
	/// <summary>
	/// A story panel; NextStoryBoardId (0 ends) chains the panels.
	/// </summary>
	public class ConfStoryBoard
	{
		public int StoryBoardId;
		public int NextStoryBoardId;
		public string IconSpriteInfo;
		public string CharacterName;
		public string Content;
	}
}
