using System.Collections.Generic;
using Quaterex.ProjectM.ClientLogicData;

namespace Quaterex.ProjectM.BattleSimulater
{
    /// <summary>
    /// A team as the battle takes it. Cards whose BattleTeamSlotIndex is below
    /// ConstDefine.BattleTeamFightingCount fight from the start and take the entries of
    /// ActorInitGridIndex (3x3 formation cells) in order; the others wait as reinforcements.
    /// </summary>
    public class PlayerBattleTeamInfo
    {
        public List<ClientCardInfo> CardInfoList = new List<ClientCardInfo>();
        public List<Vector2D> ActorInitGridIndex = new List<Vector2D>();
    }
}
