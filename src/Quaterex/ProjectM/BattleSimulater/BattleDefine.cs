using Quaterex.ProjectM.Config;
using Quaterex.ProjectM.LogicData;

namespace Quaterex.ProjectM.BattleSimulater
{
    /// <summary>
    /// Fixed rules of the simulation. Times are battle milliseconds, distances simulator units,
    /// multipliers ten-thousandths.
    /// </summary>
    public static class BattleDefine
    {
        public const int MoveSpeed = 3000;
        public const int FlyObjectSpeed = 10000;
        public const int ProcessDuration = 800;
        public const int ProcessHitTime = 400;
        public const int ActorLeaveDelay = 1000;
        public const int KnockBackTime = 300;
        public const int KnockBackDistance = 300;
        public const int InitCriticalDamageMulti = 5000;
        public const int ArriveDistance = 50;

        public const int WaveStartDelayMax = 5000;
        public const int MonsterPreEnterTime = 1500;
        public const int WaveEndDelay = 1500;
        public const int WaveSkillBallCount = 3;
        public const int BossWaveSkillBallCount = 2;
        public const int BattleStartSkillBallCount = 2;
        public const int RandomBallInterval = 8000;
        public const int RandomBallLifeTime = 4000;
        public const int RandomBallColorTime = 1000;

        public const int PvpSkillBallInterval = 5000;
        public const int PvpBattleTimeMax = 90000;
        public const int MeleeGuardRadius = 4000;

        /// <summary>
        /// A configurable constant, or defaultValue when the table has no such row.
        /// </summary>
        public static int GetConst(ConfigableConstId id, int defaultValue)
        {
            ConfConfigableConst conf = LogicDataHelper.ConfigDataLoader.GetConfigableConst(id);
            return conf == null ? defaultValue : conf.Value;
        }
    }

    /// <summary>
    /// Team indexes. The army (the player's side) is team 0.
    /// </summary>
    public static class TeamId
    {
        public const int ARMY = 0;
        public const int BANDIT = 1;
    }

    /// <summary>
    /// The field: 6 columns by 3 rows of GridSize cells centred on (0, 0). The army holds columns 3
    /// to 5 (positive X) and faces -X; the other team comes from the left and faces +X.
    /// </summary>
    public static class BattleFieldDefine
    {
        public const int GridSize = 2000;
        public const int GridColumnCount = 6;
        public const int GridRowCount = 3;
        public const int GridOriginX = -5000;
        public const int GridOriginY = -2000;
        public const int FieldMinX = -6000;
        public const int FieldMaxX = 6000;
        public const int MonsterEnterX = -8000;

        public static readonly int[] TeamDirections = { -1, 1 };

        public static bool IsValidGrid(Vector2D grid)
        {
            return grid.X >= 0 && grid.X < GridColumnCount && grid.Y >= 0 && grid.Y < GridRowCount;
        }

        public static Vector2D GetGridLocation(Vector2D grid)
        {
            return new Vector2D(GridOriginX + grid.X * GridSize, GridOriginY + grid.Y * GridSize);
        }

        /// <summary>
        /// Maps a 3x3 formation cell (X 0 = front) to a field cell on the team's half.
        /// </summary>
        public static Vector2D GetTeamGrid(int teamId, Vector2D formationGrid)
        {
            int half = GridColumnCount / 2;
            return new Vector2D(teamId == TeamId.ARMY ? half + formationGrid.X : half - 1 - formationGrid.X, formationGrid.Y);
        }
    }
}
