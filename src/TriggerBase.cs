/*
 * Base trigger with an onTriggerFire event, a per-frame Tick hook, and save and load hooks for
 * subclasses.
 */
using UnityEngine;
using UnityEngine.Events;

public class TriggerBase {
    public UnityEvent onTriggerFire = new UnityEvent();

    public TriggerBase() {
        
    }

    public virtual void Tick() {

    }
    
    public virtual TriggerData ToData() {
        return new TriggerData();
    }

    public virtual void ParseData(TriggerData triggerData) {

    }
}
