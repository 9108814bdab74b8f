/*
 * Scores COLLECT events whose collected entity passes the rule's entity filter. It copies the
 * rule's score and life-expectancy effects into a score event and can scale both by how far up the
 * board the item was collected.
 */
using UnityEngine;
using UnityEngine.Events;

public class EntityCollectFitnessRule : BotFitnessController.BotFitnessRule
{
    public override BotFitnessController.BotFitnessScoreEvent Test(WorldEvent worldEvent, BotController botController)
    {
        if ("COLLECT" != worldEvent.eventType)
        {
            return null;
        }
        if (!botFitnessRuleData.entityFilterData.TestEntity(worldEvent.entityObject))
        {
            return null;
        }

        BotFitnessController.BotFitnessScoreEvent botFitnessScoreEvent = new BotFitnessController.BotFitnessScoreEvent();
        botFitnessScoreEvent.scoreEffect = botFitnessRuleData.scoreEffect;
        botFitnessScoreEvent.maxLifeExpectancyEffect = botFitnessRuleData.maxLifeExpectancyEffect;
        // A yMultipier of -1 turns scaling off. Otherwise both effects are multiplied by
        // yMultipier raised to the collected entity's height above the player's start. With 2 and
        // a coin 2 units above, the factor is 4. The event's self must be a Player or the cast
        // throws.
        if (!botFitnessRuleData.yMultipier.Equals(-1)) {
            // Make the score influance by how 'successful' movment was
            float startY = ((Player)worldEvent.self).startVector.y;
            float multiplier = Mathf.Pow(botFitnessRuleData.yMultipier, worldEvent.entityObject.transform.position.y - startY);
            botFitnessScoreEvent.scoreEffect *= multiplier;
            // Life expectancy is an int, so the scaled value is rounded; 3 × 1.5 = 4.5 becomes 4,
            // since Mathf.Round sends halves to the even number.
            botFitnessScoreEvent.maxLifeExpectancyEffect = (int)Mathf.Round(botFitnessScoreEvent.maxLifeExpectancyEffect * multiplier);
        }
        botFitnessScoreEvent.notes = botFitnessRuleData.eventType + " - " + worldEvent.entityObject._real_type;
        return botFitnessScoreEvent;
    }
}
