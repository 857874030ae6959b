using System.Collections.Generic;

namespace Quaterex.ProjectM.Config
{
	/// <summary>
	/// A wave of monsters.
	/// </summary>
	public class ConfBattleWaveInfo
	{
		public int BattleWaveId;
		public List<int> WaveMonsterIdList = new List<int>();
		/// <summary>
		/// 1 for a boss wave.
		/// </summary>
		public int IsBossWave;
	}
}
