namespace Quaterex.ProjectM.Config
{
	/// <summary>
	/// A monster placed in a wave.
	/// </summary>
	public class ConfBattleWaveMonsterInfo
	{
		public int ID;
		public int MonsterId;
		/// <summary>
		/// Row the monster enters on.
		/// </summary>
		public int Line;
		/// <summary>
		/// Milliseconds after the wave starts.
		/// </summary>
		public int EnterTime;
	}
}
