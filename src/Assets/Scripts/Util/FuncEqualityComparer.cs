using System;
using System.Collections.Generic;

namespace Utilities
{
	public class FuncEqualityComparer<T> : IEqualityComparer<T>
	{
		private readonly Func<T, T, bool> _Equals;

		public FuncEqualityComparer(Func<T, T, bool> aEquals)
		{
			_Equals = aEquals;
		}

		public bool Equals(T aLHs, T aRHs)
		{
			return _Equals(aLHs, aRHs);
		}

		// The comparison may be approximate, so equal items can't be told apart by hash.
		public int GetHashCode(T aItem)
		{
			return 0;
		}
	}
}
