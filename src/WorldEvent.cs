/*
 * One world event: its type, its entity, and any tile, entity, collider or collision involved;
 * Init sets only the first two.
 */
using UnityEngine;

public class WorldEvent
{
    public string eventType;
    public EntityObject self;
    public TileObject tileObject;
    public EntityObject entityObject;
    public Collider2D colider2d;
    public Collision2D collision2D;

    public WorldEvent() { }
    public virtual void Init(string _eventType, EntityObject _self)
    {
        eventType = _eventType;
        self = _self;
    }
}
