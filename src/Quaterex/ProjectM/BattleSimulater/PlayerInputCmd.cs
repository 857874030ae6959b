namespace Quaterex.ProjectM.BattleSimulater
{
    /// <summary>
    /// Player commands. They go to the server by member name, so names must stay stable.
    /// </summary>
    public enum PlayerInputCmdType
    {
        Invalid = 0,
        ActorMove2Grid,
        ActorMove2Location,
        ActorAttack,
        ActorCastSkill,
        WaveStartDelayStop,
        ChangeAutoFightState,
        PickUpFlySkillBall,
    }

    /// <summary>
    /// One player command. InputTime is the battle time (ms) of the tick that runs it, so a replay
    /// runs it at the same moment.
    /// </summary>
    public class PlayerInputCmd
    {
        public PlayerInputCmdType CmdType;
        public ushort SrcActor;
        /// <summary>
        /// ActorAttack: the target's actor id.
        /// </summary>
        public int Param;
        public Vector2D DestGridIndex;
        public Vector2D DestLocation;
        public int InputTime;
    }
}
