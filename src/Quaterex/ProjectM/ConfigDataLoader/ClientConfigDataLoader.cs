using System;
using System.Collections.Generic;
using Quaterex.ProjectM.Config;

namespace Quaterex.ProjectM.ConfigDataLoader
{
	/// <summary>
	/// The loader the client uses: the shared tables plus the story tables only the client shows.
	/// </summary>
	public class ClientConfigDataLoader : ConfigDataLoader
	{
		public override void Load(Func<string, string> readTable)
		{
			base.Load(readTable);
			m_storyBoard = Map<int, ConfStoryBoard>(r => r.StoryBoardId);
			m_battleStory = Rows<ConfBattleStory>();
		}

		/// <summary>
		/// The panels from startId on, following NextStoryBoardId until 0 or a missing id.
		/// </summary>
		public List<ConfStoryBoard> GetStoryBoardListWithStartId(int startId)
		{
			var list = new List<ConfStoryBoard>();
			ConfStoryBoard board;
			for (int id = startId; id != 0 && m_storyBoard.TryGetValue(id, out board) && !list.Contains(board); id = board.NextStoryBoardId)
			{
				list.Add(board);
			}
			return list;
		}

		/// <summary>
		/// The story of the level at the trigger, or null.
		/// </summary>
		public ConfBattleStory GetBattleStoryWithLevelIdAndStoryType(int levelId, StoryTriggerType type)
		{
			return m_battleStory.Find(r => r.LevelId == levelId && r.TriggerType == type);
		}

		private Dictionary<int, ConfStoryBoard> m_storyBoard;
		private List<ConfBattleStory> m_battleStory;
	}
}
