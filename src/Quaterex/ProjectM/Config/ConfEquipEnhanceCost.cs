using System.Collections.Generic;

namespace Quaterex.ProjectM.Config
{
	/// <summary>
	/// Game money to enhance from a level, one value per star.
	/// </summary>
	public class ConfEquipEnhanceCost
	{
		public int EnhanceLevel;
		public List<int> GameMoney = new List<int>();
	}
}
