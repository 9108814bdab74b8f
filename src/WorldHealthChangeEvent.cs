/*
 * World event carrying a HealthChangeEvent, with its type and source entity set through Init.
 */
using UnityEngine;

public class WorldHealthChangeEvent : WorldEvent
{
    public HealthChangeEvent healthChangeEvent;

    public WorldHealthChangeEvent(string _eventType, EntityObject _self, HealthChangeEvent _healthChangeEvent) {
        this.Init(_eventType, _self);
        this.healthChangeEvent = _healthChangeEvent;
    }
}
