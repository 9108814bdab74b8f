/*
 * Serializable settings for scoring bots. Each rule ties an event type, narrowed by tile and
 * entity filters, to a score effect and to raises in maximum life expectancy and spawn count. The
 * remaining fields set limits for generations and species, and the starting life expectancy.
 * Defaults are filled in at construction.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class FitnessManagerConfigData
{
    [Serializable]
    public class BotFitnessRuleData
    {
        public string name;
        public string eventType;
        public TileFilterData tileFilterData;
        public EntityFilterData entityFilterData;
        public string tileBonusMode;
        public float yMultipier = -1;
        public float scoreEffect;
        public int maxLifeExpectancyEffect;
        public int maxSpawnCountEffect;
    }

    // Defaults: a point and a second more to live for each new floor tile entered, more for a coin.
    public List<BotFitnessRuleData> botFitnessRules = new List<BotFitnessRuleData>
    {
        new BotFitnessRuleData
        {
            // HAS_NOT_TOUCHED_BEFORE is the tile bonus mode, which matches the new-tile wording of
            // the rule comment above.
            name = "Explore",
            eventType = "TILE_ENTER",
            tileFilterData = new TileFilterData { tileTypes = new List<string> { "Floor1" } },
            entityFilterData = new EntityFilterData(),
            tileBonusMode = "HAS_NOT_TOUCHED_BEFORE",
            scoreEffect = 1,
            maxLifeExpectancyEffect = 1,
        },
        new BotFitnessRuleData
        {
            name = "Collect coins",
            eventType = "COLLECT",
            entityFilterData = new EntityFilterData { entityTypes = new List<string> { "CoinEntity" } },
            scoreEffect = 5,
            maxLifeExpectancyEffect = 5,
        },
    };
    public int minSpeciesSpawnAllowence = 1;
    public bool forceNewFitnessSortingBlockEachGeneration = false;
    public int bonusSpawnCountPerGeneration = 0;
    /// <summary>
    /// Ten, the same as FitnessSortingBlock's default maxStoredCount.
    /// </summary>
    public int maxTopFittestSorageCountPerGeneration = 10;
    public int speciesMaxGenerationsSinceLastImprovment = 10;
    public int speciesMaxTurnsToOptimizeBeforeSubjectToExtinction = 5;
    public int minSpeciesCount = 3;
    public int maxTopFittestSpeciesSorageCountPerGeneration = 5;
    public bool randomizeSpawnPosition = false;
    public bool spawnSpeciesWeightByScore = false;
    public int medianScoreRoundTo = 1;
    public string globalSpeciesSortMode = "MEAN";
    /// <summary>
    /// The starting maximum life expectancy, the figure the rules' maxLifeExpectancyEffect values
    /// raise.
    /// </summary>
    public int initialMaxLifeExpectancy = 30;
}
