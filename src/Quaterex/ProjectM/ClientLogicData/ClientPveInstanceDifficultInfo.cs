/*
 * Keeps the client state of one difficulty of a pve instance: levels built in SortLevelList order
 * from the level list config, plus one box state per star reward, all starting at 0.
 * UpdateByProtocolData then lays server data over them, matching levels by id. Star totals and
 * level navigation all read LevelList, so they follow the config order.
 */
using System.Collections.Generic;
using Quaterex.ProjectM.Config;
using Quaterex.ProjectM.LogicData;
using Quaterex.ProjectM.Protocol;

namespace Quaterex.ProjectM.ClientLogicData
{
    //客户端副本难度信息
    public class ClientPveInstanceDifficultInfo
    {
        /// <summary>
        /// Levels follow SortLevelList, each worth up to 3 stars; one box state (0 locked, 1
        /// claimable, 2 taken) per star reward.
        /// </summary>
        public ClientPveInstanceDifficultInfo(InstanceDifficultType type, int levelListId)
        {
            diffcultType = type;
            ConfPveLevelListInfo = LogicDataHelper.ConfigDataLoader.GetPveLevelListInfo(levelListId);
            foreach (int levelId in ConfPveLevelListInfo.SortLevelList)
            {
                LevelList.Add(new ClientPveLevelInfo(levelId));
            }
            foreach (var reward in ConfPveLevelListInfo.Reward)
            {
                // Only the number of rewards matters here; each reward gets one box.
                boxState.Add(0);
            }
        }

        public void UpdateByProtocolData(ProPveInstanceDifficultInfo proInfo)
        {
            // Bounded by both lists: with 4 server states and 3 rewards only the first 3 are
            // copied, and with fewer server states the rest keep their values.
            for (int i = 0; i < proInfo.BoxState.Count && i < boxState.Count; ++i)
            {
                boxState[i] = (byte)proInfo.BoxState[i];
            }
            foreach (var proLevel in proInfo.LevelList)
            {
                var level = GetLevelById(proLevel.LevelId);
                // Server levels whose id is not in the config list are ignored.
                if (level != null)
                {
                    level.UpdateByProtocolData(proLevel);
                }
            }
        }

        public InstanceDifficultType diffcultType { get; private set; }

        public ConfPveLevelListInfo ConfPveLevelListInfo { get; private set; }

        public List<ClientPveLevelInfo> LevelList = new List<ClientPveLevelInfo>();

        public List<byte> boxState = new List<byte>();

        /// <summary>
        /// Each level counts 3 stars, so 4 levels give 12.
        /// </summary>
        public uint StarNumMax { get { return (uint)LevelList.Count * 3; } }

        public uint StarNumCurr
        {
            get
            {
                uint star = 0;
                // Recomputed on every read by walking all levels.
                foreach (var level in LevelList)
                {
                    star += level.StarNum;
                }
                return star;
            }
        }

        public ClientPveLevelInfo GetLevelById(int levelId)
        {
            return LevelList.Find(level => level.LevelId == levelId);
        }

        /// <summary>
        /// Position of the level in LevelList, or -1.
        /// </summary>
        public int GetLevelIndex(int levelId)
        {
            return LevelList.FindIndex(level => level.LevelId == levelId);
        }

        /// <summary>
        /// Null for the last level or an unknown id.
        /// </summary>
        public ClientPveLevelInfo GetNextLevelById(int levelId)
        {
            int index = GetLevelIndex(levelId);
            // With 5 levels, an id at index 4 gives 5, not below 5, so null; an unknown id gives
            // -1, which the first test catches.
            return index >= 0 && index + 1 < LevelList.Count ? LevelList[index + 1] : null;
        }

        /// <summary>
        /// Id of the last unlocked level, or of the first level when all are locked.
        /// </summary>
        public int GetLastUnlockedLevel()
        {
            // FindLast searches from the end, so this is the unlocked level latest in config
            // order, even if a locked one lies before it.
            var level = LevelList.FindLast(l => !l.IsLock);
            return (level ?? LevelList[0]).LevelId;
        }
    }
}
