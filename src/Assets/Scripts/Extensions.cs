/*
 * Shuffles a list in place with Fisher–Yates, drawing from either a supplied System.Random or
 * Unity's global generator.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts
{
	public static class Extensions
	{
		public static void Shuffle<T>(this IList<T> list, System.Random rng)
		{
			int n = list.Count;
			while(n > 1)
			{
				n--;
				// The bound n + 1 includes n, so an element may keep its place.
				int k = rng.Next(n + 1);
				T value = list[k];
				list[k] = list[n];
				list[n] = value;
			}
		}

		public static void Shuffle<T>(this IList<T> list)
		{
			int n = list.Count;
			while(n > 1)
			{
				n--;
				int k = UnityEngine.Random.Range (0, n + 1);
				T value = list[k];
				list[k] = list[n];
				list[n] = value;
			}
		}
	}
}
