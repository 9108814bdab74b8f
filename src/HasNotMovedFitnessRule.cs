/*
 * Penalises an entity that stays put. PING events are counted, and the first pingsBeforePenalty -
 * 1 are ignored. After that, each PING compares the entity's position with the one recorded at the
 * previous checked ping. If it moved no more than magnitudeDelta, the rule returns a score event
 * with its effects.
 */
using UnityEngine;
using UnityEngine.Events;
public class HasNotMovedFitnessRule : BotFitnessController.BotFitnessRule
{
    public int pingCount = 0;

    /// <summary>
    /// Starts at the origin, so the first checked ping measures distance from (0,0,0).
    /// </summary>
    protected Vector3 lastPos;

    public int pingsBeforePenalty =1;
    public int magnitudeDelta = 1;

    public override BotFitnessController.BotFitnessScoreEvent Test(WorldEvent worldEvent, BotController botController)
    {
        
        if ("PING" != worldEvent.eventType)
        {
            return null;
        }
        pingCount++;
        if (pingCount < pingsBeforePenalty)
        {
            return null;
        }
        // With magnitudeDelta 1, moving 0.6 units since the last check gives a penalty and 1.5
        // units gives none; lastPos is updated either way.
        float diff = (this.lastPos - worldEvent.self.transform.position).magnitude;
        if (diff > magnitudeDelta)
        {
            lastPos = worldEvent.self.transform.position;
            return null;
        }
        lastPos = worldEvent.self.transform.position;

        BotFitnessController.BotFitnessScoreEvent botFitnessScoreEvent = new BotFitnessController.BotFitnessScoreEvent();
        botFitnessScoreEvent.scoreEffect = botFitnessRuleData.scoreEffect;
        botFitnessScoreEvent.maxLifeExpectancyEffect = botFitnessRuleData.maxLifeExpectancyEffect;
        botFitnessScoreEvent.maxSpawnCountEffect = botFitnessRuleData.maxSpawnCountEffect;
        botFitnessScoreEvent.notes = botFitnessRuleData.eventType + " - " + diff ;
        return botFitnessScoreEvent;
    }
}
