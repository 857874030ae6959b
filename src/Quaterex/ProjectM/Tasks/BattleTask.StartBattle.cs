namespace Quaterex.ProjectM.Tasks {
    public partial class BattleTask {
        /// <summary>
        /// Builds the simulation once the scene is ready and sets currBattle; false when it could
        /// not start. Each kind of battle builds its own.
        /// </summary>
        protected virtual bool StartBattle() {
            return false;
        }
    }
}
