using System.Collections.Generic;

namespace Quaterex.ProjectM.Config
{
	/// <summary>
	/// An NPC team.
	/// </summary>
	public class ConfNPCTemplate
	{
		public int ID;
		public string Name;
		/// <summary>
		/// The NPC's level, also the level of its cards.
		/// </summary>
		public int Level;
		/// <summary>
		/// The cards in team slot order.
		/// </summary>
		public List<int> CardIdList = new List<int>();
	}
}
