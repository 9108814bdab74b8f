/*
 * A plain entity with no behaviour beyond the shared EntityObject physics, health and events; it
 * reports its type as WoodenBoxEntity.
 */
using UnityEngine;

public class WoodenBoxEntity : EntityObject
{
    public override string _real_type
    {
        get
        {
            return "WoodenBoxEntity";
        }
    }

    protected void Start()
    {
        base.Start();
    }

    protected void TriggerTileStayEvent(WorldEvent worldEvent)
    {
        throw new System.Exception("TODO: Rewrite this. I removed it for performance reasons");
    }

}
