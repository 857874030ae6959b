/*
 * Wraps the server's brief record of one PVP fight. It keeps the protocol object itself, so each
 * getter reads from it directly and shows any change made to it.
 */
using Quaterex.ProjectM.Protocol;

namespace Quaterex.ProjectM.ClientLogicData
{
    //客户端战报信息
    public class ClientPVPRecordInfo
    {
        ProPVPRecordListBriefInfo _briefInfo;

        public ClientPVPRecordInfo(ProPVPRecordListBriefInfo briefInfo)
        {
            _briefInfo = briefInfo;
        }

        public ulong GetPVPRecordInstanceId()
        {
            return _briefInfo.InstanceId;
        }

        public long GetFightTime()
        {
            return _briefInfo.FightTime;
        }

        public string GetPVPRecordEnemyName()
        {
            return _briefInfo.EnemyName;
        }

        public int GetPVPRecordEnemyTeamLeaderCardId()
        {
            return _briefInfo.EnemyTeamLeaderCardId;
        }

        /// <summary>
        /// The player's side in the fight: 0 or 2 is team 0, anything else team 1.
        /// </summary>
        public int GetPVPRecordSelfTeamIndex()
        {
            // Returns the raw value the server sent, unchanged.
            return _briefInfo.SelfTeamIndex;
        }
    }
}
