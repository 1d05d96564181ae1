/*
 * Runs an action on each item of any sequence, in enumeration order.
 */
using System.Collections.Generic;

public static class EnumerableExtensions
{
	public static void ForEach<T>(this IEnumerable<T> aItems, System.Action<T> aAction)
	{
		foreach (var item in aItems)
		{
			aAction(item);
		}
	}
}
