using System.Collections.Generic;

namespace Quaterex.ProjectM.Config
{
	/// <summary>
	/// Experience a kongfu needs at a level, one value per star.
	/// </summary>
	public class ConfKongfuLevelUpExp
	{
		public int Level;
		public List<uint> Exp = new List<uint>();
	}
}
