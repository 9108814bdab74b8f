/*
 * Scores a bot from world events. Setup turns each configured rule into a rule object chosen by
 * its event type. TestWorldEvent runs every rule on an event and applies any resulting score, life
 * expectancy and spawn count changes to the bot, then reports them to the body. BotController
 * makes one controller per body, so cumulativeScore covers one life.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BotFitnessController
{
    public class BotFitnessScoreEvent
    {
        public float scoreEffect;
        public int maxLifeExpectancyEffect;
        public int maxSpawnCountEffect;
        public string notes;
    }

    public abstract class BotFitnessRule
    {
        public FitnessManagerConfigData.BotFitnessRuleData botFitnessRuleData;
        public abstract BotFitnessScoreEvent Test(WorldEvent worldEvent, BotController botController);
    }

    public BotController botController;
    public float cumulativeScore = 0;
    public List<BotFitnessRule> botFitnessRules = new List<BotFitnessRule>();

    public BotFitnessController(BotController _botController)
    {
        botController = _botController;
    }

    public void Setup(FitnessManagerConfigData fitnessManagerConfigData)
    {
        foreach (FitnessManagerConfigData.BotFitnessRuleData botFitnessRuleData in fitnessManagerConfigData.botFitnessRules)
        {
            BotFitnessRule botFitnessRule;
            switch (botFitnessRuleData.eventType)
            {
                case "TILE_ENTER":
                    botFitnessRule = new TileEnterFitnessRule();
                    break;
                case "COLLECT":
                    botFitnessRule = new EntityCollectFitnessRule();
                    break;
                case "HEALTH_CHANGE":
                    botFitnessRule = new HealthChangeFitnessRule();
                    break;
                case "HAS_NOT_MOVED":
                    botFitnessRule = new HasNotMovedFitnessRule();
                    break;
                default:
                    // Event types without a rule class are skipped silently.
                    continue;
            }
            if (botFitnessRuleData.tileFilterData == null)
            {
                // Missing filters become empty ones written into the config data itself, so rules
                // can read them without null checks.
                botFitnessRuleData.tileFilterData = new TileFilterData();
            }
            if (botFitnessRuleData.entityFilterData == null)
            {
                botFitnessRuleData.entityFilterData = new EntityFilterData();
            }
            botFitnessRule.botFitnessRuleData = botFitnessRuleData;
            botFitnessRules.Add(botFitnessRule);
        }
    }

    public void TestWorldEvent(WorldEvent worldEvent)
    {
        foreach (BotFitnessRule botFitnessRule in botFitnessRules)
        {
            BotFitnessScoreEvent botFitnessScoreEvent = botFitnessRule.Test(worldEvent, botController);
            // A null result means the rule did not apply to this event.
            if (botFitnessScoreEvent == null)
            {
                continue;
            }
            cumulativeScore += botFitnessScoreEvent.scoreEffect;
            // For example, an effect of 5 extends a 30 s life to 35 s, which BotController.Tick
            // checks.
            botController.maxLifeExpectancy += botFitnessScoreEvent.maxLifeExpectancyEffect;
            botController.maxSpawnCount += botFitnessScoreEvent.maxSpawnCountEffect;
            // Requires the bot to have an attached entity.
            botController.entity.ScoreEvent(botFitnessScoreEvent, botController);
        }
    }
}
