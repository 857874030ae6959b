using System.Collections.Generic;

namespace Quaterex.ProjectM.Config
{
	/// <summary>
	/// Sign-in reward of a day.
	/// </summary>
	public class ConfSignInInfo
	{
		public int Day;
		public bool IsPreciousGift;
		public List<SignInInfoContent> Content = new List<SignInInfoContent>();
	}
}
