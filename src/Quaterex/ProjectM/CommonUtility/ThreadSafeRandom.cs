using System;
using System.Threading;

namespace Quaterex.ProjectM.CommonUtility
{
	/// <summary>
	/// One Random per thread, each with its own seed.
	/// </summary>
	public static class ThreadSafeRandom
	{
		[ThreadStatic]
		static Random _local;

		public static Random ThisThreadsRandom
		{
			get { return _local ?? (_local = new Random(Environment.TickCount * 31 + Thread.CurrentThread.ManagedThreadId)); }
		}
	}
}
