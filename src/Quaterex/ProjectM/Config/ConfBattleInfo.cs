using System.Collections.Generic;

namespace Quaterex.ProjectM.Config
{
	/// <summary>
	/// A battle: its waves and background.
	/// </summary>
	public class ConfBattleInfo
	{
		public int ID;
		public List<int> WaveIdList = new List<int>();
		public string BackGroundSprite;
	}
}
