/*
 * Describes one health change: an integer delta, a cause from the Cause constants (DEFAULT unless
 * one is given), and an origin position that stays at its default unless a caller sets it. Each
 * constructor registers the instance under the class name with GameManager.instance's garbage
 * collector, and the finalizer deregisters it, so counts follow live instances.
 */
using UnityEngine;

public class HealthChangeEvent
{
    public const string _class_name = "HealthChangeEvent";

    public int change;
    public string cause = Cause.DEFAULT;
    public Vector3 originPosition;

    public HealthChangeEvent(int _change)
    {
        this.change = _change;
        GameManager.instance.garbageCollector.RegisterNewObject(_class_name);
    }
    public HealthChangeEvent(int _change, string _cause)
    {
        this.change = _change;
        this.cause = _cause;
        GameManager.instance.garbageCollector.RegisterNewObject(_class_name);
    }
    ~HealthChangeEvent()
    {
        GameManager.instance.garbageCollector.DeregisterObject(_class_name);
    }


    public abstract class Cause
    {
        public const string DEFAULT = "DEFAULT";
        public const string BURN = "BURN";
        public const string EXPLODE = "EXPLODE";
        public const string IMPALE = "IMPALE";
    }
}
