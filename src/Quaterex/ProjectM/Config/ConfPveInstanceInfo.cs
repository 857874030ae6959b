using System.Collections.Generic;

namespace Quaterex.ProjectM.Config
{
	/// <summary>
	/// A pve instance and its difficulties.
	/// </summary>
	public class ConfPveInstanceInfo
	{
		public int InstanceId;
		public string Name;
		public int SortId;
		public int UnlockInstanceId;
		public string UnlockDescribe;
		public string LevelsUIBackGround;
		/// <summary>
		/// ConfPveLevelListInfo ids by difficulty.
		/// </summary>
		public List<int> InstanceDifficultList = new List<int>();
	}
}
