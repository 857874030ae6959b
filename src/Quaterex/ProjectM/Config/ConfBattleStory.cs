namespace Quaterex.ProjectM.Config
{
	/// <summary>
	/// Story played at a trigger of a pve level.
	/// </summary>
	public class ConfBattleStory
	{
		public int ID;
		public int LevelId;
		public StoryTriggerType TriggerType;
		public int WaveId;
		public int StoryBoardId;
	}
}
