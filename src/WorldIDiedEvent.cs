/*
 * Same shape as WorldHealthChangeEvent: Init sets the type and entity, then the HealthChangeEvent
 * is stored.
 */
using UnityEngine;


public class WorldIDiedEvent : WorldEvent
{
    public HealthChangeEvent healthChangeEvent;

    public WorldIDiedEvent(string _eventType, EntityObject _self, HealthChangeEvent _healthChangeEvent)
    {
        this.Init(_eventType, _self);
        this.healthChangeEvent = _healthChangeEvent;
    }
}
