/*
 * Keeps the instances made from one prefab and finds ones free for reuse. An object counts as free
 * while it is inactive in the hierarchy, so an inactive parent also frees it. Null entries are
 * skipped.
 */
using UnityEngine;
using System.Collections.Generic;

public class ObjectPoolCollection
{

    public GameObject prefab;

    public List<GameObject> objects = new List<GameObject>();
    public ObjectPoolCollection()
    {


    }



    /// <summary>
    /// Returns the first free object in list order, or null if none is free. It does not activate
    /// the object, so the caller must activate it or the next call returns the same one.
    /// </summary>
    public GameObject GetInActive()
    {

        foreach (GameObject g in this.objects)
        {
            if (g != null)
            {
                if (!g.activeInHierarchy)
                {
                    return g;
                }
            }
        }

        return null;

    }

    public int GetInActiveCount()
    {
        int count = 0;
        foreach (GameObject g in this.objects)
        {
            if (g != null && !g.activeInHierarchy)
            {
                count++;
            }
        }

        return count;
    }

}
