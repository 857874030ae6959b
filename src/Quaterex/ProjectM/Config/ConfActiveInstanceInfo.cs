using System.Collections.Generic;

namespace Quaterex.ProjectM.Config
{
	/// <summary>
	/// Activity instance (gold, experience) with its levels.
	/// </summary>
	public class ConfActiveInstanceInfo
	{
		public int ID;
		public List<ActiveInstanceLevel> SortLevelList = new List<ActiveInstanceLevel>();
		public string UnlockDescription;
	}
}
