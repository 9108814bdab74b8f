/*
 * World event holding a NoiseObject; its Init override only forwards to the base.
 */
using UnityEngine;

public class WorldNoiseEvent : WorldEvent
{

    public NoiseObject noiseObject;

    public WorldNoiseEvent() : base() { }

    public override void Init(string _eventType, EntityObject _self)
    {
        base.Init(_eventType, _self);
    }
}
