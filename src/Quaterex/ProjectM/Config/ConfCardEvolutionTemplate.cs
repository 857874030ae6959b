using System.Collections.Generic;

namespace Quaterex.ProjectM.Config
{
	/// <summary>
	/// Cost ids of the evolution (or over-fly) steps, step n at index n-1.
	/// </summary>
	public class ConfCardEvolutionTemplate
	{
		public int ID;
		public List<int> EvolutionCostIdList = new List<int>();
	}
}
