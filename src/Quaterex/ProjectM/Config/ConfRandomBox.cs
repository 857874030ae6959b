using System.Collections.Generic;

namespace Quaterex.ProjectM.Config
{
	/// <summary>
	/// A random box: each opening gives one of its contents, drawn by weight.
	/// </summary>
	public class ConfRandomBox
	{
		public int ID;
		public List<RandomBoxContent> Content = new List<RandomBoxContent>();
	}
}
