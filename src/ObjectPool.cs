using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A set of interchangeable prefabs, e.g. the rooms a state may pick from.
/// </summary>
[Serializable]
public class ObjectPool
{
	public List<GameObject> Objects = new List<GameObject>();

	/// <summary>
	/// One of the objects, chosen with the engine's random numbers; null when the pool is empty.
	/// </summary>
	public GameObject GetRandomObject()
	{
		if (Objects == null || Objects.Count == 0)
		{
			return null;
		}

		return Objects[UnityEngine.Random.Range(0, Objects.Count)];
	}
}
