using System;
using System.Collections.Generic;
using Quaterex.ProjectM.ClientLogicData;
using Quaterex.ProjectM.Config;
using Quaterex.ProjectM.LogicData;
using Quaterex.ProjectM.Protocol;

namespace Quaterex.ProjectM.Core
{
	/// <summary>
	/// Free draws left per gacha kind and when the next one is added. Tick counts the free draws
	/// up and the mall screen counts them down, so these are fields.
	/// </summary>
	public class MallInfo
	{
		public int GachaCountLeft;
		public int RareGachaCountLeft;
		public int SuperRareGachaCountLeft;
		/// <summary>
		/// Server ticks; DateTime(0) means not running yet.
		/// </summary>
		public DateTime GachaCountAddNextTime;
		public DateTime RareGachaCountAddNextTime;
		public DateTime SuperRareGachaCountAddNextTime;

		public MallInfo(MallInfoAck msg)
		{
			GachaCountLeft = msg.GachaCountLeft;
			RareGachaCountLeft = msg.RareGachaCountLeft;
			SuperRareGachaCountLeft = msg.SuperRareGachaCountLeft;
			GachaCountAddNextTime = new DateTime(msg.GachaCountAddNextTime);
			RareGachaCountAddNextTime = new DateTime(msg.RareGachaCountAddNextTime);
			SuperRareGachaCountAddNextTime = new DateTime(msg.SuperRareGachaCountAddNextTime);
		}
	}

	/// <summary>
	/// 抽卡结果
	/// </summary>
	public class MallGachaReturnInfo
	{
		/// <summary>
		/// The ack's Result: 0 is success.
		/// </summary>
		public int isSuccess;
		/// <summary>
		/// Instance ids of the cards drawn, as decimal strings.
		/// </summary>
		public List<string> CardList = new List<string>();

		public MallGachaReturnInfo(MallGachaAck msg)
		{
			isSuccess = msg.Result;
			CardList.AddRange(msg.CardInsIdList);
		}
	}

	/// <summary>
	/// One stage where a card or equip fragment drops.
	/// </summary>
	public class FragmentDropInfo
	{
		/// <summary>
		/// Position in the instance's difficulty list: 0 Easy, 1 Hard, 2 Hell.
		/// </summary>
		public int difficultyId;
		public int ItemId;
		public ItemType ItemType;
		public int PveInstanceId;
		public int PveLevelId;

		static readonly string[] DifficultyNames = { "Easy", "Hard", "Hell" };

		public string GetPveInstanceName()
		{
			return LogicDataHelper.ConfigDataLoader.GetPveInstanceInfo(PveInstanceId).Name;
		}

		public string GetPveInstancePicturePath()
		{
			return LogicDataHelper.ConfigDataLoader.GetPveLevelInfo(PveLevelId).Picture;
		}

		public string GetPveInstanceDifficultyInfo()
		{
			return DifficultyNames[Math.Min(Math.Max(difficultyId, 0), 2)];
		}

		public string GetPveLevelName()
		{
			return LogicDataHelper.ConfigDataLoader.GetPveLevelInfo(PveLevelId).Name;
		}

		/// <summary>
		/// True while the player cannot play the stage yet.
		/// </summary>
		public bool GetPveLevelLockState()
		{
			ClientPveLevelInfo level = GetLevelInfo();
			return level == null || level.IsLock;
		}

		/// <summary>
		/// Challenges left today out of the daily maximum, e.g. "2/3".
		/// </summary>
		public string GetChallengeCountInfo()
		{
			ClientPveLevelInfo level = GetLevelInfo();
			if (level == null)
			{
				return string.Empty;
			}
			return string.Format("{0}/{1}", Math.Max(level.MaxChallengeCount - level.CompletedCountToday, 0), level.MaxChallengeCount);
		}

		ClientPveLevelInfo GetLevelInfo()
		{
			ClientPveInstanceInfo instance = GameClient.instance.playerContext.GetInstanceInfoById(PveInstanceId);
			if (instance == null || difficultyId < 0 || difficultyId >= instance.DifficultList.Count)
			{
				return null;
			}
			return instance.DifficultList[difficultyId].GetLevelById(PveLevelId);
		}
	}

	/// <summary>
	/// One level reward of 镖局收益. State: 0 level too low, 1 taken, 2 can be taken.
	/// </summary>
	public class PlayerLevelProfitInfo
	{
		public ConfPlayerLevelProfit ProfitConfig;
		public int State;

		public PlayerLevelProfitInfo(ConfPlayerLevelProfit profitConfig, int state)
		{
			ProfitConfig = profitConfig;
			State = state;
		}
	}
}
