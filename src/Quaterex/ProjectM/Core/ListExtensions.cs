/*
 * Shuffles the list in place with Fisher-Yates, walking from the end and swapping each slot with a
 * random one at or before it.
 */
using System.Collections.Generic;
using Quaterex.ProjectM.CommonUtility;

namespace Quaterex.ProjectM.Core
{
	public static class ListExtensions
	{
		/// <summary>
		/// 随机打乱列表中元素的顺序(Fisher-Yates)。
		/// </summary>
		public static void Shuffle<T>(this IList<T> list)
		{
			for (int n = list.Count - 1; n > 0; n--)
			{
				// k can equal n, so an item may keep its place; lists with fewer than two items
				// never enter the loop.
				int k = ThreadSafeRandom.ThisThreadsRandom.Next(n + 1);
				T value = list[k];
				list[k] = list[n];
				list[n] = value;
			}
		}
	}
}
