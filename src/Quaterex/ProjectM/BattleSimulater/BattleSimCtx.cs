using System.Collections.Generic;

namespace Quaterex.ProjectM.BattleSimulater
{
    /// <summary>
    /// What a fight needs to be replayed and what it ended with. WinTeam is -1 until the end.
    /// </summary>
    public class BattleSimCtx
    {
        public int RandomSeed;
        public int WinTeam = -1;
    }

    /// <summary>
    /// A PVE fight's record: the seed plus every player command in the order it ran.
    /// </summary>
    public class PveBattleSimCtx : BattleSimCtx
    {
        public List<PlayerInputCmd> PlayerInputCmdList = new List<PlayerInputCmd>();
    }

    /// <summary>
    /// A PVP fight takes no input, so the seed and both teams rebuild it.
    /// </summary>
    public class PvpBattleSimCtx : BattleSimCtx
    {
    }
}
