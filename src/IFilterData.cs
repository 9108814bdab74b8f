/*
 * Contract for a predicate that accepts or rejects a GameObject.
 */
using UnityEngine;

public interface IFilterData
{

    public bool Test(GameObject gameObject);
}
