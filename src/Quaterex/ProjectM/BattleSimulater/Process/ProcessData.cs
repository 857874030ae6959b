using Quaterex.ProjectM.Config;

namespace Quaterex.ProjectM.BattleSimulater.Process
{
    /// <summary>
    /// What a process data loader holds for one process of an animation. The simulation times its
    /// processes by BattleDefine, so nothing is read from it yet.
    /// </summary>
    public class ProcessData
    {
    }

    /// <summary>
    /// Gives the data of a process type played by a named animation; null when unknown.
    /// </summary>
    public interface IProcessDataLoader
    {
        ProcessData GetProcessData(string animationName, FightProcessType processType);
    }
}
