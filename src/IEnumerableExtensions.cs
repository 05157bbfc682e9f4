using System.Collections.Generic;

public static class IEnumerableExtensions
{
	/// <summary>
	/// The items' text joined with ", ".
	/// </summary>
	public static string JoinString<T>(this IEnumerable<T> items)
	{
		return string.Join(", ", items);
	}
}
