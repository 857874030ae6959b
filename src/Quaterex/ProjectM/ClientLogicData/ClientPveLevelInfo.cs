/*
 * Gives one level's client state: the config is read at construction, and progress is copied in
 * each time the server reports the level. Until then the level is locked with zero counts and
 * stars, and boss drops come from the config alone.
 */
using System.Collections.Generic;
using Quaterex.ProjectM.Config;
using Quaterex.ProjectM.LogicData;
using Quaterex.ProjectM.Protocol;

namespace Quaterex.ProjectM.ClientLogicData
{
    //客户端副本关卡信息
    public class ClientPveLevelInfo
    {
        public ClientPveLevelInfo(int levelId)
        {
            // Looked up once, and the name, flags and limits below read from it.
            ConfPveLevelInfo = LogicDataHelper.ConfigDataLoader.GetPveLevelInfo(levelId);
            foreach (var item in ConfPveLevelInfo.BossItemDropList)
            {
                BossbonusItemList.Add(new KeyValuePair<ItemType, int>(item.Type, item.Id));
            }
        }

        public void UpdateByProtocolData(ProPveLevelInfo proInfo)
        {
            // A level counts as unlocked once the server reports it, whatever its progress.
            IsLock = false;
            IsCompleted = proInfo.IsCompleted;
            StarNum = proInfo.StarNum;
            // These counts are replaced, not added to, on each update.
            CompletedCountToday = proInfo.CompletedCountToday;
            RefreshCountToday = proInfo.RefreshCountToday;
        }

        public ConfPveLevelInfo ConfPveLevelInfo { get; private set; }

        public int LevelId { get { return ConfPveLevelInfo.LevelId; } }
        public string LevelName { get { return ConfPveLevelInfo.Name; } }
        //精英关卡
        public bool IsEssenceLevel { get { return ConfPveLevelInfo.IsEssenceLevel; } }
        //每日挑战次数上限
        public int MaxChallengeCount { get { return ConfPveLevelInfo.MaxChallengeCount; } }

        /// <summary>
        /// Boss drops as (type, id), in config order.
        /// </summary>
        public List<KeyValuePair<ItemType, int>> BossbonusItemList = new List<KeyValuePair<ItemType, int>>();

        /// <summary>
        /// Stays locked until UpdateByProtocolData runs.
        /// </summary>
        public bool IsLock = true;
        public bool IsCompleted;
        /// <summary>
        /// Best result so far, 0 to 3.
        /// </summary>
        public uint StarNum;
        public int CompletedCountToday;
        //今日已购买的挑战次数刷新
        public int RefreshCountToday;
    }
}
