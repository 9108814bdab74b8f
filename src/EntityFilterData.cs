/*
 * Matches an entity whose real type appears in the list, so an empty list matches no entity.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class EntityFilterData
{
    public List<string> entityTypes = new List<string>();
    public bool TestEntity(EntityObject entityObject)
    {
        return entityTypes.Contains(entityObject._real_type);
    }
}
