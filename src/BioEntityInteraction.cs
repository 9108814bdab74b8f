/*
 * Holds one Player reference: Attach sets it and replaces any earlier one, and Detatch clears it.
 */
using UnityEngine;

public class BioEntityInteraction
{
    protected Player _entity;

    public BioEntityInteraction()
    {
    }

    public void Attach(Player entity)
    {
        this._entity = entity;
    }

    public void Detatch()
    {
        this._entity = null;
    }
}
