/*
 * Turns every HEALTH_CHANGE event into a score event proportional to the health change.
 */
using UnityEngine;
using UnityEngine.Events;

public class HealthChangeFitnessRule : BotFitnessController.BotFitnessRule
{
    public override BotFitnessController.BotFitnessScoreEvent Test(WorldEvent worldEvent, BotController botController)
    {
        if ("HEALTH_CHANGE" != worldEvent.eventType)
        {
            return null;
        }
        WorldHealthChangeEvent worldHealthChangeEvent = (WorldHealthChangeEvent)worldEvent;
        BotFitnessController.BotFitnessScoreEvent botFitnessScoreEvent = new BotFitnessController.BotFitnessScoreEvent();
        // Scaled per 100 health, so scoreEffect 10 with a change of -150 gives -15. The cast needs
        // a WorldHealthChangeEvent, which is what ChangeHealth raises.
        botFitnessScoreEvent.scoreEffect = botFitnessRuleData.scoreEffect * (worldHealthChangeEvent.healthChangeEvent.change / 100f);
        botFitnessScoreEvent.notes = botFitnessRuleData.eventType + " - " + worldHealthChangeEvent.healthChangeEvent.change;
        return botFitnessScoreEvent;
    }
}
