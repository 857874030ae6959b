/*
 * Gives a chapter's client state: one entry per difficulty built from config, and lock, level and
 * star data filled in from the server. The constructor sets up the difficulty lists, all locked.
 * UpdateByProtocolData then opens the chapter and its first Easy level and passes each server
 * difficulty to the matching entry. Lookups by type or by name search DifficultList, and the star
 * totals add up every entry.
 */
using System;
using System.Collections.Generic;
using Quaterex.ProjectM.Config;
using Quaterex.ProjectM.Protocol;

namespace Quaterex.ProjectM.ClientLogicData
{
    //客户端副本(章节)信息
    public class ClientPveInstanceInfo
    {
        /// <summary>
        /// InstanceDifficultList holds one level list per difficulty: Easy, Hard, Hell in that
        /// order. Everything starts locked.
        /// </summary>
        public ClientPveInstanceInfo(ConfPveInstanceInfo confInfo)
        {
            ConfPveInstanceInfo = confInfo;
            // Lists past the third are ignored. With only two lists, Hell lookups return null.
            for (int i = 0; i < confInfo.InstanceDifficultList.Count && i < 3; ++i)
            {
                // Easy + i picks the type by enum arithmetic, so Easy, Hard and Hell must follow
                // one another in the enum.
                DifficultList.Add(new ClientPveInstanceDifficultInfo(InstanceDifficultType.Easy + i, confInfo.InstanceDifficultList[i]));
            }
        }

        /// <summary>
        /// A chapter the server reports is open, with at least its first Easy level.
        /// </summary>
        public void UpdateByProtocolData(ProPveInstanceInfo proInfo)
        {
            IsLock = false;
            // This guard keeps a chapter without Easy levels from failing here.
            if (DifficultEasyInfo != null && DifficultEasyInfo.LevelList.Count > 0)
            {
                DifficultEasyInfo.LevelList[0].IsLock = false;
            }
            foreach (var proDifficult in proInfo.DifficultList)
            {
                // The server difficulty is cast to the enum. Values this chapter has no entry for
                // are skipped.
                var difficult = GetDifficultInfo((InstanceDifficultType)proDifficult.Difficulty);
                if (difficult != null)
                {
                    difficult.UpdateByProtocolData(proDifficult);
                }
            }
        }

        public ConfPveInstanceInfo ConfPveInstanceInfo { get; private set; }

        public int InstanceId { get { return ConfPveInstanceInfo.InstanceId; } }
        public string InstanceName { get { return ConfPveInstanceInfo.Name; } }

        public bool IsLock = true;

        public List<ClientPveInstanceDifficultInfo> DifficultList = new List<ClientPveInstanceDifficultInfo>();

        public ClientPveInstanceDifficultInfo DifficultEasyInfo { get { return GetDifficultInfo(InstanceDifficultType.Easy); } }
        public ClientPveInstanceDifficultInfo DifficultHardInfo { get { return GetDifficultInfo(InstanceDifficultType.Hard); } }
        public ClientPveInstanceDifficultInfo DifficultHellInfo { get { return GetDifficultInfo(InstanceDifficultType.Hell); } }

        /// <summary>
        /// The chapter counts as passed once its last Easy level is completed.
        /// </summary>
        public bool IsCompleted
        {
            get
            {
                var easy = DifficultEasyInfo;
                // For example, with five Easy levels this reads LevelList[4]. Hard and Hell
                // progress does not count.
                return easy != null && easy.LevelList.Count > 0 && easy.LevelList[easy.LevelList.Count - 1].IsCompleted;
            }
        }

        public uint TotalStarNumCurr
        {
            get
            {
                uint star = 0;
                // Adds each difficulty's current stars. An empty list gives 0.
                DifficultList.ForEach(d => star += d.StarNumCurr);
                return star;
            }
        }

        public uint TotalStarNumMax
        {
            get
            {
                uint star = 0;
                DifficultList.ForEach(d => star += d.StarNumMax);
                return star;
            }
        }

        public ClientPveInstanceDifficultInfo GetDifficultInfo(InstanceDifficultType type)
        {
            // Returns the first entry of that type, or null.
            return DifficultList.Find(d => d.diffcultType == type);
        }

        /// <summary>
        /// Takes an InstanceDifficultType name ("Easy", "InstanceDifficult_Easy", ...); null for an
        /// unknown name or a difficulty this chapter lacks.
        /// </summary>
        public ClientPveInstanceDifficultInfo GetDifficultInfo(string difficulty)
        {
            InstanceDifficultType type;
            // Enum.TryParse is case-sensitive here. It also accepts a numeric string such as "1"
            // and matches it by value; an undefined number parses but finds no entry, so the
            // result is null.
            if (difficulty == null || !System.Enum.TryParse(difficulty, out type))
            {
                return null;
            }
            return GetDifficultInfo(type);
        }
    }
}
