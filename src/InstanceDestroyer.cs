using System.Collections.Generic;
using UnityEngine;
using log4net;

/// <summary>
/// The workhorse class for handling Destroying objects that we've instance'd via gems/ etc. Simply call AddObjectToDestroy and it will be cleaned up uopn the deletion of the gameObject
/// passed in
/// </summary>
public class InstanceDestroyer : MonoBehaviour
{
	protected static ILog logger = LogManager.GetLogger(typeof(InstanceDestroyer));

	/// <summary>
	/// A collection of Objects to later destroy
	/// </summary>
	public List<Object> ObjectsToCleanUp = new List<Object>();

	// actual static function to see how to add to this component
	public static InstanceDestroyer AddObjectToDestroy(GameObject go, Object obj) {
		InstanceDestroyer id = go.GetComponent<InstanceDestroyer>();
		if (id == null) {
			id = go.AddComponent<InstanceDestroyer>();
		}
		id.ObjectsToCleanUp.Add(obj);

		return id;
	}

	// overloaded function to add multiple objects to one gameobject's destruction
	public static InstanceDestroyer AddObjectToDestroy(GameObject go, Object[] objs) {
		InstanceDestroyer id = go.GetComponent<InstanceDestroyer>();
		if (id == null) {
			id = go.AddComponent<InstanceDestroyer>();
		}
		id.ObjectsToCleanUp.AddRange(objs);

		return id;
	}

	// this is the meat of the class...simply delete all the objects that have been added to the component
	protected void OnDestroy() {
		foreach (Object o in ObjectsToCleanUp) {
			Destroy(o);
		}
		ObjectsToCleanUp.Clear();
	}
}
