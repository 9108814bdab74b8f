/// <summary>
/// Trigger that adds frame time on each Tick and fires onTriggerFire once secondsInBetween (three
/// by default) has passed, then restarts from zero. A single Tick fires at most once.
/// </summary>
public class TimerTrigger : TriggerBase {

    public float secondsSinceLastFire = 0;
    public float secondsInBetween = 3f;
    public TimerTrigger() {
        
    }

    public override void Tick() {
        base.Tick();
        secondsSinceLastFire += UnityEngine.Time.deltaTime;
        if(secondsSinceLastFire < secondsInBetween) {
            return;
        }
        onTriggerFire.Invoke();
        secondsSinceLastFire = 0;
    }
    
    public override TriggerData ToData() {
        return base.ToData();
    }

    public override void ParseData(TriggerData triggerData) {
        base.ParseData(triggerData);
    }
}
