/*
 * Collects the GameObjects at the top of the active hierarchy.
 */
using UnityEngine;
using System.Collections.Generic;


public class ObjectFinder
{
    public static List<GameObject> GetActiveRootGameObjectsInScene()
    {
        List<GameObject> output = new List<GameObject>();
        // FindObjectsOfType returns only active objects, so inactive roots are left out; a root is
        // any transform whose parent is null.
        Transform[] allTransforms = GameObject.FindObjectsOfType<Transform>();

        foreach (Transform t in allTransforms)
        {
            if (t.parent == null)
            {
                output.Add(t.gameObject);
            }
        }

        return output;
    }
}
