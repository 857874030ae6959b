using System.Collections.Generic;

namespace Quaterex.ProjectM.Config
{
	/// <summary>
	/// A box with fixed content.
	/// </summary>
	public class ConfStaticBox
	{
		public int ID;
		public List<StaticBoxContent> Content = new List<StaticBoxContent>();
	}
}
