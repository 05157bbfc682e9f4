/*
 * Gathers every descendant of a root, skipping any marked ExcludeFromStaticBatch together with its
 * subtree, and static-batches them under that root.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class StaticCombiner
{
    public static void CombineStatic(GameObject root)
    {
        List<GameObject> staticChildren = new List<GameObject>();
        AddStaticChildren(root, ref staticChildren);

        StaticBatchingUtility.Combine(staticChildren.ToArray(), root);

        
    }

    protected static void AddStaticChildren(GameObject go, ref List<GameObject> staticChildren)
    {
        for(int i = 0; i < go.transform.childCount; ++i)
        {
            GameObject child = go.transform.GetChild(i).gameObject;
            // The root itself is never added, and an excluded child's own children are never
            // visited.
            if(child.GetComponent<ExcludeFromStaticBatch>() == null)
            {
                staticChildren.Add(child);
                AddStaticChildren(child, ref staticChildren);
            }
        }
    }
}
