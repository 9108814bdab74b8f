/*
 * Contract for objects that report a type name through GetRealType.
 */
using UnityEngine;

public interface ICTGameObject
{
    public string GetRealType();
}
